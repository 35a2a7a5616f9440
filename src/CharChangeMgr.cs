using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the character-swap slots of the battle HUD (three at most) and the HP each slot's
/// character has left, so a rebuilt HUD shows the same values again.
/// </summary>
public class CharChangeMgr : MonoBehaviour
{
	public CharChangerSlotCtrl[] slotControl = new CharChangerSlotCtrl[3];

	/// <summary>
	/// HP of each slot's character as a fraction of its maximum.
	/// </summary>
	private float[] m_fHPBackup = new float[] { 1f, 1f, 1f };

	public void SetSlotCtrl(GameObject slot, int index)
	{
		slotControl[index] = (slot != null) ? slot.GetComponent<CharChangerSlotCtrl>() : null;
	}

	/// <summary>
	/// Shows every slot's kept HP.
	/// </summary>
	public void UpdateHPValue()
	{
		for (int i = 0; i < slotControl.Length; i++)
			SetSlotHP(i, m_fHPBackup[i]);
	}

	public void SetHPBackupValue(int index, float fHPPer)
	{
		if (index < 0 || index >= m_fHPBackup.Length)
			return;
		m_fHPBackup[index] = fHPPer;
		SetSlotHP(index, fHPPer);
	}

	public void SetHPState(int index, float fHPPer)
	{
		SetHPBackupValue(index, fHPPer);
	}

	/// <summary>
	/// The character in play is the slot in USE.
	/// </summary>
	public void UpdateSelectCharHP(float fHPPer)
	{
		for (int i = 0; i < slotControl.Length; i++)
		{
			if (slotControl[i] != null && slotControl[i].state == CharChangerSlotCtrl.SLotState.USE)
				SetHPBackupValue(i, fHPPer);
		}
	}

	public void SetDieCharacterSet(List<int> dieSlotList)
	{
		if (dieSlotList == null)
			return;
		for (int i = 0; i < dieSlotList.Count; i++)
		{
			int index = dieSlotList[i];
			if (index < 0 || index >= slotControl.Length || slotControl[index] == null)
				continue;
			m_fHPBackup[index] = 0f;
			slotControl[index].StateChange(CharChangerSlotCtrl.SLotState.DIE);
		}
	}

	/// <summary>
	/// Ends every running swap countdown, so the slots can be picked at once.
	/// </summary>
	public void ResetCooltime()
	{
		for (int i = 0; i < slotControl.Length; i++)
		{
			if (slotControl[i] != null)
				slotControl[i].CountReset();
		}
	}

	void SetSlotHP(int index, float fHPPer)
	{
		if (index < slotControl.Length && slotControl[index] != null && slotControl[index].HPSlider != null)
			slotControl[index].HPSlider.value = fHPPer;
	}
}
