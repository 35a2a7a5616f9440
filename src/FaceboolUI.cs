/*
 * Holds inspector-assigned references to three tab groups and two three-slot sprite arrays for tab
 * buttons.
 */
using UnityEngine;

public class FaceboolUI : MonoBehaviour {

    public GameObject   Tap1Group;
    public GameObject   Tap2Group;
    public GameObject   Tap3Group;
    public UISprite[]   TopTap    = new UISprite[3];
    public UISprite[]   TopTapNews    = new UISprite[3];

    public void initFaceBook() {
    }
}
