using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The other players shown walking in town. SetVirtualData puts one of them at each child point
/// of this object; a touch on one picks it (m_iSelectIndex) and opens the community popup.
/// </summary>
public class HomeVpcManager : MonoBehaviour
{
	private static HomeVpcManager _instance;
	public int m_iSelectIndex;
	private List<Friend> m_kVirtualList = new List<Friend>();
	private List<GameObject> m_kVirtualPCs = new List<GameObject>();

	public static HomeVpcManager GetInstance()
	{
		return _instance;
	}

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public void SetVirtualData(List<Friend> list)
	{
		for (int i = 0; i < this.m_kVirtualPCs.Count; i++)
		{
			Object.Destroy(this.m_kVirtualPCs[i]);
		}
		this.m_kVirtualPCs.Clear();
		this.m_kVirtualList = new List<Friend>();
		for (int i = 0; i < list.Count && i < base.transform.childCount; i++)
		{
			Transform point = base.transform.GetChild(i);
			GameObject go = Pawn.HomeSpawn(list[i].convertCharData(), true);
			go.transform.position = point.position;
			go.transform.rotation = point.rotation;
			go.AddComponent<BoxCollider>();
			int index = i;
			go.AddComponent<UIEventTrigger>().SetOnClick(() => OnClickVirtualPC(index));
			this.m_kVirtualPCs.Add(go);
			this.m_kVirtualList.Add(list[i]);
		}
	}

	private void OnClickVirtualPC(int index)
	{
		this.m_iSelectIndex = index;
		AnimateUI.GetInstance().OpenHomeCommunity();
	}

	public long GetSelectAccountID()
	{
		if (this.m_iSelectIndex < 0 || this.m_iSelectIndex >= this.m_kVirtualList.Count)
		{
			return 0;
		}
		return this.m_kVirtualList[this.m_iSelectIndex].nAID;
	}
}
