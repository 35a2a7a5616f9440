/*
 * Handles lobby buttons: entering the game with the character centred in the player grid, or
 * opening character creation. When every slot is used, creation is replaced by a two-button
 * purchase popup. While a popup is open, the characters' capsule colliders are disabled;
 * confirming or cancelling turns them back on. The cash check compares against 50, the same number
 * passed into the popup message.
 */
using CALRERO;
using CALRERO.Attributes;
using UnityEngine;

public class LobbyBtnControl : MonoBehaviour {
	private GameObject m_OneBtnPopup;
	private GameObject m_TwoBtnPopup;
	public GameObject PlayerGrid;
	public GameObject DraggablePanel;
	private GameObject m_CharCreate;

	[UsedImplicitly]
	private void OnClickEnterHome()
	{
        // The centred grid entry's pawn supplies the selected character index. The pawn's code is
        // then set from that character's class type before stage 0 is loaded.
        UIPawn pawn = PlayerGrid.GetComponent<UICenterOnChild>().centeredObject.GetComponentInChildren<UIPawn>();
        GAME.GetInstance().accountInfo.nSelectedCharIndex = pawn.PawnIndex;
        pawn.CODE = GAME.GetInstance().getSelectedCharacterInfo().nClassType;
        GAME.GetInstance().StageID = 0;
        GAME.GetInstance().LoadLevel();
	}

	[UsedImplicitly]
	void OnClickCreate()
	{
		// When the character count is at or above the slot count, e.g. 3 of 3, the purchase popup
		// opens instead of creation.
		if (GAME.GetInstance().accountInfo.nCharacterCnt >= GAME.GetInstance().accountInfo.nCharacterSlot)
		{
            CreateStockExpand();
            return;
		}
        m_CharCreate = (GameObject)ResManager.Instance.Load("UI/UI_CharCreate");
        m_CharCreate.transform.parent = NGUITools.GetRoot(gameObject).transform;
        m_CharCreate.transform.localScale = Vector3.one;
        m_CharCreate.transform.localPosition = Vector3.zero;

		// Recording the panel's current position as the tween start makes the slide begin from
		// wherever the player dragged it.
		DraggablePanel.GetComponent<TweenPosition>().from = DraggablePanel.transform.localPosition;
		// open charcreate
		// close lobby
		foreach (var uiTweener in NGUITools.GetRoot(gameObject).GetComponentsInChildren<UITweener>())
		{
			if (uiTweener.tweenGroup == 1)
			{
				uiTweener.PlayForward();
			}
		}
	}

    private void CreateStockExpand()
    {
        var charColliders = PlayerGrid.GetComponentsInChildren<CapsuleCollider>();
        for (int i = 0; i < charColliders.Length; i++)
        {
            charColliders[i].enabled = false;
        }
        PopupControl popup = PopupControl.TwoButton(this);
        m_TwoBtnPopup = popup.gameObject;
        NGUITools.SetLayer(popup.gameObject, 13);
        popup.Message = Data.GetString_MSG("STRING_MSG_LOBBY_001", new object[] { 50 });
        popup.SetConfirmBtn(OnClickBuyCheck, null);
        popup.SetCancelBtn(OnClickCancel, null);
    }

    [UsedImplicitly]
    void OnClickBuyCheck()
    {
        // With at least 50 cash, the two-button popup is replaced by a one-button notice that
        // closes itself after 2 seconds. With less, the same popup is reused with a new message,
        // and its confirm action is switched to OnClickOpenShop.
        if (GAME.GetInstance().accountInfo.nCash >= 50)
        {
            NGUITools.DestroyImmediate(m_TwoBtnPopup);
            m_TwoBtnPopup = null;

            PopupControl popup = PopupControl.OneButton(this);
            m_OneBtnPopup = popup.gameObject;
            popup.SetAutoClose(2f);
            popup.Message = Data.GetString_MSG("STRING_MSG_LOBBY_002");
            popup.SetConfirmBtn(OnClickConfirm, null);
            NGUITools.SetLayer(popup.gameObject, 13);
        }
        else if (GAME.GetInstance().accountInfo.nCash < 50)
        {
            PopupControl popup = m_TwoBtnPopup.GetComponent<PopupControl>();
            popup.Message = Data.GetString_MSG("STRING_MSG_LOBBY_003");
            popup.SetConfirmBtn(OnClickOpenShop, null);
        }
    }

    [UsedImplicitly]
    void OnClickOpenShop()
    {
        
    }

	void OnClickConfirm()
	{
		// Destroys the one-button notice and turns the character colliders back on that
		// CreateStockExpand turned off.
		NGUITools.DestroyImmediate(m_OneBtnPopup);
		m_OneBtnPopup = null;
        var charColliders = PlayerGrid.GetComponentsInChildren<CapsuleCollider>();
        for (int i = 0; i < charColliders.Length; i++)
        {
            charColliders[i].enabled = true;
        }
    }

    void OnClickCancel()
    {
        // Destroys the purchase popup and turns the character colliders back on.
        NGUITools.DestroyImmediate(m_TwoBtnPopup);
        m_TwoBtnPopup = null;
        var charColliders = PlayerGrid.GetComponentsInChildren<CapsuleCollider>();
        for (int i = 0; i < charColliders.Length; i++)
        {
            charColliders[i].enabled = true;
        }
    }
}
