/*
 * Controls the lobby scene: account-name entry, then the class selection and class info panels.
 * Both panels are instantiated as child prefabs and animated by tween group. A static instance set
 * in OnEnable lets ClassSelectInfo and CoLoadScene reach the active lobby. CoLoadScene either
 * reuses an already loaded lobby or records whether class selection should open and then loads the
 * scene; Start reads that record. Opening class info attaches close and tween-finished handlers;
 * closing it restores card touch, reverses the animation and destroys the panel after its tween
 * duration.
 */
using System.Collections;
using System.Reflection;
using CALRERO;
using Elrobex;
using Elrobex.Util;
using UnityEngine;

public class LobbyControl : MonoBehaviour
{
	private const string SCENE_NAME = "Lobby";
	/// <summary>
	/// The name limit is used both as the input's character limit and in OnClickConfirm's length
	/// check.
	/// </summary>
	private const int MAX_ID_LENGTH = 8;
    public GameObject IDFieldParent;
    public UILabel IDFieldTitle;
    public UILabel IDFieldContent;
    public UILabel IDFieldInfoText;

    public GameObject RecommendFieldParent;
    public UILabel RecommendFieldTitle;
    public UILabel RecommendFieldContent;

    public GameObject RewardParent;
    public UILabel RewardContent;


	public UIInput IDField;
	public UIInput RecommendField;
	public UIButton ConfirmBtn;
	public GameObject CameraGroup;

	/// <summary>
	/// Start reads this static flag once to open class selection, then clears it.
	/// </summary>
	public static bool SkipNameEntry = false;

	private GameObject m_ClassSelect;
	private GameObject m_ClassInfo;

	/// <summary>
	/// Static, so the value CoLoadScene sets before the scene loads is still there when the new
	/// instance's Start reads it.
	/// </summary>
	private static bool m_DoClassSelect = false;
	private static LobbyControl _instance;
	public static LobbyControl GetInstance()
	{
		return _instance;
	}

    void OnEnable()
    {
        _instance = this;
    }

    void OnDisable()
    {
        // Clears the static reference only if it still points here, so a newer lobby that was
        // enabled first is not unset.
        if (_instance == this)
        {
            _instance = null;
        }
    }


	private static IEnumerator CoEmpty()
	{
		yield return null;
	}

    public static IEnumerator CoLoadScene(bool classSelect)
    {
        // If the lobby is already loaded, nothing is reloaded. When class selection is wanted, the
        // old panel is destroyed, a new one is opened and the indicator closes; then an iterator
        // that yields once is returned.
        if (GAME.GetInstance().LoadSceneName == SCENE_NAME)
        {
            if (classSelect)
            {
                var lobby = GetInstance();
                Destroy(lobby.m_ClassSelect);
                lobby.OpenClassSelect();
                GAME.GetInstance().CloseIndicator(true);
            }
            return CoEmptyLoader();
        }

		m_DoClassSelect = classSelect;

        // A contentsType of 0 loads through Application.LoadLevel; any other value loads through
        // TSContentsLoader.
        return ResManager.Instance.contentsType == 0 ? CoLocalLoader() : CoContentsLoader();
        
    }

	private static IEnumerator CoEmptyLoader()
	{
		yield return null;
	}

    private static IEnumerator CoLocalLoader()
	{
		// LoadSceneName is set before loading so that a later CoLoadScene call sees the lobby as
		// current.
		GAME.GetInstance().LoadSceneName = SCENE_NAME;
		Application.LoadLevel(SCENE_NAME);
		yield return null;
	}

    private static IEnumerator CoContentsLoader()
	{
		GAME.GetInstance().LoadSceneName = SCENE_NAME;
        return TSContentsLoader.Instance.StartLoadLevel(SCENE_NAME);
	}

