/*
 * Drives the guild information panel. InitGuildInfo fills the player's own guild view from a
 * server JSON object, and InitOtherGuildInfo fills a reduced view of another guild. The JSON also
 * sets fields such as level, experience, master flag, donation list and attendance count, which
 * the click handlers and UpdateLevelExp read later, so one of the Init methods has to run before
 * those handlers. Handlers either open child prefabs under this object or send guild requests
 * through UINetManager. The panel switches between an info section and a donation section, where a
 * three-way toggle picks the donation tier that is sent with the request.
 */
using System;
using UnityEngine;
using System.Globalization;

public class UIGuildInfo : MonoBehaviour
{
	/// <summary>
	/// Capacity read from "guildmaxusercnt"; it is shown as the denominator of the member count.
	/// </summary>
	private int guildMemberMaxNum;

	private long guildid;

	public int guildLevel;

	public int guildexp;

	/// <summary>
	/// Yesterday's attendance count from "yesterdaycheck", passed to the skill info window when it
	/// opens.
	/// </summary>
	private int nYesterdayAttendence;

	/// <summary>
	/// Guild state from "guildstate", handed to the manager window; only InitGuildInfo sets it.
	/// </summary>
	private int guildtype;

	/// <summary>
	/// True when the logged-in account ID equals "masteraid"; it decides what the manage button
	/// does and whether the introduction and notice editors open.
	/// </summary>
	private bool bGuildMaster;

	/// <summary>
	/// Selected donation tier: 0 means nothing is selected, and 1 to 3 match GiveTogBtns[0] to [2];
	/// the number is sent as the donation request argument.
	/// </summary>
	private int nSelectedToggleIndex;

	public UILabel GuildMemberLabel;

	public UIGuildMemberGridCtrl GridCtrl;

	public UIGuildMemberGridCtrl GiveGridCtrl;

	/// <summary>
	/// Passed unchanged to the member grids as their start type.
	/// </summary>
	public int nStartType;

	public UnityEngine.GameObject TabModule;

	public UISprite GuildMark;

	public UILabel GuildLevel;

	public UILabel GuildName;

	public UILabel GuildExpLabel;

	public UILabel GuildRanking;

	public UILabel GuildRankingPoint;

	public UILabel GuildPoint;

	public UILabel GuildPointPoint;

	public UILabel IntroduceNameLabel;

	public UILabel IntroduceLabel;

	public UIButton AttendentBtn;

	public UISprite AttendentCheck;

	public UISprite AttendentLight;

	public UIButton GuildManageBtn;

	private UIGuildBridge Bridge;

	public UnityEngine.GameObject GuildManager;

	public UnityEngine.GameObject GuildSkill;

	public UnityEngine.GameObject InfoSection;

	public UnityEngine.GameObject GiveSection;

	public UILabel AnnounceNameLabel;

	public UILabel AnnounceLabel;

	public UIButton SkillInfoBtn;

	public UIButton CheckBtn;

	public UILabel YesterdayCheckLabel;

	public UILabel TodayCheckLabel;

	public UIButton ShopBtn;

	public UIButton InfoGiveBtn;

	public UISlider GuildExp;

	public UISprite ManageSpr;

	public UILabel MaterTitle;

	public UILabel SharedFormMasterName;

	public UILabel GuildExpTitle;

	public UILabel GuildExpInfo;

	public UISlider GuildExp1;

	public UILabel GuildNeedExpTitle;

	public UILabel GuildNeedExpPoint;

	public UISprite GuildMark1;

	public UILabel GuildLevel1;

	public UILabel GuildName1;

	public UILabel GuildExpTitle1;

	public UILabel GuildExpLabel1;

	public UILabel GuildRanking1;

	public UILabel GuildRankingPoint1;

	public UILabel GuildPoint1;

	public UILabel GuildPointPoint1;

	public UILabel GiveToggleValue1;

	public UILabel GiveToggleValue2;

	public UILabel GiveToggleValue3;

	/// <summary>
	/// Donation tier buttons; the entry at index i stands for tier i + 1 and pairs with the
	/// GiveTogCheckers entry at the same index.
	/// </summary>
	public UIButton[] GiveTogBtns = new UIButton[3];

	public UISprite[] GiveTogCheckers = new UISprite[3];

	public UILabel GiveLabel;

	public UISprite GiveBtnLight;

	public UILabel BackInfoLable;

	public UIButton GiveBtn;

