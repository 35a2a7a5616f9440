// Stand-in for the infinite-list asset's cell: the index of the data row it shows.
using UnityEngine;

public class InfiniteItemBehavior : MonoBehaviour
{
	public int itemDataIndex;
}
