/*
 * Drives the friend-recommendation panel. InitRecommend stores the counts and the claimed reward
 * indices, writes the localized text, and clears the grid. It then shows or hides the recommended
 * friend, marks completed rewards and rebuilds the grid. Separately, an invite can be sent as an
 * SMS, and MakeSocialButton clones a template icon.
 */
using System;
using System.Collections.Generic;
using CALRERO;
using UnityEngine;
public class RecommendControl : MonoBehaviour
{
	public UILabel Title;
	public UILabel Title2;
	public UILabel RecommendCount;
	public UILabel RewardCount;
	public UILabel PlayerRecommendTitle;
	public UILabel RecommendMeTitle;
	public UILabel EmptyMsg;
	public GameObject PlayerRecommend;
	public GameObject RecommendGrid;
	public UIImageButton[] RewardButton;
	public UILabel[] DescriptionLabel;
	public UILabel[] CountLabel;
	public UISprite[] CompleteSprite;
	public UILabel[] CompleteLabel;
	public GameObject SocialIconOriginal;
	private int m_nRecommendCnt;
	private int m_nRewardCnt;
	/// <summary>
	/// InitRecommend replaces this with the caller's list reference rather than a copy.
	/// </summary>
	private List<int> m_rewardList = new List<int>();
	public List<int> RewardList
	{
		get
		{
			return this.m_rewardList;
		}
	}
	private GameObject MakeSocialButton(string normal, string pressed, string callbackFunction)
	{
		// The clone shares the template's parent and position. The normal sprite also serves for
		// hover and disabled, and callbackFunction becomes the UIButtonMessage method name.
		GameObject gameObject = UnityEngine.Object.Instantiate(this.SocialIconOriginal);
		gameObject.transform.parent = this.SocialIconOriginal.transform.parent;
		gameObject.transform.localPosition = this.SocialIconOriginal.transform.localPosition;
		gameObject.transform.localScale = Vector3.one;
		gameObject.GetComponent<UIImageButton>().normalSprite = normal;
		gameObject.GetComponent<UIImageButton>().hoverSprite = normal;
		gameObject.GetComponent<UIImageButton>().disabledSprite = normal;
		gameObject.GetComponent<UIImageButton>().pressedSprite = pressed;
		gameObject.GetComponent<UISprite>().spriteName = normal;
		gameObject.GetComponent<UIButtonMessage>().functionName = callbackFunction;
		gameObject.SetActive(true);
		return gameObject;
	}
	public void OnClickInviteKakao()
	{
	}
	private string EscapeURL(string source)
	{
		return WWW.EscapeURL(source).Replace("+", "%20");
	}
	public void OnClickInviteMMS()
	{
		string text = Data.GetString_MSG("STRING_MSG_FRIEND_SOCIAL_INVITE_MESSAGE");
		// The body is the invite text, a blank line, then a line carrying the account name.
		text = text + "\n\n" + Data.GetString_MSG("STRING_MSG_FRIEND_SOCIAL_INVITE_PERSON", new object[]
		{
			GAME.GetInstance().accountInfo.strAccountName
		});
		// The "sms:" URL asks the device to open its messaging app with the body filled in.
		Application.OpenURL("sms:?body=" + this.EscapeURL(text));
	}
	public void InitRecommend(int nRewardCnt, int nRecommendCount, List<int> rewardIndex)
	{
		this.m_nRecommendCnt = nRecommendCount;
		this.m_nRewardCnt = nRewardCnt;
		this.m_rewardList = rewardIndex;
		this.InitString();
		// Old entries are removed before the grid is rebuilt below.
		if (this.RecommendGrid.GetComponent<AddItem>().ItemCount > 0)
		{
			this.RecommendGrid.GetComponent<AddItem>().DestroyAllItem();
		}
		Friend recommendedFriend = FriendControl.GetInstance().RecommendedFriend;
		// An ID above 0 shows the friend and hides the empty message. An ID of exactly 0 hides the
		// friend entry, and a negative ID changes neither.
		if (recommendedFriend.nAID > 0L)
		{
			this.EmptyMsg.enabled = false;
			this.PlayerRecommend.GetComponent<FriendListInfo>().InitFriendList(0, FRIEND_LIST_TYPE.MY_RECOMMEND, recommendedFriend);
		}
		else if (recommendedFriend.nAID == 0L)
		{
			this.PlayerRecommend.SetActive(false);
		}
		this.SetRewardBtn(rewardIndex);
		this.RecommendGrid.GetComponent<FriendGridControl>().InitFriendGrid(FRIEND_LIST_TYPE.RECOMMEND);
	}
	private void OpenReducePopup()
	{
		PopupControl popupControl = PopupControl.OneButton(this);
		popupControl.Message = Data.GetString_MSG("STRING_MSG_FRIEND_RECOMMEND_LACK");
	}
	public void SetRewardBtn(List<int> rewardIndex)
	{
		// An empty list returns at once. Marks are only ever turned on, so marks shown earlier
		// stay visible.
		if (rewardIndex.Count == 0)
		{
			return;
		}
		for (int i = 0; i < this.CompleteSprite.Length; i++)
		{
			for (int j = 0; j < rewardIndex.Count; j++)
			{
				// Reward indices are 1-based: [1, 3] turns on sprites 0 and 2.
				if (i == rewardIndex[j] - 1)
				{
					this.CompleteSprite[i].gameObject.SetActive(true);
				}
			}
		}
	}
	private void InitString()
	{
		this.Title.text = Data.GetString_UI("STRING_UI_FRIEND_LABEL_025");
		this.Title2.text = Data.GetString_UI("STRING_UI_FRIEND_LABEL_004");
		this.PlayerRecommendTitle.text = Data.GetString_UI("STRING_UI_FRIEND_LABEL_030");
		this.RecommendMeTitle.text = Data.GetString_UI("STRING_UI_FRIEND_LABEL_032");
		string text = Data.GetString_UI("STRING_UI_FRIEND_LABEL_019");
		// The localized text has a {0} placeholder that takes the reward count.
		text = string.Format(text, this.m_nRewardCnt);
		this.RewardCount.text = text;
		text = Data.GetString_UI("STRING_UI_FRIEND_LABEL_033");
		text = string.Format(text, this.m_nRecommendCnt);
		this.RecommendCount.text = text;
		this.EmptyMsg.text = Data.GetString_UI("STRING_UI_FRIEND_LABEL_031");
		this.DescriptionLabel[0].text = Data.GetString_UI("STRING_UI_FRIEND_LABEL_026");
		this.DescriptionLabel[1].text = Data.GetString_UI("STRING_UI_FRIEND_LABEL_027");
		this.DescriptionLabel[2].text = Data.GetString_UI("STRING_UI_FRIEND_LABEL_028");
		this.DescriptionLabel[3].text = Data.GetString_UI("STRING_UI_FRIEND_LABEL_029");
		// Four completion labels are expected, all with the same text.
		for (int i = 0; i < 4; i++)
		{
			this.CompleteLabel[i].text = Data.GetString_UI("STRING_UI_ACHIEVE_LABEL_006");
		}
	}
}
