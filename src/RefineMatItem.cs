using UnityEngine;

/// <summary>
/// A cell of the refining screen's material list. The cell's row index in the list picks its
/// weapon from the rows the list was given.
/// </summary>
public class RefineMatItem : MonoBehaviour
{
	public UISprite CheckSprite;

	public Item GetMaterialItem()
	{
		InfiniteListPopulator populator = GetComponentInParent<InfiniteListPopulator>();
		int index = GetComponent<InfiniteItemBehavior>().itemDataIndex;
		if (populator == null || index < 0 || index >= populator.dataList.Count)
			return null;
		return populator.dataList[index] as Item;
	}

	/// <summary>
	/// Marks the cell as the chosen material.
	/// </summary>
	public void SetCheck(bool bCheck)
	{
		if (CheckSprite != null)
			CheckSprite.enabled = bCheck;
	}
}