	void Start()
	{
        if (!GAME.GetInstance().RecommendActive)
        {
            // When recommendations are off, the ID entry block moves down 200 units, and the
            // recommend and reward blocks are hidden.
            IDFieldParent.transform.localPosition += new Vector3(0, -200, 0);
            RecommendFieldParent.SetActive(false);
            RewardParent.SetActive(false);
        }

        if (!GAME.GetInstance().IsWideScreen)
        {
            // Only on non-wide screens, each child of CameraGroup has its AspectUtility
            // initialised. Every child must carry one.
            var uiCamCnt = CameraGroup.transform.childCount;
            for(int i = 0; i < uiCamCnt; i++)
            {
                var go = CameraGroup.transform.GetChild(i).gameObject;
                var ratio = go.GetComponent<AspectUtility>();
                ratio.InitAspectUtility();
            }
        }
		IDField.characterLimit = MAX_ID_LENGTH;

		GAME.GetInstance().StageID = -1;
		InitString();

		if (SkipNameEntry)
		{
			OpenClassSelect();
			SkipNameEntry = false;
		}

		if (m_DoClassSelect)
		{
			OpenClassSelect();
		}
	}

	void Update()
	{
        // Checked every frame: confirm is enabled only while the name has at least 2 characters,
        // e.g. "A" disables it and "AB" enables it.
        ConfirmBtn.isEnabled = IDField.value.Length >= 2;
	}

	public void OpenClassSelect()
	{
		m_ClassSelect = CreatePrefab("UI_ClassSelect");
		m_ClassSelect.GetComponent<ClassSelectControl>().InitClassSelect();
		PlayForward(UI_LOBBY_ANIM.CLASS_SELECT_MOVE);
	}

	public void OpenClassInfo(int nIndex)
	{
		m_ClassInfo = CreatePrefab("UI_ClassInfo");
        m_ClassInfo.GetComponent<ClassInfoControl>().InitClassInfo(nIndex);

		// The return button closes the panel. When the chosen card's TweenPosition finishes,
		// OnFinishClassInfo scales in its class sprite.
		EventDelegate.Add(m_ClassInfo.GetComponent<ClassInfoControl>().ReturnBtn.GetComponent<UIButton>().onClick, CloseClassInfo);
        
		GameObject targetClass = m_ClassInfo.GetComponent<ClassInfoControl>().Classes[m_ClassInfo.GetComponent<ClassInfoControl>().ClassIndex];
		EventDelegate.Add(targetClass.GetComponent<TweenPosition>().onFinished, OnFinishClassInfo);
		PlayForward(UI_LOBBY_ANIM.CLASS_INFO_MOVE);
	}

	public void CloseClassInfo()
	{
		// 카드 선택 가능
		ClassSelectInfo[] Ary = m_ClassSelect.GetComponent<ClassSelectControl>().Classes;
		// Turns card touch back on after ClassSelectInfo.OnClickSelect turned it off.
		for (int i = 0; i < Ary.Length; i++)
		{
			Ary[i].GetComponentInChildren<BoxCollider>().enabled = true;
        }
        PlayReverse(UI_LOBBY_ANIM.CLASS_INFO_MOVE);
		// Destruction waits for the panel's tween duration so the reverse slide can finish. The
		// coroutine is started by name, so DestroyUIPrefab must keep that name.
		StartCoroutine("DestroyUIPrefab", m_ClassInfo);
	}

	public void OnFinishClassInfo()
	{
		GameObject Sprt = m_ClassInfo.GetComponent<ClassInfoControl>().Classes[m_ClassInfo.GetComponent<ClassInfoControl>().ClassIndex].GetComponent<ClassContent>().ClassSprite.gameObject;
		Sprt.GetComponent<TweenScale>().PlayForward();
	}

