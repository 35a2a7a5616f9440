// Stand-in for NGUI's UITable: Reposition places the children, in their order, in rows of
// `columns` cells (0: one column), each cell as large as the widgets under that child, with
// padding between them, skipping hidden children. Written from the game's callers; nothing is
// drawn.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public enum Direction
	{
		Down,
		Up,
	}

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;

	void Start()
	{
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
			{
				children.Add(child);
			}
		}
		int cols = columns > 0 ? columns : 1;
		int rows = (children.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[children.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < children.Count; ++i)
		{
			bounds[i] = NGUITools.CalculateRelativeWidgetBounds(children[i], children[i]);
			Vector3 scale = children[i].localScale;
			bounds[i] = new Bounds(Vector3.Scale(bounds[i].center, scale), Vector3.Scale(bounds[i].size, scale));
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < children.Count; ++c)
			{
				int i = r * cols + c;
				Vector3 pos = children[i].localPosition;
				pos.x = x + padding.x - bounds[i].min.x;
				pos.y = direction == Direction.Down
					? -(y + padding.y + bounds[i].max.y)
					: y + padding.y - bounds[i].min.y;
				children[i].localPosition = pos;
				x += colWidth[c] + padding.x * 2f;
			}
			y += rowHeight[r] + padding.y * 2f;
		}
	}
}
