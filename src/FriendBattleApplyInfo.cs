/*
 * Popup that offers an automatic or a real-time battle against one friend, who is remembered by
 * account ID and name from InitFriendBattlePopup; that call must run before either button is used.
 * Auto sends the match request at once. Real-time first asks for confirmation in a two-button
 * popup, and its confirm callback sends the same request.
 */
using UnityEngine;

public class FriendBattleApplyInfo : MonoBehaviour
{
	public UILabel AutoDescription;
	public UILabel RealTimeDescription;

	public UIButton AutoBtn;
	public UIButton RealTimeBtn;

	long 	m_nFriendAID;
	string 	m_strFriendName;

	public void InitFriendBattlePopup(long nFriendAID, string strFriendName)
	{
		m_nFriendAID 	= nFriendAID;
		m_strFriendName = strFriendName;
		InitString();
	}
	
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickAutoBattle()
	{
		// Both play mode fields are set before the request is sent; the level and class come from
		// the currently selected character.
		GAME.GetInstance().playMode = CALRERO.PLAY_MODE.BATTLE;
		GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.BATTLE_FRIEND;
		
		int myLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
		
		NetClient.GetInstance().SendMatchFriend(myLevel,
		                                        5,
		                                        m_nFriendAID,
		                                        GAME.GetInstance().getSelectedCharacterInfo().nClassType
		                                        );
	}
	
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickRealTimeBattle()
	{
		// The popup is parented to FriendControl's transform, and the stored friend name fills the
		// message format.
		PopupControl popup = PopupControl.TwoButton(FriendControl.GetInstance().transform);
		popup.SetConfirmBtn(OnClickBattleConfirm, null);
		popup.Message = Data.GetString_MSG("STRING_MSG_FRIEND_BATTLE_CHALLENGE_SEND", m_strFriendName);
	}
	
	/// <summary>
	/// Runs the same steps as OnClickAutoBattle, but only after the player confirms.
	/// </summary>
	[CALRERO.Attributes.UsedImplicitly]
	void OnClickBattleConfirm()
	{
		GAME.GetInstance().playMode = CALRERO.PLAY_MODE.BATTLE;
		GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.BATTLE_FRIEND;
		
		int myLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
		
		NetClient.GetInstance().SendMatchFriend(myLevel,
		                                        5,
		                                        m_nFriendAID,
		                                        GAME.GetInstance().getSelectedCharacterInfo().nClassType
		                                        );
	}
	
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickClose()
	{
		DestroyImmediate(gameObject);
	}
	
	void InitString()
	{
		AutoBtn.title.text = Data.GetString_UI("STRING_UI_FRIEND_BATTLE_AUTO");
		RealTimeBtn.title.text = Data.GetString_UI("STRING_UI_FRIEND_BATTLE_REAL");
		AutoDescription.text = Data.GetString_UI("STRING_UI_FRIEND_BATTLE_AUTO_DESC");
		RealTimeDescription.text = Data.GetString_UI("STRING_UI_FRIEND_BATTLE_REAL_DESC");
	}
}
