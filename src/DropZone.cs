/*
 * Forwards a dropped item's id, with this zone's DropZoneIndex, to selector for InitSlotInfo and
 * InitSlotInfo2 or to Expedition for InitSlotInfo3.
 */
using UnityEngine;

public class DropZone : MonoBehaviour
{
	public int DropCode;
	public int DropCode2;
	public int DropZoneIndex;

	public UICharSelector selector;
	public UIExpeditionLoby Expedition;
    
	public void InitSlotInfo(long cid)
	{
		selector.ProcessDrop(DropZoneIndex, cid);
	}

	public void InitSlotInfo2(long cid)
	{
		selector.ProcessDrop2(DropZoneIndex, cid);
	}
    
	public void InitSlotInfo3(int index)
	{
        Expedition.ChangeCharInfoArray(DropZoneIndex, index);
	}
}
