/*
 * Holds one soul for a clickable slot. A click on a slot whose soul ID is not zero loads the stash
 * soul info prefab under SoulControl, resets its position and scale, and shows the soul through
 * InitCreateSoulInfo. The SOUL setter and InitSoulCreateInfo both replace the same stored soul.
 */
using UnityEngine;

#region Sub Soul Create Info

public class SubSoulCreateInfo : MonoBehaviour 
{
	
	Soul m_soul = new Soul();
	
	public Soul SOUL
	{
		set{ m_soul = value; }
	}
	
	public void InitSoulCreateInfo(Soul soul)
	{
		m_soul = soul;
	}
	
	public void OnClick()
	{
		// A soul ID of 0 marks an empty slot, so nothing opens.
		if(m_soul.nSoulID == 0)
			return;
		
		GameObject prefab = (GameObject)ResManager.Instance.Load("UI/UI_StashSoulInfo");
		prefab.transform.parent = SoulControl.GetInstance().transform;
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;
		
		SubSoulInfoControl subSoulInfoControl = prefab.GetComponent<SubSoulInfoControl>();
		subSoulInfoControl.InitCreateSoulInfo(m_soul);
	}
}

#endregion
