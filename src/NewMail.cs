using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The mailbox: a list of mails, the detail of the chosen one, and taking attachments one mail at a
/// time or from every mail in turn (take-all gathers what each mail gave and shows it at the end).
/// </summary>
public class NewMail : MonoBehaviour
{
	/// <summary>
	/// List rows, filled from the top; each has a UIButton, labels for sender and title and a
	/// sprite shown when the mail has an attachment.
	/// </summary>
	public GameObject[] m_kMailRows;
	public GameObject m_kDetailObject;
	public UILabel m_kSenderLabel;
	public UILabel m_kTitleLabel;
	public UILabel m_kBodyLabel;
	public UILabel m_kRemainTimeLabel;
	/// <summary>
	/// One label an attachment slot of the shown mail.
	/// </summary>
	public UILabel[] m_kItemLabels;

	/// <summary>
	/// Set while every mail is being opened in turn.
	/// </summary>
	public bool m_bAllTake;

	private List<NewMailInfo> m_kMailList = new List<NewMailInfo>();
	private List<Item> m_kTakeItems = new List<Item>();
	private int m_iDetailMailSeq;
	private int m_iOpenMailSeq;

	public void InitMailIInfo(List<NewMailInfo> _kMailList)
	{
		m_kMailList = _kMailList;
		m_bAllTake = false;
		m_kDetailObject.SetActive(false);
		RefreshList();
	}

	public void OnClickMail(GameObject _kRow)
	{
		int index = System.Array.IndexOf(m_kMailRows, _kRow);
		if (index < 0 || index >= m_kMailList.Count)
			return;
		UINetManager.GetInstance().RequestMailDetail(GAME.GetInstance().accountInfo.accountID, m_kMailList[index].m_iMailSeq);
	}

	public void SetDetailMailInfo(int _iMailSeq, string _szSender, string _szTitle, string _szBody, int _iRemainHour,
		int[] _iItemID, int[] _iItemCnt, int[] _iItemGrade, int[] _iItemLevel, bool _bRead)
	{
		m_iDetailMailSeq = _iMailSeq;
		m_kDetailObject.SetActive(true);
		m_kSenderLabel.text = _szSender;
		m_kTitleLabel.text = _szTitle;
		m_kBodyLabel.text = _szBody;
		m_kRemainTimeLabel.text = _iRemainHour.ToString();

		for (int i = 0; i < m_kItemLabels.Length; i++)
		{
			if (i < _iItemID.Length && _iItemID[i] > 0)
				m_kItemLabels[i].text = string.Format("{0} x{1}", Data.GetString_NAMING(ItemManager.GetITEM_BASE(_iItemID[i], CALRERO.ITEM_BASE.NAME)), _iItemCnt[i]);
			else
				m_kItemLabels[i].text = string.Empty;
		}

		NewMailInfo kMail = m_kMailList.Find((NewMailInfo mail) => mail.m_iMailSeq == _iMailSeq);
		if (kMail != null)
		{
			kMail.m_bIsRead = _bRead || kMail.m_bIsRead;
			RefreshList();
		}
	}

	/// <summary>
	/// Takes the attachments of the shown mail.
	/// </summary>
	public void OnClickTake()
	{
		m_bAllTake = false;
		OpenMail(m_iDetailMailSeq);
	}

	public void OnClickAllTake()
	{
		NewMailInfo kMail = m_kMailList.Find((NewMailInfo mail) => mail.m_bIsItem);
		if (kMail == null)
			return;
		m_bAllTake = true;
		m_kTakeItems.Clear();
		OpenMail(kMail.m_iMailSeq);
	}

	/// <summary>
	/// One item a mail gave during take-all; the same item from several mails is shown once, with
	/// the counts added.
	/// </summary>
	public void GetItem(JSONObject _kItemJson)
	{
		Item kItem = Item.FromJson(_kItemJson);
		Item kSame = m_kTakeItems.Find((Item item) => item.nItemID == kItem.nItemID);
		if (kSame != null)
			kSame.nItemCnt += kItem.nItemCnt;
		else
			m_kTakeItems.Add(kItem);
	}

	/// <summary>
	/// The opened mail leaves the list. During take-all the next mail with an attachment is opened,
	/// and once none is left the gathered items are shown.
	/// </summary>
	public void DeleteMailItem()
	{
		m_kMailList.RemoveAll((NewMailInfo mail) => mail.m_iMailSeq == m_iOpenMailSeq);
		if (m_iDetailMailSeq == m_iOpenMailSeq)
			m_kDetailObject.SetActive(false);
		RefreshList();

		if (!m_bAllTake)
			return;

		NewMailInfo kNext = m_kMailList.Find((NewMailInfo mail) => mail.m_bIsItem);
		if (kNext != null)
		{
			OpenMail(kNext.m_iMailSeq);
			return;
		}

		m_bAllTake = false;
		if (m_kTakeItems.Count > 0)
		{
			GameObject reward = (GameObject)ResManager.Instance.Load("UI/UI_CommonReward");
			reward.transform.parent = AnimateUI.GetInstance().transform;
			reward.transform.localScale = Vector3.one;
			reward.transform.localPosition = Vector3.zero;
			reward.GetComponent<CommonReward>().InitItem(new List<Item>(m_kTakeItems));
		}
	}

	public void OnClickClose()
	{
		Destroy(gameObject);
	}

	void OpenMail(int _iMailSeq)
	{
		m_iOpenMailSeq = _iMailSeq;
		UINetManager.GetInstance().RequestMailOpen(GAME.GetInstance().accountInfo.accountID,
			GAME.GetInstance().getSelectedCharacterInfo().nCID, _iMailSeq);
	}

	void RefreshList()
	{
		GAME.GetInstance().NewMail = m_kMailList.Exists((NewMailInfo mail) => !mail.m_bIsRead);
		for (int i = 0; i < m_kMailRows.Length; i++)
		{
			GameObject row = m_kMailRows[i];
			if (i >= m_kMailList.Count)
			{
				row.SetActive(false);
				continue;
			}
			row.SetActive(true);
			UILabel[] labels = row.GetComponentsInChildren<UILabel>();
			labels[0].text = m_kMailList[i].m_szName;
			labels[1].text = m_kMailList[i].m_szTItle;
			row.GetComponentInChildren<UISprite>().enabled = m_kMailList[i].m_bIsItem;

			EventDelegate kEvent = new EventDelegate(this, "OnClickMail");
			EventDelegate.Parameter kParameter = new EventDelegate.Parameter();
			kParameter.obj = row;
			kEvent.parameters[0] = kParameter;
			UIButton button = row.GetComponent<UIButton>();
			button.onClick.Clear();
			button.onClick.Add(kEvent);
		}
	}
}
