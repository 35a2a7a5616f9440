/*
 * Runs a notice popup. Init builds one list row per notice through AddItem, fills each row's
 * title, tag and style sprite, then selects the requested notice. Selecting a notice disables that
 * row's button and shows the body in a scrollable label. A notice whose body is still null
 * triggers a server request; RespondGlobalNotice then writes the returned body into the shared
 * item and selects it. Links in the body open through Application.OpenURL, and confirm destroys
 * the popup after its reverse tween.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using CALRERO;
using CALRERO.Attributes;

using SimpleJSON;

public class GlobalNoticeControl : MonoBehaviour
{
	public const string PREFAB = "UI/UI_GlobalNoticePopup";

	public sealed class Item
	{
		public int index; //실제 번호
        public eGlobalNoticeType style;
        public eGlobalNoticeTag tag;
        public string title;
        public string body;
	}

	public UILabel Title;

	public UIGrid NoticeListGrid;
	public GameObject NoticeItemObject;

	public UILabel NoticeBodyLabel;
	public UILabel ConfirmBtnLabel;
	public UIScrollView NoticeBodyDrag;

	private List<GameObject> noticeItemList;
    private List<Item> noticeDataList;

	public void Init(List<Item> noticeList , int notice_idx)
	{
		noticeDataList = noticeList; 
		InitString(); 
		AddItem item = NoticeListGrid.GetComponent<AddItem>();
        noticeItemList = item.InitItems(noticeList.Count, NoticeItemObject, Vector2.one, true, true, false);
		
		for (int i = 0; i < noticeList.Count; i++)
		{
			UILabel title = noticeItemList[i].GetChildComponent<UILabel>("Title");
			UILabel tag = noticeItemList[i].GetChildComponent<UILabel>("Tag");

			UISprite styleSprite = noticeItemList[i].GetChildComponent<UISprite>("Style");
			UISprite tagSprite = noticeItemList[i].GetChildComponent<UISprite>("TagSprite");

			AddItem.Index idx = noticeItemList[i].GetComponent<AddItem.Index>();
			// The row stores the notice's own index, not its list position. Clicks and selection
			// both compare against this value.
			idx.Value = noticeList[i].index; 

			noticeItemList[i].GetComponent<UIButton>().SetParameterSelf();
			
			title.text = noticeList[i].title;
			string tagParam =null;
			switch(noticeList[i].tag)
			{
				case eGlobalNoticeTag.SYSTEM: tagParam = "STRING_UI_LOGIN_NOTICE_TAG_01"; break;
				case eGlobalNoticeTag.EVENT: tagParam = "STRING_UI_LOGIN_NOTICE_TAG_02"; break;
				case eGlobalNoticeTag.PROMOTION: tagParam = "STRING_UI_LOGIN_NOTICE_TAG_03"; break;
			}
			// A tag outside SYSTEM, EVENT and PROMOTION hides both the tag label and its sprite.
			// Otherwise the sprite is sized to the label width plus 35.
			if (tagParam == null)
			{
				tag.gameObject.SetActive(false);
				tagSprite.gameObject.SetActive(false);
			}
			else
			{
				tag.text = Data.GetString_UI(tagParam);
				tagSprite.width = tag.width + 35;
			}

			// Styles other than HOT and NEW leave the sprite name empty.
			string spriteName = string.Empty;
			switch (noticeList[i].style)
			{
				case eGlobalNoticeType.HOT : 
					spriteName = "notice_style_hot"; break;
				case eGlobalNoticeType.NEW: 
					spriteName = "notice_style_new"; break;
			}
			styleSprite.spriteName = spriteName;
		}

		SelectNoticeItem(notice_idx);
	}

	private void InitString()
	{
		Title.text = Data.GetString_UI("STRING_UI_AVATARMAKE_004");
		ConfirmBtnLabel.text = Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_010");
	}

	private Item FindNotice(int index)
	{
		// Index 0 counts as no notice and returns null without searching.
		if (index == 0)return null;

        return noticeDataList.Find(x => x.index == index);
	}

    private void SelectNoticeItem(int noticeIndex)
	{
		if (noticeDataList.Count == 0)
		{
			return;
		}
		
		// An unknown or zero index falls back to the first notice in the list, and its index
		// becomes the one marked selected.
		Item item = FindNotice(noticeIndex);
		if (item == null)
		{
			item = noticeDataList[0];
			noticeIndex = item.index;
		}
		
		for (int i = 0; i < noticeItemList.Count; i++)
		{
			int idx = (int)noticeItemList[i].GetComponent<AddItem.Index>();
			// Only the selected row's button is disabled, which marks it as current and ignores
			// repeat clicks on it.
			noticeItemList[i].GetComponent<UIButton>().isEnabled = !(noticeIndex == idx);
		}

		// ResizeHeight lets the label grow to fit the body text before ClampContent is restored.
		// The height is then raised to at least the panel's clip height.
		NoticeBodyLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
		NoticeBodyLabel.text = item.body;
		NoticeBodyLabel.overflowMethod = UILabel.Overflow.ClampContent;
		if (NoticeBodyLabel.height < NoticeBodyDrag.panel.baseClipRegion.w)
		{
			NoticeBodyLabel.height = (int)NoticeBodyDrag.panel.baseClipRegion.w;
		}
		// Clearing momentum and resetting the position starts the scroll view fresh for the new
		// body.
		NoticeBodyDrag.currentMomentum = Vector3.zero;
		NoticeBodyDrag.ResetPosition();
	}

	#region UIButtonEvent
	[UsedImplicitly]
	public void OnConfirmBtn()
	{
		// The value returned by TweenPlayReverse is used as the destroy delay, so the close
		// animation can play first.
		Destroy(gameObject,
		        gameObject.TweenPlayReverse("CenterAnchor"));
	}

	public void OnClickNoticeBody()
	{
		string url = NoticeBodyLabel.GetUrlAtPosition(UICamera.lastWorldPosition);
		if (string.IsNullOrEmpty(url))
			return;

		// Any exception from OpenURL is caught and ignored, and the popup stays open.
		try
		{
			Application.OpenURL(url);
		}
		catch (Exception)
		{
		}
	}

	public void OnClickNotice(GameObject listitem)
	{
		int index = (int)listitem.GetComponent<AddItem.Index>();
		Item selectItem = FindNotice(index);
		if (selectItem != null)
		{
			// A null body means it has not been fetched yet. It is requested, and it is shown when
			// RespondGlobalNotice runs.
			if(selectItem.body != null)
			{
				SelectNoticeItem(index);
			}
			else
			{
				UINetManager.GetInstance().RequestGlobalNotice(RespondGlobalNotice, index);
			}
		}
	}

	private void RespondGlobalNotice(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
		{
			return;
		}

		// The index is read back from the request parameters, so each reply updates the notice it
		// was asked for.
		int index = data.param.OptInt("notice_idx");
		Item item = FindNotice(index);
		if (item != null)
		{
			item.body = data.result.OptString("noticebody");
			SelectNoticeItem(index);
		}
	}
	#endregion
}
