/*
 * On Start, asks ResManager to update NGUI fonts, UGUI fonts, or both under this object, per flag.
 */
using UnityEngine;

public class FontChanger : MonoBehaviour
{
	
	public bool updateUGUI = false;
	public bool updateNGUI = true;
	// Use this for initialization
	void Start()
	{
		if (updateNGUI)
			ResManager.Instance.UpdateFontForOnView(gameObject);

		if (updateUGUI)
			ResManager.Instance.UpdateUGUIFont(gameObject);
	}
}
