/*
 * Creates and drives NGUI popup dialogs with one, two or three buttons, plus a message popup that
 * closes itself after a delay. Static factories load a prefab, reparent it under the given
 * transform and cache the button title labels. Callers then set the message, titles and click
 * handlers through setters, several of which return the popup so calls can chain. The _OnClick
 * methods run whichever delegate was stored for that button, matched by its signature, and
 * clicking never closes the popup by itself. On Start the popup may move to a higher render layer
 * depending on game state and plays an open sound, and destroying it plays a close sound.
 */
using System;
using UnityEngine;
using System.Collections;

public class PopupControl : MonoBehaviour
{
	public UIButton ConfirmButton;	// OK or 확인 버튼
	public UIButton MiddleButton;	// Three버튼일때 중앙 버튼
	public UIButton CancelButton;		// Cancel or 취소 버튼

	public UILabel PopupContent;
	public UISprite SimplePopupBG;
	public UISprite GuildMark;
	public UILabel ErrorLabel;		// 에러메시지 분리해서 관리할때만 사용

	/// <summary>
	/// Arbitrary data a caller can attach to the popup; NonSerialized keeps Unity from saving it
	/// with the component even though it is public.
	/// </summary>
	[NonSerialized] public object Extra;

	/// <summary>
	/// Title labels of the three buttons, cached by InitPopup; each stays null when its button is
	/// unassigned, and the text properties then ignore writes and read as empty.
	/// </summary>
	private UILabel _confirmLabel;
	private UILabel _middleLabel;
	private UILabel _cancelLabel;

	/// <summary>
	/// Stored as the base Delegate so any of the three ButtonClicked signatures fits;
	/// InvokeButtonHandler recovers the concrete type at click time.
	/// </summary>
	private Delegate confirmBtnHandler;
	private Delegate middleBtnHandler;
	private Delegate cancelBtnHandler;

	/// <summary>
	/// The one simple popup shared by all callers of SimplePopup, so at most one exists at a time
	/// through this path.
	/// </summary>
	static GameObject m_kSimplePopup = null;
	// =============================================================
	// Static methods
	// =============================================================
	public static PopupControl SimplePopup(Transform parent, Vector3 position, string strMsg, float fWaitTime = 1.0f)
	{
		// Destroying the previous popup first makes Unity's overloaded null check true, so every
		// call loads a new popup, sets its position and starts a fresh close timer, replacing any
		// popup still on screen.
		GameObject.DestroyImmediate(m_kSimplePopup);
		if(m_kSimplePopup == null)
		{
			m_kSimplePopup = (GameObject)(ResManager.Instance.Load("UI/UI_SimplePopup"));
			// Init reparents the popup and zeroes its local position, so the requested position
			// has to be applied after it, as the next line does.
			m_kSimplePopup.GetComponent<PopupControl>().InitSimplePopup(parent, strMsg);
			m_kSimplePopup.transform.localPosition = position;
			m_kSimplePopup.GetComponent<PopupControl>().SetAutoClose(fWaitTime);
		}

		return m_kSimplePopup != null ? m_kSimplePopup.GetComponent<PopupControl>() : null;
	}

	/// <summary>
	/// Each factory returns null when the prefab cannot be loaded; otherwise the popup arrives with
	/// the localized OK and Cancel titles, an empty middle title and no handlers.
	/// </summary>
	public static PopupControl OneButton(Transform parent)
	{
		GameObject go = ResManager.Instance.Load("UI/UI_OneBtnPopup") as GameObject;
		return go != null ? go.GetComponent<PopupControl>().InitPopup(parent) : null;
	}

	public static PopupControl TwoButton(Transform parent)
	{
		// Unlike the other factories, this one instantiates straight from Resources and then
		// refreshes fonts on the new object through ResManager.
		GameObject go = Instantiate(Resources.Load("appBundle/UI/UI_TwoBtnPopup")) as GameObject;
		ResManager.Instance.UpdateFontForOnView(go);
		return go != null ? go.GetComponent<PopupControl>().InitPopup(parent) : null;
	}

	public static PopupControl ThreeButton(Transform parent)
	{
		GameObject go = ResManager.Instance.Load("UI/UI_ThreeBtnPopup") as GameObject;
		return go != null ? go.GetComponent<PopupControl>().InitPopup(parent) : null;
	}

	/// <summary>
	/// The Component overloads pass the component's transform, or null when the component is
	/// missing or destroyed, which leaves the popup at the scene root.
	/// </summary>
	public static PopupControl OneButton(Component parent)
	{
		return OneButton(parent ? parent.transform : null);
	}

	public static PopupControl TwoButton(Component parent)
	{
		return TwoButton(parent ? parent.transform : null);
	}

	public static PopupControl ThreeButton(Component parent)
	{
		return ThreeButton(parent ? parent.transform : null);
	}


