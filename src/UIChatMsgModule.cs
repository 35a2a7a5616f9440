/*
 * Renders a single chat line. InitMsgInfo takes a ChatData or GMChatData, records the line's type,
 * sender ids and name, formats MainText and writes the time as HH:mm. For ChatData the format is
 * chosen by chat type, and many types carry fields packed into the message string with '@', '^' or
 * " : " as separators, which SetLabelFormat splits. The recorded state is read later by
 * OnClickMsg: in HOME mode it opens a user info window for another player's chat, guild or whisper
 * line, or accepts a party invite from a recruitment line.
 */
using CALRERO;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIChatMSGModule : MonoBehaviour
{
    /// <summary>
    /// Components run from 0 to 1, so each byte value is divided by 255: SystemColor is (1, about
    /// 0.45, 0). These are public fields, so values set in the inspector take their place.
    /// </summary>
    public Color SystemColor = new Color(255f / 255f, 115f / 255f, 0);
    public Color NoticeColor = new Color(255f / 255f, 195f / 255f, 0);
    public Color NormalColor = new Color(240f / 255f, 220f / 255f, 200f / 255f);
    public Color GuildColor = new Color(0, 220f/255f, 0);
    public Color PartyColor = new Color(110f / 255f, 110f / 255f, 220f / 255f);
    public Color WhispColor = new Color(1, 100f / 255f, 1);
    public Color GMColor = new Color(100f / 255f, 1, 1);
    public Color GuildWarNoti = new Color(9f / 255f, 244f / 255f, 147.0f/255f);

    public UILabel MainText;
    public UILabel TimeLabel;

    public UISprite PartyInfoBg;

    /// <summary>
    /// Copied from ChatData; nAid is compared with the local account id in OnClickMsg to ignore the
    /// player's own lines.
    /// </summary>
    private long nCid = 0L;
    private long nAid = 0L; 

    /// <summary>
    /// Can differ from the message type: whisper failure replies become WHISP_NOTICE so OnClickMsg
    /// does nothing for them.
    /// </summary>
    private CHAT_TYPE curtype;
    /// <summary>
    /// Taken from the fourth '^' field of a PARTY_INFO message and passed to the invite accept
    /// call.
    /// </summary>
    private long nPartyID;
    /// <summary>
    /// Starts as the name passed to InitMsgInfo; the whisper branch of SetLabelFormat overwrites it
    /// with the sender parsed from the message.
    /// </summary>
    public string username = string.Empty;

    public void InitMsgInfo(ChatData msgdata, string name)
    {
        curtype = msgdata.chatType;

        if (msgdata.chatType == CHAT_TYPE.WHISP)
        {
            // Failed whispers arrive as WHISP with a message key as their text.
            if (msgdata.message.Equals("STRING_MSG_CHATTING_NO_USER") || msgdata.message.Equals("STRING_MSG_CHATTING_NO_CONNECT"))
            {
                curtype = CHAT_TYPE.WHISP_NOTICE;
            }
        }

        // Party recruitment and guild war lines show the background sprite; only guild war lines
        // also tint it.
        if (msgdata.chatType == CHAT_TYPE.PARTY_INFO)
        {
            PartyInfoBg.enabled = true;
        }

		if (msgdata.chatType == CHAT_TYPE.GUILDWAR_NOTI)
		{
			PartyInfoBg.enabled = true;
			PartyInfoBg.color = GuildWarNoti;
		}

        username = name;
        nAid = msgdata.nAID;
        nCid = msgdata.nCID;

        // Must follow the username assignment, because the whisper branch of SetLabelFormat
        // replaces username.
        SetLabelFormat(MainText, msgdata);
        
        TimeLabel.text = msgdata.t.ToString("HH:mm");
    }

    /// <summary>
    /// The GM overload leaves nAid and username untouched and sets curtype to GM, so OnClickMsg
    /// takes no action on GM lines.
    /// </summary>
    public void InitMsgInfo(GMChatData msgdata)
    {
        curtype = CHAT_TYPE.GM;
        SetGmLabelFromat(MainText, msgdata);
        TimeLabel.text = msgdata.t.ToString("HH:mm");
    }

    /// <summary>
    /// Branches are tested in order and the first match wins. Any text containing "STRING_MSG"
    /// without '@' is treated as a message key whatever its type, and the label only changes when
    /// the lookup returns something other than the key itself.
    /// </summary>
    public void SetLabelFormat(UILabel label, ChatData data)
    {
		if (data.message.Contains("STRING_MSG") && !data.message.Contains("@"))
        {
            label.supportEncoding = true;
            label.color = SystemColor;

			if (Data.GetString_MSG(data.message) != data.message)
            {
                label.text = "[ " + Data.GetString_MSG(data.message) + " ]";
            }
        }
        else if (data.chatType == CHAT_TYPE.CHAT)
        {
            // Player text keeps encoding off, so NGUI markup typed by players is shown literally.
            label.supportEncoding = false;
            label.text = "[ " + Data.GetString_UI("STRING_UI_CHATTING_WORLD") + " ]" + data.message;
            label.color = NormalColor;
        }
        else if (data.chatType == CHAT_TYPE.PARTY_INFO)
        {
            label.supportEncoding = false;
            label.color = (PartyColor);

            // The format is "a^b^c^id": the first three fields fill the recruitment message, and
            // the fourth is parsed as a long, so "x^y^z^42" gives nPartyID 42.
            string[] texts = data.message.Split(new char[] { '^' });
            label.text = Data.GetString_MSG("STRING_MSG_3PVE_PARTY_RECURT", texts[0], texts[1], texts[2]);
            nPartyID = long.Parse(texts[3]);
        }
        else if (data.chatType == CHAT_TYPE.GUILD)
        {
            label.supportEncoding = false;
            // With " : " present this is ordinary guild chat, shown with a guild prefix and the
            // text before the first '@'. Otherwise the part up to the first ']' is kept with
            // encoding on, followed by the 3v3 label and that same first field.
            string[] texts = data.message.Split(new char[] { '@' });
            int ichatindex = data.message.IndexOf(" : ");
            if (ichatindex != -1)
            {
                label.color = GuildColor;
                label.text = "[ " + Data.GetString_UI("STRING_UI_CHATTING_GUILD") + " ]" + texts[0];
            }
            else
            {
                ichatindex = data.message.IndexOf("]");
                label.supportEncoding = true;
                label.text = data.message.Substring(0, ichatindex + 1) + "[ " + Data.GetString_UI("STRING_UI_MAIN_BATTLE_PVP_G3VS3") + " ]" + texts[0];
            }
        }
        else if (data.chatType == CHAT_TYPE.ITEM)
        {
            label.supportEncoding = true;
            // Fields are "name@kind@value@id": [0] the player name, [1] the branch below, [2] a
            // grade, level or count, and [3] a table id for soul or item lookups.
            string[] itemInfo = data.message.Split(new char[] { '@' });

            switch (itemInfo[1])
            {
                case "SOULSTAR":
                    {
                        int nSID = int.Parse(itemInfo[3]);
                        List<string> SoulInfo = Data.GetInstance().SOUL_Dic[nSID];

                        // Only grades 4 and 5 have texts; any other grade leaves the label
                        // unchanged.
                        if (int.Parse(itemInfo[2]) == 4)
                        {
                            label.text = Data.GetString_MSG("STRING_MSG_CHATTING_GET_SOUL_4Grade", itemInfo[0], Data.GetString_NAMING(SoulInfo[0]));
                        }

                        else if (int.Parse(itemInfo[2]) == 5)
                        {
                            label.text = Data.GetString_MSG("STRING_MSG_CHATTING_GET_SOUL_5Grade", itemInfo[0], Data.GetString_NAMING(SoulInfo[0]));
                        }
                    }
                    break;
                case "SOULGRADE":
                    {
                        int nSID = int.Parse(itemInfo[3]);
                        List<string> SoulInfo = Data.GetInstance().SOUL_Dic[nSID];

                        // Only values 8, 9 and 10 map to the Legend texts; others leave the label
                        // unchanged.
                        if (int.Parse(itemInfo[2]) == 8)
                        {
                            label.text = Data.GetString_MSG("STRING_MSG_CHATTING_GET_SOUL_Legend", itemInfo[0], Data.GetString_NAMING(SoulInfo[0]));
                        }

                        else if (int.Parse(itemInfo[2]) == 9)
                        {
                            label.text = Data.GetString_MSG("STRING_MSG_CHATTING_GET_SOUL_Legend+1", itemInfo[0], Data.GetString_NAMING(SoulInfo[0]));
                        }
                        else if (int.Parse(itemInfo[2]) == 10)
                        {
                            label.text = Data.GetString_MSG("STRING_MSG_CHATTING_GET_SOUL_Legend+2", itemInfo[0], Data.GetString_NAMING(SoulInfo[0]));
                        }
                    }
                    break;
                case "ITEMGET":
                    {
                        int nIID = int.Parse(itemInfo[3]);
                        List<string> ItemInfo = Data.GetInstance().ITEM_BASE_Dic[nIID];
                        label.text = Data.GetString_MSG("STRING_MSG_CHATTING_GET_ITEM_5Grade", itemInfo[0], Data.GetString_NAMING(ItemInfo[0]));
                    }
                    break;
                case "ITEMLEVEL":
                    {
                        int nIID = int.Parse(itemInfo[3]);
                        List<string> ItemInfo = Data.GetInstance().ITEM_BASE_Dic[nIID];
                        label.text = Data.GetString_MSG("STRING_MSG_CHATTING_GET_ITEM_5Grade_5Enchant", itemInfo[0], Data.GetString_NAMING(ItemInfo[0]), itemInfo[2]);
                    }
                    break;
                case "VIP":
                    {
                        label.text = Data.GetString_MSG("STRING_MSG_CHATTING_GET_VIP", itemInfo[0], itemInfo[2]);
                    }
                    break;
                case "EXPEDITION":
                    {
                        label.text = Data.GetString_MSG("STRING_MSG_CHATTING_EXPEDITION_ALLCLEAR", itemInfo[0]);
                    }
                    break;
                case "SOULCREATE":
                    {
                        string SoulName = Data.GetString_NAMING(Data.GetInstance().SOUL_Dic[int.Parse(itemInfo[3])][0]);
                        label.text = Data.GetString_MSG("STRING_MSG_CHATTING_GET_SOUL_RARE", itemInfo[0], itemInfo[2], SoulName);
                    }
                    break;
               case "ITEM_REFINING":
                    {
						label.text = Data.GetString_MSG("STRING_MSG_CHATTING_GET_ITEM_REFINING_LVUP", itemInfo[0], itemInfo[2]);
                    }
                    break;
				case "SHOPCARD":
					{
						// Only 30, 90 and 365 have texts; any other value leaves the label
						// unchanged.
						switch(CALRERO.SafeConvert.ToInt32(itemInfo[2]))
						{
							case 30:	{label.text = Data.GetString_MSG("STRING_MSG_CHATTING_BUY_CARD1", itemInfo[0]);}	break;
							case 90:	{label.text = Data.GetString_MSG("STRING_MSG_CHATTING_BUY_CARD2", itemInfo[0]);}	break;
							case 365:	{label.text = Data.GetString_MSG("STRING_MSG_CHATTING_BUY_CARD3", itemInfo[0]);}	break;
						}
					}
					break;
            }
        }
        else if (data.chatType == CHAT_TYPE.NOTICE)
        {
            // The message fills the format argument; supportEncoding is not touched here.
            label.text = Data.GetString_UI("STRING_UI_CHATTING_004", data.message);
            label.color = NoticeColor;
        }
        else if (data.chatType == CHAT_TYPE.NOTICE_LOCAL
            || data.chatType == CHAT_TYPE.WHISP_NOTICE
            || data.chatType == CHAT_TYPE.GUILD_NOTICE
            || data.chatType == CHAT_TYPE.PARTY_NOTICE
            || data.chatType == CHAT_TYPE.CHAT_2SEC)
        {
            // These carry text that is already localized, such as the GetString_MSG results pushed
            // by the chat window, and only wrap it in brackets.
            label.supportEncoding = true;
            label.color = SystemColor;
            label.text = "[ " + data.message + " ]";
        }
        else if (data.chatType == CHAT_TYPE.GUILD_LOGIN)
        {
            label.supportEncoding = true;
            label.color = new Color(0f, 1f, 200f / 255f);
            label.text = "[ " + Data.GetString_UI("STRING_UI_CHATTING_GUILD") + " ]" + data.message;
        }
        else if (data.chatType == CHAT_TYPE.GUILD_JOIN)
        {
            label.supportEncoding = true;
            label.color = new Color(1f, 0.29411766f, 0);
            label.text = "[ " + Data.GetString_UI("STRING_UI_CHATTING_GUILD") + " ]" + data.message;
        }
        else if (data.chatType == CHAT_TYPE.WHISP)
        {
            label.supportEncoding = true;

            if (data.message.Equals("STRING_MSG_CHATTING_NO_USER") || data.message.Equals("STRING_MSG_CHATTING_NO_CONNECT"))
            {
                label.color = SystemColor;
                label.text = "[ " + Data.GetString_MSG(data.message) + " ]";
                return;
            }

            // For "A@B : hi", nameGroup is "A@B", so names[0] is the sender A and names[1] the
            // target B. The receiver sees "from A" and the sender sees "to B". That phrase
            // replaces the name group in the escaped message, and both sides are escaped so the
            // Replace matches.
            int ichatindex = data.message.IndexOf(" : ");
            string nameGroup = string.Empty;
            if (ichatindex != -1)
            {
                nameGroup = data.message.Substring(0, ichatindex);
            }

            string[] names = nameGroup.Split(new char[] { '@' });
            label.color = WhispColor;

            string strwhisp;
            if (!GAME.GetInstance().accountInfo.strAccountName.Equals(names[0]))
            {
                strwhisp = Data.GetString_UI("STRING_UI_CHATTING_WHISPER_FROM", NGUIText.EscapeSymbols(names[0]));
            }
            else
            {
                strwhisp = Data.GetString_UI("STRING_UI_CHATTING_WHISPER_TO", NGUIText.EscapeSymbols(names[1]));
            }

            // Stores the sender so OnClickMsg opens the sender's info.
            username = names[0];

            label.text = "[ " + Data.GetString_UI("STRING_UI_CHATTING_WHISPER") + " ]" + NGUIText.EscapeSymbols(data.message).Replace(NGUIText.EscapeSymbols(nameGroup), strwhisp);
        }
		else if (data.chatType == CHAT_TYPE.GUILDWAR_NOTI)
		{
			label.supportEncoding = true;
			// The message holds the two team names as "first@second", used as the two format
			// arguments.
			string[] name = (data.message).Split(new char[] { '@' });

			label.text = string.Format(Data.GetString_MSG("STRING_MSG_GUILDBATTLE_MATCHINGANOTEHERTEAM"), name[0], name[1]);
		}
        else if (data.chatType == CHAT_TYPE.FORCE_MSG
            || data.chatType == CHAT_TYPE.GMCC_NOTI)
        {
            // Forced messages such as the chat block notice are shown verbatim in the system
            // color.
            label.supportEncoding = true;
            label.color = SystemColor;
            label.text = data.message;
        }
    }

    private void SetGmLabelFromat(UILabel label, GMChatData data)
    {
        // A line without a GM name is shown under the local account name in the normal color;
        // otherwise it is shown under the GM name in GMColor.
        if (data.gmName.Equals(string.Empty))
        {
            label.color = NormalColor;
            label.text = "[ " + GAME.GetInstance().accountInfo.strAccountName + " ] : " + data.message;
        }
        else
        {
            label.color = GMColor;
            label.text = "[" + data.gmName + "] : " + data.message;
        }
    }

    

    /// <summary>
    /// Acts only in HOME mode and never on the player's own lines. Chat, guild and whisper lines
    /// open a user info window placed on this line's layer, and party recruitment lines accept the
    /// invite stored in nPartyID.
    /// </summary>
    public void OnClickMsg()
    {
        if (GAME.GetInstance().playMode != PLAY_MODE.HOME)
            return;

        if (nAid == GAME.GetInstance().accountInfo.accountID)
            return;

        if (curtype == CHAT_TYPE.CHAT || curtype == CHAT_TYPE.GUILD || curtype == CHAT_TYPE.WHISP)
        {
            // 상세보기창열자
            GameObject UserInfo = (GameObject)ResManager.Instance.Load("UI/UI_ChatUserInfo");
            UserInfo.transform.parent = AnimateUI.GetInstance().gameObject.transform;
            UserInfo.transform.localScale = Vector3.one;
            UserInfo.transform.localPosition = Vector3.zero;

            UserInfo.GetComponent<UIChatUserInfo>().InitUserInfo(nAid, username);
            NGUITools.SetLayer(UserInfo, this.gameObject.layer);
        }
        else if (curtype == CHAT_TYPE.PARTY_INFO)
        {
            NetClient.GetInstance().OnPartyAcceptInviteByChat(nPartyID);
        }
        else
            return;
    }
}
