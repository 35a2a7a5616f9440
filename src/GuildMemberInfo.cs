/*
 * Holds one grid slot's label, guild mark, HP slider and HP counters. Recolors the name to show
 * which side it is on, whether it is the local account, and whether the player has died or left.
 */
using UnityEngine;

public class GuildMemberInfo : MonoBehaviour {
    public UILabel Name;
    public UISprite GuildMark;
    public UISprite ObservingMark;

    public UISlider HP;

    private int m_nMaxHP = 0;
    private int m_nCurrentHP = 0;

    public int CurrentHP { get { return m_nCurrentHP; } }

    Color nameColorBackup;
    public bool bUserLeave = false;

	/// <summary>
	/// Needs GuildWar_HUD to be enabled, because the mark atlas comes from its singleton. Enemy
	/// names are red and allies green, but the local account's own name overrides either with a
	/// light tone. The final color is saved so SetHP can restore it at full HP.
	/// </summary>
	public void InitGuildMember(string strName, int nMarkIndex, int nMaxHP, bool bEnemy) {
        Name.text = strName;
        m_nMaxHP = nMaxHP;
        m_nCurrentHP = nMaxHP;

        GuildMark.atlas = GuildWar_HUD.GetInstance().GetGuildMark(nMarkIndex);
        GuildMark.spriteName = "guild_mark_" + nMarkIndex.ToString();

        if (bEnemy)
            Name.color = new Color(150f / 255f, 0f, 0f);
        else if(!bEnemy)
            Name.color = new Color(30f / 255f,1f,0f);
        if (strName.Equals(GAME.GetInstance().accountInfo.strAccountName)) {
            if (ObservingMark != null)
                ObservingMark.enabled = false;
            Name.color = new Color(240f / 255f, 220f / 255f, 200f / 255f);
        }
        nameColorBackup = Name.color;
    }

    public void SetMaxHP(int maxHP) {
        m_nMaxHP = maxHP;
        m_nCurrentHP = maxHP;
    }

    /// <summary>
    /// Example: with max 200 and current 200, damage 50 leaves 150 and a slider value of 0.75. The
    /// slider is clamped at 0, but the counter can go negative. SetMaxHP does not refresh the
    /// slider.
    /// </summary>
    public void SetHP(int nDamage) {
        m_nCurrentHP -= nDamage;

        HP.value = m_nCurrentHP / (float)m_nMaxHP;

        if (HP.value < 0)
            HP.value = 0f;

        if (m_nCurrentHP <= 0)
            Name.color = new Color(0.5f, 0.5f, 0.5f);

        if (m_nCurrentHP == m_nMaxHP)
            Name.color = nameColorBackup;
    }

    public void SetUserLeave() {
        bUserLeave = true;
        Name.color = new Color(0.5f, 0.5f, 0.5f);
        if(this.gameObject.GetComponent<BoxCollider>() != null) {
            this.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
    }

    public void OnClickMember() {
    }
}
