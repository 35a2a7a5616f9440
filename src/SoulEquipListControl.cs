/*
 * Closes the equipment list by destroying its own object immediately.
 */
using UnityEngine;

public class SoulEquipListControl : MonoBehaviour
{
	public UILabel Title;
	public SoulEquipControl[] EquipLists = new SoulEquipControl[3];
	
	public void InitEquipList(Soul soul)
	{
		for (int n = 0; n < EquipLists.Length; n++)
		{
		}
	}
	
	public void OnClickClose()
	{
		DestroyImmediate(gameObject);
	}
}
