// Stand-in for NGUI's NGUITools: helpers on objects of the UI tree (activity, layers, roots,
// destruction, widget colliders) and the UI sound volume. Written from the game's callers;
// nothing is drawn.
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	public static bool GetActive(Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>
	/// Puts go and everything under it on layer.
	/// </summary>
	public static void SetLayer(GameObject go, int layer)
	{
		if (go == null)
		{
			return;
		}
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			SetLayer(t.GetChild(i).gameObject, layer);
		}
	}

	/// <summary>
	/// The top object of go's tree.
	/// </summary>
	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null)
		{
			t = t.parent;
		}
		return t.gameObject;
	}

	/// <summary>
	/// The first T on go or above it.
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}

	/// <summary>
	/// Destroys obj at the end of the frame; an object leaves its parent at once.
	/// </summary>
	public static void Destroy(Object obj)
	{
		if (obj == null)
		{
			return;
		}
		GameObject go = obj as GameObject;
		if (go != null)
		{
			go.transform.parent = null;
		}
		Object.Destroy(obj);
	}

	public static void DestroyImmediate(Object obj)
	{
		if (obj != null)
		{
			Object.DestroyImmediate(obj);
		}
	}

	public static void DestroyChildren(Transform t)
	{
		while (t.childCount > 0)
		{
			Destroy(t.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Fits go's box collider to the widgets on and under go.
	/// </summary>
	public static void UpdateWidgetCollider(GameObject go, bool considerInactive = false)
	{
		if (go != null)
		{
			UpdateWidgetCollider(go.GetComponent<BoxCollider>(), considerInactive);
		}
	}

	public static void UpdateWidgetCollider(BoxCollider box, bool considerInactive)
	{
		if (box == null)
		{
			return;
		}
		Transform t = box.transform;
		Bounds b = CalculateRelativeWidgetBounds(t, t, considerInactive);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
	}

	/// <summary>
	/// The box around the widgets on and under content, in relativeTo's space; an empty box at
	/// content's place when there is none.
	/// </summary>
	internal static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive = false)
	{
		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>(considerInactive);
		bool any = false;
		Bounds b = new Bounds(relativeTo.InverseTransformPoint(content.position), Vector3.zero);
		foreach (UIWidget w in widgets)
		{
			if (!considerInactive && !w.enabled)
			{
				continue;
			}
			foreach (Vector3 corner in w.worldCorners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(corner);
				if (any)
				{
					b.Encapsulate(p);
				}
				else
				{
					b = new Bounds(p, Vector3.zero);
					any = true;
				}
			}
		}
		return b;
	}
}
