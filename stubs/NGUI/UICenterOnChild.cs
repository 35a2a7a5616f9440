// Stand-in for NGUI's UICenterOnChild, with OnCenter and centerOffset that the game's own copy of
// it added: moves the scroll view above it so that a child of its object sits at the middle of the
// clip region (shifted by centerOffset), and keeps that child as centeredObject. On enable, and
// after the grid beside it lays out, it centres the child nearest the middle. Written from the
// game's callers; nothing is drawn.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public Vector3 centerOffset = Vector3.zero;

	GameObject mCentered;

	public GameObject centeredObject
	{
		get { return mCentered; }
	}

	void OnEnable()
	{
		Recenter();
	}

	UIPanel ScrollPanel(out UIScrollView scrollView)
	{
		scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		return scrollView != null ? scrollView.panel : null;
	}

	/// <summary>
	/// The middle of the clip region, in world space; the object's own place without a scroll
	/// view.
	/// </summary>
	Vector3 WorldCenter(UIPanel p)
	{
		if (p == null)
		{
			return transform.position;
		}
		Vector4 clip = p.baseClipRegion;
		return p.transform.TransformPoint(new Vector3(clip.x + p.clipOffset.x, clip.y + p.clipOffset.y, 0f));
	}

	/// <summary>
	/// Centres the active child nearest the middle.
	/// </summary>
	public void Recenter()
	{
		UIScrollView sv;
		Vector3 center = WorldCenter(ScrollPanel(out sv));
		Transform nearest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy)
			{
				continue;
			}
			float d = (child.position - center).sqrMagnitude;
			if (d < best)
			{
				best = d;
				nearest = child;
			}
		}
		if (nearest != null)
		{
			CenterOn(nearest);
		}
	}

	public void CenterOn(Transform target)
	{
		if (target == null)
		{
			return;
		}
		mCentered = target.gameObject;
		UIScrollView sv;
		UIPanel p = ScrollPanel(out sv);
		if (p == null)
		{
			return;
		}
		Vector4 clip = p.baseClipRegion;
		Vector3 middle = new Vector3(clip.x + p.clipOffset.x, clip.y + p.clipOffset.y, 0f) + centerOffset;
		Vector3 delta = middle - p.transform.InverseTransformPoint(target.position);
		if (sv.movement == UIScrollView.Movement.Horizontal)
		{
			delta.y = 0f;
		}
		else if (sv.movement == UIScrollView.Movement.Vertical)
		{
			delta.x = 0f;
		}
		delta.z = 0f;
		sv.MoveRelative(delta);
	}

	/// <summary>
	/// Centres go at once (instant) or as CenterOn does; there is no spring here, so both are at
	/// once.
	/// </summary>
	public void OnCenter(GameObject go, bool instant)
	{
		if (go != null)
		{
			CenterOn(go.transform);
		}
	}
}
