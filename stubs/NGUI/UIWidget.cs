// Stand-in for NGUI's UIWidget: the base of every visible UI element. It keeps its colour, alpha,
// depth, size and pivot, and gives its corners in world space from its transform. Written from the
// game's callers; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Color color = Color.white;
	public int depth = 0;
	public int width = 100;
	public int height = 100;
	public Pivot pivot = Pivot.Center;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public Vector2 localSize
	{
		get { return new Vector2(width, height); }
	}

	public virtual Material material
	{
		get { return null; }
	}

	/// <summary>
	/// Bottom-left, top-left, top-right and bottom-right corners in the widget's own space.
	/// </summary>
	public Vector3[] localCorners
	{
		get
		{
			float left = width * -PivotX(pivot);
			float bottom = height * -PivotY(pivot);
			float right = left + width;
			float top = bottom + height;
			return new Vector3[]
			{
				new Vector3(left, bottom),
				new Vector3(left, top),
				new Vector3(right, top),
				new Vector3(right, bottom),
			};
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			for (int i = 0; i < corners.Length; ++i)
			{
				corners[i] = transform.TransformPoint(corners[i]);
			}
			return corners;
		}
	}

	static float PivotX(Pivot p)
	{
		switch (p)
		{
			case Pivot.TopLeft: case Pivot.Left: case Pivot.BottomLeft: return 0f;
			case Pivot.TopRight: case Pivot.Right: case Pivot.BottomRight: return 1f;
			default: return 0.5f;
		}
	}

	static float PivotY(Pivot p)
	{
		switch (p)
		{
			case Pivot.BottomLeft: case Pivot.Bottom: case Pivot.BottomRight: return 0f;
			case Pivot.TopLeft: case Pivot.Top: case Pivot.TopRight: return 1f;
			default: return 0.5f;
		}
	}

	/// <summary>
	/// Sizes the widget to its source art. The base widget has none and keeps its size.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
	}
}
