// Stand-in for NGUI's UIToggle, with the title label that the game's own copy of it added: a
// checkbox whose value a click flips, and whose onChange list runs when the value changes.
// Written from the game's callers; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public bool startsActive = false;
	public UILabel title;

	bool mValue;

	void Awake()
	{
		mValue = startsActive;
	}

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue != value)
			{
				mValue = value;
				EventDelegate.Execute(onChange);
			}
		}
	}

	void OnClick()
	{
		if (enabled)
		{
			value = !value;
		}
	}
}
