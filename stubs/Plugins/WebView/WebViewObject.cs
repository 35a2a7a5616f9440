// Stand-in for the web-view plug-in: it holds the page, margins and visibility the game sets.
// Nothing is loaded or drawn.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string url;
	public bool visible;
	public bool transparent;
	public int marginLeft, marginTop, marginRight, marginBottom;
	public Action<string> onMessage;
	public Action<string> onError;

	public void Init(Action<string> callback, bool transparent, Action<string> errorCallback)
	{
		onMessage = callback;
		this.transparent = transparent;
		onError = errorCallback;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		marginLeft = left;
		marginTop = top;
		marginRight = right;
		marginBottom = bottom;
	}

	public void LoadURL(string url)
	{
		this.url = url;
	}

	public void SetVisibility(bool visible)
	{
		this.visible = visible;
	}
}
