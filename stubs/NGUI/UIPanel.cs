// Stand-in for NGUI's UIPanel: the group that widgets below it belong to. It keeps its alpha,
// depth and clip region (with the offset a scroll view moves it by), and the list of enabled
// panels. Written from the game's callers; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public static List<UIPanel> list = new List<UIPanel>();

	public float alpha = 1f;
	public int depth = 0;
	/// <summary>
	/// Centre x, y and size z (width), w (height) of the clipped area, in the panel's space.
	/// </summary>
	public Vector4 baseClipRegion = Vector4.zero;
	public Vector2 clipOffset = Vector2.zero;

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
