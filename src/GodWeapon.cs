/*
 * Runs the weapon screen. initGodWeapon fills the weapon list from ULTIMATE_Dic rows whose class
 * column matches the selected character, labels the three tabs, and selects a weapon. Every tab or
 * weapon change ends in SetWeaponInfo. It turns on only the function panel whose index equals
 * m_eWeaponType and passes it the character's owned item for the current ID, or null.
 * m_iWeaponIndex and m_iWeaponID link list slots to IDs. Panel 1 is treated as GodWeaponLevelUp
 * and panel 2 as GodWeaponOrb. m_bChangeTabToEnchant is cleared when an enchant has started and is
 * consumed once by IsUpdate.
 */
using System;
using System.Collections.Generic;
using CALRERO;
using UnityEngine;
public class GodWeapon : MonoBehaviour
{
	/// <summary>
	/// Slots of the lists GodWeaponUtil.GetOptionList returns, and its option-type and enchant-ID
	/// arguments.
	/// </summary>
	public enum OPTION_TYPE { ATTACK_POWER, HP, MP, DEFENSE_POWER }
	public enum WHICH { MAIN_GOD_WEAPON, SUB_GOD_WEAPON }
	public enum WHERE { INVEN }
	private int m_iWeaponIndex;
	public GameObject[] m_kTabList;
	public GameObject[] m_kWeaponList;
	public GameObject[] m_kFuncList;
	public GameObject m_kWeaponBG;
	public GameObject m_kUnLockObject;
	public UISprite m_kWeaponSprite;
	public GameObject m_kBG;
	public UILabel m_kLabel;
	/// <summary>
	/// Its int value picks both the highlighted tab and the active function panel. It is set before
	/// any panel refresh in initGodWeapon and OnClickTab.
	/// </summary>
	private eWeaponType m_eWeaponType = eWeaponType.E_MAX_TYPE;
	/// <summary>
	/// Maps each list slot to its ULTIMATE_Dic key. The array has seven slots, and slots past the
	/// matched count stay 0.
	/// </summary>
	private int[] m_iWeaponID = new int[7];
	/// <summary>
	/// Cleared when panel 1 reports a started enchant during a tab change, weapon change or close.
	/// IsUpdate reads it and resets it.
	/// </summary>
	private bool m_bChangeTabToEnchant = true;
	public void initGodWeapon(eWeaponType _eWeaponType)
	{
		// Must be assigned before InitSetWeaponList, because that method ends in SetWeaponInfo,
		// which reads m_eWeaponType.
		this.m_eWeaponType = _eWeaponType;
		this.InitSetWeaponList();
		this.InitTabInfo();
		this.m_kLabel.text = Data.GetString_UI("STRING_UI_ULTIMATEWEAPON_TITLE");
	}
	private void InitTabInfo()
	{
		string[] array = new string[]
		{
			"STRING_UI_ULTIMATEWEAPON_TAB1",
			"STRING_UI_ULTIMATEWEAPON_TAB2",
			"STRING_UI_ULTIMATEWEAPON_TAB3"
		};
		for (int i = 0; i < array.Length; i++)
		{
			// Each tab stores its position as Index, the same int form of eWeaponType that
			// CheckSelectTab compares against.
			this.m_kTabList[i].GetComponent<UIButton>().Index = i;
			this.m_kTabList[i].GetComponentInChildren<UILabel>().text = Data.GetString_UI(array[i]);
		}
		// Refreshes the panel a second time; InitSetWeaponList has already run SetWeaponInfo once.
		this.CheckSelectTab();
	}
	private void CheckSelectTab()
	{
		for (int i = 0; i < this.m_kTabList.Length; i++)
		{
			// The current tab is drawn above the others at depth 2 and disabled so it can't be
			// pressed again. The other tabs go back to depth 0 and are enabled.
			if (i == (int)this.m_eWeaponType)
			{
				this.m_kTabList[i].GetComponentInChildren<UISprite>().depth = 2;
				this.m_kTabList[i].GetComponent<UIButton>().isEnabled = false;
			}
			else
			{
				this.m_kTabList[i].GetComponentInChildren<UISprite>().depth = 0;
				this.m_kTabList[i].GetComponent<UIButton>().isEnabled = true;
			}
		}
		// Checked before SetWeaponInfo rebuilds the panels. If the level-up panel is showing and
		// an enchant has started, the next IsUpdate returns false once.
		if (this.m_kFuncList[1].activeSelf && this.m_kFuncList[1].GetComponent<GodWeaponLevelUp>().CheckStartEnchant())
		{
			this.m_bChangeTabToEnchant = false;
		}
		this.SetWeaponInfo(this.m_iWeaponID[this.m_iWeaponIndex]);
	}
	public void OnClickTab(int _iIndex)
	{
		this.m_eWeaponType = (eWeaponType)_iIndex;
		this.CheckSelectTab();
	}
	private void InitSetWeaponList()
	{
		int weaponIndex = 0;
		int openIndex = -1;
		using (Dictionary<int, List<string>>.Enumerator enumerator = Data.GetInstance().ULTIMATE_Dic.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, List<string>> current = enumerator.Current;
				// Column 1 holds the class type. Only matching rows take a slot, in dictionary
				// enumeration order.
				if (SafeConvert.ToInt32(current.Value[1]) == GAME.GetInstance().getSelectedCharacterInfo().nClassType)
				{
					this.m_iWeaponID[weaponIndex] = current.Key;
					// The code relies on the prefab's sprite order: sprite [1] is the icon and
					// sprite [2] is the new mark.
					UISprite[] componentsInChildren = this.m_kWeaponList[weaponIndex].GetComponentsInChildren<UISprite>();
					componentsInChildren[1].atlas = ResManager.Instance.LoadAtlas(string.Format("Atlas/{0}", current.Value[37]));
					// The list uses the column 38 name with a "_mini" suffix; SetWeaponInfo uses
					// the plain name for the large sprite. Column 37 names the atlas.
					componentsInChildren[1].spriteName = string.Format("{0}_mini", current.Value[38]);
					componentsInChildren[1].MakePixelPerfect();
					this.m_kWeaponList[weaponIndex].GetComponentInChildren<UILabel>().text = Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[current.Key][0]);
					this.m_kWeaponList[weaponIndex].GetComponent<UIButton>().Index = weaponIndex;
					bool flag = GAME.GetInstance().ItemMgr.IsGodWeaponNewFlag(current.Key);
					// Keeps the first flagged slot. Flags on slots 2 and 4 open slot 2; with no
					// flags, the check below falls back to slot 0.
					if (flag && openIndex == -1)
					{
						openIndex = weaponIndex;
					}
					componentsInChildren[2].gameObject.SetActive(flag);
					weaponIndex++;
				}
			}
		}
		if (openIndex == -1)
		{
			openIndex = 0;
		}
		this.OnClickWeaponList(openIndex);
	}
	public void OnClickWeaponList(int _iWeaponIndex)
	{
		this.m_iWeaponIndex = _iWeaponIndex;
		for (int i = 0; i < this.m_kWeaponList.Length; i++)
		{
			if (i == this.m_iWeaponIndex)
			{
				this.m_kWeaponList[i].GetComponent<UIButton>().isEnabled = false;
			}
			else
			{
				this.m_kWeaponList[i].GetComponent<UIButton>().isEnabled = true;
			}
		}
		if (this.m_kFuncList[1].activeSelf && this.m_kFuncList[1].GetComponent<GodWeaponLevelUp>().CheckStartEnchant())
		{
			this.m_bChangeTabToEnchant = false;
		}
		this.SetWeaponInfo(this.m_iWeaponID[this.m_iWeaponIndex]);
	}
	public void SetWeaponInfo(int _iWeaponID)
	{
		// Exactly one panel stays active, the one matching m_eWeaponType; every other panel is
		// turned off.
		for (int i = 0; i < this.m_kFuncList.Length; i++)
		{
			if (i == (int)this.m_eWeaponType)
			{
				GodWeaponItem godWeaponToID = GAME.GetInstance().getSelectedCharacterInfo().GetGodWeaponToID(_iWeaponID);
				// A null item means the character doesn't own this weapon. The unlock overlay
				// shows a message, and the panel receives type 0 instead of 1.
				if (godWeaponToID == null)
				{
					this.m_kUnLockObject.SetActive(true);
					UILabel componentInChildren = this.m_kUnLockObject.GetComponentInChildren<UILabel>();
					componentInChildren.text = Data.GetString_MSG("STRING_MSG_UMTMATE_ERR_02");
				}
				else
				{
					this.m_kUnLockObject.SetActive(false);
				}
				this.m_kFuncList[i].SetActive(true);
				this.m_kFuncList[i].GetComponent<IWeaponBase>().InitWeaponInfo(godWeaponToID, _iWeaponID, (godWeaponToID == null) ? 0 : 1);
				this.m_kFuncList[i].GetComponent<IWeaponBase>().SetWeaponBG(this.m_kWeaponBG);
				this.m_kWeaponSprite.atlas = ResManager.Instance.LoadAtlas(string.Format("Atlas/{0}", Data.GetInstance().ULTIMATE_Dic[_iWeaponID][37]));
				this.m_kWeaponSprite.spriteName = Data.GetInstance().ULTIMATE_Dic[_iWeaponID][38];
				this.m_kWeaponSprite.MakePixelPerfect();
				// Both helpers accept a null item and handle the unowned case themselves.
				this.SetWeaponEffect(godWeaponToID, i);
				this.SetNewMark(godWeaponToID, _iWeaponID);
			}
			else
			{
				this.m_kFuncList[i].SetActive(false);
			}
		}
	}
	public void OnClickClose()
	{
		// A started enchant turns off the character reload, so the recalculation and server
		// message below are skipped.
		if (this.m_kFuncList[1].activeSelf && this.m_kFuncList[1].GetComponent<GodWeaponLevelUp>().CheckStartEnchant())
		{
			this.m_bChangeTabToEnchant = false;
			AnimateUI.GetInstance().bReloadCharacter = false;
		}
		if (AnimateUI.GetInstance().bReloadCharacter)
		{
			// Recomputes war point and sends the level change, then clears the reload flag and
			// refreshes the side-button new mark.
			GAME.GetInstance().GetComponent<CharStatManager>().CalCharWarpoint(false);
			NetClient.GetInstance().SendCS_LEVEL_CHANGE();
			AnimateUI.GetInstance().bReloadCharacter = false;
			AnimateUI.GetInstance().SideFuncBtn.GodWeaponNew.SetActive(GAME.GetInstance().ItemMgr.IsGodWeaponNewMark());
		}
		AnimateUI.GetInstance().HomeUpperBtn.SetAllUpperMenu();
		// Destroys the whole screen; no further calls should reach this instance.
		UnityEngine.Object.DestroyObject(base.gameObject);
	}
	public int GetOrbTabType()
	{
		// The orb calls all forward to panel 2, which must carry a GodWeaponOrb.
		return this.m_kFuncList[2].GetComponent<GodWeaponOrb>().GetOrbTabType();
	}
	public void SetActiveOrbInfo(GodWeaponOrbItem _kOrbItem, bool bAction)
	{
		this.m_kFuncList[2].GetComponent<GodWeaponOrb>().SetActiveOrbInfo(_kOrbItem, bAction);
	}
	public void SetMaterialOrb(GodWeaponOrbItem _kOrbItem)
	{
		this.m_kFuncList[2].GetComponent<GodWeaponOrb>().SetMaterialOrb(_kOrbItem, false);
	}
	public void DeleteMaterialOrbItem()
	{
		this.m_kFuncList[2].GetComponent<GodWeaponOrb>().DeleteMaterialOrbItem();
	}
	public bool IsUpdate()
	{
		// Returns false exactly once after the flag has been cleared, then resets it so later
		// calls return true.
		if (!this.m_bChangeTabToEnchant)
		{
			this.m_bChangeTabToEnchant = true;
			return false;
		}
		return true;
	}
	public void RenewInfo()
	{
		// Rebuilds the current weapon on the current tab without changing the selection.
		this.SetWeaponInfo(this.m_iWeaponID[this.m_iWeaponIndex]);
	}
	private void SetNewMark(GodWeaponItem _kGodWeaponItem, int _iWeaponID)
	{
		// Child 2 of each tab is its mark. For an unowned weapon only tab 0 can be marked; for an
		// owned one, tabs 1 and 2 follow the level-up and orb checks.
		if (_kGodWeaponItem == null)
		{
			this.m_kTabList[0].transform.GetChild(2).gameObject.SetActive(GAME.GetInstance().ItemMgr.IsGodWeaponActive(_iWeaponID));
			this.m_kTabList[1].transform.GetChild(2).gameObject.SetActive(false);
			this.m_kTabList[2].transform.GetChild(2).gameObject.SetActive(false);
		}
		else
		{
			this.m_kTabList[0].transform.GetChild(2).gameObject.SetActive(false);
			this.m_kTabList[1].transform.GetChild(2).gameObject.SetActive(GAME.GetInstance().ItemMgr.IsGodWeaponLevelup(_kGodWeaponItem));
			this.m_kTabList[2].transform.GetChild(2).gameObject.SetActive(GAME.GetInstance().ItemMgr.IsGodWeaponOrbCheckList(_kGodWeaponItem));
		}
		// The selected weapon's child 3 shows if any tab mark is on. Every other entry takes its
		// own new flag.
		bool flag = false;
		for (int i = 0; i < 3; i++)
		{
			if (this.m_kTabList[i].transform.GetChild(2).gameObject.activeSelf)
			{
				flag = true;
			}
		}
		this.m_kWeaponList[this.m_iWeaponIndex].transform.GetChild(3).gameObject.SetActive(flag);
		for (int i = 0; i < this.m_kWeaponList.Length; i++)
		{
			if (i != this.m_iWeaponIndex)
			{
				this.m_kWeaponList[i].transform.GetChild(3).gameObject.SetActive(GAME.GetInstance().ItemMgr.IsGodWeaponNewFlag(this.m_iWeaponID[i]));
			}
		}
	}
	private void SetWeaponEffect(GodWeaponItem _kGodWeaponItem, int iType)
	{
		// The effect is added only for owned items whose enchant level in column 4 reaches
		// DEF_ULTIMATE_ENCHANT_LIMIT; below that nothing under the sprite is touched.
		if (_kGodWeaponItem != null)
		{
			int enchantLevel = SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[_kGodWeaponItem.m_iItemID][4]);
			if (enchantLevel >= Data.GetConstInt("DEF_ULTIMATE_ENCHANT_LIMIT"))
			{
				// Earlier effects are removed first, so a failed load below leaves the sprite with
				// no effect.
				NGUITools.DestroyChildren(this.m_kWeaponSprite.transform);
				string text = Data.GetInstance().ULTIMATE_Dic[_kGodWeaponItem.m_iBaseItemID][39];
				// Column 39 names the effect, with "Gage" swapped for "max"; for example
				// "Sword_Gage" becomes "Sword_max", loaded from "Effect/Sword_max".
				text = text.Replace("Gage", "max");
				GameObject gameObject = (GameObject)ResManager.Instance.Load(string.Format("Effect/{0}", text));
				if (gameObject == null)
				{
					return;
				}
				gameObject.transform.parent = this.m_kWeaponSprite.transform;
				gameObject.transform.localScale = Vector3.one;
				gameObject.transform.localPosition = Vector3.zero;
				// On panel 2 the effect's child 2 is hidden.
				if (iType == 2)
				{
					gameObject.transform.GetChild(2).gameObject.SetActive(false);
				}
			}
		}
	}
	public void OpenInventory()
	{
		// Hides the background and the level-up gain object; CloseInventory restores both, so the
		// two calls should come in pairs.
		this.m_kBG.SetActive(false);
		this.m_kFuncList[1].GetComponent<GodWeaponLevelUp>().m_kGainObject.SetActive(false);
	}
	public void CloseInventory()
	{
		this.m_kBG.SetActive(true);
		this.m_kFuncList[1].GetComponent<GodWeaponLevelUp>().m_kGainObject.SetActive(true);
	}
}