	/// <summary>
	/// Donation list from "donationlist", kept so that OnClickMoveGiveBtn can fill the donation
	/// grid later without a new request.
	/// </summary>
	public JSONObject GiveList;

	/// <summary>
	/// Set by OnClickCheck just before the attendance request; the next InitGuildInfo call clears
	/// it and plays the attendance effect once.
	/// </summary>
	private bool bNeedCheckEffect;

	private void Start()
	{
		this.InitString();
	}

	/// <summary>
	/// Fills fixed captions from the UI string table and the three donation costs from constants;
	/// most widgets are null-checked, so references left unassigned are skipped.
	/// </summary>
	private void InitString()
	{
		this.GuildRanking.text = Data.GetString_UI("STRING_UI_GUILD_RANK");
		if (this.GuildRanking1)
		{
			// The "1" widgets mirror the primary ones, so they copy the text that was just set.
			this.GuildRanking1.text = this.GuildRanking.text;
		}
		this.GuildPoint.text = Data.GetString_UI("STRING_UI_GUILD_POINT");
		if (this.GuildPoint1)
		{
			this.GuildPoint1.text = this.GuildPoint.text;
		}
		this.IntroduceNameLabel.text = Data.GetString_UI("STRING_UI_GUILD_INTRODUCE");
		if (this.ShopBtn)
		{
			this.ShopBtn.title.text = Data.GetString_UI("STRING_UI_GUILD_SHOP");
		}
		if (this.InfoGiveBtn)
		{
			this.InfoGiveBtn.title.text = Data.GetString_UI("STRING_UI_GUILD_DONATION");
		}
		if (this.SkillInfoBtn)
		{
			this.SkillInfoBtn.title.text = Data.GetString_UI("STRING_UI_GUILD_SKILL_INTRODUCE");
		}
		if (this.CheckBtn)
		{
			this.CheckBtn.title.text = Data.GetString_UI("STRING_UI_GUILD_ATTENDANCE_CHECK");
		}
		if (this.GiveLabel)
		{
			this.GiveLabel.text = Data.GetString_UI("STRING_UI_GUILD_DONATION_CONFIRM");
		}
		if (this.BackInfoLable)
		{
			this.BackInfoLable.text = Data.GetString_UI("STRING_UI_GUILD_INFO");
		}
		if (this.AnnounceNameLabel)
		{
			this.AnnounceNameLabel.text = Data.GetString_UI("STRING_UI_GUILD_ANNOUNCE");
		}
		if (this.GiveTogBtns[0])
		{
			this.GiveTogBtns[0].title.text = Data.GetString_UI("STRING_UI_GUILD_DONATION_SELECT_01");
		}
		if (this.GiveTogBtns[1])
		{
			this.GiveTogBtns[1].title.text = Data.GetString_UI("STRING_UI_GUILD_DONATION_SELECT_02");
		}
		if (this.GiveTogBtns[2])
		{
			this.GiveTogBtns[2].title.text = Data.GetString_UI("STRING_UI_GUILD_DONATION_SELECT_03");
		}
		if (this.GiveToggleValue1)
		{
			this.GiveToggleValue1.text = Data.GetConstInt("DEF_GUILD_DONATION_1_USE_GOLD").ToString();
		}
		if (this.GiveToggleValue2)
		{
			this.GiveToggleValue2.text = Data.GetConstInt("DEF_GUILD_DONATION_2_USE_RUBY").ToString();
		}
		if (this.GiveToggleValue3)
		{
			this.GiveToggleValue3.text = Data.GetConstInt("DEF_GUILD_DONATION_3_USE_RUBY").ToString();
		}
		if (this.GuildNeedExpTitle)
		{
			this.GuildNeedExpTitle.text = Data.GetString_UI("STRING_UI_GUILD_EXP_INFO");
		}
	}

