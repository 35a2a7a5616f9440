/*
 * Positions the main camera at a fixed offset from targetTR every frame, and blends between preset
 * poses when the view changes. Each view has a public preset made of a height, X/Z offsets and
 * Euler angles. Start picks one preset, and ChangeCameraView marks a transition that Update
 * interpolates over useChangeViewTime seconds by overwriting the Current fields the pose is built
 * from. Result views also clear player buffs, turn the player and fire cheer, frustrate or victory
 * animator triggers partway through. A 1-vs-1 mode, enabled by set1VS1CameraView, splits the
 * viewport, widens it back to full over a short countdown and drives FOV from the distance between
 * the two players.
 */
using UnityEngine;
using System;
using CALRERO;

public class CameraController : MonoBehaviour {
	public bool bTuning = true;

	/// <summary>
	/// Base field of view; Update copies it to the main camera each frame outside result views and
	/// camera walks, unless BossdieFOV is nonzero.
	/// </summary>
	public float FOV = 35.0f;

	public Transform targetTR = null;

	public CAMERA_VIEW cameraView;

	/// <summary>
	/// Quarter-view preset: the camera sits at target + (QVXDISTANCE, QVHEIGHT, -QVZDISTANCE), by
	/// default (8, 8.4, -8), with a -45 degree yaw that faces back toward the target.
	/// </summary>
	public float QVHEIGHT = 8.4f;
	public float QVXDISTANCE = 8.0f;
	public float QVZDISTANCE = 8.0f;
	public float QVangleX = 33.0f;
	public float QVangleY = -45.0f;
	public float QVangleZ = 0.0f;

	public float BVHEIGHT = 8.4f;
	public float BVXDISTANCE = 0.0f;
	public float BVZDISTANCE = 7.0f;
	public float BVangleX = 33;
	public float BVangleY = 0;
	public float BVangleZ = 0.0f;

	public float SMVHEIGHT = 6.7f;
	public float SMVXDISTANCE = 0.0f;
	public float SMVZDISTANCE = 14.0f;
	public float SMVangleX = 20.0f;
	public float SMVangleY = 0.0f;
	public float SMVangleZ = 0.0f;

	public float GWVFov = 35;
	public float GWVHEIGHT = 9.4f;
	public float GWVXDISTANCE = 0.0f;
	public float GWVZDISTANCE = 14.0f;
	public float GWVangleX = 33.0f;
	public float GWVangleY = 0.0f;
	public float GWVangleZ = 0.0f;

	public float Result1HEIGHT = 8.32f;
	public float Result1XDISTANCE = 10.63f;
	public float ResultFov1 = 17.0f;
    public float Result1Rotation = 100.0f;
	public float Result1angleX = 28;

	public float ResultFov2 = 12.0f;
	/// <summary>
	/// The Result2 pose values are not serialized, so the inspector cannot override these
	/// initializers.
	/// </summary>
	[System.NonSerialized]
	public float Result2HEIGHT = 3.8f;
	[System.NonSerialized]
	public float Result2XDISTANCE = 1.54f;
	[System.NonSerialized]
	public float Result2ZDISTANCE = 15.95f;
	[System.NonSerialized]
	public float Result2angleX = 10;
	[System.NonSerialized]
	public float Result2angleY = 0;

	public float ChangeViewTime = 1.5f;
	public float ChangeViewTime1 = 1.0f;
	/// <summary>
	/// Duration in seconds of the running transition; it is set from ChangeViewTime, or from
	/// ChangeViewTime1 for result views.
	/// </summary>
	public float useChangeViewTime;
	/// <summary>
	/// Makes the result animation trigger fire only once per result transition; it is reset when a
	/// result view starts.
	/// </summary>
	public bool cheerOneplay = false;

	public float BossdieFOV = 0;

	private int _winCountOf1VS1 = 0;

	// primary state data.
	float CurrentHeight;
	float CurrentXDistance;
	float CurrentZDistance;
	float CurrentAngleX;
	float CurrentAngleY;
	float CurrentAngleZ;

