/*
 * Drives the guild-war match HUD. setGuildInfo fills both guild panels and the member grid from
 * the match info, and picks a matching title from the point gap. StartGuildWarHUD runs the opening
 * countdown, which then reveals the grid and play timer. setPlayTime updates the timer, and
 * setResult hides the match view and shows the result popup. The static instance is set while the
 * component is enabled, and GuildMemberInfo reads guild mark atlases through it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CALRERO;

public class GuildWar_HUD : MonoBehaviour {
    public UILabel MatchingTitle;
    public UILabel OpenningTimeCnt;
    public UILabel PlayTimeLabel;
    [HideInInspector] public GameObject ObservePopup;

    public UISprite Direction;

    /// <summary>
    /// CountDown decrements this once per second, starting from its current value.
    /// </summary>
    public int m_nTimeCnt = 4;

    public GameObject Openning;
    public GameObject MemberGrid;
    public GameObject LeftGuild;
    public GameObject RightGuild;
    public GameObject DiePopup;
    public GameObject GuildWarResult;

    public GameObject UICamera;

    int remainPlayTime;

    static GuildWar_HUD _instance = null;

    public static GuildWar_HUD GetInstance() {
        return _instance;
    }

    void OnEnable() {
        _instance = this;
    }

    /// <summary>
    /// Clears the singleton only if it still points here, so disabling an older HUD does not unset
    /// a newer enabled one.
    /// </summary>
    void OnDisable() {
        if (_instance == this) {
            _instance = null;
        }
    }

    void Start()
    {
        if (!GAME.GetInstance().IsWideScreen)
        {
            UICamera.GetComponent<AspectUtility>().InitAspectUtility();
        }

        // Replaces the DiePopup and GuildWarResult references with objects returned by ResManager,
        // placed under the original die popup's parent.
        GameObject popup = (GameObject)ResManager.Instance.Load("UI/UI_IngameDie");
        popup.transform.parent = DiePopup.transform.parent;
        popup.transform.position = Vector3.zero;
        popup.transform.localScale = Vector3.one;
        DiePopup = popup;
        DiePopup.SetActive(false);

        popup = (GameObject)ResManager.Instance.Load("UI/UI_BattleResult_1vs1");
        // DiePopup already refers to the loaded die popup here, so the result popup gets the same
        // parent.
        popup.transform.parent = DiePopup.transform.parent;
        popup.transform.position = Vector3.zero;
        popup.transform.localScale = Vector3.one;
        GuildWarResult = popup;
        NGUITools.SetLayer(GuildWarResult, this.gameObject.layer);
        GuildWarResult.SetActive(false);
        StartCoroutine("DelaySetPos");
    }

    /// <summary>
    /// Resets both popups to the world origin again at the end of the frame, overriding any
    /// position change made during that frame.
    /// </summary>
    IEnumerator DelaySetPos() {
        yield return new WaitForEndOfFrame();
        DiePopup.transform.position = Vector3.zero;
        GuildWarResult.transform.position = Vector3.zero;
    }

    public void StartGuildWarHUD() {
        StartCoroutine(CountDown(1f));
    }

	/// <summary>
	/// Mark indices up to 120 use atlas 1, and 121 to 240 use atlas 2. For example, index 150 loads
	/// Atlas/GuildMarkAtlas_2.
	/// </summary>
	public UIAtlas GetGuildMark(int nMarkIndex) {
        int Atlasindex = 1;

        if (nMarkIndex <= 120)
            Atlasindex = 1;
        else if (nMarkIndex <= 240)
            Atlasindex = 2;

        UIAtlas pAtlas = ResManager.Instance.LoadAtlas("Atlas/GuildMarkAtlas_" + Atlasindex.ToString());

        return pAtlas;
    }

	/// <summary>
	/// Starting from the default of 4, the one-second waits show 3, 2, 1 and 0 in turn. The fifth
	/// wait reaches -1, which hides the opening and shows the member grid and play timer.
	/// </summary>
	private IEnumerator CountDown(float fTime) {
        yield return new WaitForSeconds(fTime);

        m_nTimeCnt--;
        if (m_nTimeCnt > -1) {
            OpenningTimeCnt.text = m_nTimeCnt.ToString();
            StartCoroutine(CountDown(1f));
        }
        else if(m_nTimeCnt == -1) {
            Openning.SetActive(false);
            MemberGrid.SetActive(true);
            PlayTimeLabel.enabled = true;
        }
    }

    /// <summary>
    /// nPoint is the opponent's squad point minus the local guild's, as passed from setGuildInfo.
    /// Seven bands, from below -375 up to 374 and above, each pick a string key and a color.
    /// Example: 1100 against 1000 gives 100, which falls in the 75 to 152 band and the fifth word.
    /// </summary>
    void SetMatchingWord(int nPoint) {
        if (nPoint < -375) {
            MatchingTitle.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_MATCHINGWORD01");
            MatchingTitle.color = new Color(1f, 230f / 255f, 0f);
        }
        else if (nPoint >= -375 && nPoint < -154) {
            MatchingTitle.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_MATCHINGWORD02");
            MatchingTitle.color = new Color(255f / 255f, 200f / 255f, 0f / 255f);
        }
        else if (nPoint >= -154 && nPoint < -76) {
            MatchingTitle.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_MATCHINGWORD03");
            MatchingTitle.color = new Color(255f / 255f, 150f / 255f, 0f / 255f);
        }
        else if (nPoint >= -76 && nPoint < 75) {
            MatchingTitle.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_MATCHINGWORD04");
            MatchingTitle.color = new Color(255f / 255f, 120f / 255f, 0f / 255f);
        }
        else if (nPoint >= 75 && nPoint < 153) {
            MatchingTitle.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_MATCHINGWORD05");
            MatchingTitle.color = new Color(255f / 255f, 80f / 255f, 0f / 255f);
        }
        else if (nPoint >= 153 && nPoint < 374) {
            MatchingTitle.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_MATCHINGWORD06");
            MatchingTitle.color = new Color(255f / 255f, 50f / 255f, 0f / 255f);
        }
        else if (nPoint >= 374) {
            MatchingTitle.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_MATCHINGWORD07");
            MatchingTitle.color = new Color(200f / 255f, 0f / 255f, 0f / 255f);
        }
    }

    /// <summary>
    /// The left panel always takes squad 1 and the right panel squad 0, while the grid reorders
    /// itself so the local guild is on the player side. The opening is shown, and the grid and
    /// timer stay hidden, until CountDown finishes.
    /// </summary>
    public void setGuildInfo(scGwMatchInfo scData) {
        LeftGuild.GetComponent<GuildDataControl>().InitGuildData(scData.squadInfos[1], true);
        RightGuild.GetComponent<GuildDataControl>().InitGuildData(scData.squadInfos[0], false);
        MemberGrid.GetComponent<GuildMemberGrid>().InitGuildMemberGrid(scData.squadInfos);
        Openning.SetActive(true);
        MemberGrid.SetActive(false);
        PlayTimeLabel.enabled = false;
        if (scData.squadInfos[0].GuildName == GAME.GetInstance().guildInfo.strGuildName)
            SetMatchingWord(scData.squadInfos[1].squadPoint - scData.squadInfos[0].squadPoint);
        else
            SetMatchingWord(scData.squadInfos[0].squadPoint - scData.squadInfos[1].squadPoint);
    }

    public void ReadyToPlay() {
        BattleUIControl btnCtrl = FindObjectOfType<BattleUIControl>();
        if (btnCtrl != null) {
            btnCtrl.Button.SetActive(true);
            btnCtrl.GameOption.SetActive(true);
            btnCtrl.JoyStic.SetActive(true);
        }
    }

    /// <summary>
    /// Formats seconds as 0M:SS and pads seconds below 10. For example, 130 gives 02:10 and 65
    /// gives 01:05. At 0 the label is made transparent but its text is still updated.
    /// </summary>
    public void setPlayTime(int remainTime) {
        remainPlayTime = remainTime;
        if (remainPlayTime == 0)
            PlayTimeLabel.alpha = 0;
        if(remainPlayTime%60 > 9)
            PlayTimeLabel.text = "0" + remainPlayTime / 60 + ":" + remainPlayTime % 60;
        else
            PlayTimeLabel.text = "0" + remainPlayTime  / 60 + ":0" + remainPlayTime % 60;
    }

    /// <summary>
    /// A positive WinLoseCount is passed to the result popup as a win. DelaySetPos runs again so
    /// the newly shown popup is recentered at the end of the frame. The observe popup is destroyed
    /// if one exists.
    /// </summary>
    public void setResult(scGwMatchResultGuildWar3VS3 scData) {
        MemberGrid.SetActive(false);
        PlayTimeLabel.gameObject.SetActive(false);
        GuildWarResult.SetActive(true);
        StartCoroutine("DelaySetPos");
        BattleResult1vs1Control ctrl = GuildWarResult.GetComponent<BattleResult1vs1Control>();
        ctrl.InitGuildWarResult(scData.WinLoseCount > 0 ? true : false,  scData.WinLoseCount, scData.RankPoint, scData.GuildExpPoint);
        if(DiePopup != null) {
            DiePopup.SetActive(false);
        }
        if(ObservePopup != null) {
            GameObject.DestroyObject(ObservePopup);
        }
    }
}
