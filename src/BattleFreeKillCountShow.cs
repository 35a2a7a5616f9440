/*
 * Shows a localized kill-streak message in a free-for-all battle. The label starts invisible, and
 * each server-reported count picks a string and plays the label's tweens forward.
 */
using UnityEngine;

public class BattleFreeKillCountShow : MonoBehaviour
{
    public UILabel labelKillCount;
    public AudioSource sound;

    void Awake()
    {
        labelKillCount.alpha = 0;
    }
    
    public void addKillCountAndShowByServer(int killCount)
    {
        // Clamped so the key suffix stays within 1 to 7: a count of 9 uses
        // STRING_UI_BATTLE_FREEFORALL_KILL_7, and 0 uses _1.
        killCount = Mathf.Clamp(killCount, 1, 7);
        
        setLabel(killCount);
        showKill();
    }
    
    private void setLabel(int killCount)
    {
        labelKillCount.text = Data.GetString_UI(string.Format( "STRING_UI_BATTLE_FREEFORALL_KILL_{0}", killCount));
    }
    
    private void showKill()
    {
        // GetComponentsInChildren includes the label's own object, so tweens on the label and on
        // any child all play forward.
        UITweener[] tweenerList = labelKillCount.gameObject.GetComponentsInChildren<UITweener>();
        foreach(UITweener targetTweener in tweenerList)
        {
            targetTweener.PlayForward();
        }
    }
}
