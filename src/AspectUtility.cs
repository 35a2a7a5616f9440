using System;
using UnityEngine;
using CALRERO;

public class AspectUtility : MonoBehaviour
{
	public bool IsHudUI;

	public GameObject LetterBox;

	public Camera CurrentCam;

	static float wantedAspectRatio;

	public float _wantedAspectRatio = 3.0f / 2.0f;

	public bool landscapeModeOnly = true;
	public static bool _landscapeModeOnly = true;

	//Object
    public Camera cam;
    public Camera backgroundCam;

	//No Touch
	public static GameObject m_letterBox;

	
	float currentAspectRatio;

	// --------------------------------------------------------
	// Run on each camera that needs resizing in some way
	// --------------------------------------------------------
	public void InitAspectUtility()
    {
		_landscapeModeOnly = landscapeModeOnly;
		cam = GetComponent<Camera>();
		if (cam == false)
		{
			cam = Camera.main;
			if (cam == false)
			{
				cam = CurrentCam;
			}
		}
			
		if (cam == false)
        {
			return;
        }

        if (LetterBox != null)
            m_letterBox = LetterBox;

		wantedAspectRatio = _wantedAspectRatio;
        SetCamera();
    }


	// --------------------------------------------------------
	// Resizes the attached camera to maintain the wanted aspect
	// ------------------------------------------------------
    public void SetCamera()
    {
		#if UNITY_IPHONE || UNITY_ANDROID || UNITY_WP8 || UNITY_BLACKBERRY
		if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
			currentAspectRatio = (float)Screen.width / (float)Screen.height;
		else
            if(Screen.height > Screen.width && _landscapeModeOnly)
            	currentAspectRatio = (float)Screen.height / (float)Screen.width;
         	else
				currentAspectRatio = (float)Screen.width / (float)Screen.height;
		#else
		currentAspectRatio = Screen.width / (float)Screen.height;
		#endif



        if ((int)(currentAspectRatio * 100) / 100.0f == (int)(wantedAspectRatio * 100) / 100.0f)
        {
			cam.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
            if ((bool)backgroundCam)
            {
                GameObject.Destroy(backgroundCam.gameObject);
            }

            return;
        }

        if (currentAspectRatio > wantedAspectRatio)
        {
            float inset = 1.0f - wantedAspectRatio / currentAspectRatio;
			cam.rect = new Rect(inset / 2, 0, 1.0f - inset, 1.0f);
        }
        else 
		{
            float inset = 1.0f - currentAspectRatio / wantedAspectRatio;
			cam.rect = new Rect(0, inset / 2, 1.0f, 1.0f - inset);
            GAME.GetInstance().CameraRectBackup = cam.rect;
        }

        //Background Cam
        if (!backgroundCam && !IsHudUI)
		{

            backgroundCam = new GameObject("BackgroundCam", typeof(Camera)).GetComponent<Camera>();
            backgroundCam.clearFlags = CameraClearFlags.Depth;
	
			
			backgroundCam.orthographic = true;
			backgroundCam.orthographicSize = 1.0f;
			backgroundCam.farClipPlane = 2.0f;
			backgroundCam.nearClipPlane = -2.0f;

            backgroundCam.gameObject.layer = 17;
		
			backgroundCam.transform.parent = cam.transform;
			backgroundCam.transform.localPosition = Vector3.zero;
			backgroundCam.transform.localRotation = cam.transform.localRotation;
			
			AspectUtility parentUtility = backgroundCam.gameObject.GetComponentInParent<AspectUtility>();
			if (GAME.GetInstance().playMode != PLAY_MODE.HOME && (parentUtility == null ? LetterBox : parentUtility.LetterBox) == null)
			{
				backgroundCam.depth = 3.0f;
				backgroundCam.cullingMask = 131072;
                GameObject GOLetterbox = (GameObject)ResManager.Instance.Load("UI/UI_LetterBox");
                GOLetterbox.transform.parent = backgroundCam.transform;
                GOLetterbox.transform.localPosition = Vector3.zero;
                GOLetterbox.transform.localEulerAngles = Vector3.zero;
                GOLetterbox.transform.localScale = new Vector3(0.00277777f, 0.00277777f, 0);
                GOLetterbox.layer = 17;
                UISprite[] sprs = GOLetterbox.GetComponentsInChildren<UISprite>();
                for (int i = 0, imax = sprs.Length; i < imax; ++i)
                {
                    sprs[i].gameObject.layer = 17;
                }
            }
			else
			{
				backgroundCam.depth = -1.0f;
				backgroundCam.cullingMask = 1;
                if(NGUITools.GetRoot(gameObject).GetComponent<PatcherScreen>() == null)
                {
                    GameObject GOLetterbox = (GameObject)ResManager.Instance.Load("UI/UI_LetterBox");
                    GOLetterbox.transform.parent = backgroundCam.transform;
                    GOLetterbox.transform.localPosition = Vector3.zero;
                    GOLetterbox.transform.localEulerAngles = Vector3.zero;
                    GOLetterbox.transform.localScale = new Vector3(0.00277777f, 0.00277777f, 0);
                    GOLetterbox.layer = 0;
                    UISprite[] sprs = GOLetterbox.GetComponentsInChildren<UISprite>();
                    for (int i = 0, imax = sprs.Length; i < imax; ++i)
                    {
                        sprs[i].gameObject.layer = 0;
                    }
                }
                else
                {
                    LetterBox.SetActive(true);
                }
			}
        }	
    }

	public void SetCameraRect()
	{
        Camera[] cams = FindObjectsOfType<Camera>();
        for (int i = 1; i < cams.Length; i++)//i = 0 은 기본 배경카메라
        {
            float inset = 1.0f - currentAspectRatio / wantedAspectRatio;
            cams[i].rect = new Rect(0, inset / 2, 1.0f, 1.0f - inset);
        }
	}

	// --------------------------------------------------------
	// Use this to get the screen height adjusted to the camera rect
	// ------------------------------------------------------
	public int screenHeight
	{
		get
		{
			return (int)(Screen.height * cam.rect.height);
		}
	}

	// --------------------------------------------------------
	// Use this to get the screen width adjusted to the camera rect
	// ------------------------------------------------------
	public int screenWidth
	{
		get
		{
			return (int)(Screen.width * cam.rect.width);
		}
	}
	
	public int xOffset
	{
		get
		{
			return (int)(Screen.width * cam.rect.x);
		}
	}

	public int yOffset
	{
		get
		{
			return (int)(Screen.height * cam.rect.y);
		}
	}

	public Rect screenRect
	{
		get
		{
			return new Rect(cam.rect.x * Screen.width, cam.rect.y * Screen.height, cam.rect.width * Screen.width, cam.rect.height * Screen.height);
		}
	}

	// --------------------------------------------------------
	// Use these to as mouse positions
	// ------------------------------------------------------
	public Vector3 mousePosition
	{
		get
		{
			Vector3 mp = Input.mousePosition;
			mp.y -= (int)(cam.rect.y * Screen.height);
			mp.x -= (int)(cam.rect.x * Screen.width);
			return mp;
		}
	}

	public Vector2 guiMousePosition
	{
		get
		{
			Vector2 mp = Event.current.mousePosition;
			mp.y = Mathf.Clamp(mp.y, cam.rect.y * Screen.height, cam.rect.y * Screen.height + cam.rect.height * Screen.height);
			mp.x = Mathf.Clamp(mp.x, cam.rect.x * Screen.width, cam.rect.x * Screen.width + cam.rect.width * Screen.width);
			return mp;
		}
	}
}
