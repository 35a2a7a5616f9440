/*
 * Sets up one expedition stage marker from its level, boss class, state and position, and passes
 * clicks on to a UIExpeditionLoby found under a given transform.
 */
using UnityEngine;

public class UIExpeditionStageIcon : MonoBehaviour
{
    public UISprite     BasicBg;
    public UISprite     ClearCheck;
    public UISprite     StageLock;
    public UISprite     BossIcon;
    public UISprite     ClearBlood;

    public BoxCollider  hitCollider;
    
    public UILabel      Level;
    public UILabel      StageNum;

    Transform           BtnTarget;
    
    private string normalBg = "expedition_stagepoint01";            
    private string normalSelectBg = "expedition_stagepoint01_glow";

    /// <summary>
    /// A stageState of 0 shows the marker locked, 1 gives it the glow background and turns on its
    /// hit collider, and any other value shows the cleared marks. Only state 1 changes hitCollider.
    /// </summary>
    public void InitStageIcon(int level, int classtype, int stageState,Transform btnTarget, int index)
    {
        BtnTarget = btnTarget;

        Level.text      = level.ToString();
        BossIcon.spriteName = "expedition_stagepoint_pc" + classtype.ToString();
        // For example, index 3 shows as "3 / 15".
        StageNum.text   = index.ToString() + " / 15";

        if(stageState == 0)
        {
            BasicBg.spriteName = normalBg;
            StageLock.enabled = true;
            ClearCheck.enabled = false;
        }
        else if(stageState == 1)
        {
            BasicBg.spriteName = normalSelectBg;
            hitCollider.enabled = true;
            ClearCheck.enabled = false;
            StageLock.enabled = false;
        }
        else
        {
            ClearBlood.enabled = true;
            ClearCheck.enabled = true;
            BasicBg.spriteName = normalBg;
            StageLock.enabled = false;
        }
    }

    public void OnClickStage()
    {
        // BtnTarget is set only by InitStageIcon, so a click that comes before that call throws.
        BtnTarget.gameObject.GetComponentInChildren<UIExpeditionLoby>().OpenStage();
    }
}
