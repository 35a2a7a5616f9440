using UnityEngine;
using System.Security.Cryptography;

#if LEVELUP
using CALRERO;
using CALRERO.Attributes;
using HTTP;

public class WebRequest
{
	public URL url;
	
	public float timeout = 20f;
	
	public JSONObject param;
	
	public ERRORCODE resultcode;
	
	public JSONObject result;
	
	public HttpManager.WebHandler handler;
	
	public object userdata;
	
	public bool background;
	
	public float roundTime;
	
	public UIButton disabledButton;
}

internal sealed class InternalWebRequest
{
	public WebRequest req;
	public UnityEngine.WWW www;
	public string httperror;
	public bool disposed;
	public int retryCount;
	public float initialTime;
	public float requestTime;
	
	public InternalWebRequest(WebRequest req)
	{
		this.req = req;
	}
	
	public bool InvokeHandler()
	{
		if (req.handler != null)
		{
			req.handler(req);
			return true;
		}
		
		return false;
	}
}
#endif
