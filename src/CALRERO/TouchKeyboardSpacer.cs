/*
 * Keeps a selected NGUI text input visible above the Android on-screen keyboard. As UICamera's
 * generic event handler it receives OnSelect, which starts a coroutine that polls every 0.1 s for
 * the keyboard's height, read from the Android view's visible display frame. While the keyboard
 * shows, SetKeyboardOpenStatus lowers the UI cameras, having saved their positions and disabled
 * UIAnchors on first open; when it hides, cameras and anchors are restored. OnDisable, OnDestroy
 * and the static Close also stop polling and restore the layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CALRERO
{
	public class TouchKeyboardSpacer : MonoBehaviour
	{
		public GameObject BackgroundObj;
		public GameObject KeyboardLabel;

		private bool m_keyboardOpened;
		private int m_keyboardHeight;
		private IEnumerator m_keyboardChecker;
		/// <summary>
		/// The Android view and Rect are fetched once in GetKeyboardHeight and reused on every
		/// poll; OnDisable disposes them.
		/// </summary>
		private AndroidJavaObject _androidUnityPlayerView;
		private AndroidJavaObject _androidRect;

		/// <summary>
		/// Anchors are disabled and camera local positions saved when the keyboard opens, then
		/// restored and cleared when it closes.
		/// </summary>
		private List<UIAnchor> m_anchorList = new List<UIAnchor>();
		private List<CameraPosPair> m_cameraPosList = new List<CameraPosPair>();

		class CameraPosPair
		{
			public UICamera cam;
			public Vector3 localPosition;
		}

		void Awake()
		{
		}

		void OnEnable()
		{
			// must be set. if not set, OnSelect message is not recevied from UIInput.
			UICamera.genericEventHandler = gameObject;
		}

		void OnDisable()
		{
			if(m_keyboardOpened)
			{
				if(m_keyboardChecker != null)
					StopCoroutine(m_keyboardChecker);
				SetKeyboardOpenStatus(false, 0.0f);
				m_keyboardHeight = 0;
				m_keyboardChecker = null;
			}

			if(_androidUnityPlayerView != null)
			{
				_androidUnityPlayerView.Dispose();
				_androidUnityPlayerView = null;
			}

			if(_androidRect != null)
			{
				_androidRect.Dispose();
				_androidRect = null;
			}

			// Clears the handler only if it is still this object, so a handler registered by
			// another object is kept.
			if(UICamera.genericEventHandler == this.gameObject)
				UICamera.genericEventHandler = null;
		}

		void OnDestroy()
		{
			InternalClose();
		}

		public static void Close()
		{
			var keyboard = UICamera.genericEventHandler.GetChildComponent<TouchKeyboardSpacer>();
			if(keyboard)
				keyboard.InternalClose();
		}

		void InternalClose()
		{
			if(m_keyboardChecker != null)
			{
				StopCoroutine(m_keyboardChecker);
				m_keyboardChecker = null;
			}
			KeyboardStatus = false;
			SetKeyboardOpenStatus(false, 0.0f);
			m_keyboardHeight = 0;
		}

		private bool KeyboardStatus
		{
			get { return TouchScreenKeyboard.visible; }
			set
			{
			}
		}

		private int GetKeyboardHeight()
		{
			if(_androidUnityPlayerView == null || _androidRect == null)
			{
				// Convert activity to Java activity
				using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					_androidUnityPlayerView = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Get<AndroidJavaObject>("mUnityPlayer").Call<AndroidJavaObject>("getView");
					_androidRect = new AndroidJavaObject("android.graphics.Rect");
				}
			}
			_androidUnityPlayerView.Call("getWindowVisibleDisplayFrame", _androidRect);
			// The obscured height is the screen height minus the visible frame height; e.g. a 1920
			// px screen with 1100 px visible gives 820.
			return  Screen.height - Mathf.Abs(_androidRect.Call<int>("height"));
		}

		void OnSelect(bool selected)
		{
			if(selected)
			{
				var input = UIInput.selection;
				if(input != null)
				{
					// Restarting the poller for each newly selected input keeps only one coroutine
					// running.
					if(m_keyboardChecker != null)
						StopCoroutine(m_keyboardChecker);
					KeyboardStatus = true;
					StartCoroutine(m_keyboardChecker = CoKeyboardOpenChekcer(input));
				}
			}
			else
				KeyboardStatus = false;
		}

		void SetEnableAnchorList(bool enabled)
		{
			for(int i = 0; i < m_anchorList.Count; ++i)
			{
				if(m_anchorList[i])
					m_anchorList[i].enabled = enabled;
			}
		}

		void SetKeyboardOpenStatus(bool open, float bottomRatio)
		{
			// Saving happens only on the closed-to-open transition, so repeated opens with new
			// heights keep the original positions.
			if(!m_keyboardOpened && open)
			{
				m_anchorList.Clear();
				UIRoot.list[0].GetComponentsInChildren<UIAnchor>(m_anchorList);
				SetEnableAnchorList(false);

				m_cameraPosList.Clear();
				for(int i = 0; i < UICamera.list.size; ++i)
				{
					var cam = UICamera.list[i];
					m_cameraPosList.Add(new CameraPosPair()
					{
						cam = cam,
						localPosition = cam.transform.localPosition
					});
				}
			}

			if(open)
			{
				// 배틀에서 UICamera가 돌아가야함. 그렇지 않으면 클릭 이벤트에서 Ray가 맞지않게된다.
				for(int i = 0; i < UICamera.list.size; ++i)
				{
					var cam = UICamera.list[i];
					if(cam.transform.parent.name.Equals("UI_Battle(Clone)"))
						continue;
					var curPosition = cam.transform.position;
					// bottomRatio is a fraction of screen height; doubling it sets the camera's
					// world y, so 0.24 gives -0.48.
					curPosition.y = -bottomRatio * 2.0f;
					cam.transform.position = curPosition;
				}
			}
			else
			{
				for(int i = 0; i < m_cameraPosList.Count; ++i)
				{
					var cam = m_cameraPosList[i].cam;
					cam.transform.localPosition = m_cameraPosList[i].localPosition;
				}
			}

			if(BackgroundObj)
			{
				if(open)
				{
					BackgroundObj.SetActive(true);
					var position = BackgroundObj.transform.position;
					position.y = -1.0f;
					BackgroundObj.transform.position = position;
				}
				else
					BackgroundObj.SetActive(false);
			}

			if(!open)
			{
				SetEnableAnchorList(true);
				m_anchorList.Clear();
				m_cameraPosList.Clear();
			}

			m_keyboardOpened = open;
		}

		private IEnumerator CoKeyboardOpenChekcer(UIInput inputHint)
		{
			var wfs = new WaitForSeconds(0.1f);
			while (true)
			{
				var kh = GetKeyboardHeight();
				if(KeyboardStatus)
				{
					if(!m_keyboardOpened || kh != m_keyboardHeight)
					{
						var bx = inputHint.GetComponent<BoxCollider>();
						float keyboardRatioH = (float)kh / Screen.height;
						// moveP maps the input's y from -1..1 to 0..1 and subtracts 80% of the
						// collider height as a screen fraction; e.g. screen 1000, kh 400, y -0.6
						// and collider 50 give 0.4 - (0.2 - 0.04) = 0.24.
						float moveP = (inputHint.transform.position.y + 1.0f) * 0.5f - (bx ? bx.size.y * 0.8f : 0.0f) / Screen.height;
						// Clamped at 0, so an input already above the keyboard moves nothing.
						SetKeyboardOpenStatus(true, Mathf.Max(keyboardRatioH - moveP, 0.0f));
						m_keyboardHeight = kh;
					}
				}
				else if(m_keyboardOpened)
				{
					// The keyboard is hidden after being open, so the layout is restored and the
					// coroutine ends.
					SetKeyboardOpenStatus(false, 0.0f);
					m_keyboardHeight = 0;
					break;
				}

				yield return wfs;
			}
		}
	}
}
