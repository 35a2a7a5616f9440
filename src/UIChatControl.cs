/*
 * Runs the chat window. Start registers the window in GAME.Chat and in a static instance, and
 * adjusts its layer and background for the play mode. Unless the window is already in GM mode,
 * Start then fills the localized labels and reopens the tab saved from the last close.
 * OnClickChatTypeBtn reconfigures the channel row and input for the chosen tab, then replays
 * NetClient's stored message list into Msgctrl. AddMsg and AddGmMsg push live messages, and
 * OnClickSendMsg routes typed text by tab to NetClient sends or local notices. OnClickClose undoes
 * what Start set up: it saves the tab, clears both static references and destroys the window.
 */
using CALRERO;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using Ionic.Zlib;

/// <summary>
/// 채팅창.
/// 닫힐 때 GAME.Chat 또한 null이 되는 것에 주의.
/// </summary>
public class UIChatControl : MonoBehaviour
{
    public UILabel   Title;
    // 채널
    public UIInput   ChannelInput;
    public UILabel ChannelLabel;

    // 메시지
    public UIInput   MsgInput;
    public UILabel MsgLabel;

    public UILabel ChannelInputBtnLabel;
    public UILabel MsgInputLabel;

    // 버튼
    public ChatBtnType CurrentState;
    /// <summary>
    /// Indexed by (int)ChatBtnType: ALL through SYSTEM are 0 to 5, so the six entries cover every
    /// tab below GM, and the array order must match the enum order.
    /// </summary>
    public CustomBtnModule[] BtnList = new CustomBtnModule[6];    

    // 메시지 컨트롤러
    public UIChatMsgCtrl Msgctrl;

    public GameObject ChannelModule;
    public GameObject BtnModule;
    public GameObject CloseBtnObj;
    public GameObject BlockBtn;
    public GameObject ChannelBtn;

    public UISprite BlackBg;

    /// <summary>
    /// Cast to EGMCCChat for each locally built GM message and sent with every GM chat, so
    /// SetGmccMode must run before any GM send.
    /// </summary>
    public int gmcctype;
    private string modename;

    // 스태틱 변수
    static UIChatControl _instance = null;
    public static UIChatControl GetInstance()
    {
        return _instance;
    }

