// Stand-in for NGUI's UIAnchor: keeps its object at a side of the UI camera's view, shifted by a
// fraction of the view (relativeOffset). Written from the game's callers; nothing is drawn.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Camera uiCamera;
	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;

	void Start()
	{
		if (uiCamera == null)
		{
			uiCamera = NGUITools.FindInParents<Camera>(gameObject);
		}
		Update();
	}

	void Update()
	{
		if (uiCamera == null)
		{
			return;
		}
		float x = side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft ? 0f
			: side == Side.BottomRight || side == Side.Right || side == Side.TopRight ? 1f : 0.5f;
		float y = side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight ? 0f
			: side == Side.TopLeft || side == Side.Top || side == Side.TopRight ? 1f : 0.5f;
		Vector3 world = uiCamera.ViewportToWorldPoint(new Vector3(x + relativeOffset.x, y + relativeOffset.y, 0f));
		world.z = transform.position.z;
		transform.position = world;
	}
}