	public void InitGuildInfo(JSONObject json)
	{
		// Master status comes from comparing the account ID with "masteraid". Non-masters get a
		// leave caption instead, with the title moved to the button centre and the manage icon
		// hidden.
		if (GAME.GetInstance().accountInfo.accountID == json.GetInt("masteraid"))
		{
			this.bGuildMaster = true;
			this.GuildManageBtn.title.text = Data.GetString_UI("STRING_UI_GUILD_MANAGE");
		}
		else
		{
			this.bGuildMaster = false;
			this.GuildManageBtn.title.transform.localPosition = Vector3.zero;
			this.GuildManageBtn.title.text = Data.GetString_UI("STRING_UI_GUILD_LEAVE");
			this.ManageSpr.enabled = false;
		}
		this.GuildExpTitle.text = Data.GetString_UI("STRING_UI_BOSSRAID_RESULT_EXP");
		this.GuildExpTitle1.text = this.GuildExpTitle.text;
		this.guildMemberMaxNum = json.GetInt("guildmaxusercnt");
		this.guildid = json.GetLong("guildid");
		this.guildtype = json.GetInt("guildstate");
		this.guildLevel = json.GetInt("guildlevel");
		this.YesterdayCheckLabel.text = Data.GetString_UI("STRING_UI_GUILD_ATTENDANCE_YESTERDAY") + json.GetInt("yesterdaycheck") + " " + Data.GetString_UI("STRING_UI_GUILD_PERSON");
		this.nYesterdayAttendence = json.GetInt("yesterdaycheck");
		this.TodayCheckLabel.text = Data.GetString_UI("STRING_UI_GUILD_ATTENDANCE_TODAY") + json.GetInt("todaycheck") + " " + Data.GetString_UI("STRING_UI_GUILD_PERSON");
		this.SetGuildMark(json.GetInt("guildmark"));
		this.GuildName.text = json.GetString("guildname");
		this.GuildName1.text = this.GuildName.text;
		this.GuildPointPoint.text = json.GetInt("guildrankingpoint").ToString();
		this.GuildPointPoint1.text = this.GuildPointPoint.text;
		this.IntroduceLabel.text = json.GetString("guildintroduce");
		this.AnnounceLabel.text = json.GetString("guildnotice");
		this.GuildRankingPoint.text = json.GetInt("guildrank") + Data.GetString_UI("STRING_UI_BATTLE_CLEAR_009");
		this.GuildRankingPoint1.text = this.GuildRankingPoint.text;
		// Bridge is looked up among the parents here, and the non-master path of
		// OnClickGuildManage uses it, so that handler depends on this method having run.
		this.Bridge = base.gameObject.GetComponentInParent<UIGuildBridge>();
		this.Bridge.InfoTapMemberCountSet(json.GetInt("guildusercnt"), this.guildMemberMaxNum);
		this.GuildLevel.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + this.guildLevel;
		this.GuildLevel1.text = this.GuildLevel.text;
		// Both grids get the same joiner list and master ID; the final true marks the
		// donation-view grid.
		this.GridCtrl.InitGrid(this.nStartType, json["guildjoiner"], json.GetInt("masteraid"), false);
		this.GiveGridCtrl.InitGrid(this.nStartType, json["guildjoiner"], json.GetInt("masteraid"), true);
		// Only a "Y" value changes the attendance controls: the button is disabled, the check mark
		// is shown and the light is hidden.
		if (json.GetString("isattend") == "Y")
		{
			this.AttendentBtn.isEnabled = false;
			this.AttendentCheck.enabled = true;
			this.AttendentLight.enabled = false;
		}
		// When guildLevel equals the number of GUILD_Dic entries there is no next level, so the
		// bars are zeroed instead of reading GUILD_Dic[guildLevel + 1].
		if (this.guildLevel != Data.GetInstance().GUILD_Dic.Count)
		{
			this.GuildExp.value = this.calGuildExp(json.GetInt("guildexp"));
			this.GuildExp1.value = this.GuildExp.value;
		}
		else
		{
			this.GuildExp.value = 0f;
			this.GuildExp1.value = 0f;
		}
		this.guildexp = json.GetInt("guildexp");
		if (this.guildLevel != Data.GetInstance().GUILD_Dic.Count)
		{
			// Shows progress within the current level over the next level's requirement, for
			// example "150 / 400" in the calGuildExp example.
			this.GuildNeedExpPoint.text = this.calShowExp(this.guildexp) + " / " + Data.GetInstance().GUILD_Dic[this.guildLevel + 1][0];
		}
		else
		{
			this.GuildNeedExpPoint.text = "0 / 0";
		}
		// No level guard is needed here because calGuildExp itself returns 0 at the top level,
		// which gives "0.0%".
		this.GuildExpLabel.text = string.Format("{0:F1}%", this.calGuildExp(json.GetInt("guildexp")) * 100f);
		this.GuildExpLabel1.text = this.GuildExpLabel.text;
		this.GiveList = json["donationlist"];
		if (this.bNeedCheckEffect)
		{
			this.bNeedCheckEffect = false;
			// The effect is parented under TodayCheckLabel with unit scale and takes on the
			// label's world position and rotation.
			UnityEngine.GameObject gameObject = (UnityEngine.GameObject)ResManager.Instance.Load("effect/EF_UI_Chat_attendance");
			gameObject.transform.parent = this.TodayCheckLabel.gameObject.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.position = this.TodayCheckLabel.gameObject.transform.position;
			gameObject.transform.rotation = this.TodayCheckLabel.gameObject.transform.rotation;
		}
	}

