/*
 * Plays a scripted camera path from the CameraPath and CameraPathAnimator components on
 * cameraPathGO. STAGE_START paths play at once, and others play after cameraPathStartDelay. Before
 * playing, the current main-camera pose is spliced in according to cameraPathLinkType, and a Call
 * event on the last segment invokes OnCameraPathEnd on this object. Starting hides the battle UI
 * and, for TRIGGER paths, freezes the player as immortal with auto play off; ending restores the
 * UI and then runs the spawner effects or hands control back. bPlaying lets application pause and
 * resume follow the animator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CALRERO;

public class CameraPathController : MonoBehaviour
{
	public GameObject cameraPathGO = null;
    private CameraPath cameraPath = null;
	public CAMERA_PATH_TYPE cameraPathType = CAMERA_PATH_TYPE.STAGE_START;
	public CAMERA_PATH_LINK_TYPE cameraPathLinkType = CAMERA_PATH_LINK_TYPE.NONE;
	public float cameraPathStartDelay = 0;
	private GameObject BattlUIGO = null;
	/// <summary>
	/// Records that auto play was on when the player was frozen, so that resumePlayer turns it back
	/// on.
	/// </summary>
	private bool bUserAutoPC = false;
	private bool bPlaying = false;

    void Start()
    {

    }

	void OnApplicationPause(bool pause)
	{
		if (pause == false && bPlaying)
		{
			cameraPathGO.GetComponent<CameraPathAnimator>().Play();
		}
		else if (pause == true && bPlaying)
		{
			cameraPathGO.GetComponent<CameraPathAnimator>().Pause();
		}
	}

	/// <summary>
	/// Waits 0.11 s, calls OnClickReturn on the option button handler if one exists, then resumes
	/// the animator.
	/// </summary>
	IEnumerator CoResumeCameraPath()
	{
		yield return new WaitForSeconds(0.11f);
		if (FindObjectOfType(typeof(OptionBtnDelegate)) != null)
		{
			(FindObjectOfType(typeof(OptionBtnDelegate)) as OptionBtnDelegate).OnClickReturn();
		}
		cameraPathGO.GetComponent<CameraPathAnimator>().Play();
	}

    /// <summary>
    /// Does nothing unless cameraPathGO is set, active and carries a CameraPath component.
    /// </summary>
    public void playCameraPath()
    {
		if (cameraPathGO && cameraPathGO.activeSelf)
		{
			cameraPath = cameraPathGO.GetComponent<CameraPath>();
			if (cameraPath == null)
			{
				return;
			}

			if (cameraPathType == CAMERA_PATH_TYPE.STAGE_START)
			{
				NoDelayCameraPath();
			}
			else
			{
				StartCoroutine(CoCameraPath(cameraPathStartDelay));
			}
		}
    }

	void NoDelayCameraPath()
	{
		OnCameraPathStart();
		// HEAD makes the path start from the current camera pose, and TAIL makes it return there.
		// Every link type adds an end event, so OnCameraPathEnd is reached through the path.
		addCurCameraToCameraPath();
		cameraPathGO.GetComponent<CameraPathAnimator>().Play();
	}

    IEnumerator CoCameraPath(float delay)
    {
        yield return new WaitForSeconds(delay);
		NoDelayCameraPath();
    }

	void addCurCameraToCameraPath()
	{
		switch (cameraPathLinkType)
		{
		case CAMERA_PATH_LINK_TYPE.HEAD:
			AddPathPoint(Camera.main.transform.position, Camera.main.transform.forward, true);
			AddEventToEndPath("OnCameraPathEnd");
			break;
		case CAMERA_PATH_LINK_TYPE.TAIL:
			AddPathPoint(Camera.main.transform.position, Camera.main.transform.forward, false);
			AddEventToEndPath("OnCameraPathEnd");
			break;
		case CAMERA_PATH_LINK_TYPE.BOTH:
			AddPathPoint(Camera.main.transform.position, Camera.main.transform.forward, true);
			AddPathPoint(Camera.main.transform.position, Camera.main.transform.forward, false);
			AddEventToEndPath("OnCameraPathEnd");
			break;
		case CAMERA_PATH_LINK_TYPE.NONE:
			AddEventToEndPath("OnCameraPathEnd");
			break;
		}
	}

	/// <summary>
	/// The new point's position is stored relative to cameraPathGO; with bHead it is inserted as
	/// the first point, otherwise it is appended.
	/// </summary>
	void AddPathPoint(Vector3 position, Vector3 forward, bool bHead = false)
	{
		CameraPathControlPoint pathPoint = cameraPathGO.AddComponent<CameraPathControlPoint>();
		pathPoint.localPosition = position - cameraPathGO.transform.position;
		pathPoint.forwardControlPoint = forward;

		if (bHead)
		{
			cameraPath.InsertPoint(pathPoint, 0);
		}
		else
		{
			cameraPath.AddPoint(pathPoint);
		}
	}

	/// <summary>
	/// Places the event at 1f along the segment between the last two points, so the path needs at
	/// least two points; added after a TAIL point, it lands on the new final segment.
	/// </summary>
	void AddEventToEndPath(string methodName)
	{
		int pointCount = cameraPath.numberOfPoints;
		CameraPathEvent pathEvent = cameraPath.eventList.AddEvent(cameraPath.GetPoint(pointCount - 2), cameraPath.GetPoint(pointCount - 1), 1f);
		pathEvent.type = CameraPathEvent.Types.Call;
		pathEvent.target = gameObject;
		pathEvent.methodName = methodName;
	}

	IEnumerator CoCameraPathEnd(float delay)
	{
		yield return new WaitForSeconds(delay);
		OnCameraPathEnd();
	}

	void OnCameraPathStart()
	{
		bPlaying = true;

		// Only TRIGGER paths freeze the player; STAGE_START paths only hide the UI.
		if (cameraPathType == CAMERA_PATH_TYPE.TRIGGER)
		{
			pausePlayer();
		}

		BattlUIGO = GAME.GetInstance().Player.PlayerUi.UIControl.gameObject;
		if (BattlUIGO != null)
		{
			BattlUIGO.SetActive(false);
		}
	}

	void OnCameraPathEnd()
	{
		bPlaying = false;

		if (BattlUIGO != null)
		{
			BattlUIGO.SetActive(true);
		}

		//몬스터들 스포너에서 당기는 기연출.. 스테이지 시작시에만.
		if (cameraPathType == CAMERA_PATH_TYPE.STAGE_START)
		{
			// Needs a KASpawner in the scene; its spawn effect and animation play only after the
			// stage-start path.
			KASpawner spawner = FindObjectOfType(typeof(KASpawner)) as KASpawner;
			spawner.showSpawnEffect();
			spawner.showSpawnAni();
		}
		else if (cameraPathType == CAMERA_PATH_TYPE.TRIGGER)
		{
			resumePlayer();
		}

		if (FindObjectOfType(typeof(OptionBtnDelegate)) != null)
		{
			(FindObjectOfType(typeof(OptionBtnDelegate)) as OptionBtnDelegate).OnClickReturn();
		}
	}
	
	/// <summary>
	/// Auto play is turned off if it is on or was on before; otherwise the current attack is
	/// cancelled.
	/// </summary>
	void pausePlayer()
	{
		PlayerController pc = GAME.GetInstance().pcForCam;
		NGUI_Receiver receiver = (FindObjectOfType(typeof(NGUI_Receiver)) as NGUI_Receiver);

		if (pc)
		{
			AutoPC autoPC = pc.gameObject.GetComponentInChildren<AutoPC>();
			if (autoPC)
			{
				if (autoPC.bUseAuto || autoPC.prevUseAuto)
				{
                    bUserAutoPC = true;
					autoPC.setAuto(false);
				}
				else
				{
					pc.CancelAttack(true, false);
				}
			}
			else
			{
				pc.CancelAttack(true, false);
			}

			pc.pawn.curState = CHAR_STATE.IMMORTAL;

			if (autoPC)
			{
				autoPC.bDisabledByCutScene = true;
			}

			// The control UI is hidden at the end of the frame, after this call returns, and any
			// held drag input is released.
			StartCoroutine(DelayActiveControl(pc));

			receiver.OnDragButtonReleased();

			//0130 케릭터의 playerDelayAction 딜레이를 막기위해 추가
			pc.SetCamPathDoing(true);
		}
	}

    IEnumerator DelayActiveControl(PlayerController _pc)
    {
        yield return new WaitForEndOfFrame();
        _pc.pawn.PlayerUi.UIControl.gameObject.SetActive(false);
    }

	void resumePlayer()
	{
		// Leaves the player frozen when the mission timer is not counting on a stage with a
		// positive StageID.
		if (GAME.GetInstance().missionChecker.bCounttime == false && GAME.GetInstance().StageID > 0)
		{
			return;
		}

		PlayerController pc = GAME.GetInstance().pcForCam;

		if (pc)
		{
			pc.pawn.curState = CHAR_STATE.NORMAL;

			NGUI_Receiver receiver = (FindObjectOfType(typeof(NGUI_Receiver)) as NGUI_Receiver);
			receiver.gameObject.SetActive(true);

			AutoPC autoPC = pc.gameObject.GetComponentInChildren<AutoPC>();

			if (autoPC)
			{
				autoPC.bDisabledByCutScene = false;

				if (bUserAutoPC)
				{
					autoPC.setAuto(true);
				}
			}

			//0130 케릭터의 playerDelayAction 딜레이를 막기위해 추가
			pc.SetCamPathDoing(false);
		}
	}

	/// <summary>
	/// Only TRIGGER paths respond to this call.
	/// </summary>
	public void TriggerEvent()
	{
		if (cameraPathType == CAMERA_PATH_TYPE.TRIGGER)
		{
			playCameraPath();
		}
	}
}