    void Start()
    {
        GAME.GetInstance().Chat = this.gameObject;

        // ChangeLayer always runs for scenario and guerilla, for battle except the guild team sub
        // mode, and for raid or elite only while no AnimateUI exists; other modes such as HOME
        // keep the prefab's layer.
        switch(GAME.GetInstance().playMode)
        {
            case PLAY_MODE.SCENARIO:
            case PLAY_MODE.GUERILLA:
                ChangeLayer();
                break;

            case PLAY_MODE.BATTLE:
                if (GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
                    ChangeLayer();
                break;

            case PLAY_MODE.RAID:
            case PLAY_MODE.ELITE:
                if (AnimateUI.GetInstance() == null)
                    ChangeLayer();
                break;
        }

        // Outside HOME the backdrop is nearly transparent (alpha 0.1) and the block list button is
        // hidden.
        if (GAME.GetInstance().playMode != PLAY_MODE.HOME)
        {
            BlackBg.alpha = 0.1f;
            BlockBtn.SetActive(false);
        }

        _instance = this;

        // GM mode skips tab setup because SetGmccMode has already set the labels and started
        // loading the GM history.
        if (CurrentState == ChatBtnType.GM)
            return;

        InitString();

		// Forced so the saved tab is applied even when CurrentState already holds the same value,
		// which would otherwise return early.
		OnClickChatTypeBtn(GAME.GetInstance().ChatCurTap, true);

		// 첫 로그인. 채팅 차단 목록을 요청한다.
        if (GAME.GetInstance().ChatBlockList == null)
        {
            UINetManager.GetInstance().RequestChatBlockList(GAME.GetInstance().accountInfo.accountID);
            bDontOpenBlock = true;
        }
    }

    private void InitString()
    {
        // 채널 인풋
		this.ChannelInput.GetComponentInChildren<UILabel>().text     = Data.GetString_UI("STRING_UI_CHATTING_002");

        // 메시지 인풋
		this.MsgInput.GetComponentInChildren<UILabel>().text          = Data.GetString_UI("STRING_UI_CHATTING_003");

		// 채팅 버튼
        this.BtnList[(int)ChatBtnType.ALL].Title.text           = Data.GetString_UI("STRING_UI_CHATTING_ALL");
        this.BtnList[(int)ChatBtnType.WORLD].Title.text         = Data.GetString_UI("STRING_UI_CHATTING_WORLD");
        this.BtnList[(int)ChatBtnType.GUILD].Title.text         = Data.GetString_UI("STRING_UI_CHATTING_GUILD");
        this.BtnList[(int)ChatBtnType.PARTY_INFO].Title.text    = Data.GetString_UI("STRING_UI_CHATTING_PARTY_INFO");
        this.BtnList[(int)ChatBtnType.WHISP].Title.text         = Data.GetString_UI("STRING_UI_CHATTING_WHISPER");
        this.BtnList[(int)ChatBtnType.SYSTEM].Title.text        = Data.GetString_UI("STRING_UI_CHATTING_SYSTEM");

		// 이동 버튼
		this.ChannelInputBtnLabel.text                                = Data.GetString_UI("STRING_UI_CHATTING_MOVE");
		this.MsgInputLabel.text                                       = Data.GetString_UI("STRING_UI_CHATTING_ENTER");
    }

    /// <summary>
    /// Switches the window into GM chat by hiding the tab buttons and channel row. When bdirect is
    /// false, a greeting is shown locally and the same text is sent to the server. The GM history
    /// is then reloaded after a frame, and NetClient's bForceGmChatting is set.
    /// </summary>
    public void SetGmccMode(int type, string mode = "", bool bdirect = false)
    {
        this.modename = mode;
        this.gmcctype = type;
        this.CurrentState = ChatBtnType.GM;
        this.BtnModule.SetActive(false);
        this.ChannelModule.SetActive(false);
        
        this.Title.text = Data.GetString_UI("STRING_UI_GMCC_LABEL_06");
        this.MsgInputLabel.text = Data.GetString_UI("STRING_UI_CHATTING_ENTER");
        this.MsgInput.GetComponentInChildren<UILabel>().text = Data.GetString_UI("STRING_UI_CHATTING_003");

        if (!bdirect)
        {
            // AddGmMsg both draws the greeting and appends it to GMMessage; InitGmccMsg below
            // clears the display at once and redraws GMMessage after the frame, so the greeting
            // shows once, from the stored list.
            GMChatData msg = new GMChatData((EGMCCChat)gmcctype, Data.GetString_MSG("STRING_MSG_GMCC_CHAT_HELLO"), string.Empty);
            AddGmMsg(msg);
            var helloMsg = Data.GetString_MSG ("STRING_MSG_GMCC_CHAT_HELLO");
            NetClient.GetInstance().SendGmccChat(this.gmcctype, helloMsg);
        }
        StartCoroutine(InitGmccMsg(true));
        NetClient.GetInstance().bForceGmChatting = true;
    }
    

    /// <summary>
    /// Repeated clicks on the current tab are ignored unless forced. The input, channel row and
    /// send button are first reset to enabled, and the branches below then disable only what each
    /// tab lacks, so every tab starts from the same baseline.
    /// </summary>
    public void OnClickChatTypeBtn(ChatBtnType type, bool bForce = false)
    {
        if (CurrentState == type && bForce == false)
            return;
        
        this.MsgInput.enabled = true;

        this.ChannelBtn.SetActive(true);
        this.ChannelModule.SetActive(true);
        
        CurrentState = type;
       
        MsgInputLabel.gameObject.GetComponentInParent<UIButton>().isEnabled = true;

        // Loops over indexes 0 to 5 and highlights only the chosen tab; GM (6) has no button.
        for(int i = 0; i < (int)ChatBtnType.GM; i += 1)
        {
            if (i == (int)type)
                BtnList[i].ChangeBtnState(true);
            else
                BtnList[i].ChangeBtnState(false);
        }

		// On the whisper tab the channel field holds the target name, up to 8 characters of free
		// text, and the change channel button is hidden.
		if (CurrentState == ChatBtnType.WHISP)
		{
			ChannelInput.GetComponentInChildren<UILabel>().text 		= Data.GetString_UI("STRING_UI_CHATTING_ENTER_NAME");
			ChannelInput.GetComponent<UIInput>().defaultText 			= Data.GetString_UI("STRING_UI_CHATTING_ENTER_NAME");
			ChannelInput.keyboardType 									= UIInput.KeyboardType.Default;
			ChannelInput.validation 									= UIInput.Validation.None;
			ChannelInput.characterLimit 								= 8;

			ChannelBtn.SetActive(false);
		}
		else if (CurrentState == ChatBtnType.GUILD || CurrentState == ChatBtnType.PARTY_INFO)
		{
			// Guild and party tabs have no channel number, so the whole channel row is hidden.
			ChannelModule.SetActive(false);                                
		}
		else if (CurrentState == ChatBtnType.SYSTEM)
		{
			ChannelInput.GetComponentInChildren<UILabel>().text 		= Data.GetString_UI("STRING_UI_CHATTING_002");
			ChannelInput.GetComponent<UIInput>().defaultText 			= Data.GetString_UI("STRING_UI_CHATTING_002");

			// The system tab is read only: message input and send button are both disabled.
			MsgInput.enabled 											= false;
			MsgInputLabel.gameObject.GetComponentInParent<UIButton>().isEnabled = false;
		}
		else
		{
			// ALL and WORLD: the field accepts digits only, up to 4 of them, and is cleared;
			// OnClickChangeChannel still rejects values outside 1 to 1000.
			ChannelInput.GetComponentInChildren<UILabel>().text 		= Data.GetString_UI("STRING_UI_CHATTING_002");
			ChannelInput.GetComponent<UIInput>().defaultText 			= Data.GetString_UI("STRING_UI_CHATTING_002");
			ChannelInput.keyboardType 									= UIInput.KeyboardType.NumberPad;
			ChannelInput.validation 									= UIInput.Validation.Integer;
			ChannelInput.characterLimit 								= 4;
			ChannelInput.value                                   		= string.Empty;
		}

        // bForce becomes InitMsg's bStart, so the forced call from Start waits until end of frame
        // before replaying messages.
        StartCoroutine(InitMsg(bForce));

        RefreshChannelLabel();
    }

    /// <summary>
    /// 채널의 경우 업데이트가 늦게 되어도 상관 없기 때문에, 메시지 받는 곳에서 일일이 처리하지 않고
    /// 채팅창 열때들만 체크한다.
    /// </summary>
    public void RefreshChannelLabel()
    {
        if (CurrentState == ChatBtnType.GUILD)
        {
			Title.text = Data.GetString_UI("STRING_UI_GUILD_CHANNEL");
        }
        else if (CurrentState == ChatBtnType.PARTY_INFO)
        {
			Title.text = Data.GetString_UI("STRING_UI_CHATTING_PARTY_INFO");
        }
        else if (CurrentState == ChatBtnType.WHISP)
        {
			Title.text = Data.GetString_UI("STRING_UI_CHATTING_WHISPER");
        }
        else
        {
			// Covers ALL, WORLD and SYSTEM, passing the current channel id as the format argument.
			Title.text = Data.GetString_UI("STRING_UI_CHATTING_005", NetClient.GetInstance().chatChannelID);
        }
    }

    /// <summary>
    /// The Clear runs immediately when the coroutine starts; only the replay is delayed when bStart
    /// is true. Entries containing "#EXTE" are control messages and are skipped, matching the
    /// filter in AddGmMsg.
    /// </summary>
    IEnumerator InitGmccMsg(bool bStart)
    {
        Msgctrl.Clear();
        if (bStart)
            yield return new WaitForEndOfFrame();

        for (int i = 0; i < NetClient.GetInstance().GMMessage.Count; i++)
        {
            if (!NetClient.GetInstance().GMMessage[i].message.Contains("#EXTE"))
                Msgctrl.SetGmChatMsg(NetClient.GetInstance().GMMessage[i], true, gameObject.layer);
        }
    }

    /// <summary>
    /// Replays the whole stored list; per tab filtering happens inside Msgctrl.SetChatMsg. Guild
    /// war notices are dropped for players without a guild, as in AddMsg.
    /// </summary>
    IEnumerator InitMsg(bool bStart)
    {
        Msgctrl.Clear();
        if (bStart)
            yield return new WaitForEndOfFrame();

        for (int i = 0; i < NetClient.GetInstance().chatMessage.Count; i++)
        {
            if (NetClient.GetInstance().chatMessage[i].chatType == CHAT_TYPE.GUILDWAR_NOTI && !(GAME.GetInstance().guildInfo.bHaveGuild))
                continue;

            Msgctrl.SetChatMsg(CurrentState, NetClient.GetInstance().chatMessage[i], true, gameObject.layer);
        }
    }

    #region 새로운 채팅 메시지 추가
    /// <summary>
    /// Handles a live incoming message and is ignored in GM mode. It passes false where the replay
    /// in InitMsg passes true.
    /// </summary>
    public void AddMsg(ChatData msg)
    {
        if (CurrentState == ChatBtnType.GM)
            return;

        if (msg.chatType == CHAT_TYPE.GUILDWAR_NOTI && !(GAME.GetInstance().guildInfo.bHaveGuild))
            return;

        Msgctrl.SetChatMsg(CurrentState, msg, false, gameObject.layer);
    }

    /// <summary>
    /// A "#EXTE#gmVote#" message opens the rating window after a delay. Other "#EXTE" messages are
    /// dropped. Plain messages are drawn and appended to GMMessage so they reappear when the window
    /// is rebuilt.
    /// </summary>
    public void AddGmMsg(GMChatData msg)
    {
        if (msg.message.Contains("#EXTE#gmVote#"))
        {
            // Started by name string, so DelayOpenRating must keep exactly this method name.
            StartCoroutine("DelayOpenRating");
        }
        else if (!msg.message.Contains("#EXTE"))
        {
            Msgctrl.SetGmChatMsg(msg, false, gameObject.layer);

            NetClient.GetInstance().GMMessage.Add(msg);
        }
    }
    #endregion

    [Obfuscation(Exclude = true)]
    IEnumerator DelayOpenRating()
    {
        // After one second it attaches the rating window under the UI root, clears the GM history,
        // and closes this chat window.
        yield return new WaitForSeconds(1.0f);

        GameObject rating = (GameObject)ResManager.Instance.Load("UI/UI_Rating");

        rating.transform.parent = NGUITools.GetRoot(this.gameObject).transform;
        rating.transform.localScale = Vector3.one;
        rating.transform.localPosition = Vector3.zero;

        // 문의 내용들
        rating.GetComponent<RaitingControl>().InitOptionString();
        NetClient.GetInstance().GMMessage.Clear();
        OnClickClose();
    }

    /// <summary>
    /// Saves the current tab so the next Start reopens it. It then clears the static instance,
    /// GAME.Chat and any AnimateUI reference before closing the touch keyboard spacer and
    /// destroying the window.
    /// </summary>
    public void OnClickClose()
    {
        GAME.GetInstance().ChatCurTap = this.CurrentState;

        _instance = null;
        GAME.GetInstance().Chat = null;

        if( AnimateUI.GetInstance() )
        {
            AnimateUI.GetInstance().Chatting = null;
        }

		TouchKeyboardSpacer.Close();
        DestroyImmediate(this.gameObject);
    }

    #region 버튼 핸들러들

    /// <summary>
    /// The whisper tab uses the field for a name, so it is ignored there. For example, "25" sets
    /// and sends channel 25 and sets CurGuildChatType to 2, while "0", "1001" or "abc" only push a
    /// local notice. The field is cleared in both cases.
    /// </summary>
    public void OnClickChangeChannel()
    {
        if (CurrentState == ChatBtnType.WHISP)
            return;

        int nchannel;

        if (int.TryParse(this.ChannelInput.value, out nchannel) 
            && nchannel >= 1 && nchannel <= 1000)
        {
            NetClient.GetInstance().chatChannelID = nchannel;

            NetClient.GetInstance().SendChangeChannel(NetClient.GetInstance().chatChannelID);

            NetClient.GetInstance().CurGuildChatType = 2;
        }
        else
        {
            NetClient.GetInstance().pushChatMessage(new ChatData(CHAT_TYPE.NOTICE_LOCAL, Data.GetString_MSG("STRING_UI_CHATTING_07"), 0, 0));
        }

        ChannelInput.value = string.Empty;
    }

    /// <summary>
    /// 채팅 버튼
    /// </summary>
	public void OnClickSendMsg()
    {
        if (NetClient.GetInstance().fChatBlockTime != 0)
        {
            // The block time is divided by 60 and truncated, with a minimum of 1: 150 gives 2, and
            // 30 gives 0, raised to 1. This branch returns before the input is cleared.
            int isecond = (int)(NetClient.GetInstance().fChatBlockTime / 60f);
            if (isecond == 0)
                isecond = 1;

            string TimeString = string.Format(Data.GetString_MSG("STRING_MSG_CHATTING_GMCC_CHATBLOCK"), GAME.GetInstance().accountInfo.strAccountName, isecond);
            NetClient.GetInstance().pushChatMessage(new ChatData(CHAT_TYPE.FORCE_MSG, TimeString, 0, 0));
            return;
        }

        // Whitespace-only input sends nothing but still reaches the clear at the end.
        if (MsgInput.value.Trim().Length >= 1 )
        {
            if (CurrentState == ChatBtnType.GM)
            {
                // GM text is sent unfiltered and drawn locally through AddGmMsg, which also stores
                // it in GMMessage.
                GMChatData msg = new GMChatData((EGMCCChat)gmcctype,MsgInput.value, string.Empty);
                AddGmMsg(msg);
                var textValue = MsgInput.value;
                NetClient.GetInstance().SendGmccChat(this.gmcctype, textValue);
            }
            else if (CurrentState == ChatBtnType.PARTY_INFO)
            {
                // The party tab never sends; it always answers with a local notice.
                NetClient.GetInstance().pushChatMessage(new ChatData(CHAT_TYPE.PARTY_NOTICE, Data.GetString_MSG("STRING_MSG_CHATTING_NO_JOIN_PARTY"), 0, 0));
            }
            else
            {
                // Every non-GM send passes through the text filter first.
                string filterdText = Data.GetFilteredText(MsgInput.value);

                if (CurrentState == ChatBtnType.WHISP)
                {
                    if (ChannelInput.value.Trim().Length >= 1)
                    {
                        // Whispering to one's own name returns early, leaving the typed text in
                        // the field.
                        if (ChannelInput.value.Equals(GAME.GetInstance().accountInfo.strAccountName))
                            return;
                        // The payload is "sender@target : text", for example "A@B : hi";
                        // UIChatMSGModule splits on " : " and '@' to recover both names.
                        NetClient.GetInstance().SendChat(CHAT_TYPE.WHISP, GAME.GetInstance().accountInfo.strAccountName + "@" + ChannelInput.value + " : " + filterdText,
                           GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, ChannelInput.value);
                    }
                    else
                    {
                        NetClient.GetInstance().pushChatMessage(new ChatData(CHAT_TYPE.WHISP_NOTICE, Data.GetString_MSG("STRING_MSG_CHATTING_NO_NAME"), 0, 0));
                    }
                }
                else if (CurrentState == ChatBtnType.GUILD)
                {
                    if (GAME.GetInstance().guildInfo.bHaveGuild)
                    {
                        NetClient.GetInstance().SendChat(CHAT_TYPE.GUILD, GAME.GetInstance().accountInfo.strAccountName + " : " + filterdText,
                           GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
                    }
                    else
                    {
                        NetClient.GetInstance().pushChatMessage(new ChatData(CHAT_TYPE.GUILD_NOTICE, Data.GetString_MSG("STRING_MSG_CHATTING_NO_JOIN_GUILD"), 0, 0));
                    }
                }
                else if (CurrentState == ChatBtnType.WORLD || CurrentState == ChatBtnType.ALL)
                {
                    // While bChat2secblock is set, further sends on these tabs produce only a
                    // notice. The flag is raised here together with Startcount2Sec, before the
                    // send.
                    if (NetClient.GetInstance().bChat2secblock)
                    {
                        NetClient.GetInstance().pushChatMessage(new ChatData(CHAT_TYPE.CHAT_2SEC, Data.GetString_MSG("STRING_MSG_CHATTING_NO_2SEC"), 0, 0));
                    }
                    else
                    {
                        NetClient.GetInstance().bChat2secblock = true;
                        NetClient.GetInstance().Startcount2Sec();
                        NetClient.GetInstance().SendChat(CHAT_TYPE.CHAT, GAME.GetInstance().accountInfo.strAccountName + " : " + filterdText,
                            GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
                    }
                }
                else
                {
                    NetClient.GetInstance().SendChat(CHAT_TYPE.CHAT, GAME.GetInstance().accountInfo.strAccountName + " : " + filterdText,
                            GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
                }
            }
        }

        MsgInput.value = string.Empty;
    }

    /// <summary>
    /// Loads the block list window under AnimateUI, keeps it in m_ChatBlock and fills it. If both
    /// inventory and mission screens exist, the mission layer wins because it is applied last.
    /// </summary>
    public void OnClickBlock()
    {
        // 정지창열자
        AnimateUI.GetInstance().m_ChatBlock = (GameObject)ResManager.Instance.Load("UI/UI_ChatBlockList");

        AnimateUI.GetInstance().m_ChatBlock.transform.parent = AnimateUI.GetInstance().gameObject.transform;
        AnimateUI.GetInstance().m_ChatBlock.transform.localScale = Vector3.one;
        AnimateUI.GetInstance().m_ChatBlock.transform.localPosition = Vector3.zero;
			
        AnimateUI.GetInstance().m_ChatBlock.GetComponent<UIChatBlock>().InitBlockList();

        if (InventoryControl.GetInstance() != null)
            NGUITools.SetLayer(AnimateUI.GetInstance().m_ChatBlock, 13);

        if (MissionControl.GetInstance() != null)
            NGUITools.SetLayer(AnimateUI.GetInstance().m_ChatBlock, 17);
    }

    public void OnClickAll()
    {
        this.OnClickChatTypeBtn(ChatBtnType.ALL);
    }

    public void OnClickWorld()
    {
        this.OnClickChatTypeBtn(ChatBtnType.WORLD);
    }

    public void OnClickGuild()
    {
        // The notice only appears when entering the guild tab while in a guild; players without a
        // guild still switch tabs, silently.
        if (CurrentState != ChatBtnType.GUILD && GAME.GetInstance().guildInfo.bHaveGuild)
        {
            NetClient.GetInstance().pushChatMessage(new ChatData(CHAT_TYPE.GUILD_NOTICE, Data.GetString_MSG("STRING_MSG_CHATTING_ENTER_GUILD_CHANNEL"), 0, 0));
        }
        this.OnClickChatTypeBtn(ChatBtnType.GUILD);
    }

    public void OnClickPartyInfo()
    {
        this.OnClickChatTypeBtn(ChatBtnType.PARTY_INFO);
    }

    public void OnClickWhisp()
    {
        this.OnClickChatTypeBtn(ChatBtnType.WHISP);
    }
    
    public void OnReqWhip(string name)
    {
        // Runs first so the field is configured for names (8 character limit) before the name is
        // written; if whisper is already the tab, the switch returns early and only the name
        // changes.
        this.OnClickChatTypeBtn(ChatBtnType.WHISP);
        ChannelInput.value = name;
    }

    public void OnClickSystem()
    {
        this.OnClickChatTypeBtn(ChatBtnType.SYSTEM);
    }



    #endregion

    /// <summary>
    /// Values double as BtnList indexes; GM is the bound for the button loop in OnClickChatTypeBtn.
    /// </summary>
    public enum ChatBtnType
    {
        ALL,
        WORLD,
        GUILD,
        PARTY_INFO,
        WHISP,
        SYSTEM,
        GM,
        TYPE_MAX,
        NONE,
    }

    /// <summary>
    /// Raised by Start when the block list is requested on first open.
    /// </summary>
    public bool bDontOpenBlock = false;
    /// <summary>
    /// Moves this object and every active descendant to layer 12; GetComponentsInChildren includes
    /// the object itself and skips inactive children.
    /// </summary>
    private void ChangeLayer()
    {
        this.gameObject.layer = 12;
        Transform[] objs = this.gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < objs.Length; ++i)
            objs[i].gameObject.layer = 12;
    }
}
