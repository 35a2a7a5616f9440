// Stand-in for NGUI's UIGrid: Reposition places the children, in their order, on a grid of
// cellWidth by cellHeight cells, maxPerLine to a line (0: one line), skipping hidden children.
// Written from the game's callers; nothing is drawn.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	void Start()
	{
		Reposition();
	}

	public void Reposition()
	{
		int x = 0;
		int y = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (hideInactive && !child.gameObject.activeSelf)
			{
				continue;
			}
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		// A centring component on the grid keeps the child nearest the middle centred.
		UICenterOnChild center = GetComponent<UICenterOnChild>();
		if (center != null && center.enabled)
		{
			center.Recenter();
		}
	}
}
