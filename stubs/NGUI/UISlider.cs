// Stand-in for NGUI's UISlider: keeps a value from 0 to 1, and runs its onChange list when the
// value changes. Written from the game's callers; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue != v)
			{
				mValue = v;
				EventDelegate.Execute(onChange);
			}
		}
	}
}
