/*
 * Turns UI button and joystick events into calls on the PlayerController found among this object's
 * children, and forwards the matching input events to an AutoPC component when one is present.
 * Start must run first to find the controller and the camera controller; setJoyStick records the
 * joystick sprite's rest position. Drag press and release toggle bMove, and while it is set
 * FixedUpdate turns the joystick's offset from rest into a camera-relative move every physics
 * step. Attack and skill handlers do nothing in HOME play mode, and the remaining handlers pass
 * through to the pawn's PlayerUi.
 */
using UnityEngine;

public class NGUI_Receiver : MonoBehaviour
{
	private PlayerController controller;
	private CameraController camCon;
	/// <summary>
	/// Local position of the joystick sprite when it was registered; FixedUpdate measures offsets
	/// from it, and drag release snaps the sprite back to it.
	/// </summary>
	private Vector3 originalPos;
	/// <summary>
	/// Set by drag press and cleared by drag release; it is the only gate on movement in
	/// FixedUpdate.
	/// </summary>
	bool bMove = false;
	Transform joystickTR;

	void Start()
	{
		// The controller and this receiver hold references to each other, and the controller also
		// gets the camera controller, which must sit on the GAME singleton's CameracontrollerObj.
		controller = gameObject.GetComponentInChildren<PlayerController>();
		controller.uiCon = this;

		camCon  = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();
		controller.camCon = camCon;
	}
	public void setJoyStick(UISprite button)
	{
		// Called with the joystick sprite; its current local position becomes the rest point, so
		// it should be called while the sprite is centred.
		joystickTR = button.transform;
		originalPos = joystickTR.localPosition;	
	}

	void FixedUpdate()
	{
		if ( bMove )
		{
			// Until setJoyStick has run there is no sprite to measure, so a drag press moves
			// nothing.
			if ( joystickTR == null )
				return;
			
			// For example, with the sprite at (30, -10) and rest at (0, 0), CalculateDir gets (30,
			// -10); only the x and z of the returned vector reach Move, so the y is dropped.
			Vector3 outValue = camCon.CalculateDir(
				(joystickTR.localPosition.x - originalPos.x) ,
				(joystickTR.localPosition.y - originalPos.y)	 
			);
			
			controller.Move(outValue.x, outValue.z, false);	
		}
		
	}

	public void OnDragButtonPressed()
	{
		bMove = true;
		if (controller)
		{
			
			// The controller's continue flag is raised here and lowered on release, bracketing the
			// drag.
			controller.bMoveInputContinue = true;

			// GetComponentInChildren is looked up twice, once to test for AutoPC and once to call
			// it; the same pattern repeats in the handlers below.
			if ( controller.gameObject.GetComponentInChildren<AutoPC>() ) 
				controller.gameObject.GetComponentInChildren<AutoPC>().notifyUserInput ( CALRERO.USER_INPUT.MOVE_DOWN );
		}
	}

	public void OnDragButtonReleased()
	{
		bMove = false;
		if (controller)
		{
			// Only an OWNER player sends the release to the server through the NetClient
			// singleton.
			if (controller.netPlayerType == NET_PLAYER.OWNER)
			{
				NetClient c = NetClient.GetInstance ();
				c.SendMoveButtonRelease ();
			}
			
			controller.bMoveInputContinue = false;
			
			if ( controller.gameObject.GetComponentInChildren<AutoPC>() ) 
                controller.gameObject.GetComponentInChildren<AutoPC>().notifyUserInput (CALRERO.USER_INPUT.MOVE_UP );
			
			// Stop runs after bMove is cleared, so FixedUpdate does not issue another Move
			// afterwards.
			controller.Stop();
		}

		// Returning the sprite to its rest point makes the next drag start from a zero offset.
		joystickTR.localPosition = originalPos;
	}
	
	//----------------------------
	//** 普通攻击button
	//----------------------------
	public void OnAttackButtonPressed()
	{
		// Attack input is ignored in HOME play mode; AutoPC is notified before DoAttack runs.
		if ( controller && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME )
		{
            if (controller.gameObject.GetComponentInChildren<AutoPC>())
                controller.gameObject.GetComponentInChildren<AutoPC>().notifyUserInput(CALRERO.USER_INPUT.ATTACK_DOWN);

            controller.DoAttack();
			
		}
	}
	public void OnAttackButtonReleased()
	{
		if ( controller && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME )
		{
			if (controller.gameObject.GetComponentInChildren<AutoPC>())
                controller.gameObject.GetComponentInChildren<AutoPC>().notifyUserInput(CALRERO.USER_INPUT.ATTACK_UP);

			// The release cancels the attack started by DoAttack.
			controller.CancelAttack();
		}
	}
	//----------------------------
	//** 스킬 button 1~6
	//----------------------------
	public void OnSkillButton1Pressed()
	{
		if ( controller && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME )
		{
			
			// Skill buttons 1 to 5 map to the zero-based skill indices 0 to 4, and here the skill
			// starts before AutoPC is notified.
			controller.DoSkill (0);

            if (controller.gameObject.GetComponentInChildren<AutoPC>())
                controller.gameObject.GetComponentInChildren<AutoPC>().notifyUserInput(CALRERO.USER_INPUT.SKILL_DOWN);
		}

	}
	