	//--------------------------------------------
	void Start()
	{
		// Each layer fix overwrites the previous one, so when several conditions hold the last
		// match wins: attendance event over guild team battle over in-game battle.
		_FixLayer_Ingame();
		_FixLayer_GuildTeamBattle();			
		_FixLayer_HomeAttend();
		_PlayUISound("UI_SND_COMMON_POPUP_OPEN");
	}

	void OnDestroy()
	{
		_PlayUISound("UI_SND_COMMON_POPUP_CLOSE");
	}
	


	// =============================================================

	private PopupControl InitSimplePopup(Transform parent, string strMsg)
	{
		// Reparenting keeps the old world transform, so local position and scale are reset to
		// place the popup at the parent's origin at unit size.
		transform.parent = parent;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		PopupContent.text = strMsg;
		// The background follows the message width plus 180: a label 220 wide gives a background
		// 400 wide.
		SimplePopupBG.width = PopupContent.width + 180;

		return this;
	}

	private PopupControl InitPopup(Transform parent)
	{
		transform.parent = parent;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		// Labels are cached before the texts are reset, because the text setters write through
		// these fields and skip any label that is null.
		_confirmLabel = ConfirmButton ? ConfirmButton.title : null;
		_cancelLabel = CancelButton ? CancelButton.title : null;
		_middleLabel = MiddleButton ? MiddleButton.title : null;

		// Null makes each setter apply its default: the localized OK and Cancel strings, and an
		// empty middle title.
		ConfirmText = null;
		CancelText = null;
		MiddleText = null;

		return this;
	}

	//原因 : 게임 내에서는 팝업이 떠도 배틀UI가 팝업창보다 앞에 있어. 가려버림.
	//조치 : 게임 내에서는 팝업창을 높여줌
	void _FixLayer_Ingame()
	{
		// The layer is raised only while the battle UI object exists and is active and the player
		// has no death popup open.
		if(UINetManager.GetInstance().IngameBattle != null 
		&& UINetManager.GetInstance().IngameBattle.activeSelf 
		&& GAME.GetInstance().Player.DiePopup == null 
		){
			NGUITools.SetLayer(gameObject, 12);
		}
	}