    public void OnClickConfirm()
    {
		string playerName = IDField.value;

		// Names with sensitive characters get the info popup. Names that fail the word check or
		// exceed 8 characters get an error popup, and an overlong name is cut to its first 8
		// characters, e.g. 10 letters become 8. Only a name that passes both checks is sent to
		// create the account.
		if (Data.isCheckSensitiveChar(playerName))
		{
			InfoPop();
			return;
		}
		if (!Data.IsWordUsableName(playerName) || playerName.Length > MAX_ID_LENGTH)
		{
			var popup = PopupControl.OneButton(this);
			popup.Message = Data.GetString_MSG("STRING_MSG_ACCOUNT_ERROR4");
			if (playerName.Length > MAX_ID_LENGTH)
				IDField.value = playerName.Substring(0, MAX_ID_LENGTH);
            return;
		}

		UINetManager.GetInstance().RequestCreateAccount(GAME.CurrentAID.ToString(), GAME.GetInstance().Login_accToken, playerName, GAME.GetInstance().GetDeviceCountryCode());
	}

	public void InfoPop()
	{
		var popup = PopupControl.OneButton(NGUIExtensions.FindUIRoot());
		popup.Message = Data.GetString_INTRO("STRING_MSG_SENSITIVE_CHAR");
		popup.SetDepth(105);
		// The popup's confirm button destroys the popup itself.
		popup.SetConfirmBtn(() => Destroy(popup.gameObject), null);
	}

	/// <summary>
	/// Plays forward every tweener under the lobby whose tween group equals the animation id.
	/// PlayReverse below does the same in reverse.
	/// </summary>
	private void PlayForward(UI_LOBBY_ANIM uiAnimIndex)
	{
		UITweener[] uITweenerAry = gameObject.GetComponentsInChildren<UITweener>();

		foreach (var uiTweener in uITweenerAry)
		{
			if ((UI_LOBBY_ANIM)uiTweener.tweenGroup == uiAnimIndex)
			{
				uiTweener.PlayForward();
			}
		}
	}

	private void PlayReverse(UI_LOBBY_ANIM uiAnimIndex)
	{
		UITweener[] uITweenerAry = gameObject.GetComponentsInChildren<UITweener>();

		foreach (var uiTweener in uITweenerAry)
		{
			if ((UI_LOBBY_ANIM)uiTweener.tweenGroup == uiAnimIndex)
			{
				uiTweener.PlayReverse();
			}
		}
	}

    /// <summary>
    /// Loads a prefab from the UI/ folder, parents it to the lobby, and resets its local scale and
    /// position.
    /// </summary>
    private GameObject CreatePrefab(string strPath)
    {
        GameObject Obj = (GameObject)ResManager.Instance.Load("UI/" + strPath);
        Obj.transform.parent = this.gameObject.transform;
        Obj.transform.localScale = Vector3.one;
        Obj.transform.localPosition = Vector3.zero;

        return Obj;
    }

    [Obfuscation(Exclude = true)]
	IEnumerator DestroyUIPrefab(GameObject go)
    {
		// The wait time is the duration of the first TweenPosition found in the panel.
		float fTime = go.GetComponentInChildren<TweenPosition>().duration;
        yield return new WaitForSeconds(fTime);
        DestroyImmediate(go);
    }

	private void InitString()
	{
		ConfirmBtn.GetComponentInChildren<UILabel>().text = Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_010");
        IDFieldTitle.text = Data.GetString_UI("STRING_UI_ACOUNT_001");
        // The current server name is passed in as a format argument for the ID field text.
        IDFieldContent.text = Data.GetString_UI("STRING_UI_ACOUNT_003", NetClient.GetInstance().CurrentServerName);
        IDFieldInfoText.text = Data.GetString_UI("STRING_UI_ACOUNT_002");
        RecommendFieldContent.text = Data.GetString_UI("STRING_UI_ACOUNT_003");
        RecommendFieldTitle.text = Data.GetString_UI("STRING_UI_ACOUNT_004");
        RewardContent.text = Data.GetString_UI("STRING_UI_ACOUNT_005");
    }
}