	/// <summary>
	/// Redraws the level, bars and needed-experience text from the stored guildLevel and guildexp
	/// fields without new JSON. It follows the same top-level rule as InitGuildInfo and writes
	/// "0.0%" explicitly.
	/// </summary>
	public void UpdateLevelExp()
	{
		if (this.guildLevel != Data.GetInstance().GUILD_Dic.Count)
		{
			this.GuildExp.value = this.calGuildExp(this.guildexp);
			this.GuildExp1.value = this.GuildExp.value;
			this.GuildExpLabel.text = string.Format("{0:F1}%", this.calGuildExp(this.guildexp) * 100f);
			this.GuildExpLabel1.text = this.GuildExpLabel.text;
		}
		else
		{
			this.GuildExp.value = 0f;
			this.GuildExp1.value = 0f;
			this.GuildExpLabel.text = "0.0%";
			this.GuildExpLabel1.text = this.GuildExpLabel.text;
		}
		this.GuildLevel.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + this.guildLevel.ToString();
		this.GuildLevel1.text = this.GuildLevel.text;
		if (this.guildLevel != Data.GetInstance().GUILD_Dic.Count)
		{
			this.GuildNeedExpPoint.text = this.calShowExp(this.guildexp) + " / " + Data.GetInstance().GUILD_Dic[this.guildLevel + 1][0];
		}
		else
		{
			this.GuildNeedExpPoint.text = "0 / 0";
		}
	}

	/// <summary>
	/// Returns progress inside the current level as a fraction. The exp value is cumulative, so the
	/// method sums GUILD_Dic[i][0] for levels 1 to guildLevel, subtracts that sum, and divides by
	/// the next level's requirement. Example: at level 2, with entries 100, 200 and 400 and curExp
	/// 450, the result is (450 - 300) / 400 = 0.375, shown as 37.5%.
	/// </summary>
	private float calGuildExp(int curExp)
	{
		float result;
		if (this.guildLevel != Data.GetInstance().GUILD_Dic.Count)
		{
			int num = 0;
			for (int i = 1; i < this.guildLevel + 1; i++)
			{
				num += int.Parse(Data.GetInstance().GUILD_Dic[i][0]);
			}
			result = (curExp - num) / float.Parse(Data.GetInstance().GUILD_Dic[this.guildLevel + 1][0], CultureInfo.InvariantCulture);
		}
		else
		{
			result = 0f;
		}
		return result;
	}

