/*
 * Looks up the owner's current skill row, follows its column 18 to a row in HON_EFFECT_Dic, and
 * attaches the effect named in column 3, 4 or 5 of that row to this object. SetOwner must be
 * called before the three effect methods, which read owner.nUseSkillIndex; an index of 0 or an
 * effect name of "0" means no effect. The spawn and fade-out effects are placed at a bone under
 * ROOT/Bip01 and the trail at this object's own position, and each is then parented to this
 * transform. SelfDestroy removes the parent GameObject along with this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class HonController : MonoBehaviour
{
    /// <summary>
    /// Set by SetOwner; the effect methods read its nUseSkillIndex to choose which skill row to
    /// use.
    /// </summary>
    private Pawn owner;
    public HonController()
    {
    }
    public void SetOwner(Pawn user)
    {
        this.owner = user;
    }

    public void EddHonSpawnEffect()
    {
        if (!this.owner || this.owner.nUseSkillIndex == 0)
        {
            return;
        }
        // The skill row is a list of strings; column 18 holds the key of a row in HON_EFFECT_Dic,
        // parsed as an int.
        List<string> lstSkillData = Data.GetInstance().SKILL_Dic[this.owner.nUseSkillIndex];

        if (lstSkillData == null)
        {
            return;
        }
        // In that row, column 3 names the spawn effect, 4 the fade-out effect and 5 the trail
        // effect.
        lstSkillData = Data.GetInstance().HON_EFFECT_Dic[int.Parse(lstSkillData[18])];
        if (lstSkillData == null)
        {
            return;
        }
        if (lstSkillData[3].Equals("0"))
        {
            return;
        }

        // The name gets the prefix "effect/" to form the resource path, so "abc" loads
        // "effect/abc".
        GameObject effectObject = (GameObject)ResManager.Instance.Load("effect/" + lstSkillData[3]);
        if (effectObject != null)
        {
            // The bone is reached one level at a time, ROOT then Bip01 then Bip01 Pelvis; if any
            // level is absent the effect is left unpositioned and unparented.
            Transform root = base.transform.Find("ROOT");
            if (root != null)
            {
                root = root.Find("Bip01");
                if (root != null)
                {
                    root = root.Find("Bip01 Pelvis");
                    if (root != null)
                    {
                        effectObject.transform.position = root.position;
                        effectObject.transform.rotation = base.transform.rotation;
                        // Assigning parent keeps the world position and rotation just set, so the
                        // effect starts at the pelvis and then moves with this object.
                        effectObject.transform.parent = base.transform;
                    }
                }
            }
        }
    }

    public void EddFadeOutEffect()
    {
        if (this.owner.nUseSkillIndex == 0)
        {
            return;
        }
        List<string> lstSkillData = Data.GetInstance().SKILL_Dic[this.owner.nUseSkillIndex];
        if (lstSkillData == null)
        {
            return;
        }
        // Checking ContainsKey first means a skill whose column 18 has no HON_EFFECT_Dic entry
        // returns here.
        if (!Data.GetInstance().HON_EFFECT_Dic.ContainsKey(int.Parse(lstSkillData[18])))
        {
            return;
        }
        lstSkillData = Data.GetInstance().HON_EFFECT_Dic[int.Parse(lstSkillData[18])];
        if (lstSkillData[4].Equals("0"))
        {
            return;
        }

        GameObject effectObject = (GameObject)ResManager.Instance.Load("effect/" + lstSkillData[4]);
        if (effectObject != null)
        {
            Transform root = base.transform.Find("ROOT");
            if (root != null)
            {
                root = root.Find("Bip01");
                if (root != null)
                {
                    // Uses the Bip01 Footsteps bone instead of the pelvis.
                    root = root.Find("Bip01 Footsteps");
                    if (root != null)
                    {
                        effectObject.transform.position = root.position;
                        effectObject.transform.rotation = base.transform.rotation;
                        effectObject.transform.parent = base.transform;
                    }
                }
            }
        }
    }


    public void EddTrailEffect()
    {
        if (!this.owner || this.owner.nUseSkillIndex == 0)
        {
            return;
        }
        List<string> lstSkillData = Data.GetInstance().SKILL_Dic[this.owner.nUseSkillIndex];
        if (lstSkillData == null)
        {
            return;
        }
        lstSkillData = Data.GetInstance().HON_EFFECT_Dic[int.Parse(lstSkillData[18])];
        if (lstSkillData == null)
        {
            return;
        }
        if (lstSkillData[5].Equals("0")) return;

        GameObject effectObject = (GameObject)ResManager.Instance.Load("effect/" + lstSkillData[5]);
        if (effectObject != null)
        {
            // No bone lookup here: the trail starts at this object's own position.
            effectObject.transform.position = base.transform.position;
            effectObject.transform.rotation = base.transform.rotation;
            effectObject.transform.parent = base.transform;
        }
    }

    public void SelfDestroy()
    {
        // Destroys the parent's GameObject, which also removes this object and the effects
        // parented to it; this transform must have a parent.
        UnityEngine.Object.Destroy(base.transform.parent.gameObject);
    }
}
