using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The character selection screen. The account's characters are cards (BasicDropItem) that the
/// player drags onto the live slots (ProcessDrop) or back off them (ProcessDrop2); closing sends
/// the new slots to the server, whose reply marks the screen changed and closes it.
/// </summary>
public class UICharSelector : MonoBehaviour
{
	public UISprite[] SlotIcons;
	public UILabel[] SlotLevels;
	public GameObject CharGrid;
	public GameObject[] BuyBtns;

	public long[] SelectedCid;
	public long SelectedCIDBackup;
	public bool IsChanged;
	public int nBuyCharType;

	private void Start()
	{
		this.SetOpenInfo();
	}

	/// <summary>
	/// Shows the account's characters and the live slots as the account has them.
	/// </summary>
	public void SetOpenInfo()
	{
		stAccountInfo account = GAME.GetInstance().accountInfo;
		int slotCount = Data.GetConstInt("DEF_LIVE_CHARACTER_NUMBER");
		this.SelectedCid = new long[slotCount];
		for (int i = 0; i < slotCount && i < account.SelectedCharList.Count; i++)
		{
			this.SelectedCid[i] = account.SelectedCharList[i];
		}
		this.SelectedCIDBackup = this.SelectedCid[0];
		AddItem addItem = this.CharGrid.GetComponent<AddItem>();
		addItem.DestroyAllItem();
		addItem.ItemCount = account.stCharInfo.Count;
		List<GameObject> cards = addItem.SetItem("UI/UI_CharSelectCard", Vector3.one);
		for (int i = 0; i < cards.Count; i++)
		{
			BasicDropItem card = cards[i].GetComponent<BasicDropItem>();
			card.ncid = account.stCharInfo[i].nCID;
			card.charspr.spriteName = "cha_change_icon_pc" + account.stCharInfo[i].nClassType;
		}
		this.CharGrid.GetComponent<UIGrid>().Reposition();
		for (int i = 0; i < this.BuyBtns.Length; i++)
		{
			int classType = i + 1;
			this.BuyBtns[i].SetActive(account.stCharInfo.Count < account.nCharacterSlot && !account.stCharInfo.Exists((stCharacterInfo info) => info.nClassType == classType));
		}
		this.ShowSlots();
	}

	private void ShowSlots()
	{
		for (int i = 0; i < this.SlotIcons.Length && i < this.SelectedCid.Length; i++)
		{
			stCharacterInfo info = this.FindChar(this.SelectedCid[i]);
			this.SlotIcons[i].enabled = info != null;
			this.SlotLevels[i].text = (info != null) ? info.nLevel.ToString() : string.Empty;
			if (info != null)
			{
				this.SlotIcons[i].spriteName = "cha_change_icon_pc" + info.nClassType;
			}
		}
	}

	private stCharacterInfo FindChar(long cid)
	{
		return GAME.GetInstance().accountInfo.stCharInfo.Find((stCharacterInfo info) => info.nCID == cid);
	}

	/// <summary>
	/// A card dropped on slot index: the character moves there, trading places with the one it
	/// leaves.
	/// </summary>
	public void ProcessDrop(int index, long cid)
	{
		int from = System.Array.IndexOf(this.SelectedCid, cid);
		if (from >= 0)
		{
			this.SelectedCid[from] = this.SelectedCid[index];
		}
		this.SelectedCid[index] = cid;
		this.ShowSlots();
	}

	/// <summary>
	/// A slot's card dropped back on the list: the slot is emptied, except the first, which must
	/// always hold a character.
	/// </summary>
	public void ProcessDrop2(int index, long cid)
	{
		int slot = System.Array.IndexOf(this.SelectedCid, cid);
		if (slot > 0)
		{
			this.SelectedCid[slot] = 0;
			this.ShowSlots();
		}
	}

	/// <summary>
	/// A buy button: the class of its place in BuyBtns.
	/// </summary>
	public void OnClickBuyChar(GameObject button)
	{
		this.nBuyCharType = System.Array.IndexOf(this.BuyBtns, button) + 1;
		UINetManager.GetInstance().RequestBuyCharacter(GAME.GetInstance().accountInfo.accountID, this.nBuyCharType);
	}

	/// <summary>
	/// Slots the server has not yet confirmed are sent first; its reply closes the screen.
	/// </summary>
	public void OnClickClose()
	{
		List<long> current = GAME.GetInstance().accountInfo.SelectedCharList;
		bool bDirty = false;
		for (int i = 0; i < this.SelectedCid.Length; i++)
		{
			bDirty |= i >= current.Count || current[i] != this.SelectedCid[i];
		}
		if (bDirty && !this.IsChanged && this.SelectedCid.Length >= 3)
		{
			UINetManager.GetInstance().OnReqCharacterGroupChange(GAME.CurrentAID, this.SelectedCid[0], this.SelectedCid[1], this.SelectedCid[2]);
			return;
		}
		AnimateUI.GetInstance().CloseChar();
	}
}
