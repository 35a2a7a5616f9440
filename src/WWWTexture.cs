/*
 * Downloads an image with WWW in a coroutine and, on success, puts it on this GameObject's NGUI
 * UITexture, resized to the image; if w.error is set, the UITexture is left unchanged.
 */
using UnityEngine;
using System.Collections;


public class WWWTexture : MonoBehaviour
{
	private Texture2D wwwTexture;

	public WWWTexture() {}

	public void LoadImageByURL(string url) {
		StartCoroutine(CoLoadTextureByURL(url));
	}

	IEnumerator CoLoadTextureByURL(string url) {

		using(WWW w = new WWW(url)) {
		yield return w;
			if(w.error == null)
			{
				wwwTexture = w.texture;
				applyNGUITexture();
			}
		}
	}

	void applyNGUITexture() {
		UITexture uiTexture = gameObject.GetComponent<UITexture>();

		uiTexture.mainTexture = wwwTexture;
		uiTexture.width = wwwTexture.width;
		uiTexture.height = wwwTexture.height;
		uiTexture.alpha = 1f; //NGUI :: UITexture ObjectField inspector setup 0.666
	}
}
