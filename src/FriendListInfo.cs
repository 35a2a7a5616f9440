using CALRERO;
using UnityEngine;

/// <summary>
/// One row of a friend list. Its buttons pick this row's friend (FriendControl.SelectedFriend) and
/// send the request they stand for: view, send a key, delete, invite, accept or decline; a friend's
/// battle button opens the friend battle popup.
/// </summary>
public class FriendListInfo : MonoBehaviour
{
	public UISprite ClassIcon;
	public UILabel Name;
	public UILabel Level;
	public UILabel LastAccess;
	public UIButton KeyBtn;
	public GameObject[] TypeButtons;

	private int m_nIndex;
	private FRIEND_LIST_TYPE m_eType;
	private Friend m_friend;

	public void InitFriendList(int index, FRIEND_LIST_TYPE eType, Friend friend)
	{
		this.m_nIndex = index;
		this.m_eType = eType;
		this.m_friend = friend;
		this.Name.text = friend.strName;
		this.Level.text = friend.nLevel.ToString();
		this.ClassIcon.spriteName = "cha_change_icon_pc" + friend.nClassType;
		this.LastAccess.text = (friend.nLastAccess / 3600).ToString();
		if (this.KeyBtn != null)
		{
			this.KeyBtn.gameObject.SetActive(eType == FRIEND_LIST_TYPE.FRIEND);
			this.KeyBtn.isEnabled = friend.nKeySpanTime <= 0;
		}
		// One button set a list kind: friend, recommendation, waiting.
		for (int i = 0; i < this.TypeButtons.Length; i++)
		{
			this.TypeButtons[i].SetActive(i == this.GetButtonSet());
		}
	}

	private int GetButtonSet()
	{
		if (this.m_eType == FRIEND_LIST_TYPE.FRIEND)
		{
			return 0;
		}
		return (this.m_eType == FRIEND_LIST_TYPE.WAIT) ? 2 : 1;
	}

	private long Select()
	{
		FriendControl.GetInstance().SelectedFriend = this.m_nIndex;
		return GAME.GetInstance().accountInfo.accountID;
	}

	public void OnClickInfo()
	{
		UINetManager.GetInstance().RequestFriendCharInfo(this.Select(), this.m_friend.nAID, this.m_eType, this.m_friend.strName);
	}

	public void OnClickSendKey()
	{
		JSONObject aidList = JSONObject.CreateArray();
		aidList.Put(this.m_friend.nAID);
		UINetManager.GetInstance().RequestSendKeyFriend(this.Select(), aidList, this.m_eType, this.m_friend.strName);
	}

	public void OnClickDelete()
	{
		this.Select();
		PopupControl popup = PopupControl.TwoButton(FriendControl.GetInstance().transform);
		popup.Message = this.m_friend.strName;
		popup.SetConfirmBtn(this.OnClickDeleteConfirm, null);
		FriendControl.GetInstance().TwoBtnPopup = popup.gameObject;
	}

	private void OnClickDeleteConfirm()
	{
		UINetManager.GetInstance().RequestDeleteFriend(this.Select(), this.m_friend.nAID);
	}

	/// <summary>
	/// Challenges this friend: the friend battle popup offers an automatic or a real-time battle.
	/// </summary>
	public void OnClickBattle()
	{
		this.Select();
		AnimateUI.GetInstance().OpenFriendBattlePopup(this.m_friend.nAID, this.m_friend.nClassType, this.m_friend.nLevel, this.m_friend.strName);
	}

	public void OnClickInvite()
	{
		UINetManager.GetInstance().RequestFriendRequest(this.Select(), this.m_friend.nAID);
	}

	public void OnClickAccept()
	{
		UINetManager.GetInstance().RequestAcceptFriend(this.Select(), this.m_friend.nAID, false);
	}

	public void OnClickReject()
	{
		UINetManager.GetInstance().RequestRejectFriend(this.Select(), this.m_friend.nAID, false);
	}
}
