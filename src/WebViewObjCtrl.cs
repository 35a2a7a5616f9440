/*
 * Closes a web view: calls the close callback once with param, clears it, then destroys the web
 * component and this object.
 */
using UnityEngine;

public class WebViewObjCtrl : MonoBehaviour
{
	public WebViewObject web;

	public delegate void OnCloseCallback(JSONObject param);
	public OnCloseCallback fnCloseCallback;
	public JSONObject param;

	public void CloseObject()
	{
		if (fnCloseCallback != null)
		{
			fnCloseCallback(param);
		}
		fnCloseCallback = null;
		Destroy(web);
		Destroy(gameObject);
	}
}
