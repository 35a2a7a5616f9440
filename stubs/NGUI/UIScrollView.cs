// Stand-in for NGUI's UIScrollView: moves its content under the clip region of its panel (moving
// its transform one way and the panel's clip offset the other), to a drag amount or by a
// momentum that dies away. There are no drags here. Written from the game's callers; nothing is
// drawn.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public Movement movement = Movement.Horizontal;
	public Vector3 currentMomentum = Vector3.zero;
	public bool mDragStarted = false;

	UIPanel mPanel;
	bool mPressed;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	Vector3 Restrict(Vector3 v)
	{
		if (movement == Movement.Horizontal)
		{
			v.y = 0f;
		}
		else if (movement == Movement.Vertical)
		{
			v.x = 0f;
		}
		v.z = 0f;
		return v;
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null)
		{
			panel.clipOffset -= new Vector2(relative.x, relative.y);
		}
	}

	public void MoveAbsolute(Vector3 absolute)
	{
		Vector3 a = transform.InverseTransformPoint(absolute);
		Vector3 b = transform.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	/// <summary>
	/// Moves the content so that the clip region shows the part of it at x, y: 0 is the left or
	/// top edge and 1 the right or bottom edge.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		UIPanel p = panel;
		if (p == null || p.baseClipRegion.z <= 0f || p.baseClipRegion.w <= 0f)
		{
			return;
		}
		Bounds b = NGUITools.CalculateRelativeWidgetBounds(transform, transform);
		Vector4 clip = p.baseClipRegion;
		float clipLeft = clip.x + p.clipOffset.x - clip.z * 0.5f;
		float clipTop = clip.y + p.clipOffset.y + clip.w * 0.5f;
		float spanX = Mathf.Max(0f, b.size.x - clip.z);
		float spanY = Mathf.Max(0f, b.size.y - clip.w);
		float wantLeft = b.min.x + spanX * Mathf.Clamp01(x);
		float wantTop = b.max.y - spanY * Mathf.Clamp01(y);
		MoveRelative(Restrict(new Vector3(clipLeft - wantLeft, clipTop - wantTop, 0f)));
	}

	/// <summary>
	/// Shows the content from its top left.
	/// </summary>
	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, false);
	}

	/// <summary>
	/// Brings the scroll bars to the content's place. There are no scroll bars here.
	/// </summary>
	public void UpdatePosition()
	{
	}

	/// <summary>
	/// A press stops the content; a release ends any drag.
	/// </summary>
	public void Press(bool pressed)
	{
		mPressed = pressed;
		mDragStarted = false;
		if (pressed)
		{
			currentMomentum = Vector3.zero;
		}
	}

	void LateUpdate()
	{
		if (mPressed || currentMomentum.sqrMagnitude < 0.0001f)
		{
			currentMomentum = mPressed ? currentMomentum : Vector3.zero;
			return;
		}
		// The momentum is a move for each sixtieth of a second, losing a tenth each time.
		float frames = Time.unscaledDeltaTime * 60f;
		MoveRelative(Restrict(currentMomentum * frames));
		currentMomentum *= Mathf.Pow(0.9f, frames);
	}
}