	public void OnSkillButton1Released()
	{
		if ( controller && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME )
		{
            if (controller.gameObject.GetComponentInChildren<AutoPC>())
                controller.gameObject.GetComponentInChildren<AutoPC>().notifyUserInput(CALRERO.USER_INPUT.SKILL_UP);

            controller.CancelSkill(0);
		}
	}
	public void OnSkillButton2Pressed()
	{
		if ( controller && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME )
			
		{
			
			controller.DoSkill(1);

            if (controller.gameObject.GetComponentInChildren<AutoPC>())
                controller.gameObject.GetComponentInChildren<AutoPC>().notifyUserInput(CALRERO.USER_INPUT.SKILL_DOWN);

		}
	}
	public void OnSkillButton2Released()
	{
		if ( controller && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME )
		{
			if (controller.gameObject.GetComponentInChildren<AutoPC>())
                controller.gameObject.GetComponentInChildren<AutoPC>().notifyUserInput(CALRERO.USER_INPUT.SKILL_UP);

            controller.CancelSkill(1);
		}
    }
	public void OnSkillButton3Pressed()
	{
		if ( controller && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME )
		{
			
			controller.DoSkill(2);

            if (controller.gameObject.GetComponentInChildren<AutoPC>())
                controller.gameObject.GetComponentInChildren<AutoPC>().notifyUserInput(CALRERO.USER_INPUT.SKILL_DOWN);

		}
	}
	public void OnSkillButton3Released()
	{
		if ( controller && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME )
		{

            if (controller.gameObject.GetComponentInChildren<AutoPC>())
                controller.gameObject.GetComponentInChildren<AutoPC>().notifyUserInput(CALRERO.USER_INPUT.SKILL_UP);

            controller.CancelSkill(2);
		}
	}	
	public void OnSkillButton4Pressed()
	{
		if ( controller && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME )
			
		{
			
			controller.DoSkill(3);

            if (controller.gameObject.GetComponentInChildren<AutoPC>())
                controller.gameObject.GetComponentInChildren<AutoPC>().notifyUserInput(CALRERO.USER_INPUT.SKILL_DOWN);

		}
	}
	public void OnSkillButton4Released()
	{
		if ( controller && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME )
		{
            if (controller.gameObject.GetComponentInChildren<AutoPC>())
                controller.gameObject.GetComponentInChildren<AutoPC>().notifyUserInput(CALRERO.USER_INPUT.SKILL_UP);

            controller.CancelSkill(3);
		}
	}	
	public void OnSkillButton5Pressed()
	{
		if ( controller && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME )
		{
			
			controller.DoSkill(4);

            if (controller.gameObject.GetComponentInChildren<AutoPC>())
                controller.gameObject.GetComponentInChildren<AutoPC>().notifyUserInput(CALRERO.USER_INPUT.SKILL_DOWN);

		}
	}
	public void OnSkillButton5Released()
	{
		if ( controller && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME )
		{

            if (controller.gameObject.GetComponentInChildren<AutoPC>())
                controller.gameObject.GetComponentInChildren<AutoPC>().notifyUserInput(CALRERO.USER_INPUT.SKILL_UP);

            controller.CancelSkill(4);
		}
	}	
	public void OnSkillButton6Pressed()
	{
		if ( controller && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME )
		{
			// Button 6 calls ClickBtn6 rather than DoSkill(5), while its release cancels skill
			// index 5.
			controller.ClickBtn6 ();

			if (controller.gameObject.GetComponentInChildren<AutoPC>())
				controller.gameObject.GetComponentInChildren<AutoPC>().notifyUserInput(CALRERO.USER_INPUT.SKILL_DOWN);

		}
	}
	public void OnSkillButton6Released()
	{
		if ( controller && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME )
		{
			if (controller.gameObject.GetComponentInChildren<AutoPC>())
				controller.gameObject.GetComponentInChildren<AutoPC>().notifyUserInput(CALRERO.USER_INPUT.SKILL_UP);
			
			controller.CancelSkill(5);
		}
	}

	public void ToggleInfo()
	{
		// PlayerUi is tested before its Pop panel toggles the info display.
		if ( controller && controller.pawn.PlayerUi )
		{
			controller.pawn.PlayerUi.Pop.ToggleInfo();
		}
	}

	public void AutoPressed()
	{
        // The auto toggle is handed straight to AutoPC without checking HOME mode.
        if (controller.gameObject.GetComponentInChildren<AutoPC>())
            controller.gameObject.GetComponentInChildren<AutoPC>().AutoTogglePressed();	
	}

	public void AutoReleased()
	{
        if (controller.gameObject.GetComponentInChildren<AutoPC>())
            controller.gameObject.GetComponentInChildren<AutoPC>().AutoToggleReleased();	
	}

	public void FeverPressed()
	{
		if ( controller && controller.pawn.PlayerUi )
		{
			// Fever press and release are passed to PlayerUi as a pair.
			controller.pawn.PlayerUi.FeverPressed ();
		}
	}

	public void FeverReleased()
	{
		if ( controller && controller.pawn.PlayerUi )
		{
			controller.pawn.PlayerUi.FeverReleased ();
		}
	}
	
	public void OnSkipClick()
	{
		if ( controller && controller.pawn.PlayerUi )
		{
			// The skip and next-label clicks go to the PlayerUi Scenario component.
			controller.pawn.PlayerUi.Scenario.OnSkipClick();
		}
	}

	public void OnNextLabelClick()
	{
		if ( controller && controller.pawn.PlayerUi )
		{
			controller.pawn.PlayerUi.Scenario.NextLabel();
		}
	}
}
