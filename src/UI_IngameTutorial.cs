/*
 * Runs the in-game tutorial dialogue panel. Start localizes the skip label and sets the portrait.
 * The skip button opens a two-button popup on the mission root: confirming clears the player's
 * death check and ends the whole cutscene, and cancelling destroys the popup.
 */
using UnityEngine;
using System;

public class UI_IngameTutorial : MonoBehaviour
{
    public UISprite     PCSprite;
    public UILabel      ExplainLabel;
    public PlayTutorial PT;
    public BoxCollider  ClickBg;
    public TutorialCutSceneManager CameraManager;
    public UILabel      skiplabel;

    GameObject          PopupObject;

    void Start()
    {
        skiplabel.text = Data.GetString_UI("STRING_UI_MISSION_SKIP");

        if( GAME.GetInstance().IsLogin )
        {
            SetChar(GAME.GetInstance().getSelectedCharacterInfo().nClassType);
        }
        else
        {
            SetChar( GAME.GetInstance().SelectClass + 1 );
        }
    }
    public void SetChar( int type )
    {
        // Every class shows the same face sprite; the type argument does not affect it.
        PCSprite.spriteName = "tutorial_dialogue_face00";
    }

	public void SetExplain(string msg)
    {
		ExplainLabel.text = msg;
    }

    public void OnClickSkip()
    {
        MissionRootMgr.GetInstance().gameObject.SetActive(true);
        PopupControl PC = PopupControl.TwoButton(MissionRootMgr.GetInstance());
        PC.SetDepth(99);
        PC.Message = Data.GetString_MSG("STRING_MSG_PLAYTUTORIAL_SKIP");
        PC.SetConfirmBtn(SkipTutorial, null);
        PC.SetCancelBtn(CloseMsg, null);
        // Kept so that CloseMsg can destroy this popup; SkipTutorial leaves it in place.
        PopupObject = PC.gameObject;
	}

	[CALRERO.Attributes.UsedImplicitly]
	void CloseMsg()
	{
		UnityEngine.Object.Destroy(PopupObject );
		PopupObject = null;
	}

    [CALRERO.Attributes.UsedImplicitly]
    void SkipTutorial()
	{
        GAME.GetInstance().Player.SetCheckDie( null );
        CameraManager.EndCutScene(); //전체 스킵해버림
    }
}
