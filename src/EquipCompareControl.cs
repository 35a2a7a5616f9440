/*
 * Fills two EquipCompareInfo panels side by side, one with the player's item and one with the
 * friend's, after setting their title labels. Closing destroys the whole popup immediately.
 */
using UnityEngine;

public class EquipCompareControl : MonoBehaviour
{
	public GameObject PlayerEquip;
	public GameObject FriendEquip;
	
	public void InitEquipCompare(Item playerItem, Item friendItem)
	{
		InitString();
		PlayerEquip.GetComponent<EquipCompareInfo>().InitEquipInfo(playerItem);
		FriendEquip.GetComponent<EquipCompareInfo>().InitEquipInfo(friendItem);
	}
	
	public void OnClickClose()
	{
		DestroyImmediate(gameObject);
	}
	
	void InitString()
	{
		PlayerEquip.GetComponent<EquipCompareInfo>().Title.text 	= Data.GetString_UI("STRING_UI_FRIEND_LABEL_018");
		FriendEquip.GetComponent<EquipCompareInfo>().Title.text 	= Data.GetString_UI("STRING_UI_FRIEND_LABEL_017");
	}
}
