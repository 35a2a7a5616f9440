// Stand-in for NGUI's UIRoot: the top of a UI tree. It keeps its design size and scales itself so
// that the design height spans two world units, and keeps the list of enabled roots. Written from
// the game's callers; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public int manualWidth = 1280;
	public int manualHeight = 720;

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void Start()
	{
		Update();
	}

	void Update()
	{
		if (manualHeight > 0)
		{
			float scale = 2f / manualHeight;
			transform.localScale = new Vector3(scale, scale, scale);
		}
	}
}