	/// <summary>
	/// Transition progress, advanced by deltaTime / useChangeViewTime and reset to 0 only when a
	/// transition finishes, so a new ChangeCameraView during a transition continues from the
	/// current value.
	/// </summary>
	float t = 0;
	bool bChangeView = false;
	bool bStageResult = false;

	/// <summary>
	/// While set by startCameraWalk, Update stops overwriting the camera's field of view.
	/// </summary>
	CameraWalkManager camWalker = null;
	
	// Quaternion point forward direction
	static private readonly Quaternion quarterViewRotation = Quaternion.Euler(0, -45, 0);

	// cached data
	private Transform cameraTR;

	void Start()
	{
		// initial camera view
		if (b1VS1CameraAction)
		{
			// Reached only when set1VS1CameraView ran before Start; the 1-vs-1 setup starts in the
			// SANGMOON view with a narrower FOV of 25.
			cameraView = CAMERA_VIEW.SANGMOON;
			FOV = 25;
		}
		else
		{
			cameraView = CAMERA_VIEW.QUATER;
		}
		GAME.GetInstance().cameraView = cameraView;

		Camera.main.fieldOfView = FOV;

        Camera.main.farClipPlane = 1000.0f;

        cameraTR = Camera.main.transform;

        // Any view other than QUATER, GUILDWAR and BACK falls through to the SANGMOON preset.
        if(cameraView == CAMERA_VIEW.QUATER )
        {
			CurrentHeight = QVHEIGHT;
			CurrentXDistance = QVXDISTANCE;
			CurrentZDistance = QVZDISTANCE;
			CurrentAngleX = QVangleX;
			CurrentAngleY = QVangleY;
			CurrentAngleZ = QVangleZ;
        }
        else if (cameraView == CAMERA_VIEW.GUILDWAR)
        {
			CurrentHeight = GWVHEIGHT;
			CurrentXDistance = GWVXDISTANCE;
			CurrentZDistance = GWVZDISTANCE;
			CurrentAngleX = GWVangleX;
			CurrentAngleY = GWVangleY;
			CurrentAngleZ = GWVangleZ;
        }
        else if (cameraView == CAMERA_VIEW.BACK)
        {
			CurrentHeight = BVHEIGHT;
			CurrentXDistance = BVXDISTANCE;
			CurrentZDistance = BVZDISTANCE;
			CurrentAngleX = BVangleX;
			CurrentAngleY = BVangleY;
			CurrentAngleZ = BVangleZ;
        }
        else
        {
			CurrentHeight = SMVHEIGHT;
			CurrentXDistance = SMVXDISTANCE;
			CurrentZDistance = SMVZDISTANCE;
			CurrentAngleX = SMVangleX;
			CurrentAngleY = SMVangleY;
			CurrentAngleZ = SMVangleZ;
        }


		cameraTR.rotation = Quaternion.Euler(CurrentAngleX, CurrentAngleY, CurrentAngleZ);

		// Uses the same offset formula as Update, so the first frame already shows the chosen
		// pose.
		cameraTR.position = new Vector3(targetTR.position.x + CurrentXDistance, targetTR.position.y + CurrentHeight, targetTR.position.z - CurrentZDistance);


		// The stage-start camera path plays only on a stage with no scenario and no deaths yet,
		// and only the first STAGE_START controller found is played; on that branch this
		// controller is not registered with NPCDirectionMgr.
		if (GAME.GetInstance().missionChecker.StageContainScenario() == 0 &&
			GAME.GetInstance().missionChecker.DieCount == 0)
		{
			CameraPathController[] cameraPathControllers = FindObjectsOfType<CameraPathController>();
			foreach (CameraPathController cpc in cameraPathControllers)
			{
				if (cpc.cameraPathType == CAMERA_PATH_TYPE.STAGE_START)
				{
					cpc.playCameraPath();
					break;
				}
			}
		}
		else if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE)
		{
			switch (GAME.GetInstance().playSubMode)
			{
			case PLAY_SUB_MODE.BATTLE_FREE:
				NPCDirectionMgr.GetInstance().CamCon = this;
				break;
			default:
				NPCDirectionMgr.GetInstance().CamCon = this;
				break;
			}
		}
		else
		{
			NPCDirectionMgr.GetInstance().CamCon = this;
		}
	}
	
	/// <summary>
	/// Starts a timed transition to view and does nothing if already in it. Current values are
	/// preset here only for result views; for other views Update blends from a fixed preset each
	/// frame.
	/// </summary>
	public void ChangeCameraView(CAMERA_VIEW view, bool bResult = true, int winCountOf1VS1 = 0)
	{
		if(cameraView == view)
			return;
		
		useChangeViewTime = ChangeViewTime;

		// RESULT1 starts from the quarter-view pose with Result1angleX pitch, and turns the player
		// to yaw Result1Rotation (100 by default).
		if(view == CAMERA_VIEW.RESULT1)
		{
			CurrentHeight = QVHEIGHT;
			CurrentXDistance = QVXDISTANCE;
			CurrentZDistance = QVZDISTANCE;
			CurrentAngleX = Result1angleX;
			CurrentAngleY = QVangleY;
			CurrentAngleZ = QVangleZ;
            
			GAME.GetInstance().Player.BuffController.ClearAllBuffstate();

			//첫회전 점수판에 시점 가도록함
			Vector3 rot = new Vector3(0, Result1Rotation, 0);
			GAME.GetInstance().Player.transform.rotation = Quaternion.Euler(rot);


			useChangeViewTime = ChangeViewTime1;

			cheerOneplay = false;

		}
		else if(view == CAMERA_VIEW.RESULT2)
		{
			// RESULT2 starts from the full quarter-view pose, turns the player to yaw 175 and
			// stores the 1-vs-1 win count that later selects the victory animation.
			CurrentHeight = QVHEIGHT;
			CurrentXDistance = QVXDISTANCE;
			CurrentZDistance = QVZDISTANCE;
			CurrentAngleX = QVangleX;
			CurrentAngleY = QVangleY;
			CurrentAngleZ = QVangleZ;

			GAME.GetInstance().Player.BuffController.ClearAllBuffstate();
		


			//두번째 회전 메인화면으로 시점 가도록함
			Vector3 rot = new Vector3(0, 175, 0);
			GAME.GetInstance().Player.transform.rotation = Quaternion.Euler(rot);

			useChangeViewTime = ChangeViewTime1;

			cheerOneplay = false;

			_winCountOf1VS1 = winCountOf1VS1;
		}

		cameraView = view;
		GAME.GetInstance().cameraView = cameraView;
		// In RESULT1, bResult selects the cheer animation when true and the frustrate animation
		// when false.
		bStageResult = bResult;
		bChangeView = true;
	}

	public void startCameraWalk(CameraWalkManager walker)
	{
		camWalker = walker;
	}

	public void endCameraWalk()
	{
		camWalker = null;
	}

	/// <summary>
	/// Each frame applies FOV, runs the 1-vs-1 countdown and zoom, writes the pose from the Current
	/// values, then advances the blend, so blended values reach the camera on the next frame.
	/// </summary>
	void Update()
	{
		if(Camera.main == null || !Camera.main.enabled)
		{
			return;
		}

		if (camWalker == null && cameraView != CAMERA_VIEW.RESULT1 && cameraView != CAMERA_VIEW.RESULT2)
		{
			// A nonzero BossdieFOV takes priority over FOV.
			if(BossdieFOV != 0)
			{
				Camera.main.fieldOfView = BossdieFOV;
			}
			else
			{
				Camera.main.fieldOfView = FOV;
			}
		}
				
		if (b1VS1CameraAction)
		{
			// Counts down from 0.5, set by cameraWalk1VS1Start. On the left side the viewport
			// width 1 - remain grows from 0.5 to 1; on the right side x = remain slides from 0.5
			// to 0 with the same width. FOV = 25 + (1 - remain) * 10 runs from 30 to 35.
			if (remainCameraWalkTime > 0)
			{
				remainCameraWalkTime -= Time.deltaTime;
				if (remainCameraWalkTime <= 0)
				{
					// Clamping to 0 makes the rect full screen and FOV exactly 35 in this same
					// frame.
					remainCameraWalkTime = 0;
					cameraWalk1VS1End();

					// In guild war mode, the end of the countdown starts a one-second blend into
					// GUILDWAR from the SANGMOON preset.
					if (bGuildWarView)
					{
						cameraView = CAMERA_VIEW.GUILDWAR;
						bChangeView = true;
						useChangeViewTime = 1.0f;
					}
				}
				if (_bLeftSide)
				{
					Camera.main.rect = new Rect(0, 0, 1.0f - remainCameraWalkTime, 1.0f);
				}
				else
				{
					Camera.main.rect = new Rect(remainCameraWalkTime, 0, 1.0f - remainCameraWalkTime, 1.0f);
				}

				FOV = 25 + (1.0f - remainCameraWalkTime) * 10;
			}

			// Runs after the countdown, so it overrides the countdown's FOV. With baul 1.8 a
			// distance of 5 gives 23 + 9 = 32; a distance of 0 clamps up to 25, and 15 gives 50,
			// which clamps down to 45.
			if (bCameraZoomByDist)
			{
				if (otherPlayerTR != null && targetTR != null)
				{
					float dist = Vector3.Distance(targetTR.position, otherPlayerTR.position);
					FOV = Mathf.Clamp(23 + dist * baul, 25, 45);
				}
			}
		}
		
		//카메라 고정.
		if (cameraTR && targetTR)
        {
			cameraTR.rotation = Quaternion.Euler(CurrentAngleX, CurrentAngleY, CurrentAngleZ);
			// With bCameraFollowDown false, CurrentHeight is used as an absolute world Y and the
			// target's height is ignored.
			cameraTR.position = new Vector3(
				targetTR.position.x + CurrentXDistance,
				(bCameraFollowDown ? targetTR.position.y : 0) + CurrentHeight,
				targetTR.position.z - CurrentZDistance);
		}

		if(bChangeView)
		{
			// Mathf.Lerp clamps t to 1, so once t passes 1 every blend below holds its end value.
			t += Time.deltaTime / useChangeViewTime;
			
			// QUATER blends from the SANGMOON preset, not from the camera's current pose.
			if(cameraView == CAMERA_VIEW.QUATER)
			{
				CurrentAngleX = Mathf.Lerp(SMVangleX, QVangleX, t);
				CurrentAngleY = Mathf.Lerp(SMVangleY, QVangleY, t);
				CurrentAngleZ = Mathf.Lerp(SMVangleZ, QVangleZ, t);
				
				CurrentXDistance = Mathf.Lerp(SMVXDISTANCE, QVXDISTANCE, t);
				CurrentZDistance = Mathf.Lerp(SMVZDISTANCE, QVZDISTANCE, t);

				CurrentHeight = Mathf.Lerp(SMVHEIGHT, QVHEIGHT, t);
			}
			else if(cameraView == CAMERA_VIEW.RESULT1)
			{
				// FOV and the X offset blend, while height and pitch jump to the result values at
				// once.
				Camera.main.fieldOfView = Mathf.Lerp(FOV, ResultFov1 , t);

				CurrentXDistance = Mathf.Lerp(QVXDISTANCE , Result1XDISTANCE, t);
                CurrentHeight = Result1HEIGHT;                
				CurrentAngleX =Result1angleX;

				// At 70% progress the player's auto play and movement stop, and tCheer plays when
				// bStageResult is true or tFrust when it is false.
				if(t > 0.7f && cheerOneplay == false && bStageResult == true)
				{
					if (targetTR.GetComponent<AutoPC>())
					{
						targetTR.GetComponent<AutoPC>().setAuto(false);
					}
					targetTR.GetComponent<PlayerController>().ator.SetBool("bMove",false);
					targetTR.GetComponent<PlayerController>().ator.SetTrigger("tCheer");

					cheerOneplay = true;


				}
				else if(t > 0.7f && cheerOneplay == false && bStageResult == false)
				{
					if (targetTR.GetComponent<AutoPC>())
					{
						targetTR.GetComponent<AutoPC>().setAuto(false);
					}
					targetTR.GetComponent<PlayerController>().ator.SetBool("bMove",false);
					targetTR.GetComponent<PlayerController>().ator.SetTrigger("tFrust");
					
					cheerOneplay = true;

				}
				
			}
			else if(cameraView == CAMERA_VIEW.RESULT2)
			{
				Camera.main.fieldOfView = Mathf.Lerp(FOV, ResultFov2, t);
				
				CurrentAngleX = Result2angleX;
				CurrentAngleY = Result2angleY;
				CurrentXDistance = Result2XDISTANCE;
				CurrentZDistance = Result2ZDISTANCE;
				CurrentHeight = Result2HEIGHT;

				// Free battle always cheers. Other modes play the 1-vs-1 victory only with a
				// positive win count, clamped to 1..4, so a count of 6 plays as 4.
				if(t > 0.7f && cheerOneplay == false)
				{
					if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE)
					{
						targetTR.GetComponent<PlayerController>().ator.SetTrigger("tCheer");
					}
					else
					{
						if (_winCountOf1VS1 > 0)
						{
							_winCountOf1VS1 = Mathf.Clamp(_winCountOf1VS1, 1, 4);
							targetTR.GetComponent<PlayerController>().ator.SetInteger("nManToManVictory", _winCountOf1VS1);
							targetTR.GetComponent<PlayerController>().ator.SetTrigger("tManToManVictory");
						}
					}
					cheerOneplay = true;
				}
			}
			else if(cameraView == CAMERA_VIEW.GUILDWAR)
			{
				// GUILDWAR blends the pose from the SANGMOON preset, and the FOV from FOV to
				// GWVFov.
				Camera.main.fieldOfView = Mathf.Lerp(FOV, GWVFov, t);

				CurrentAngleX = Mathf.Lerp(SMVangleX, GWVangleX, t);
				CurrentAngleY = Mathf.Lerp(SMVangleY, GWVangleY, t);
				CurrentAngleZ = Mathf.Lerp(SMVangleZ, GWVangleZ, t);
				
				CurrentXDistance = Mathf.Lerp(SMVXDISTANCE, GWVXDISTANCE, t);
				CurrentZDistance = Mathf.Lerp(SMVZDISTANCE, GWVZDISTANCE, t);
				
				CurrentHeight = Mathf.Lerp(SMVHEIGHT, GWVHEIGHT, t);
			}
			else
			{
				// Every other view, including SANGMOON and BACK, blends from the quarter-view
				// preset to the SANGMOON preset.
				CurrentAngleX = Mathf.Lerp(QVangleX, SMVangleX, t);
				CurrentAngleY = Mathf.Lerp(QVangleY, SMVangleY, t);
				CurrentAngleZ = Mathf.Lerp(QVangleZ, SMVangleZ, t);
				
				CurrentXDistance = Mathf.Lerp(QVXDISTANCE, SMVXDISTANCE, t);
				CurrentZDistance = Mathf.Lerp(QVZDISTANCE, SMVZDISTANCE, t);
				
				CurrentHeight = Mathf.Lerp(QVHEIGHT, SMVHEIGHT, t);
			}
			
			// This compares the fraction t with useChangeViewTime in seconds. With 1.5, t passes 1
			// after 1.5 s and this test passes at t > 1.5, after 2.25 s. Then the Current values
			// are set to the target preset and t returns to 0.
			if(t > useChangeViewTime)
			{
				bChangeView = false;
				t = 0;
				if(cameraView == CAMERA_VIEW.QUATER)
				{
					CurrentHeight = QVHEIGHT;
					CurrentXDistance = QVXDISTANCE;
					CurrentZDistance = QVZDISTANCE;
					CurrentAngleX = QVangleX;
					CurrentAngleY = QVangleY;
					CurrentAngleZ = QVangleZ;
				}
				else if(cameraView == CAMERA_VIEW.RESULT1)
				{
					Camera.main.fieldOfView = ResultFov1;
					
					CurrentXDistance = Result1XDISTANCE;
					CurrentAngleX = Result1angleX;
				}
				else if(cameraView == CAMERA_VIEW.RESULT2)
				{
					Camera.main.fieldOfView = ResultFov2;
					
					CurrentHeight = Result2HEIGHT;
					CurrentXDistance = Result2XDISTANCE;
					CurrentZDistance = Result2ZDISTANCE;
					CurrentAngleX = Result2angleX;
					CurrentAngleY = Result2angleY;
				}
				else if(cameraView == CAMERA_VIEW.GUILDWAR)
				{
					CurrentHeight = GWVHEIGHT;
					CurrentXDistance = GWVXDISTANCE;
					CurrentZDistance = GWVZDISTANCE;
					CurrentAngleX = GWVangleX;
					CurrentAngleY = GWVangleY;
					CurrentAngleZ = GWVangleZ;
					
				}
				else
				{
					CurrentHeight = SMVHEIGHT;
					CurrentXDistance = SMVXDISTANCE;
					CurrentZDistance = SMVZDISTANCE;
					CurrentAngleX = SMVangleX;
					CurrentAngleY = SMVangleY;
					CurrentAngleZ = SMVangleZ;
				}				
			}
		}
	}

	public void eventCamerWalk()
	{
	}

	bool b1VS1CameraAction = false;
	bool bGuildWarView = false;

	bool bCameraZoomByDist = false;
	Transform otherPlayerTR = null;
	float remainCameraWalkTime = 0.0f;

	bool _bLeftSide = false;

	public float baul = 0f;

	/// <summary>
	/// Enables the 1-vs-1 camera. baul is the FOV-per-distance factor: 1.8 in the 1VS1 modes and
	/// 1.0 otherwise. Guild war view turns off distance zoom, and each side starts with half the
	/// screen as its viewport.
	/// </summary>
	public void set1VS1CameraView(bool bLeftSide, bool bNewGuildWarView = false)
	{
		if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
		{
			baul = 1.8f;
		}
		else
		{
			baul = 1.0f;
		}

		b1VS1CameraAction = true;

		bCameraZoomByDist = !bNewGuildWarView;
		bGuildWarView = bNewGuildWarView;

		_bLeftSide = bLeftSide;

		if (_bLeftSide)
		{
			Camera.main.rect = new Rect(0, 0, 0.5f, 1.0f);
		}
		else
		{
			Camera.main.rect = new Rect(0.5f, 0, 0.5f, 1.0f);
		}
	}

	/// <summary>
	/// Starts the half-second viewport widening that Update counts down, and records the opponent
	/// used for distance zoom and end-of-walk cleanup.
	/// </summary>
	public void cameraWalk1VS1Start(int playerIndex, Transform otherTR)
	{
		remainCameraWalkTime = 0.5f;
		otherPlayerTR = otherTR;
	}

	/// <summary>
	/// Restores the full-screen viewport, hides the object tagged SUB_CAMERA if there is one, and
	/// removes the opponent pawn's point light.
	/// </summary>
	public void cameraWalk1VS1End()
	{
		Camera.main.rect = new Rect(0, 0, 1.0f, 1.0f);

		GameObject miniCam = GameObject.FindWithTag("SUB_CAMERA");

		if (miniCam != null)
		{
			miniCam.SetActive(false);
		}

		if (otherPlayerTR != null && otherPlayerTR.gameObject.GetComponent<Pawn>() != null)
		{
			otherPlayerTR.gameObject.GetComponent<Pawn>().removePointLight();
		}
	}


	bool bCameraFollowDown = true;
	public void setCameraFollowDown(bool bValue)
	{
		bCameraFollowDown = bValue;
	}

    /// <summary>
    /// Turns stick input into a world direction. In quarter view the input is yawed by -45 degrees,
    /// matching the default QVangleY, so (0,1) becomes about (-0.71, 0, 0.71); other views return
    /// the input unchanged.
    /// </summary>
    public Vector3 CalculateDir(float horz, float vert)
    {
        var viewDir = new Vector3(horz, 0, vert);
        if (cameraView == CAMERA_VIEW.QUATER)
            return quarterViewRotation * viewDir;

        return viewDir;
    }
}
