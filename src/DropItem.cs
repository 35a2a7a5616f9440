/*
 * Represents a pickup on the ground. Spawn loads the prefab, stores its code, spawn index, network
 * flag and ID, and attaches a buff effect for five item codes. A player touching it, or
 * ForceUseItem, passes the values to PlayerController.GetItem and removes the pickup.
 */
using UnityEngine;
using System;

public class DropItem : MonoBehaviour
{
	public int _itemCode = 0;
    public int _spawnIndex = 0;
	public bool _bNet = false;
	/// <summary>
	/// Passed to GetItem only for network pickups; local pickups send 0.
	/// </summary>
	public int _itemID = 0; // netPlay

	public static GameObject Spawn(int itemCode, Vector3 newPos, int spawnIndex = 1, bool bNet = false, int itemID = 0)
	{
		GameObject obj = (GameObject)ResManager.Instance.Load("LevelObject/DropItem");
		obj.transform.position = newPos;
        obj.GetComponent<DropItem>().initDropItem(itemCode, spawnIndex, bNet, itemID);

        GameObject effObj = null;

        switch ((DROP_ITEM_CODE)itemCode)
        {
        case DROP_ITEM_CODE.ATK:
			effObj = (GameObject)ResManager.Instance.Load("Effect/EF_RND_BUFF_ATK");
            break;
        case DROP_ITEM_CODE.DEF:
            effObj = (GameObject)ResManager.Instance.Load("Effect/EF_RND_BUFF_DEF");
            break;
        case DROP_ITEM_CODE.FEVER:
            effObj = (GameObject)ResManager.Instance.Load("Effect/EF_RND_BUFF_FEVER");
            break;
        case DROP_ITEM_CODE.HP:
            effObj = (GameObject)ResManager.Instance.Load("Effect/EF_RND_BUFF_HP");
            break;
        case DROP_ITEM_CODE.MP:
            effObj = (GameObject)ResManager.Instance.Load("Effect/EF_RND_BUFF_MP");
            break;
        }

        // Codes outside the five cases get no effect; the final local zero puts the effect on the
        // pickup's origin.
        if (effObj != null)
        {
			effObj.transform.parent = obj.transform;
			effObj.transform.position = Vector3.zero;
			effObj.transform.localPosition = Vector3.zero;
        }

		return obj;
	}
	
	public void initDropItem(int itemCode, int spawnIndex, bool bNet, int itemID)
	{
		_itemID = itemID;
		_itemCode = itemCode;
        _spawnIndex = spawnIndex;
		_bNet = bNet;
	}

    void OnTriggerEnter(Collider other)
    {
		CharacterController cont = other as CharacterController;
		
		// Only a CharacterController collider on an object with a PlayerController in its children
		// counts.
		if(cont && other.gameObject.GetComponentInChildren<PlayerController>())
		{
			if (_bNet)
			{
				PlayerController pc = other.gameObject.GetComponentInChildren<PlayerController>();
				// On a network item only the owning player collects it, and the sphere collider is
				// disabled to block a second pickup; the object itself is not removed here.
				if (pc.netPlayerType == NET_PLAYER.OWNER)
				{
					pc.GetItem((DROP_ITEM_CODE)_itemCode, _spawnIndex, false, _itemID);
					gameObject.GetComponent<SphereCollider>().enabled=false;
				}
			}
			else
			{
				other.gameObject.GetComponentInChildren<PlayerController>().GetItem((DROP_ITEM_CODE)_itemCode, _spawnIndex, false, 0);
				OnTouched();
			}
		}
    }

	public void ForceUseItem(PlayerController PC)
	{
		PC.GetItem((DROP_ITEM_CODE)_itemCode, _spawnIndex, false, 0);
		OnTouched();
	}


	public void Delete()
	{
		gameObject.SetActive(false);
		UnityEngine.Object.Destroy(gameObject);
	}

    void OnTouched()
    {
        gameObject.GetComponent<SphereCollider>().enabled = false;
        // Deactivating first hides it at once, since Destroy takes effect at the end of the frame.
        gameObject.SetActive(false);
		UnityEngine.Object.Destroy(gameObject);
    }
}
