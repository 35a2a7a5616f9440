/*
 * Fills a soul tooltip for an item id. For the selected character's class it shows the soul's
 * icon, name, primary skill name, soul kind label and level-1 ability text, all read from the soul
 * and skill tables. Tapping the tooltip destroys it.
 */
using CALRERO;
using CALRERO.Attributes;
using UnityEngine;

public class SoulTooltipControl : MonoBehaviour 
{
    public GameObject BlackBG;
    public GameObject Background;
    public UISprite SoulIcon;
    public UILabel SoulName;
    public UILabel SkillName;
    public UILabel SkillType;
    public UILabel SkillTooltip;

    public void InitSoulTooltip(int itemid, Vector3 position)
    {
        // The dark backdrop is pinned to the world origin, while the panel goes to the requested
        // local position.
        BlackBG.transform.position = Vector3.zero;
        Background.transform.localPosition = position;

        SoulManager soulmgr = GAME.GetInstance().SoulMgr;
        int nSoulID = soulmgr.GetSoulIDByItemBase(itemid);
        int nClassType = GAME.GetInstance().getSelectedCharacterInfo().nClassType;

        var itembase = Data.GetInstance().ITEM_BASE_Dic[itemid];
        var soulbase = Data.GetInstance().SOUL_Dic[nSoulID];

        this.SoulIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + itembase[8]);
        // Soul parts take their sprite from column 26 of the soul row; other items use column 9 of
        // the item row in lowercase. The atlas always comes from column 8 of the item row.
        if (itembase[2] == "Soul_Parts")
        {
            this.SoulIcon.spriteName = soulbase[26];
        }
        else {
            this.SoulIcon.spriteName = itembase[9].ToLower();
        }
        SoulName.text = ItemSharedControl.MakeItemCaption(itemid, 0);
        // The soul-row column picked for the class holds the skill id, which is used both for the
        // skill name and for the ability text.
        int nSkillIndex = soulmgr.GetPrimarySkillIndex(nClassType);
        
        var skillbase = Data.GetInstance().SKILL_Dic[SafeConvert.ToInt32(soulbase[nSkillIndex])];
        SkillName.text = Data.GetString_NAMING(skillbase[1]);

        int nTypeIndex = soulmgr.GetSoulKindIndexByClass(nClassType);
        SkillType.text = Data.GetString_UI(soulbase[nTypeIndex]);

        // Column 3 of the soul row is its evolution group; column 2 of that group's first
        // evolution step gives the offset for the level-1 ability text.
        int nGroup = SafeConvert.ToInt32(soulbase[3]);
        int nOffset = SafeConvert.ToInt32(soulmgr.GetEvolutionData(nGroup, 1)[2]);
        SkillTooltip.text = soulmgr.GetAbilityString(nOffset, SafeConvert.ToInt32(soulbase[nSkillIndex]), 1, nClassType);
    }

    [UsedImplicitly]
    public void OnClickSelf()
    {
        Destroy(gameObject);
    }
}
