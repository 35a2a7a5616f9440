// Stand-in for the infinite-list asset's cell: the index of the data row it shows, which the
// populator sets when it builds the cell.
using UnityEngine;

public class InfiniteItemBehavior : MonoBehaviour
{
	public int itemDataIndex;
}
