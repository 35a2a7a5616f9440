using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Disassembly preview: the items the chosen gear breaks down into and the gold it costs.
/// Confirming sends the same inventory sequences back to be disassembled.
/// </summary>
public class ItemSmelt : MonoBehaviour
{
	public CommonResultItemCtrl m_kItemCtrl;
	public UILabel m_kCostLabel;

	/// <summary>
	/// Inventory sequences as the server takes them, e.g. "[11,12]".
	/// </summary>
	private string m_szSeqList;
	private int m_iCost;

	public void InitSmeltInfo(List<Item> _kItemList, int _iCost, string _szSeqList)
	{
		m_szSeqList = _szSeqList;
		m_iCost = _iCost;

		m_kItemCtrl.InitItems(_kItemList);
		m_kCostLabel.text = m_iCost.ToString();
	}

	public void OnClickSmelt()
	{
		UINetManager.GetInstance().OnRequestItemDisassmele(
			GAME.GetInstance().accountInfo.accountID,
			GAME.GetInstance().getSelectedCharacterInfo().nCID,
			m_szSeqList, false);
		Destroy(gameObject);
	}

	public void OnClickClose()
	{
		Destroy(gameObject);
	}
}
