// Stand-in for NGUI's UIButton, with the members the game's own copy of it added (title,
// buttonLight, Index, SetFunction, SetDisable...). A click (the OnClick message) runs the onClick
// list while the button is enabled, giving the button's Index to a call that takes a number;
// enabling and disabling swap the target sprite between the normal and disabled sprite names.
// Written from the game's callers; nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	/// <summary>
	/// The object whose sprite shows the button's state; the button's own object when not set.
	/// </summary>
	public GameObject tweenTarget;
	[SerializeField] string mNormalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public UILabel title;
	public UISprite buttonLight;
	public int Index;

	bool mEnabled = true;

	void Awake()
	{
		if (tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
		UISprite sprite = tweenTarget.GetComponent<UISprite>();
		if (string.IsNullOrEmpty(mNormalSprite) && sprite != null)
		{
			mNormalSprite = sprite.spriteName;
		}
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			if (isEnabled)
			{
				ShowSprite(value);
			}
		}
	}

	/// <summary>
	/// A button reacts while it and its collider, if it has one, are enabled.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled || !mEnabled)
			{
				return false;
			}
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			mEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
			}
			ShowSprite(value ? mNormalSprite : disabledSprite);
		}
	}

	void ShowSprite(string name)
	{
		GameObject target = tweenTarget != null ? tweenTarget : gameObject;
		UISprite sprite = target.GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(name))
		{
			sprite.spriteName = name;
		}
	}

	void OnClick()
	{
		if (isEnabled)
		{
			// The game's copy of the button hands its Index to a click call that takes a number.
			EventDelegate.Execute(onClick, Index);
		}
	}

	public void SetDisable(bool disable)
	{
		isEnabled = !disable;
	}

	/// <summary>
	/// Makes callback the only call of a click.
	/// </summary>
	public void SetFunction(EventDelegate.Callback callback)
	{
		EventDelegate.Set(onClick, callback);
	}

	/// <summary>
	/// A coroutine that makes callback the only call of a click after time seconds.
	/// </summary>
	public IEnumerator DelaySetFunction(float time, EventDelegate.Callback callback)
	{
		yield return new WaitForSeconds(time);
		SetFunction(callback);
	}

	/// <summary>
	/// Makes del the only call of a click.
	/// </summary>
	public void SetDelegate(EventDelegate del)
	{
		onClick.Clear();
		onClick.Add(del);
	}

	/// <summary>
	/// Gives this button's object as the first argument of every click call that takes one.
	/// </summary>
	public void SetParameterSelf()
	{
		foreach (EventDelegate del in onClick)
		{
			if (del != null && del.parameters.Length > 0)
			{
				del.parameters[0].obj = gameObject;
			}
		}
	}

	/// <summary>
	/// Sets the normal sprite and, where given (not null), the hover and pressed sprites.
	/// </summary>
	public void SetSpriteName(string normal, string hover = null, string pressed = null)
	{
		if (hover != null)
		{
			hoverSprite = hover;
		}
		if (pressed != null)
		{
			pressedSprite = pressed;
		}
		normalSprite = normal;
	}
}