	/// <summary>
	/// Does the same subtraction as calGuildExp without the division; in that example it returns
	/// 150.
	/// </summary>
	private int calShowExp(int curExp)
	{
		int result;
		if (this.guildLevel != Data.GetInstance().GUILD_Dic.Count)
		{
			int num = 0;
			for (int i = 1; i < this.guildLevel + 1; i++)
			{
				num += int.Parse(Data.GetInstance().GUILD_Dic[i][0]);
			}
			result = curExp - num;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Fills the view of another guild. Unlike InitGuildInfo it sets no master flag, Bridge,
	/// attendance, experience bar or donation list, and it writes the member count as text, such as
	/// "12 / 30" between the member and person captions.
	/// </summary>
	public void InitOtherGuildInfo(JSONObject json)
	{
		this.guildMemberMaxNum = json.GetInt("guildmaxusercnt");
		this.guildid = json.GetLong("guildid");
		this.guildLevel = json.GetInt("guildlevel");
		this.SetGuildMark(json.GetInt("guildmark"));
		this.GuildName.text = json.GetString("guildname");
		this.GuildPointPoint.text = json.GetInt("guildrankingpoint").ToString();
		this.IntroduceLabel.text = json.GetString("guildintroduce");
		this.GuildMemberLabel.text = string.Concat(new object[]
		{
			Data.GetString_UI("STRING_UI_GUILD_MEMBER"),
			" ",
			json.GetInt("guildusercnt"),
			" / ",
			this.guildMemberMaxNum.ToString(),
			" ",
			Data.GetString_UI("STRING_UI_GUILD_PERSON")
		});
		this.GuildLevel.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + this.guildLevel;
		this.GridCtrl.InitGrid(this.nStartType, json["guildjoiner"], json.GetInt("masteraid"), false);
		this.MaterTitle.text = Data.GetString_UI("STRING_UI_GUILD_INFO_MASTER");
		this.SharedFormMasterName.text = json.GetString("mastername");
		this.GuildRankingPoint.text = json.GetInt("guildrank") + Data.GetString_UI("STRING_UI_BATTLE_CLEAR_009");
	}

	/// <summary>
	/// Guild marks are split across atlases: indexes up to 120 load GuildMarkAtlas_1 and 121 to 240
	/// load GuildMarkAtlas_2. For example, mark 150 uses atlas 2 with sprite "guild_mark_150".
	/// GuildMark1 is updated only when it is assigned.
	/// </summary>
	private void SetGuildMark(int nMarkIndex)
	{
		int num = 1;
		if (nMarkIndex <= 120)
		{
			num = 1;
		}
		else if (nMarkIndex <= 240)
		{
			num = 2;
		}
		UIAtlas uIAtlas = ResManager.Instance.LoadAtlas("Atlas/GuildMarkAtlas_" + num.ToString());
		this.GuildMark.atlas = uIAtlas;
		this.GuildMark.spriteName = "guild_mark_" + nMarkIndex.ToString();
		if (this.GuildMark1)
		{
			this.GuildMark1.atlas = uIAtlas;
			this.GuildMark1.spriteName = "guild_mark_" + nMarkIndex.ToString();
		}
	}

	/// <summary>
	/// For a master, the UI_GuildManager prefab is created under this panel and given the guild ID
	/// and state. For others, a two-button popup opens, and confirming it runs SendLeaveMsg.
	/// </summary>
	public void OnClickGuildManage()
	{
		if (this.bGuildMaster)
		{
			this.GuildManager = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_GuildManager");
			this.GuildManager.transform.parent = base.gameObject.transform;
			this.GuildManager.transform.localScale = Vector3.one;
			this.GuildManager.transform.localPosition = Vector3.zero;
			this.GuildManager.GetComponent<UIGuildManager>().InitBaseData(this.guildid, this.guildtype, true);
		}
		else
		{
			this.Bridge.TwoButtonPopup(Data.GetString_MSG("STRING_MSG_GUILD_WARNING_LEAVE"), new PopupControl.ButtonClicked(this.SendLeaveMsg), 0, null);
		}
	}

	/// <summary>
	/// Master-only: opens the text input window with argument 1, while OnClickNoticeText opens the
	/// same prefab with 2.
	/// </summary>
	public void OnClickIntroduceText()
	{
		if (!this.bGuildMaster)
		{
			return;
		}
		UnityEngine.GameObject gameObject = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_GuildTextInput");
		gameObject.transform.parent = base.gameObject.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.GetComponent<UIGuildTextInput>().InitBaseInfo(1);
	}

	public void OnClickNoticeText()
	{
		if (!this.bGuildMaster)
		{
			return;
		}
		UnityEngine.GameObject gameObject = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_GuildTextInput");
		gameObject.transform.parent = base.gameObject.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.GetComponent<UIGuildTextInput>().InitBaseInfo(2);
	}

	/// <summary>
	/// Sends the leave request with the player's own account ID as both arguments and state code 3.
	/// </summary>
	public void SendLeaveMsg()
	{
		UINetManager.GetInstance().OnReqGuildJoinerStateChange(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.accountID, 3, string.Empty);
	}

	/// <summary>
	/// Opens the skill info window with yesterday's attendance and the current guild level.
	/// </summary>
	public void OnClickSkillInfo()
	{
		this.GuildSkill = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_GuildSkillInfo");
		this.GuildSkill.transform.parent = base.gameObject.transform;
		this.GuildSkill.transform.localScale = Vector3.one;
		this.GuildSkill.transform.localPosition = Vector3.zero;
		this.GuildSkill.GetComponent<UIGuildSkillInfo>().InitSkillData(this.nYesterdayAttendence, this.guildLevel);
	}

	/// <summary>
	/// Sets the guild shop type on AnimateUI before it plays the transition and requests the guild
	/// shop list.
	/// </summary>
	public void OnClickShopBtn()
	{
		AnimateUI.GetInstance().m_eShopType = CALRERO.SHOP_TYPE.SHOP_GUILD;
		AnimateUI.GetInstance().PlayForward(CALRERO.UI_ANIMATION.GUILD_MAIN_FRIEND, false);
		UINetManager.GetInstance().OnRequestCommonShopList(GAME.GetInstance().accountInfo.accountID, CALRERO.SHOP_TYPE.SHOP_GUILD);
	}

	/// <summary>
	/// Characters below level 10 only get a message. Otherwise the effect flag is set before the
	/// request with state code 4, so the following refresh can show the effect.
	/// </summary>
	public void OnClickCheck()
	{
		if (GAME.GetInstance().getSelectedCharacterInfo().nLevel < 10)
		{
			HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().transform, Data.GetString_MSG("STRING_MSG_GUILD_INFO"), CALRERO.UI_ID.NONE);
			return;
		}
		this.bNeedCheckEffect = true;
		UINetManager.GetInstance().OnReqGuildStateChange(GAME.GetInstance().accountInfo.accountID, 4, string.Empty);
	}

	public void OnClickCloseOtherGuildInfo()
	{
		AnimateUI.GetInstance().CloseOtherGuildInfo();
	}

	/// <summary>
	/// Uses the same level-10 gate, then requires a selected tier, and sends state code 6 with the
	/// tier as a string, for example "2".
	/// </summary>
	public void OnClickGiveBtn()
	{
		if (GAME.GetInstance().getSelectedCharacterInfo().nLevel < 10)
		{
			HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().transform, Data.GetString_MSG("STRING_MSG_GUILD_INFO"), CALRERO.UI_ID.NONE);
			return;
		}
		if (this.nSelectedToggleIndex == 0)
		{
			HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().transform, Data.GetString_MSG("STRING_MSG_GUILD_DONATION_NO_SELECT"), CALRERO.UI_ID.NONE);
			return;
		}
		UINetManager.GetInstance().OnReqGuildStateChange(GAME.GetInstance().accountInfo.accountID, 6, this.nSelectedToggleIndex.ToString());
	}

	/// <summary>
	/// Switches to the donation section and fills its list from the GiveList stored by
	/// InitGuildInfo. It also clears the tier selection, disables the donate button when guildInfo
	/// says the player already donated today, and resets the scroll view.
	/// </summary>
	public void OnClickMoveGiveBtn()
	{
		this.TabModule.SetActive(false);
		this.InfoSection.SetActive(false);
		this.GiveSection.SetActive(true);
		this.GiveSection.GetComponentInChildren<UIGuildGiveListGridCtrl>().InitGrid(this.GiveList, false);
		this.GiveGridCtrl.ChangeViewType(2);
		this.ClearToggleInfo();
		if (GAME.GetInstance().guildInfo.bTodayDonate)
		{
			this.GiveBtn.isEnabled = false;
			this.GiveBtnLight.enabled = false;
		}
		this.GiveGridCtrl.GetComponentInParent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Returns to the info section and puts the member grid back into view type 1.
	/// </summary>
	public void OnClickMoveInfoBtn()
	{
		this.TabModule.SetActive(true);
		this.InfoSection.SetActive(true);
		this.GiveSection.SetActive(false);
		this.GridCtrl.ChangeViewType(1);
	}

	public void SelectGiveToggle1()
	{
		this.SelectGiveToggle(1);
	}

	public void SelectGiveToggle2()
	{
		this.SelectGiveToggle(2);
	}

	public void SelectGiveToggle3()
	{
		this.SelectGiveToggle(3);
	}

	/// <summary>
	/// Picking the tier that is already selected clears it back to 0; picking another tier moves
	/// the check mark to it.
	/// </summary>
	public void SelectGiveToggle(int nNum)
	{
		if (this.nSelectedToggleIndex == nNum)
		{
			this.ClearToggleInfo();
		}
		else
		{
			this.nSelectedToggleIndex = nNum;
			this.SetTogState(nNum);
		}
	}

	public void ClearToggleInfo()
	{
		this.SetTogState(0);
		this.nSelectedToggleIndex = 0;
	}

	/// <summary>
	/// Enables only the checker whose tier (i + 1) equals _nIndex, so passing 0 hides all three.
	/// </summary>
	private void SetTogState(int _nIndex)
	{
		for (int i = 0; i < this.GiveTogBtns.Length; i++)
		{
			if (i + 1 == _nIndex)
			{
				this.GiveTogCheckers[i].enabled = true;
			}
			else if (i + 1 != _nIndex)
			{
				this.GiveTogCheckers[i].enabled = false;
			}
		}
	}
}