	void _FixLayer_GuildTeamBattle()
	{
		if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM){
			NGUITools.SetLayer(gameObject, 13);
		} 
	}

	void _FixLayer_HomeAttend(){
		// Raised only when an attendance event object exists and its AttendEvent still holds an
		// AddAttendObj.
		if(AnimateUI.GetInstance() != null 
		&& AnimateUI.GetInstance().m_kAttendEvent != null
		&& AnimateUI.GetInstance().m_kAttendEvent.GetComponent<AttendEvent>().AddAttendObj != null
		)
		{
			NGUITools.SetLayer(gameObject, 17); // 17은 AttendEvent Layer
		}
	}

	void _PlayUISound(string soundName)
	{
		//패쳐가 끝나서 UIEvent(사운드관련)단계로 넘어간 후에 사운드를 재생한다.(스트리밍 버전에서 맨 처음팝업창은 사운드가 씹혀서 재생안됨)
		if(TSContentsLoader.Instance.IsPatcherComplete
		&&	OptionManager.Instance.SFX
		){
			SoundManager.GetInstance().UISoundPlay( soundName ,transform);
		}
	}
	


	public string Message
	{
		// Reads give null and writes are dropped when PopupContent is unassigned.
		get { return PopupContent != null ? PopupContent.text : null; }
		set { if(PopupContent != null) PopupContent.text = value; }
	}

	public string ConfirmText
	{
		// Writing null restores the localized OK string rather than clearing the label.
		get { return _confirmLabel ? _confirmLabel.text : string.Empty; }
		set { if(_confirmLabel) _confirmLabel.text = value ?? Data.GetString_INTRO("STRING_UI_INTRO_OKAY"); }
	}

	public string CancelText
	{
		get { return _cancelLabel ? _cancelLabel.text : string.Empty; }
		set { if(_cancelLabel) _cancelLabel.text = value ?? Data.GetString_INTRO("STRING_UI_INTRO_CANCEL"); }
	}

	public string MiddleText
	{
		get { return _middleLabel ? _middleLabel.text : string.Empty; }
		// Unlike confirm and cancel, the middle title has no localized default, so null clears it.
		set { if(_middleLabel) _middleLabel.text = value ?? string.Empty; }
	}

	public bool ConfirmEnabled
	{
		// An unassigned button reads as disabled, and writes to it are ignored.
		get { return ConfirmButton ? ConfirmButton.isEnabled : false; }
		set { if(ConfirmButton) ConfirmButton.isEnabled = value; }
	}

	public bool CancelEnabled
	{
		get { return CancelButton ? CancelButton.isEnabled : false; }
		set { if(CancelButton) CancelButton.isEnabled = value; }
	}

	public bool MiddleEnabled
	{
		get { return MiddleButton ? MiddleButton.isEnabled : false; }
		set { if(MiddleButton) MiddleButton.isEnabled = value; }
	}

	/// <summary>
	/// The depth of the popup's own panel, or 0 without one.
	/// </summary>
	public int FrameDepth
	{
		get { var panel = GetComponent<UIPanel>(); return panel ? panel.depth : 0; }
	}

	/// <summary>
	/// Returns this so calls chain, e.g. TwoButton(p).SetDepth(50).SetMessage(text); without a
	/// UIPanel on the popup it changes nothing.
	/// </summary>
	public PopupControl SetDepth(int depth)
	{
		var panel = GetComponent<UIPanel>();
		if(panel) panel.depth = depth;

		return this;
	}

	public PopupControl SetMessage(string value)
	{
		Message = value;
		return this;
	}

	/// <summary>
	/// Writes only to ErrorLabel and leaves Message untouched; popups without that label ignore the
	/// call.
	/// </summary>
	internal PopupControl _SetErrorURL(string szErrorURL)
	{
		if(ErrorLabel != null)
			ErrorLabel.text = szErrorURL ;

		return this;
	}


	/// <summary> 버튼 핸들러 설정 </summary>
	public void SetConfirmBtn(ButtonClicked handler, string btnTitle = null)
	{
		// A null title resets the button to its default text, so calling this after setting
		// ConfirmText overwrites that text.
		confirmBtnHandler = handler; ConfirmText = btnTitle;
	}
	public void SetConfirmBtn(ButtonClickedComponent handler, string btnTitle = null)
	{
		confirmBtnHandler = handler; ConfirmText = btnTitle;
	}
	public void SetConfirmBtn(ButtonClickedGameObject handler, string btnTitle = null)
	{
		confirmBtnHandler = handler; ConfirmText = btnTitle;
	}

	/// <summary>
	/// The title has no default here; passing null clears the middle label.
	/// </summary>
	public void SetMiddleBtn(ButtonClicked handler, string btnTitle)
	{
		middleBtnHandler = handler; MiddleText = btnTitle;
	}
	public void SetMiddleBtn(ButtonClickedComponent handler, string btnTitle)
	{
		middleBtnHandler = handler; MiddleText = btnTitle;
	}
	public void SetMiddleBtn(ButtonClickedGameObject handler, string btnTitle)
	{
		middleBtnHandler = handler; MiddleText = btnTitle;
	}

	public void SetCancelBtn(ButtonClicked handler, string btnTitle = null)
	{
		cancelBtnHandler = handler; CancelText = btnTitle;
	}
	public void SetCancelBtn(ButtonClickedComponent handler, string btnTitle = null)
	{
		cancelBtnHandler = handler; CancelText = btnTitle;
	}
	public void SetCancelBtn(ButtonClickedGameObject handler, string btnTitle = null)
	{
		cancelBtnHandler = handler; CancelText = btnTitle;
	}


	public delegate void ButtonClicked();
	public delegate void ButtonClickedComponent(PopupControl self);
	public delegate void ButtonClickedGameObject(GameObject go);

	/// <summary>
	/// The three delegate types are distinct, so at most one cast succeeds and the handler runs
	/// once; a null handler matches none and the click does nothing.
	/// </summary>
	private void InvokeButtonHandler(Delegate handler)
	{
		var cb0 = handler as ButtonClicked;
		if(cb0 != null) cb0();

		var cb1 = handler as ButtonClickedComponent;
		if(cb1 != null) cb1(this);

		var cb2 = handler as ButtonClickedGameObject;
		if(cb2 != null) cb2(gameObject);
	}


	/// <summary>
	/// NGUITools.Destroy removes the whole popup object, which triggers OnDestroy and its close
	/// sound.
	/// </summary>
	public void ClosePopup()
	{
		NGUITools.Destroy(gameObject);
	}

	public void SetAutoClose(float secs)
	{
		// The coroutine runs on this component, so it stops if the popup is destroyed first and
		// never closes it twice.
		StartCoroutine(CoDelayedClose(secs));
	}

	private IEnumerator CoDelayedClose(float fTime)
	{
		yield return new WaitForSeconds(fTime);

		ClosePopup();
	}




	/// <summary> 버튼의 OnClick()에 설정. </summary>
	public void _OnClickConfirm()
	{
		InvokeButtonHandler(confirmBtnHandler);
	}

	/// <summary> 버튼의 OnClick()에 설정. </summary>
	public void _OnClickMiddle()
	{
		InvokeButtonHandler(middleBtnHandler);
	}

	/// <summary> 버튼의 OnClick()에 설정. </summary>
	public void _OnClickCancel()
	{
		InvokeButtonHandler(cancelBtnHandler);
	}
}
