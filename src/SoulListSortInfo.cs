using UnityEngine;
using CALRERO;

/// <summary>
/// One entry of the soul list's sort popup. Choosing it stores the sort in the soul manager and
/// rebuilds the open tab, which reads the sort back and closes the popup.
/// </summary>
public class SoulListSortInfo : MonoBehaviour
{
	public UIImageButton ThisBtn;

	private int m_nIndex;
	private SLOT_STATE m_eType;

	public void InitSortBtn(SLOT_STATE eType, int nIndex)
	{
		m_nIndex = nIndex;
		m_eType = eType;

		SoulFunctionControl soulFunc = SoulControl.GetInstance().SoulFunc;
		ThisBtn.isEnabled = true;
		ThisBtn.title.text = (eType == SLOT_STATE.ACTIVE) ? soulFunc.InitSkillSortString(nIndex) : soulFunc.InitSubSortString(nIndex);
	}

	public void OnClickSelectSort()
	{
		ThisBtn.isEnabled = false;

		SoulFunctionControl soulFunc = SoulControl.GetInstance().SoulFunc;
		soulFunc.SetSortBtnState(m_eType, m_nIndex);

		if (m_eType == SLOT_STATE.ACTIVE)
			soulFunc.OnClickActive();
		else if (m_eType == SLOT_STATE.PASSIVE)
			soulFunc.OnClickSub();
	}
}
