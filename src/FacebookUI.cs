/*
 * Holds two sets of three sprite slots; its init method does nothing.
 */
using UnityEngine;

public class FacebookUI : MonoBehaviour
{
    public UISprite[] TopTap  = new UISprite[3];
    public UISprite[] TopTapNews = new UISprite[3];
    public void initFaceBookUI()
    {

    }

}
