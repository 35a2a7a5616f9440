using CALRERO;
using UnityEngine;

/// <summary>
/// Another player's character sheet, opened from a friend list, a ranking, a guild or the chat: the
/// character itself (FriendPawn), name, level and skill souls, and the add-friend button.
/// </summary>
public class FriendInfoControl : MonoBehaviour
{
	private static FriendInfoControl _instance;

	public UILabel Name;
	public UILabel Level;
	public UILabel GuildName;
	public GameObject CharacterSpawnObj;
	public GameObject[] SoulCards;
	public UIButton AddFriendBtn;

	public Friend FriendData;
	public GameObject FriendPawn;
	public GameObject SoulInfoPopup;
	public GameObject TwoBtnPopup;

	private FRIEND_LIST_TYPE m_eType;

	public static FriendInfoControl GetInstance()
	{
		return _instance;
	}

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public void InitFriendInfo(Friend friendData, FRIEND_LIST_TYPE eType, bool bGlobalFriend = false)
	{
		this.FriendData = friendData;
		this.m_eType = eType;
		this.Name.text = friendData.strName;
		this.Level.text = friendData.GetSelectFriend().nLevel.ToString();
		if (this.GuildName != null)
		{
			this.GuildName.text = friendData.strGuildName;
		}
		if (this.FriendPawn != null)
		{
			Object.DestroyImmediate(this.FriendPawn);
		}
		this.FriendPawn = this.CharacterSpawnObj.GetComponent<CharacterSpawn>().SpawnFriend(friendData);
		for (int i = 0; i < this.SoulCards.Length; i++)
		{
			SoulCardBtnInfo card = this.SoulCards[i].GetComponent<SoulCardBtnInfo>();
			if (i < friendData.SkillSoulList.Count)
			{
				card.InitSoulCard(i, friendData.SkillSoulList[i], true);
			}
			else
			{
				card.InitEmptySoulCard(null);
			}
		}
		// Friends and players reached from another server can't be asked again.
		this.AddFriendBtn.isEnabled = !friendData.bIsFriend && eType != FRIEND_LIST_TYPE.FRIEND && !bGlobalFriend;
	}

	/// <summary>
	/// Turns the add-friend button off once the request was made (or the server says they already
	/// are friends).
	/// </summary>
	public void SetEnableBtn()
	{
		this.AddFriendBtn.isEnabled = false;
	}

	public void OnClickClose()
	{
		AnimateUI.GetInstance().CloseFriendInfo();
	}

	public void OnClickAddFriend()
	{
		PopupControl popup = PopupControl.TwoButton(base.transform);
		popup.Message = this.FriendData.strName;
		popup.SetConfirmBtn(this.OnClickAddFriendConfirm, null);
		this.TwoBtnPopup = popup.gameObject;
	}

	private void OnClickAddFriendConfirm()
	{
		UINetManager.GetInstance().RequestFriendRequest(GAME.GetInstance().accountInfo.accountID, this.FriendData.nAID);
		this.SetEnableBtn();
	}
}
