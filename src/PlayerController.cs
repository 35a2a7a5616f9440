/*
 * Drives a player character from local input or from network messages. It covers movement through
 * a CharacterController, normal combo attacks, skills read from the Data tables, charging and hold
 * skills, counter attacks, rushes and moves toward targets, area effects and item buffs. Input
 * methods such as Move, DoAttack, DoSkill and CancelSkill check the pawn's state and set Animator
 * parameters, and for the owning player they send the matching NetClient message; the Sim methods
 * replay those messages on a remote copy. Hit timing comes from AniTime_Dic rows: AttackTimeSync
 * starts one waiting coroutine per event, and each one fires when a named animator state reaches a
 * normalized time. PreInput closes each attack window by following the queued NextAttackState,
 * continuing an endless combo, or ending the skill. bDoingAttack, bDoingSkill, NextAttackState,
 * the charging fields and coroutineCount/BreakSync are shared by all of these, and ClearAllState
 * resets them together.
 */
using CALRERO;
using CALRERO.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Globalization;

public class PlayerController : Controller
{
	/// <summary>
	/// Holds one input made while an attack or skill is still playing. bReady marks that something
	/// is queued, bSkill separates a skill button from the attack button, nButtonIndex is the skill
	/// button, and bFromBtn is passed back to DoSkill when PreInput replays the press.
	/// </summary>
	public struct AttackState
	{
		public bool bReady;
		public bool bSkill;
		public int nButtonIndex;
		public bool bFromBtn;
	}
	/// <summary>
	/// Marks a copy driven by AutoSkillPC data. Its buttons, skill indices and soul levels come
	/// from AutoSkillPC.strBtnInfo instead of GAME's button tables, and the player UI and mission
	/// counter are not touched.
	/// </summary>
	public bool bForData;
	public bool bDebug;
	/// <summary>
	/// Names of the newest charging effect object and of the one shown before it. Both are found
	/// again with transform.Find under this object, so old effects can be destroyed when the step
	/// rises or the charge ends.
	/// </summary>
	private string strNewChargingEffname = string.Empty;
	private string strCurrentChargingEffname = string.Empty;
	/// <summary>
	/// 99 means no charging button. CancelSkill stops early for any value above 4, and
	/// ClearAllState restarts a held cooldown only when the value is not 99.
	/// </summary>
	private int nChargingButtonNum = 99;
	/// <summary>
	/// Button of the type 1 skill in use. EndSKill starts that button's held cooldown from
	/// SkillCooltim and then puts this back to 99.
	/// </summary>
	private int useSkillButtonIndex = 99;
	public bool bGroundPerTick = true;
	/// <summary>
	/// Endless mode: a real press of the attack button sets it, and PreInput then chains the next
	/// combo hit without another press. CancelAttack and several DoAttack paths turn it off.
	/// </summary>
	public bool bEndlessAttack;
	/// <summary>
	/// Run speed per second, chosen by pawn.CODE 1, 2 or 3 in moveTranslateByCharacterController.
	/// Any other CODE leaves fMove at its previous value.
	/// </summary>
	public float fPC1MoveSpeed = 8f;
	public float fPC2MoveSpeed = 8.5f;
	public float fPC3MoveSpeed = 8f;
	/// <summary>
	/// Set by CancelAttack when the attack button is released while a normal attack is queued. The
	/// next DoAttack clears it and ends endless mode, so that press produces a single queued hit.
	/// </summary>
	private bool bDoAttackAlreadyCancel;
	private float fchargingTime;
	public int nCurrentChargingStep;
	public NET_PLAYER netPlayerType;
	private Vector3 NetTargetPos;
	private Vector3 NetTargetPosOfAfterBlend;
	private Vector3 NetTargetDir;
	/// <summary>
	/// A short window after DoNextAttack in which Move may turn the character between combo hits.
	/// disableTurnBetweenComboAttack closes it after Controller.MOVESPEED seconds.
	/// </summary>
	private bool bTurnBetweenComboAttack;
	/// <summary>
	/// Cooldown held for type 1, 2 and 5 skills until the skill ends or its button is released.
	/// </summary>
	private float SkillCooltim;
	/// <summary>
	/// Signed MP amount held for charging and hold skills. CancelSkill settles it with
	/// addMP(-SkillMP), so a positive value is charged and a negative value is paid back.
	/// </summary>
	private int SkillMP;
	private bool bChargingStart;
	/// <summary>
	/// Five projectile ID slots, where 0 marks a free slot. InsertProjectileID fills them and
	/// Projectile_yield reads them without clearing.
	/// </summary>
	public int[] ReadyProjectileID = new int[5];
	public const float NET_SEND_TIME_INTERVAL = 0.0333f;
	public const float NET_SEND_DIST_THRESHOLD = 0.01f;
	public const float NET_ARRIVAL_THRESHOLD = 0.05f;
	/// <summary>
	/// While set, auto-targeting is skipped in the attack and skill paths, and CheckAutoTarget
	/// searches only a capsule ahead instead of a full sphere.
	/// </summary>
	public bool bMoveInputContinue;
	public bool bKeyboardControl;
	private bool alreadyCancle;
	/// <summary>
	/// Animator parameter hashes are computed once per instance. A few calls below pass the same
	/// parameter names as strings instead.
	/// </summary>
	private int Hash_bMove = Animator.StringToHash("bMove");
	private int Hash_bCharging = Animator.StringToHash("bCharging");
	private int Hash_tStartSkill = Animator.StringToHash("tStartSkill");
	private int Hash_tHit = Animator.StringToHash("tHit");
	private int Hash_tRush = Animator.StringToHash("tRush");
	private int Hash_tRushBack = Animator.StringToHash("tRushBack");
	private int Hash_tNextAttack = Animator.StringToHash("tNextAttack");
	private int Hash_tStartAttack = Animator.StringToHash("tStartAttack");
	private int Hash_fRunBlend = Animator.StringToHash("fRunBlend");
	private int Hash_bMovetTarget = Animator.StringToHash("bMoveTarget");
	/// <summary>
	/// Flipped by DoSkillPase2 before each timed skill, so AttackTimeSync can pick the 'a' or 'b'
	/// variant of an animation state name.
	/// </summary>
	private int Hash_SkillSelector = Animator.StringToHash("bSkillABSelector");
	private int Hash_ContinueSkill = Animator.StringToHash("bContinueSkill");
	public int AttackCountInOneSkill;
	public GameObject Kwonwoo;
	public GameObject Jaegal;
	public GameObject yrgi;
	public GameObject jnbi;
	public GameObject hozo;
	public GameObject chos;
	public GameObject yepo;
	public GameObject hwch;
	public bool bDoingSkill;
	public bool bDoingAttack;
	public bool bNextAttackIsCharging;
	public bool bNextAttackIsCombo;
	public bool bDoingSkilStep1Charging;
	public bool bMoving;
	public bool bStopMovingForSkill;
	public bool ForceMoveingStop;
	private float fMove;
	public Rigidbody body;
	/// <summary>
	/// The queued input. PreInput consumes it and clears bReady, and DoAttack never replaces a
	/// queued skill with a normal attack.
	/// </summary>
	public PlayerController.AttackState NextAttackState;
	/// <summary>
	/// Counts WhirlWIndCheckLoop calls within one attack. DoAttack and DoSkillPase2 reset it to 0.
	/// </summary>
	private int whilewindloopcount;
	public bool bShowCoroutinCount;
	/// <summary>
	/// Number of timed event coroutines still waiting. Each *_yield coroutine that takes part adds
	/// one on entry and removes one on exit, and BreakCoroutine waits for this count to reach 0.
	/// </summary>
	public int coroutineCount;
	private int coroutinebreakloopcount;
	/// <summary>
	/// While true, every waiting event coroutine stops waiting and skips its action.
	/// </summary>
	public bool BreakSync;
	public bool CountAttackReady;
	public bool Stoprush;
	public ParticleSystem RushTrail;
	/// <summary>
	/// True while RushToTarget is carrying a normal attack. DoAttack then leaves starting the
	/// attack to the rush.
	/// </summary>
	private bool bUsingRush;
	/// <summary>
	/// Ends MoveToTarget's loop. It is set by the one-second MoveToTargetBreak timer and by
	/// ClearAllState.
	/// </summary>
	private bool bMoveToTargetBreak;
	public bool bUseSkillfromBtnFornet = true;
	public bool bThisSkillfromBtn = true;
	public int CountattackOriSkillID;
	public float WireSphereRaduis;
	public float WirePointDistance;
	/// <summary>
	/// Skill index the owner sent to the server that has not yet started locally. DoSkillPase2
	/// clears it, and DoSkill keeps a pending request from being wiped by ClearAllState.
	/// </summary>
	private int NetSendSkillIndex;
	private HitProc myHitproc;
	public NGUI_Receiver uiCon;
	public CameraController camCon;
	public AutoPC autopcCon;
	public bool bSuperArmorDebug;
	public bool bUseRush = true;
	/// <summary>
	/// Defensive super armor used while running. Move sets it when a run starts, and the
	/// skill-refusal and end paths restore it whenever the run flag is still on.
	/// </summary>
	public float RunSuperAmor = 3f;
	

	/// <summary>
	/// Gets the Pawn from child objects and the Animator from this object. The queued input starts
	/// empty.
	/// </summary>
	private void Awake()
	{
		this.pawn = base.GetComponentInChildren<Pawn>();
		this.ator = base.GetComponent<Animator>();
		this.NextAttackState = default(PlayerController.AttackState);
	}

	/// <summary>
	/// AutoPC and HitProc may be missing; the code checks each of them before use.
	/// </summary>
	private void Start()
	{
		this.autopcCon = base.GetComponent<AutoPC>();
		this.myHitproc = base.GetComponent<HitProc>();
	}

	/// <summary>
	/// Stores id in the first slot holding 0. When all five slots are taken, the id is dropped.
	/// </summary>
	public void InsertProjectileID(int id)
	{
		for (int i = 0; i < 5; i++)
		{
			if (this.ReadyProjectileID[i] == 0)
			{
				this.ReadyProjectileID[i] = id;
				break;
			}
		}
	}

	/// <summary>
	/// Records whether a camera path is playing. When it ends and a death popup was held back, the
	/// hold flag is cleared first and then the popup opens, so it opens only once.
	/// </summary>
	public void SetCamPathDoing(bool bDoing)
	{
		this.pawn.CamPathDoing = bDoing;
		if (!bDoing && this.pawn.bNeedDiepopupOpen)
		{
			this.pawn.bNeedDiepopupOpen = false;
			this.pawn.OpenReserrectionPopup();
		}
	}

	/// <summary>
	/// Preloads the hon objects for the skills on buttons 0 to 4, skipping empty buttons (value 0).
	/// </summary>
	public void SaveHon()
	{
		for (int i = 0; i < 5; i++)
		{
			if (GAME.GetInstance().SkillButton[i] != 0)
			{
				this.PreloadHon(GAME.GetInstance().SkillButton[i]);
			}
		}
	}

	/// <summary>
	/// Follows skill column 18 to a HON_EFFECT row ('0' means the skill has none) and loads the
	/// prefab named in that row's column 1. Each kind is loaded at most once and kept in its
	/// matching field. The new object gets the owner pawn and is placed at the player's position
	/// and rotation. A name that is not listed loads nothing.
	/// </summary>
	public void PreloadHon(int skillindex)
	{
		List<string> list = Data.GetInstance().SKILL_Dic[skillindex];
		if (list[18].Equals("0"))
		{
			return;
		}
		List<string> list2 = Data.GetInstance().HON_EFFECT_Dic[int.Parse(list[18])];
		GameObject gameObject = null;
		switch (list2[1])
		{
		case "hon_knwu_001a":
			if (this.Kwonwoo != null)
			{
				return;
			}
			gameObject = (GameObject)ResManager.Instance.Load("Character/hon/hon_knwu_001a");
			this.Kwonwoo = gameObject;
			break;
		case "hon_zega_001a":
			if (this.Jaegal != null)
			{
				return;
			}
			gameObject = (GameObject)ResManager.Instance.Load("Character/hon/hon_zega_001a");
			this.Jaegal = gameObject;
			break;
		case "hon_yrgi_001a":
			if (this.yrgi != null)
			{
				return;
			}
			gameObject = (GameObject)ResManager.Instance.Load("Character/hon/hon_yrgi_001a");
			this.yrgi = gameObject;
			break;
		case "hon_jnbi_001a":
			if (this.jnbi != null)
			{
				return;
			}
			gameObject = (GameObject)ResManager.Instance.Load("Character/hon/hon_jnbi_001a");
			this.jnbi = gameObject;
			break;
		case "hon_hozo_001a":
			if (this.hozo != null)
			{
				return;
			}
			gameObject = (GameObject)ResManager.Instance.Load("Character/hon/hon_hozo_001a");
			this.hozo = gameObject;
			break;
		case "hon_chos_001a":
			if (this.chos != null)
			{
				return;
			}
			gameObject = (GameObject)ResManager.Instance.Load("Character/hon/hon_chos_001a");
			this.chos = gameObject;
			// Only this kind is parented to the player and follows it. The others stay where they
			// were placed.
			gameObject.transform.parent = base.transform;
			break;
		case "hon_yepo_001a":
			if (this.yepo != null)
			{
				return;
			}
			gameObject = (GameObject)ResManager.Instance.Load("Character/hon/hon_yepo_001a");
			this.yepo = gameObject;
			break;
		case "hon_hwch_001a":
			if (this.hwch != null)
			{
				return;
			}
			gameObject = (GameObject)ResManager.Instance.Load("Character/hon/hon_hwch_001a");
			this.hwch = gameObject;
			break;
		}
		if (gameObject != null)
		{
			gameObject.GetComponentInChildren<HonController>().SetOwner(this.pawn);
			gameObject.transform.position = base.transform.position;
			gameObject.transform.rotation = base.transform.rotation;
		}
	}

	/// <summary>
	/// Destroys every cached hon object. Unity's equality reports destroyed objects as null, so
	/// PreloadHon can load them again later.
	/// </summary>
	public void RemoveAllPreloadHon()
	{
		if (this.Kwonwoo != null)
		{
			UnityEngine.Object.Destroy(this.Kwonwoo);
		}
		if (this.Jaegal != null)
		{
			UnityEngine.Object.Destroy(this.Jaegal);
		}
		if (this.yrgi != null)
		{
			UnityEngine.Object.Destroy(this.yrgi);
		}
		if (this.jnbi != null)
		{
			UnityEngine.Object.Destroy(this.jnbi);
		}
		if (this.hozo != null)
		{
			UnityEngine.Object.Destroy(this.hozo);
		}
		if (this.chos != null)
		{
			UnityEngine.Object.Destroy(this.chos);
		}
		if (this.yepo != null)
		{
			UnityEngine.Object.Destroy(this.yepo);
		}
		if (this.hwch != null)
		{
			UnityEngine.Object.Destroy(this.hwch);
		}
	}

	public void ReadyImmotalMaterial()
	{
	}

	public void movedump(int callindex)
	{
	}

	/// <summary>
	/// Handles one frame of stick input. It does nothing when control is off or movement is
	/// force-stopped, and it only turns the body under a root debuff or a stop-moving skill. Values
	/// at or below Controller.MOVESPEED on both axes count as no input. Starting a run sets the run
	/// flag and run super armor, and the owner sends SendStartMove; while already running, the
	/// owner sends a turn and a position on every call. bSim marks replayed calls, which move even
	/// when the current animation would not allow it.
	/// </summary>
	public void Move(float horizontal, float vertical, bool bSim = false)
	{
		if (!this.pawn.bCanControl)
		{
			return;
		}
		if (this.ForceMoveingStop)
		{
			return;
		}
		if (this.AddRootDebuff || this.bStopMovingForSkill)
		{
			this.Rotating(horizontal, vertical);
			return;
		}
		// Once HitProc's pushcheckcount reaches 15, any movement raises it to 30.
		if (this.myHitproc && this.myHitproc.pushcheckcount >= 15)
		{
			this.myHitproc.pushcheckcount = 30;
		}
		// Root motion is turned on and drag set to 0, so the animator and the CharacterController
		// decide the motion rather than rigidbody damping.
		this.ator.applyRootMotion = true;
		if (this.pawn.rigidbody)
		{
			this.pawn.rigidbody.drag = 0f;
		}
		// First case: the stick is past the dead zone on either axis, and either the base layer is
		// idle or running or the call is simulated.
		if (Mathf.Abs(horizontal) > Controller.MOVESPEED || Mathf.Abs(vertical) > Controller.MOVESPEED)
		{
			if (this.CurrentAnimationIsMoveable() || bSim)
			{
				this.Rotating(horizontal, vertical);
				if (!this.ator.GetBool(this.Hash_bMove))
				{
					if (this.netPlayerType == NET_PLAYER.OWNER)
					{
						NetClient.GetInstance().SendStartMove(horizontal, vertical);
					}
					this.ator.SetBool(this.Hash_bMove, true);
					this.superArmorDefence = this.RunSuperAmor;
					this.bMoving = true;
				}
				else
				{
					if (this.netPlayerType == NET_PLAYER.OWNER)
					{
						NetClient.GetInstance().SendTurn(horizontal, vertical);
						// Party battles pass false to SendPos and every other mode passes true.
						if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
						{
							NetClient.GetInstance().SendPos(false);
						}
						else
						{
							NetClient.GetInstance().SendPos(true);
						}
						if (!this.pawn.bDied)
						{
							this.bMoving = true;
						}
					}
					if (bSim && !this.pawn.bDied)
					{
						this.bMoving = true;
					}
				}
				return;
			}
		}
		// Any nonzero input during a skill is handled here and never starts a run.
		if (horizontal != 0f || vertical != 0f)
		{
			if (this.bDoingSkill)
			{
				// Skill index 0 means no skill row to read, so the input is ignored.
				if (this.pawn.nUseSkillIndex == 0)
				{
					return;
				}
				if (this.bTurnBetweenComboAttack)
				{
					this.Rotating(horizontal, vertical);
					this.bTurnBetweenComboAttack = false;
					if (this.netPlayerType == NET_PLAYER.OWNER)
					{
						NetClient.GetInstance().SendTurn(horizontal, vertical);
					}
				}
				List<string> list = Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
				// Skills whose column 39 is neither 0 nor 1 can be steered while they play. In
				// battle mode, except the 1-vs-1 bot match, the new position is also sent.
				if (int.Parse(list[39]) != 0 && int.Parse(list[39]) != 1)
				{
					this.Rotating(horizontal, vertical);
					if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1_BOT)
					{
						NetClient.GetInstance().SendPos(false);
					}
				}
				return;
			}
		}
		// During a normal attack the input can turn the character only inside the combo turn
		// window. It also switches the run flag off so the run does not resume under the attack.
		if (Mathf.Abs(horizontal) > Controller.MOVESPEED || Mathf.Abs(vertical) > Controller.MOVESPEED)
		{
			if (this.bDoingAttack)
			{
				if (this.bTurnBetweenComboAttack)
				{
					this.Rotating(horizontal, vertical);
					if (this.netPlayerType == NET_PLAYER.OWNER)
					{
						NetClient.GetInstance().SendTurn(horizontal, vertical);
					}
				}
				if (this.ator.GetBool(this.Hash_bMove))
				{
					this.ator.SetBool(this.Hash_bMove, false);
					this.superArmorDefence = 0f;
					this.bMoving = false;
				}
				return;
			}
		}
		// This point is reached when the state is neither idle nor running and no attack or skill
		// is active, for example during Hit. The start-or-continue logic is the same as above,
		// without the moveable check.
		if (Mathf.Abs(horizontal) <= Controller.MOVESPEED && Mathf.Abs(vertical) <= Controller.MOVESPEED)
		{
			return;
		}
		this.Rotating(horizontal, vertical);
		if (!this.ator.GetBool(this.Hash_bMove))
		{
			if (this.netPlayerType == NET_PLAYER.OWNER)
			{
				NetClient.GetInstance().SendStartMove(horizontal, vertical);
			}
			this.ator.SetBool(this.Hash_bMove, true);
			this.superArmorDefence = this.RunSuperAmor;
			this.bMoving = true;
		}
		else
		{
			if (this.netPlayerType == NET_PLAYER.OWNER)
			{
				NetClient.GetInstance().SendTurn(horizontal, vertical);
				if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
				{
					NetClient.GetInstance().SendPos(false);
				}
				else
				{
					NetClient.GetInstance().SendPos(true);
				}
				if (!this.pawn.bDied)
				{
					this.bMoving = true;
				}
			}
			if (bSim && !this.pawn.bDied)
			{
				this.bMoving = true;
			}
		}
	}

	/// <summary>
	/// Moves the character along its facing while the animation is idle or running. The step is the
	/// class speed times deltaTime. MoveDebuff is clamped to at least -60 and applied as a
	/// percentage. Example: 8 units/s at deltaTime 0.02 gives 0.16; a debuff of -25 gives 0.16 +
	/// 0.16 * -25 / 100 = 0.12; -90 is treated as -60, giving 0.064.
	/// </summary>
	private void moveTranslateByCharacterController()
	{
		float moveDebuff = 0f;
		if (this.CurrentAnimationIsMoveable())
		{
			if (this.pawn.CODE == 1)
			{
				this.fMove = this.fPC1MoveSpeed * Time.deltaTime;
			}
			else if (this.pawn.CODE == 2)
			{
				this.fMove = this.fPC2MoveSpeed * Time.deltaTime;
			}
			else if (this.pawn.CODE == 3)
			{
				this.fMove = this.fPC3MoveSpeed * Time.deltaTime;
			}
			float moveStep = this.fMove;
			if (this.MoveDebuff < -60f)
			{
				moveDebuff = -60f;
			}
			else
			{
				moveDebuff = this.MoveDebuff;
			}
			if (moveDebuff != 0f)
			{
				moveStep = this.fMove + this.fMove * moveDebuff / 100f;
			}
			// The same clamped debuff also chooses the run animation blend.
			this.ChangeRunMotionSpeed(moveDebuff);
			Vector3 forward = this.pawn.transform.forward;
			// The vertical component is verticalSpeed, scaled by the same step, so gravity goes
			// through this Move call.
			forward.y = this.verticalSpeed;
			this.collisionFlags = base.gameObject.GetComponentInChildren<CharacterController>().Move(forward * moveStep);
		}
	}

	/// <summary>
	/// Moves by an external motion vector. In 1-vs-1-like modes the vertical part is replaced by a
	/// fixed -1 downward push; elsewhere it is the current verticalSpeed.
	/// </summary>
	public void moveByCC(Vector3 motion)
	{
		if (GAME.GetInstance().is1VS1Like())
		{
			motion.y = -1f;
		}
		else
		{
			motion.y = this.verticalSpeed;
		}
		this.collisionFlags = base.gameObject.GetComponentInChildren<CharacterController>().Move(motion);
	}

	public void moveBack()
	{
		if (this.CurrentAnimationIsMoveable())
		{
		}
	}

	/// <summary>
	/// Ends running. The owner always sends SendStop. Super armor is cleared only if the run flag
	/// was on and no attack or skill is active, because attacks and skills set their own armor
	/// values.
	/// </summary>
	public void Stop()
	{
		if (this.netPlayerType == NET_PLAYER.OWNER)
		{
			NetClient.GetInstance().SendStop();
		}
		if (this.ator.GetBool(this.Hash_bMove) && !this.bDoingAttack && !this.bDoingSkill)
		{
			this.superArmorDefence = 0f;
		}
		this.ator.SetBool(this.Hash_bMove, false);
		this.bMoving = false;
	}

	/// <summary>
	/// Turns at once to face the input on the horizontal plane. A zero vector is skipped, since it
	/// has no direction to look along.
	/// </summary>
	private void Rotating(float horizontal, float vertical)
	{
		Vector3 vector = new Vector3(horizontal, 0f, vertical);
		if (vector.magnitude > 0f && vector != Vector3.zero)
		{
			Quaternion rotation = Quaternion.LookRotation(vector, Vector3.up);
			base.gameObject.transform.rotation = rotation;
		}
	}

	/// <summary>
	/// Applies gravity first. While a charge has started and the animator charging flag is on, it
	/// adds up charge time and reacts once each time CalChargingStep reaches a new step. Finally it
	/// moves the character if running.
	/// </summary>
	private void Update()
	{
		this.applyGravity();
		if (this.ator.GetBool(this.Hash_bCharging) && this.bChargingStart)
		{
			this.fchargingTime += Time.deltaTime;
			// On a step change, a release recorded earlier is acted on by cancelling. In auto or
			// auto-skill mode, a charge not started from a button is also cancelled.
			if (this.nCurrentChargingStep != this.CalChargingStep())
			{
				if (this.alreadyCancle)
				{
					this.CancelSkill(this.nChargingButtonNum, false);
				}
				else if (this.pawn.GetComponent<AutoPC>())
				{
					if (this.pawn.GetComponent<AutoPC>().bUseAuto || this.pawn.GetComponent<AutoPC>().bSkillInAuto)
					{
						if (!this.bThisSkillfromBtn)
						{
							this.CancelSkill(this.nChargingButtonNum, false);
						}
						else if (this.bThisSkillfromBtn && this.alreadyCancle)
						{
							this.CancelSkill(this.nChargingButtonNum, false);
						}
					}
				}
				List<int> list = GAME.GetInstance().FindBuffBySkillIndex(this.pawn.nUseSkillIndex);
				this.nCurrentChargingStep = this.CalChargingStep();
				// Only the owner in a networked battle reports the step, together with the skill
				// on the charging button.
				if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && this.netPlayerType == NET_PLAYER.OWNER && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1_BOT)
				{
					NetClient.GetInstance().SendChargingStep(this.nCurrentChargingStep, GAME.GetInstance().SkillButton[this.nChargingButtonNum]);
				}
				// Buffs tied to the skill for the ATTACK_CHARGING state are checked again at every
				// new step.
				if (list != null)
				{
					for (int i = 0; i < list.Count; i++)
					{
						List<string> Data = global::Data.GetInstance().BUFF_Dic[list[i]];
						this.pawn.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.ATTACK_CHARGING, null, this.pawn, Data, false, false);
					}
				}
				this.playChargingSound(this.nCurrentChargingStep);
				// The new step's effect is added first. The previous one is then removed through a
				// zero-delay coroutine, which also moves the newest name into the current slot.
				this.AddChargingEffect(this.nCurrentChargingStep);
				base.StartCoroutine(this.RemoveChargingEffect(0f));
			}
		}
		if (this.bMoving && !this.ForceMoveingStop)
		{
			this.moveTranslateByCharacterController();
		}
	}

	/// <summary>
	/// Picks the run blend. Values under 29, including every slow, use blend 0; 29 and above use
	/// blend 1. The parameter is written only when its value changes.
	/// </summary>
	public void ChangeRunMotionSpeed(float debuff)
	{
		if (debuff < 29f)
		{
			if (this.ator.GetFloat(this.Hash_fRunBlend) != 0f)
			{
				this.ator.SetFloat(this.Hash_fRunBlend, 0f);
			}
		}
		else if (this.ator.GetFloat(this.Hash_fRunBlend) == 0f)
		{
			this.ator.SetFloat(this.Hash_fRunBlend, 1f);
		}
	}

	/// <summary>
	/// Finds the nearest valid enemy, turns to face it and stores its Controller in targetPC. Zero
	/// arguments mean a 6 unit radius and a full 360 degree field. It returns null while the run
	/// flag is on (unless ForceMoveingStop is set) or when nothing qualifies. During the search,
	/// the player's own collider stands for 'none found'.
	/// </summary>
	public Collider CheckAutoTarget(float RadiusLimit = 0f, float AngleLimit = 0f)
	{
		Collider collider = base.gameObject.transform.collider;
		float nearestDistance = 0f;
		float radiusLimit = 6f;
		float angleLimit = 360f;
		if (RadiusLimit != 0f)
		{
			radiusLimit = RadiusLimit;
		}
		if (AngleLimit != 0f)
		{
			angleLimit = AngleLimit;
		}
		if (this.ator.GetBool(this.Hash_bMove) && !this.ForceMoveingStop)
		{
			return null;
		}
		LayerMask mask = 2098176;
		Collider[] array;
		// With continuous move input the search is a capsule of radius 1 along the facing,
		// reaching radiusLimit ahead, so only targets in front are found. Otherwise the search is
		// a sphere around the player.
		if (this.bMoveInputContinue)
		{
			RaycastHit[] array2 = Physics.CapsuleCastAll(base.gameObject.transform.position, base.gameObject.transform.position + base.gameObject.transform.forward * radiusLimit, 1f, base.gameObject.transform.forward, float.PositiveInfinity, mask);
			array = new Collider[array2.Length];
			for (int i = 0; i < array2.Length; i++)
			{
				array[i] = array2[i].collider;
			}
		}
		else
		{
			array = Physics.OverlapSphere(base.gameObject.transform.position, radiusLimit, mask);
		}
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].CompareTag("PAWN") && array[i].gameObject.GetComponent<Pawn>().targetable())
			{
				if (array[i].gameObject.GetComponent<Pawn>() && !array[i].gameObject.GetComponent<Pawn>().isHpZero() && array[i].gameObject.GetComponent<Pawn>().teamType != base.gameObject.GetComponent<Pawn>().teamType || array[i].gameObject.GetComponent<Pawn>().teamType == TEAM_TYPE.ALL_ENEMY)
				{
					float distance = Vector3.Distance(base.gameObject.transform.position, array[i].gameObject.transform.position);
					if (distance <= radiusLimit)
					{
						float angle = this.ContAngle(base.gameObject.transform.forward, array[i].gameObject.transform.position - base.gameObject.transform.position);
						// The field of view is split evenly on both sides of forward. Example with
						// angleLimit 60: angles up to 30 or from 330 upward pass. With the 360
						// default, every angle passes.
						if (angle <= angleLimit / 2f || angle >= 360f - angleLimit / 2f)
						{
							// nearestDistance starting at 0 means nothing is chosen yet. On equal distance,
							// the target with the smaller angle from forward wins, with angles
							// above 180 folded to 360 minus the angle.
							if (nearestDistance == 0f)
							{
								nearestDistance = distance;
								collider = array[i];
							}
							else if (nearestDistance > distance)
							{
								nearestDistance = distance;
								collider = array[i];
							}
							else if (nearestDistance == distance && nearestDistance != 0f)
							{
								float nearestAngle = this.ContAngle(base.gameObject.transform.forward, collider.gameObject.transform.position - base.gameObject.transform.position);
								if (angle >= 360f - angleLimit / 2f)
								{
									angle = 360f - angle;
								}
								if (nearestAngle >= 360f - angleLimit / 2f)
								{
									nearestAngle = 360f - nearestAngle;
								}
								if (angle < nearestAngle)
								{
									nearestDistance = distance;
									collider = array[i];
								}
							}
						}
					}
				}
			}
		}
		if (collider == base.gameObject.transform.collider)
		{
			return null;
		}
		// Faces the chosen target on the horizontal plane. A target at exactly the same spot
		// leaves the rotation unchanged.
		Vector3 vector = collider.transform.position - base.gameObject.transform.position;
		vector.y = 0f;
		if (vector != Vector3.zero)
		{
			Quaternion rotation = Quaternion.LookRotation(vector, Vector3.up);
			base.gameObject.transform.rotation = rotation;
		}
		this.targetPC = collider.gameObject.GetComponent<Controller>();
		return collider;
	}

	/// <summary>
	/// Turns off physical collision between this player's CharacterController and each non-trigger
	/// PAWN collider with a Controller within 10 units, passing 1f to
	/// Pawn.StartIgnoreCollisionFalse for every pair. The owner also sends SendIgnoreCollider
	/// unless bSim is set. The first loop looks for the player's own collider among the hits; if it
	/// is not found, nothing changes.
	/// </summary>
	public void IgnoreCollider(bool bSim = false)
	{
		if (this.netPlayerType == NET_PLAYER.OWNER && !bSim)
		{
			NetClient.GetInstance().SendIgnoreCollider();
		}
		float radius = 10f;
		LayerMask mask = 2098176;
		Collider[] array = Physics.OverlapSphere(base.gameObject.transform.position, radius, mask);
		Collider collider = null;
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].CompareTag("PAWN"))
			{
				if (array[i].isTrigger)
				{
					continue;
				}
				if (array[i].Equals(this.pawn.gameObject.GetComponent<CharacterController>()))
				{
					if (!array[i].isTrigger && array[i].GetComponent<Controller>())
					{
						collider = array[i];
					}
					break;
				}
			}
		}
		if (collider == null)
		{
			return;
		}
		for (int j = 0; j < array.Length; j++)
		{
			if (array[j].CompareTag("PAWN"))
			{
				if (!array[j].isTrigger)
				{
					if (!array[j].Equals(collider))
					{
						if (!array[j].isTrigger && array[j].GetComponent<Controller>())
						{
							Physics.IgnoreCollision(array[j], collider);
							array[j].GetComponent<Pawn>().StartIgnoreCollisionFalse(array[j], collider, 1f);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// True only outside a transition and in an idle, run or Hit state, so attacks begin only from
	/// those states.
	/// </summary>
	public bool CurrentAnimationIsAttackable()
	{
		if (this.ator.IsInTransition(0))
		{
			return false;
		}
		AnimatorStateInfo currentAnimatorStateInfo = this.ator.GetCurrentAnimatorStateInfo(0);
		return currentAnimatorStateInfo.IsName("gs_idle") || currentAnimatorStateInfo.IsName("ds_idle") || currentAnimatorStateInfo.IsName("tp_idle") || currentAnimatorStateInfo.IsName("Hit") || currentAnimatorStateInfo.IsName("gs_run_blend") || currentAnimatorStateInfo.IsName("ds_run_blend") || currentAnimatorStateInfo.IsName("tp_run_blend");
	}

	/// <summary>
	/// True when the start-skill trigger is not pending and the base layer is idle or running.
	/// Unlike the attack check, Hit does not count and transitions are not tested.
	/// </summary>
	public bool CurrentAnimationIsMoveable()
	{
		return !this.ator.GetBool("tStartSkill") && (this.ator.GetCurrentAnimatorStateInfo(0).IsName("gs_idle") || this.ator.GetCurrentAnimatorStateInfo(0).IsName("ds_idle") || this.ator.GetCurrentAnimatorStateInfo(0).IsName("tp_idle") || this.ator.GetCurrentAnimatorStateInfo(0).IsName("gs_run_blend") || this.ator.GetCurrentAnimatorStateInfo(0).IsName("ds_run_blend") || this.ator.GetCurrentAnimatorStateInfo(0).IsName("tp_run_blend"));
	}

	/// <summary>
	/// Dashes toward Target at 25 units per second, re-aiming every frame, until the distance drops
	/// under 2.5. The rush aborts (rush-back trigger, skill index 0, movement released) when a
	/// skill starts, Stoprush is set, the target is gone, or the distance did not change since the
	/// last frame. With bForAttack, arriving starts the normal attack that DoAttack deferred.
	/// </summary>
	public IEnumerator RushToTarget(Collider Target, bool bForAttack = false)
	{
		CharacterController charcon = base.gameObject.GetComponentInChildren<CharacterController>();
		Vector3 Targetdirection = Target.transform.position - base.gameObject.transform.position;
        Targetdirection.y = 0f; 
		if (Targetdirection != Vector3.zero)
		{
			Quaternion targetRotation = Quaternion.LookRotation(Targetdirection, Vector3.up);
			base.gameObject.transform.rotation = targetRotation;
		}
		Vector3 NewMotion = this.pawn.transform.forward;
		// One extra unit of downward motion keeps the controller pressed to the ground while
		// dashing.
		NewMotion.y = this.verticalSpeed - 1f;
		Vector3 mypos = base.gameObject.transform.position;
		Vector3 TargetPos = Target.gameObject.transform.position;
		mypos.y = 0f;
		TargetPos.y = 0f;
		float colliderDistance = Vector3.Distance(mypos, TargetPos);
		float DistanceBackup = colliderDistance;
		this.RushTrail.Play();
		this.ator.SetBool(this.Hash_tRushBack, false);
		this.ator.SetTrigger(this.Hash_tRush);
		do
		{
			if (this.bDoingSkill || this.Stoprush || Target == null)
			{
				this.Stoprush = false;
				this.bUsingRush = false;
				this.ator.SetTrigger(this.Hash_tRushBack);
				this.pawn.SetSkillIndex(0, 1, 0, 0);
				this.ForceMoveingStop = false;
				yield break;
			}
			Targetdirection = Target.transform.position - base.gameObject.transform.position;
			Targetdirection.y = 0f;
			if (Targetdirection != Vector3.zero)
			{
				Quaternion targetRotation = Quaternion.LookRotation(Targetdirection, Vector3.up);
				base.gameObject.transform.rotation = targetRotation;
			}
			NewMotion = this.pawn.transform.forward;
			NewMotion.y = this.verticalSpeed - 1f;
			mypos = base.gameObject.transform.position;
			TargetPos = Target.gameObject.transform.position;
			mypos.y = 0f;
			TargetPos.y = 0f;
			// Example: at 60 frames per second each step covers 25 / 60, about 0.42 units.
			this.collisionFlags = charcon.Move(NewMotion * 25f * Time.deltaTime);
			mypos = base.gameObject.transform.position;
			TargetPos = Target.gameObject.transform.position;
			colliderDistance = Vector3.Distance(mypos, TargetPos);
			// An unchanged distance means the controller could not advance this frame, so the rush
			// ends instead of looping.
			if (colliderDistance == DistanceBackup)
			{
				this.Stoprush = false;
				this.bUsingRush = false;
				this.ator.SetTrigger(this.Hash_tRushBack);
				this.pawn.SetSkillIndex(0, 1, 0, 0);
				this.ForceMoveingStop = false;
				yield break;
			}
			DistanceBackup = colliderDistance;
			yield return new WaitForEndOfFrame();
		}
		while (colliderDistance >= 2.5f);
		this.ator.SetBool(this.Hash_tRush, false);
		// Performs the same attack start as DoAttack's non-rush path, using the combo skill index
		// DoAttack set before starting the rush.
		if (bForAttack)
		{
			this.bUsingRush = false;
			List<string> Skilldata = global::Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
			if (!Skilldata[14].Equals("0"))
			{
				base.StartCoroutine(this.AttackTimeSync(int.Parse(Skilldata[14]), this.pawn.nUseSkillIndex));
			}
			this.superArmorOffence = int.Parse(Skilldata[19]);
			this.superArmorDefence = int.Parse(Skilldata[20]);
			this.curAttackType = (ATTACK)(int.Parse(Skilldata[8]));
			this.bDoingAttack = true;
			this.ator.SetTrigger(this.Hash_tStartAttack);
		}
		yield break;
	}

	/// <summary>
	/// Starts a move toward a collider, or toward a fixed position when bNet is set. For a skill it
	/// marks the skill active, stops every coroutine on this component (timed events included) and
	/// raises the move-to-target animator flag, which the move coroutine clears when it ends.
	/// </summary>
	public void MoveToTargetStart(Collider Target, float speed, bool forSkill, bool bNet, Vector3 pos)
	{
		if (forSkill)
		{
			this.bDoingSkill = true;
			base.StopAllCoroutines();
			this.ator.SetBool(this.Hash_bMovetTarget, true);
		}
		if (!bNet)
		{
			base.StartCoroutine(this.MoveToTarget(Target, speed, forSkill));
		}
		else
		{
			base.StartCoroutine(this.MoveToTargetForNet(pos, speed, forSkill));
		}
	}

	[ObfuscationAttribute(Exclude = true)]
	private IEnumerator MoveToTargetBreak()
	{
		yield return new WaitForSeconds(1f);
		if (!this.bMoveToTargetBreak)
		{
			this.bMoveToTargetBreak = true;
			this.pawn.bCanControl = true;
		}
		yield break;
	}

	/// <summary>
	/// Walks toward Target at the given speed, re-aiming each frame. It stops within 3 units, when
	/// the target is destroyed, when the distance stalls outside a transition, or when the break
	/// timer fires. Player control is off while it runs. If the target is already within 3 units it
	/// returns at once. For skills, PreInput runs on every normal exit so the skill continues.
	/// </summary>
	public IEnumerator MoveToTarget(Collider Target, float speed, bool forSkill)
	{
		if (this.AddRootDebuff && !forSkill)
		{
			yield break;
		}
		float CheckDistance = 3f;
		int count = 0;
		Vector3 TargetPos = Target.gameObject.transform.position;
		CharacterController charcon = base.gameObject.GetComponentInChildren<CharacterController>();
		Vector3 Targetdirection = TargetPos - base.gameObject.transform.position;
		Targetdirection.y = 0f;
		if (Targetdirection != Vector3.zero)
		{
			Quaternion targetRotation = Quaternion.LookRotation(Targetdirection, Vector3.up);
			base.gameObject.transform.rotation = targetRotation;
		}
		Vector3 NewMotion = this.pawn.transform.forward;
		NewMotion.y = this.verticalSpeed - 1f;
		Vector3 mypos = base.gameObject.transform.position;
		mypos.y = 0f;
		TargetPos.y = 0f;
		float colliderDistance = Vector3.Distance(mypos, TargetPos);
		float DistanceBackup = colliderDistance;
		if (colliderDistance < CheckDistance)
		{
			if (forSkill)
			{
				this.ator.SetBool(this.Hash_bMovetTarget, false);
				this.PreInput();
			}
			yield break;
		}
		this.bMoveToTargetBreak = false;
		base.StartCoroutine("MoveToTargetBreak");
		// Control stays off until the loop ends or the timer restores it.
		this.pawn.bCanControl = false;
		yield return new WaitForEndOfFrame();
		do
		{
			if (!Target)
			{
				if (forSkill)
				{
					this.ator.SetBool(this.Hash_bMovetTarget, false);
				}
				break;
			}
			Targetdirection = Target.transform.position - base.gameObject.transform.position;
			Targetdirection.y = 0f;
			if (Targetdirection != Vector3.zero)
			{
				Quaternion targetRotation = Quaternion.LookRotation(Targetdirection, Vector3.up);
				base.gameObject.transform.rotation = targetRotation;
			}
			NewMotion = this.pawn.transform.forward;
			NewMotion.y = this.verticalSpeed - 1f;
			mypos = base.gameObject.transform.position;
			TargetPos = Target.gameObject.transform.position;
			mypos.y = 0f;
			TargetPos.y = 0f;
			this.collisionFlags = charcon.Move(NewMotion * speed * Time.deltaTime);
			// mypos was read before this frame's Move, so the distance tested is the one at the
			// start of the step.
			colliderDistance = Vector3.Distance(mypos, TargetPos);
			if (colliderDistance == DistanceBackup && !this.ator.IsInTransition(0))
			{
				break;
			}
			DistanceBackup = colliderDistance;
			yield return new WaitForEndOfFrame();
		}
		while (colliderDistance >= CheckDistance && !this.bMoveToTargetBreak);
		this.pawn.bCanControl = true;
		if (forSkill)
		{
			this.ator.SetBool(this.Hash_bMovetTarget, false);
			this.PreInput();
		}
		yield break;
	}

	/// <summary>
	/// Walks to a position received over the network and stops within 0.5 units. An unchanged
	/// distance counts as a stall: the first stall is tolerated, and the second ends the move early
	/// without sending a position. Only a normal arrival makes the owner send its final position. A
	/// starting distance of exactly 0 returns at once.
	/// </summary>
	public IEnumerator MoveToTargetForNet(Vector3 TargetPos, float speed, bool forSkill)
	{
		if (this.AddRootDebuff && !forSkill)
		{
			yield break;
		}
		float CheckDistance = 0.5f;
		int count = 0;
		CharacterController charcon = base.gameObject.GetComponentInChildren<CharacterController>();
		Vector3 Targetdirection = TargetPos - base.gameObject.transform.position;
		Targetdirection.y = 0f;
		if (Targetdirection != Vector3.zero)
		{
			Quaternion targetRotation = Quaternion.LookRotation(Targetdirection, Vector3.up);
			base.gameObject.transform.rotation = targetRotation;
		}
		Vector3 NewMotion = this.pawn.transform.forward;
		NewMotion.y = this.verticalSpeed - 1f;
		Vector3 mypos = base.gameObject.transform.position;
		mypos.y = 0f;
		TargetPos.y = 0f;
		float colliderDistance = Vector3.Distance(mypos, TargetPos);
		float DistanceBackup = colliderDistance;
		if (colliderDistance == 0f)
		{
			if (forSkill)
			{
				this.ator.SetBool(this.Hash_bMovetTarget, false);
				this.PreInput();
			}
			yield break;
		}
		// Auto play is told that a skill input happened, so it does not act during the move.
		if (this.autopcCon)
		{
			this.autopcCon.notifyUserInput(USER_INPUT.SKILL_DOWN, true);
		}
		this.pawn.bCanControl = false;
		do
		{
			Targetdirection = TargetPos - base.gameObject.transform.position;
			Targetdirection.y = 0f;
			if (Targetdirection != Vector3.zero)
			{
				Quaternion targetRotation = Quaternion.LookRotation(Targetdirection, Vector3.up);
				base.gameObject.transform.rotation = targetRotation;
			}
			NewMotion = this.pawn.transform.forward;
			NewMotion.y = this.verticalSpeed - 1f;
			mypos = base.gameObject.transform.position;
			mypos.y = 0f;
			this.collisionFlags = charcon.Move(NewMotion * speed * Time.deltaTime);
			colliderDistance = Vector3.Distance(mypos, TargetPos);
			// Example: distances 4.0, 3.7, 3.7, 3.7. The first repeat raises count to 1, and the
			// second repeat returns.
			if (colliderDistance == DistanceBackup)
			{
				if (count == 1)
				{
					this.pawn.bCanControl = true;
					colliderDistance = 0f;
					if (forSkill)
					{
						this.ator.SetBool(this.Hash_bMovetTarget, false);
						this.PreInput();
					}
					yield break;
				}
				count++;
			}
			else
			{
				DistanceBackup = colliderDistance;
			}
			yield return new WaitForEndOfFrame();
		}
		while (colliderDistance >= CheckDistance);
		this.pawn.bCanControl = true;
		if (forSkill)
		{
			this.ator.SetBool(this.Hash_bMovetTarget, false);
			this.PreInput();
		}
		if (this.netPlayerType == NET_PLAYER.OWNER)
		{
			NetClient.GetInstance().SendPos(true);
		}
		yield break;
	}

	/// <summary>
	/// Handles an attack press or an auto attack. After the death, tutorial, shock and stop checks
	/// it clears a finished attack's leftover state. It then either queues a normal attack when
	/// something is already playing, or starts the first combo hit, with a rush first when a target
	/// is far enough away. bAfterRush and bAutoPC suppress both the rush and endless mode; bSim
	/// suppresses the network send.
	/// </summary>
	public void DoAttack(bool bAfterRush = false, bool bAutoPC = false, bool bSim = false)
	{
		if (this.pawn.isHpZero())
		{
			return;
		}
		if (GAME.GetInstance().IsPlayTutorial)
		{
			PlayTutorial[] array = UnityEngine.Object.FindObjectsOfType<PlayTutorial>();
			// In a tutorial the first PlayTutorial object receives the click, and its key lock
			// then blocks the attack.
			array[0].OnClick();
			if (array[0].bInputKeyRock)
			{
				return;
			}
		}
		// Under an electric shock the press only plays a hit reaction.
		if (this.CheckElectricShok())
		{
			this.ator.SetTrigger("tHit");
			return;
		}
		if (this.bStopSkill)
		{
			return;
		}
		// In an idle, run or Hit state the previous attack is over, so its flags are cleared
		// before deciding what to do.
		if (!this.ator.IsInTransition(0) && this.CurrentAnimationIsAttackable())
		{
			this.ClearAllState(false, false, false);
		}
		if (!this.pawn.bCanControl)
		{
			return;
		}
		if (!bAfterRush && !bAutoPC)
		{
			this.bEndlessAttack = true;
		}
		if (this.bDoAttackAlreadyCancel)
		{
			this.bDoAttackAlreadyCancel = false;
			this.bEndlessAttack = false;
		}
		if (this.bNextAttackIsCombo)
		{
			this.bEndlessAttack = false;
			this.bNextAttackIsCombo = false;
		}
		if (!this.AddRootDebuff)
		{
			this.ator.applyRootMotion = true;
		}
		if (this.bDoingAttack || this.bDoingSkill)
		{
			// A queued skill (bReady and bSkill both set) is kept. Anything else becomes a queued
			// normal attack that PreInput will pick up.
			if (!this.NextAttackState.bReady || !this.NextAttackState.bSkill)
			{
				this.NextAttackState.bReady = true;
				this.NextAttackState.bSkill = false;
				this.bNextAttackIsCharging = false;
				this.NextAttackState.nButtonIndex = 0;
			}
			return;
		}
		if (bAutoPC && this.pawn.FeverReady && GAME.GetInstance().playSubMode == PLAY_SUB_MODE.LOAD_OF_MASTER)
		{
			this.pawn.StartFever();
		}
		this.Stop();
		if (!this.bMoveInputContinue)
		{
			// Without continuous move input the attack snaps to the nearest enemy within the
			// default 6 units.
			this.CheckAutoTarget(0f, 0f);
		}
		this.pawn.AddWaitRP = 0;
		this.whilewindloopcount = 0;
		// Index 0 means no combo is running, so this press starts a new one from the class's first
		// attack skill in column 2 of the class constants.
		if (this.pawn.nUseSkillIndex == 0)
		{
			AnimationInfo[] array2 = this.ator.GetCurrentAnimationClipState(0);
			if (array2.Length < 1)
			{
				return;
			}
			// The press is dropped while one of these first-hit clips is still on the base layer.
			if (array2[0].clip.name == "ds_cskill1" || array2[0].clip.name == "gs_attack1" || array2[0].clip.name == "tp_cskill1")
			{
				return;
			}
			// Rush search: first a 60 degree cone within 10 units, then any direction within 10.
			// Only a target farther than 3 units starts a rush; nearer ones are attacked in place.
			// ForceMoveingStop blocks movement until the rush or PreInput clears it, and it is
			// released at once when no target is found.
			if (!bAfterRush && !bAutoPC && this.bUseRush)
			{
				this.ForceMoveingStop = true;
				Collider collider = this.CheckAutoTarget(10f, 60f);
				if (collider == null)
				{
					collider = this.CheckAutoTarget(10f, 0f);
				}
				if (collider != null)
				{
					Vector3 position = base.gameObject.transform.position;
					Vector3 position2 = collider.gameObject.transform.position;
					float num = Vector3.Distance(position, position2);
					if (num > 3f)
					{
						base.StartCoroutine(this.RushToTarget(collider, true));
						this.bUsingRush = true;
					}
				}
				else
				{
					this.ForceMoveingStop = false;
				}
			}
			List<string> pcClassConstByCode = GAME.GetInstance().getPCClassConstByCode(this.pawn.CODE);
			this.pawn.SetSkillIndex(int.Parse(pcClassConstByCode[2]), 1, 0, 0);
		}
		// The passive skill-use check runs on every attack start, with or without a rush.
		this.pawn.BuffController.CheckPassiveBuff(BUFF_APPLY_TYPE.PASSIVE_SKILL_USE, null, this.pawn, false);
		if (!this.bUsingRush)
		{
			// Column 14 selects the AniTime rows that time the hits, and '0' means no timed
			// events. Columns 19 and 20 give offensive and defensive super armor, and column 8 the
			// attack type.
			List<string> Skilldata = global::Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
			if (!Skilldata[14].Equals("0"))
			{
				base.StartCoroutine(this.AttackTimeSync(int.Parse(Skilldata[14]), this.pawn.nUseSkillIndex));
			}
			this.superArmorOffence = int.Parse(Skilldata[19]);
			this.superArmorDefence = int.Parse(Skilldata[20]);
			this.curAttackType = (ATTACK)(int.Parse(Skilldata[8]));
			this.bDoingAttack = true;
			this.ator.SetTrigger(this.Hash_tStartAttack);
		}
		if (this.netPlayerType == NET_PLAYER.OWNER && !bSim)
		{
			NetClient.GetInstance().SendAttack(this.pawn.nUseSkillIndex);
		}
		// In party battles root motion is turned off once the attack has started.
		if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
		{
			this.ator.applyRootMotion = false;
		}
	}

	/// <summary>
	/// Waits first for the base layer to enter the named state, then until its normalized time is
	/// within one frame's deltaTime of ratio. Leaving the state or BreakSync ends the wait. The
	/// float.Epsilon term is too small to change the sum. Example: ratio 0.4 at deltaTime 0.016
	/// ends once normalizedTime reaches about 0.384.
	/// </summary>
	private IEnumerator WaitForAnimationForStartAttack(string name, float ratio)
	{
		AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);
		while (!info.IsName(name) && !this.BreakSync)
		{
			yield return new WaitForEndOfFrame();
			info = this.ator.GetCurrentAnimatorStateInfo(0);
		}
		while (info.normalizedTime + 1.40129846E-45f + Time.deltaTime < ratio && !this.BreakSync)
		{
			if (!info.IsName(name))
			{
				break;
			}
			yield return new WaitForEndOfFrame();
			info = this.ator.GetCurrentAnimatorStateInfo(0);
		}
		yield break;
	}

	/// <summary>
	/// Same wait as WaitForAnimationForStartAttack, used for sub attacks.
	/// </summary>
	private IEnumerator WaitForAnimationForStartSubAttack(string name, float ratio)
	{
		AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);
		while (!info.IsName(name) && !this.BreakSync)
		{
			yield return new WaitForEndOfFrame();
			info = this.ator.GetCurrentAnimatorStateInfo(0);
		}
		while (info.normalizedTime + 1.40129846E-45f + Time.deltaTime < ratio && !this.BreakSync)
		{
			if (!info.IsName(name))
			{
				break;
			}
			yield return new WaitForEndOfFrame();
			info = this.ator.GetCurrentAnimatorStateInfo(0);
		}
		yield break;
	}

	/// <summary>
	/// Same wait as WaitForAnimationForStartAttack, used for range attacks.
	/// </summary>
	private IEnumerator WaitForAnimationForStartRangeAttack(string name, float ratio)
	{
		AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);
		while (!info.IsName(name) && !this.BreakSync)
		{
			yield return new WaitForEndOfFrame();
			info = this.ator.GetCurrentAnimatorStateInfo(0);
		}
		while (info.normalizedTime + 1.40129846E-45f + Time.deltaTime < ratio && !this.BreakSync)
		{
			if (!info.IsName(name))
			{
				break;
			}
			yield return new WaitForEndOfFrame();
			info = this.ator.GetCurrentAnimatorStateInfo(0);
		}
		yield break;
	}

	/// <summary>
	/// Same wait as WaitForAnimationForStartAttack, used before PreInput.
	/// </summary>
	private IEnumerator WaitForAnimationForPreinput(string name, float ratio)
	{
		AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);
		while (!info.IsName(name) && !this.BreakSync)
		{
			yield return new WaitForEndOfFrame();
			info = this.ator.GetCurrentAnimatorStateInfo(0);
		}
		while (info.normalizedTime + 1.40129846E-45f + Time.deltaTime < ratio && !this.BreakSync)
		{
			if (!info.IsName(name))
			{
				break;
			}
			yield return new WaitForEndOfFrame();
			info = this.ator.GetCurrentAnimatorStateInfo(0);
		}
		yield break;
	}

	/// <summary>
	/// Same wait as WaitForAnimationForStartAttack, used for radius attacks, both local and
	/// simulated.
	/// </summary>
	private IEnumerator WaitForAnimationForRadiusAttack(string name, float ratio)
	{
		AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);
		while (!info.IsName(name) && !this.BreakSync)
		{
			yield return new WaitForEndOfFrame();
			info = this.ator.GetCurrentAnimatorStateInfo(0);
		}
		while (info.normalizedTime + 1.40129846E-45f + Time.deltaTime < ratio && !this.BreakSync)
		{
			if (!info.IsName(name))
			{
				break;
			}
			yield return new WaitForEndOfFrame();
			info = this.ator.GetCurrentAnimatorStateInfo(0);
		}
		yield break;
	}

	/// <summary>
	/// Same wait as WaitForAnimationForStartAttack, used for projectiles and the counter-attack
	/// window.
	/// </summary>
	private IEnumerator WaitForAnimationForEtc(string name, float ratio)
	{
		AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);
		while (!info.IsName(name) && !this.BreakSync)
		{
			yield return new WaitForEndOfFrame();
			info = this.ator.GetCurrentAnimatorStateInfo(0);
		}
		while (info.normalizedTime + 1.40129846E-45f + Time.deltaTime < ratio && !this.BreakSync)
		{
			if (!info.IsName(name))
			{
				break;
			}
			yield return new WaitForEndOfFrame();
			info = this.ator.GetCurrentAnimatorStateInfo(0);
		}
		yield break;
	}

	/// <summary>
	/// Runs one timed hit. It counts itself in coroutineCount and waits for aniName to reach ratio.
	/// It calls startAttack with the AniTime group only if the state still matches and no break was
	/// requested. The skill's SKILL_ATTACK_COUNT buffs are then checked even when the hit itself
	/// was skipped.
	/// </summary>
	private IEnumerator StartAttack_yield(string aniName, float ratio, int groupindex)
	{
		this.coroutineCount++;
		yield return base.StartCoroutine(this.WaitForAnimationForStartAttack(aniName, ratio));
		AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);
		if (info.IsName(aniName) && !this.BreakSync)
		{
			this.startAttack(groupindex);
		}
		var buffIndex = GAME.GetInstance().FindBuffBySkillIndex(this.pawn.nUseSkillIndex);
		if (buffIndex != null)
		{
			for (int i = 0; i < buffIndex.Count; i++)
			{
				List<string> buffdata = global::Data.GetInstance().BUFF_Dic[buffIndex[i]];
				this.pawn.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.SKILL_ATTACK_COUNT, null, this.pawn, buffdata, false, false);
			}
		}
		this.coroutineCount--;
		yield break;
	}

	/// <summary>
	/// Same pattern as StartAttack_yield, calling startSubAttack.
	/// </summary>
	private IEnumerator StartSubAttack_yield(string aniName, float ratio, int groupindex)
	{
		this.coroutineCount++;
		yield return base.StartCoroutine(this.WaitForAnimationForStartSubAttack(aniName, ratio));
		AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);
		if (info.IsName(aniName) && !this.BreakSync)
		{
			this.startSubAttack(groupindex);
		}
		List<int>  buffIndex = GAME.GetInstance().FindBuffBySkillIndex(this.pawn.nUseSkillIndex);
		if (buffIndex != null)
		{
			for (int i = 0; i < buffIndex.Count; i++)
			{
				List<string> buffdata = global::Data.GetInstance().BUFF_Dic[buffIndex[i]];
				this.pawn.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.SKILL_ATTACK_COUNT, null, this.pawn, buffdata, false, false);
			}
		}
		this.coroutineCount--;
		yield break;
	}

	/// <summary>
	/// Same pattern as StartAttack_yield, calling StartRangeAttack.
	/// </summary>
	private IEnumerator StartRangeAttack_yield(string aniName, float ratio, int groupindex)
	{
		this.coroutineCount++;
		yield return base.StartCoroutine(this.WaitForAnimationForStartRangeAttack(aniName, ratio));
		AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);
		if (info.IsName(aniName) && !this.BreakSync)
		{
			this.StartRangeAttack(groupindex);
		}
		List<int>  buffIndex = GAME.GetInstance().FindBuffBySkillIndex(this.pawn.nUseSkillIndex);
		if (buffIndex != null)
		{
			for (int i = 0; i < buffIndex.Count; i++)
			{
				List<string> buffdata = global::Data.GetInstance().BUFF_Dic[buffIndex[i]];
				this.pawn.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.SKILL_ATTACK_COUNT, null, this.pawn, buffdata, false, false);
			}
		}
		this.coroutineCount--;
		yield break;
	}

	/// <summary>
	/// Calls PreInput at the configured point of the animation, where queued input or the endless
	/// combo takes over.
	/// </summary>
	private IEnumerator PreInput_yield(string aniName, float ratio)
	{
		this.coroutineCount++;
		yield return base.StartCoroutine(this.WaitForAnimationForPreinput(aniName, ratio));
		AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);
		if (info.IsName(aniName) && !this.BreakSync)
		{
			this.PreInput();
		}
		this.coroutineCount--;
		yield break;
	}

	/// <summary>
	/// Same pattern as StartAttack_yield, calling radiusAttack.
	/// </summary>
	private IEnumerator RadiusAttack_yield(string aniName, float ratio, int groupindex)
	{
		this.coroutineCount++;
		yield return base.StartCoroutine(this.WaitForAnimationForRadiusAttack(aniName, ratio));
		AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);
		if (info.IsName(aniName) && !this.BreakSync)
		{
			this.radiusAttack(groupindex);
		}
		List<int>  buffIndex = GAME.GetInstance().FindBuffBySkillIndex(this.pawn.nUseSkillIndex);
		if (buffIndex != null)
		{
			for (int i = 0; i < buffIndex.Count; i++)
			{
				List<string> buffdata = global::Data.GetInstance().BUFF_Dic[buffIndex[i]];
				this.pawn.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.SKILL_ATTACK_COUNT, null, this.pawn, buffdata, false, false);
			}
		}
		this.coroutineCount--;
		yield break;
	}

	/// <summary>
	/// Opens the counter-attack window at the configured point of the animation.
	/// </summary>
	private IEnumerator CountAttack_Start_yield(string aniName, float ratio)
	{
		this.coroutineCount++;
		yield return base.StartCoroutine(this.WaitForAnimationForEtc(aniName, ratio));
		AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);
		if (info.IsName(aniName) && !this.BreakSync)
		{
			this.CountAttackReady = true;
		}
		this.coroutineCount--;
		yield break;
	}

	/// <summary>
	/// Closes the counter-attack window at the configured point of the animation.
	/// </summary>
	private IEnumerator CountAttack_End_yield(string aniName, float ratio)
	{
		this.coroutineCount++;
		yield return base.StartCoroutine(this.WaitForAnimationForEtc(aniName, ratio));
		AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);
		if (info.IsName(aniName) && !this.BreakSync)
		{
			this.CountAttackReady = false;
		}
		this.coroutineCount--;
		yield break;
	}

	/// <summary>
	/// At the configured point, launches the first ready projectile whose column 20 equals column 6
	/// of the skill in use, as a radius effect at the player's position and current soul level.
	/// Empty slots, unknown IDs and projectiles with column 20 of 0 are skipped. The slot is not
	/// emptied, so the same ID can fire again.
	/// </summary>
	private IEnumerator Projectile_yield(string aniName, float ratio)
	{
		this.coroutineCount++;
		yield return base.StartCoroutine(this.WaitForAnimationForEtc(aniName, ratio));
		AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);
		if (info.IsName(aniName) && !this.BreakSync)
		{
			for (int i = 0; i < 5; i++)
			{
				if (this.ReadyProjectileID[i] == 0 || this.pawn.nUseSkillIndex == 0)
				{
					continue;
				}
				if (!global::Data.GetInstance().PROJECTILE_Dic.ContainsKey(this.ReadyProjectileID[i]))
				{
					continue;
				}
				if (int.Parse(global::Data.GetInstance().PROJECTILE_Dic[this.ReadyProjectileID[i]][20]) == 0)
				{
					continue;
				}
				if (int.Parse(global::Data.GetInstance().PROJECTILE_Dic[this.ReadyProjectileID[i]][20]) == int.Parse(global::Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex][6]))
				{
					this.RespawnRadiusEffectObj(this.ReadyProjectileID[i], this.pawn, this.pawn.nUseSoulLevel, false, false, 0f, 0f, 0f);
					break;
				}
			}
		}
		this.coroutineCount--;
		yield break;
	}

	/// <summary>
	/// Schedules every timed event of one attack. Row index holds in column 1 how many consecutive
	/// rows belong to it. Each row names a state in column 3, a group in column 2, and event ratios
	/// in columns 5 to 11 and 13, where 0 means no event. Example: row 500 with column 1 = 3 covers
	/// rows 500, 501 and 502; a row with column 5 = 0.35 and column 2 = 1 starts StartAttack_yield
	/// for group 1 at 35 percent of its state.
	/// </summary>
	private IEnumerator AttackTimeSync(int index, int skillindex)
	{
		// Stops every coroutine on this component, including the previous hit's events and any
		// rush or move coroutine. The body has no yield before its end, so it runs fully in its
		// first step, and the coroutines it starts afterwards keep running.
		this.StopAllCoroutines();
		if (!global::Data.GetInstance().AniTime_Dic.ContainsKey(index))
		{
			yield break;
		}
		List<string> data = global::Data.GetInstance().AniTime_Dic[index];
		for (int i = 0; i < int.Parse(data[1]); i++)
		{
			List<string> nextdata = global::Data.GetInstance().AniTime_Dic[index + i];
			string strAniName;
			// Column 12 = '1' marks a row with 'a' and 'b' variants, chosen by the selector flag
			// that DoSkillPase2 flips before each timed skill, so repeated uses alternate between
			// them.
			if (nextdata[12].Equals("1"))
			{
				if (!this.ator.GetBool(this.Hash_SkillSelector))
				{
					strAniName = nextdata[3] + "a";
				}
				else
				{
					strAniName = nextdata[3] + "b";
				}
			}
			else
			{
				strAniName = nextdata[3];
			}
			// This state summons the hon object when its row is scheduled, instead of at skill
			// start.
			if (strAniName == "gs_skill15.gs_skill15a")
			{
				this.SummonHon();
			}
			// Rows marked 'Off' run only when column 2 equals the SwitchOn buff value for the
			// skill's column 6 group; otherwise they are skipped.
			if (nextdata[4].Equals("Off"))
			{
				if (int.Parse(nextdata[2]) != this.pawn.GetSkillBuffValue("SwitchOn", int.Parse(global::Data.GetInstance().SKILL_Dic[skillindex][6])))
				{
					continue;
				}
			}
			if (float.Parse(nextdata[5], CultureInfo.InvariantCulture) != 0f)
			{
				base.StartCoroutine(this.StartAttack_yield(strAniName, float.Parse(nextdata[5], CultureInfo.InvariantCulture), int.Parse(nextdata[2])));
			}
			if (float.Parse(nextdata[6], CultureInfo.InvariantCulture) != 0f)
			{
				base.StartCoroutine(this.StartSubAttack_yield(strAniName, float.Parse(nextdata[6], CultureInfo.InvariantCulture), int.Parse(nextdata[2])));
			}
			if (float.Parse(nextdata[7], CultureInfo.InvariantCulture) != 0f)
			{
				base.StartCoroutine(this.RadiusAttack_yield(strAniName, float.Parse(nextdata[7], CultureInfo.InvariantCulture), int.Parse(nextdata[2])));
			}
			if (float.Parse(nextdata[8], CultureInfo.InvariantCulture) != 0f)
			{
				base.StartCoroutine(this.PreInput_yield(strAniName, float.Parse(nextdata[8], CultureInfo.InvariantCulture)));
			}
			if (float.Parse(nextdata[9], CultureInfo.InvariantCulture) != 0f)
			{
				base.StartCoroutine(this.Projectile_yield(strAniName, float.Parse(nextdata[9], CultureInfo.InvariantCulture)));
			}
			if (float.Parse(nextdata[10], CultureInfo.InvariantCulture) != 0f)
			{
				base.StartCoroutine(this.CountAttack_Start_yield(strAniName, float.Parse(nextdata[10], CultureInfo.InvariantCulture)));
			}
			if (float.Parse(nextdata[11], CultureInfo.InvariantCulture) != 0f)
			{
				base.StartCoroutine(this.CountAttack_End_yield(strAniName, float.Parse(nextdata[11], CultureInfo.InvariantCulture)));
			}
			if (float.Parse(nextdata[13], CultureInfo.InvariantCulture) != 0f)
			{
				base.StartCoroutine(this.StartRangeAttack_yield(strAniName, float.Parse(nextdata[13], CultureInfo.InvariantCulture), int.Parse(nextdata[2])));
			}
		}
		yield break;
	}

	/// <summary>
	/// Asks all waiting event coroutines to stop by setting BreakSync, then waits frame by frame
	/// until coroutineCount reaches 0. On the check after the fifth wait it gives up, zeroes the
	/// count and clears BreakSync.
	/// </summary>
	private IEnumerator BreakCoroutine()
	{
		this.BreakSync = true;
		while (this.coroutineCount != 0)
		{
			this.coroutinebreakloopcount++;
			if (this.coroutinebreakloopcount > 5)
			{
				this.BreakSync = false;
				this.coroutinebreakloopcount = 0;
				this.coroutineCount = 0;
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
		this.BreakSync = false;
		yield break;
	}

	/// <summary>
	/// Advances a normal combo to skillindex, which is column 52 of the previous hit. A shock or an
	/// unknown index clears all state instead. Otherwise it schedules timed events and sets super
	/// armor plus the SuperArmorAttack and SuperArmorDefense buffs for the column 6 group. It makes
	/// the skill current, opens the short turn window and sends SendAttack for the owner. No
	/// animator trigger is set here; CheckThunderSKill sets tNextAttack after its call.
	/// </summary>
	private void DoNextAttack(int skillindex)
	{
		if (this.pawn.isHpZero())
		{
			return;
		}
		if (this.CheckElectricShok())
		{
			this.ator.SetTrigger("tHit");
			this.ClearAllState(false, false, false);
			return;
		}
		if (!global::Data.GetInstance().SKILL_Dic.ContainsKey(skillindex))
		{
			this.ClearAllState(false, false, false);
			return;
		}
		List<string> list = global::Data.GetInstance().SKILL_Dic[skillindex];
		if (!list[14].Equals("0"))
		{
			base.StartCoroutine(this.AttackTimeSync(int.Parse(list[14]), skillindex));
		}
		int superArmorAttackBuff = this.pawn.GetSkillBuffValue("SuperArmorAttack", int.Parse(list[6]));
		int superArmorDefenseBuff = this.pawn.GetSkillBuffValue("SuperArmorDefense", int.Parse(list[6]));
		this.superArmorOffence = int.Parse(list[19]) + superArmorAttackBuff;
		this.superArmorDefence = int.Parse(list[20]) + superArmorDefenseBuff;
		this.curAttackType = (ATTACK)(int.Parse(list[8]));
		this.pawn.SetSkillIndex(skillindex, 1, 0, 0);
		this.pawn.BuffController.CheckPassiveBuff(BUFF_APPLY_TYPE.PASSIVE_SKILL_USE, null, this.pawn, false);
		this.bTurnBetweenComboAttack = true;
		base.StartCoroutine(this.disableTurnBetweenComboAttack());
		if (!this.bMoveInputContinue && list[21].Equals("On"))
		{
			this.CheckAutoTarget(float.Parse(list[22], CultureInfo.InvariantCulture), 0f);
		}
		if (this.netPlayerType == NET_PLAYER.OWNER)
		{
			NetClient.GetInstance().SendAttack(this.pawn.nUseSkillIndex);
		}
		if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
		{
			this.ator.applyRootMotion = false;
		}
	}

	/// <summary>
	/// Closes the combo turn window after Controller.MOVESPEED seconds.
	/// </summary>
	private IEnumerator disableTurnBetweenComboAttack()
	{
		yield return new WaitForSeconds(Controller.MOVESPEED);
		this.bTurnBetweenComboAttack = false;
		yield break;
	}

	[UsedImplicitly]
	private void OnClickBtn6()
	{
		this.ClickBtn6();
	}

	/// <summary>
	/// Slot 5 doubles as knock recovery. While knocked back, down or up and off cooldown, it clears
	/// the knock state, gives back control and skill use, and casts slot 5 after DelayActBtn6's
	/// short wait. In any other state it casts slot 5 at once.
	/// </summary>
	public void ClickBtn6()
	{
		if (this.pawn.curState == CHAR_STATE.KNOCK_BACK || this.pawn.curState == CHAR_STATE.KNOCK_DOWN || this.pawn.curState == CHAR_STATE.KNOCK_UP)
		{
			if (this.pawn.PlayerUi.ButtonInCooltime(5))
			{
				return;
			}
			this.pawn.ClearAllKnockState();
			this.ator.SetBool("bKnock", false);
			this.pawn.bCanUseSkill = true;
			this.pawn.bCanControl = true;
			base.StartCoroutine("DelayActBtn6");
		}
		else
		{
			this.DoSkill(5, true);
		}
	}

	[ObfuscationAttribute(Exclude = true)]
	private IEnumerator DelayActBtn6()
	{
		yield return new WaitForSeconds(Controller.MOVESPEED);
		this.DoSkill(5, true);
		yield break;
	}

	/// <summary>
	/// Entry point for a skill button. It returns when the pawn is dead, the button is on cooldown
	/// (except in LOAD_OF_MASTER mode), skills are stopped, or the button is empty; when skills are
	/// barred or the button is not usable it also restores the resting super armor. A press during
	/// an attack or skill becomes the queued input. Otherwise the skill starts: the owner sends
	/// SendSkill and records NetSendSkillIndex, while non-owners and bForData copies go straight to
	/// DoSkillPase2.
	/// </summary>
	public void DoSkill(int nButtonIndex, bool bcallFromButton = true)
	{
		if (GAME.GetInstance().IsPlayTutorial)
		{
			PlayTutorial[] array = UnityEngine.Object.FindObjectsOfType<PlayTutorial>();
			array[0].OnClick();
		}
		if (this.pawn.isHpZero())
		{
			return;
		}
		if (!this.pawn.bDataPawn && this.pawn.PlayerUi.ButtonInCooltime(nButtonIndex) && GAME.GetInstance().playMode != PLAY_MODE.LOAD_OF_MASTER)
		{
			return;
		}
		// Slot 5 is exempt from the shock check, matching its use for knock recovery.
		if (this.CheckElectricShok() && nButtonIndex != 5)
		{
			this.ator.SetTrigger(this.Hash_tHit);
			return;
		}
		if (this.bStopSkill)
		{
			return;
		}
		if (!this.pawn.bCanUseSkill)
		{
			if (this.ator.GetBool(this.Hash_bMove))
			{
				this.superArmorDefence = this.RunSuperAmor;
			}
			else
			{
				this.superArmorDefence = 0f;
			}
			this.superArmorOffence = 0f;
			return;
		}
		if (!this.pawn.bDataPawn && !this.pawn.PlayerUi.ButtonUsable(nButtonIndex, false) && GAME.GetInstance().playMode != PLAY_MODE.LOAD_OF_MASTER)
		{
			if (this.ator.GetBool(this.Hash_bMove))
			{
				this.superArmorDefence = this.RunSuperAmor;
			}
			else
			{
				this.superArmorDefence = 0f;
			}
			this.superArmorOffence = 0f;
			return;
		}
		if (!this.pawn.bDataPawn && GAME.GetInstance().SkillButton[nButtonIndex] == 0)
		{
			return;
		}
		// Further presses are ignored during a charging (type 2) skill. An unknown current index
		// clears state, except for an owner whose sent request is still pending in
		// NetSendSkillIndex.
		if (this.bDoingSkill)
		{
			List<string> list = null;
			if (global::Data.GetInstance().SKILL_Dic.ContainsKey(this.pawn.nUseSkillIndex))
			{
				list = global::Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
			}
			else
			{
				if (this.netPlayerType == NET_PLAYER.OWNER)
				{
					if (this.NetSendSkillIndex == 0)
					{
						this.ClearAllState(false, false, false);
					}
				}
				else
				{
					this.ClearAllState(false, false, false);
				}
				return;
			}
			if (int.Parse(list[7]) == 2)
			{
				return;
			}
		}
		// Same stale-state clearing as in DoAttack, but not while the start-skill trigger is
		// pending.
		if (!this.ator.IsInTransition(0) && this.CurrentAnimationIsAttackable() && !this.ator.GetBool(this.Hash_tStartSkill))
		{
			this.ClearAllState(false, false, false);
		}
		if (!this.bForData)
		{
			this.pawn.PlayerUi.SetClickButton(nButtonIndex, true);
		}
		if (this.bDoingAttack || this.bDoingSkill)
		{
			this.NextAttackState.bReady = true;
			this.NextAttackState.bSkill = true;
			this.NextAttackState.bFromBtn = bcallFromButton;
			this.bNextAttackIsCharging = false;
			this.NextAttackState.nButtonIndex = nButtonIndex;
		}
		else
		{
			this.bDoingSkill = true;
			this.pawn.AddWaitRP = 0;
			List<string> list2;
			if (!this.bForData)
			{
				list2 = global::Data.GetInstance().SKILL_Dic[GAME.GetInstance().SkillButton[nButtonIndex]];
			}
			else
			{
				list2 = global::Data.GetInstance().SKILL_Dic[this.gameObject.GetComponent<AutoSkillPC>().strBtnInfo[nButtonIndex].SkillIndex];
			}
			// Type 2 marks step 1 of a charge. A release during this step is only recorded in
			// alreadyCancle, and DoSkillPase2 or StartChargingAni act on it later.
			if (int.Parse(list2[7]) == 2)
			{
				this.bDoingSkilStep1Charging = true;
			}
			if (this.netPlayerType == NET_PLAYER.OWNER)
			{
				if (!this.bMoveInputContinue && list2[21].Equals("On"))
				{
					this.CheckAutoTarget(float.Parse(list2[22], CultureInfo.InvariantCulture), 0f);
				}
				this.bUseSkillfromBtnFornet = bcallFromButton;
				if (this.autopcCon)
				{
					this.autopcCon.bUseSkillSendNet = true;
				}
			
				// The server request carries the button's skill and its linked level.
				NetClient.GetInstance().SendSkill(GAME.GetInstance().SkillButton[nButtonIndex], GAME.GetInstance().SkillButtonLinkedLevel[nButtonIndex]);
				this.NetSendSkillIndex = GAME.GetInstance().SkillButton[nButtonIndex];
			}
			else if (!this.bForData)
			{
				this.DoSkillPase2(GAME.GetInstance().SkillButton[nButtonIndex], 0f, 0, bcallFromButton);
			}
			else
			{
				this.DoSkillPase2(this.gameObject.GetComponent<AutoSkillPC>().strBtnInfo[nButtonIndex].SkillIndex, 0f, 0, bcallFromButton);
			}
			if (this.autopcCon && this.autopcCon.bUseAuto && this.pawn.FeverReady && GAME.GetInstance().playSubMode == PLAY_SUB_MODE.LOAD_OF_MASTER)
			{
				this.pawn.StartFever();
			}
		}
	}

	/// <summary>
	/// Starts a skill by index. It finds the skill's button, makes it current with level and soul
	/// data, runs the passive and SKILL_USE buff checks and verifies MP. It then sets super armor,
	/// attack type and cooldown handling by skill type, starts the timing rows and triggers the
	/// animator. Nonzero fixCooltime and mpvalue override the table's cooldown and MP. Types 1, 2
	/// and 5 hold cooldown (and for 2 and 5, MP) for later; every other type pays MP and starts its
	/// cooldown now.
	/// </summary>
	public void DoSkillPase2(int nSkillIndex, float fixCooltime = 0f, int mpvalue = 0, bool bcallFromBtn = true)
	{
		if (this.autopcCon)
		{
			this.autopcCon.bUseSkillSendNet = false;
		}
		this.bThisSkillfromBtn = bcallFromBtn;
		if (!this.AddRootDebuff)
		{
			this.ator.applyRootMotion = true;
		}
		this.bDoingSkilStep1Charging = false;
		this.Stop();
		// The button stays 0 when the skill is on no button.
		int buttonIndex = 0;
		if (!this.bForData)
		{
			for (int i = 0; i < GAME.GetInstance().SkillButton.Length; i++)
			{
				if (GAME.GetInstance().SkillButton[i] == nSkillIndex)
				{
					buttonIndex = i;
					break;
				}
			}
		}
		else
		{
			for (int j = 0; j < this.gameObject.GetComponent<AutoSkillPC>().strBtnInfo.Length; j++)
			{
				if (this.gameObject.GetComponent<AutoSkillPC>().strBtnInfo[j].SkillIndex == nSkillIndex)
				{
					buttonIndex = j;
					break;
				}
			}
		}
		if (!this.bForData)
		{
			GAME.GetInstance().missionChecker.CountSkillClick++;
		}
		this.whilewindloopcount = 0;
		if (this.pawn.rigidbody)
		{
			// Continuous collision detection during the skill; every end path in PreInput and
			// ClearAllState sets it back to Discrete.
			this.pawn.rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
		}
		List<string> list;
		if (!this.bForData)
		{
			list = global::Data.GetInstance().SKILL_Dic[GAME.GetInstance().SkillButton[buttonIndex]];
		}
		else
		{
			list = global::Data.GetInstance().SKILL_Dic[this.gameObject.GetComponent<AutoSkillPC>().strBtnInfo[buttonIndex].SkillIndex];
		}
		this.pawn.BuffController.DelayAddBuff.Clear();
		if (!this.bForData)
		{
			this.pawn.SetSkillIndex(GAME.GetInstance().SkillButton[buttonIndex], GAME.GetInstance().SkillButtonLinkedLevel[buttonIndex], GAME.GetInstance().SkillButtonSoulGroupID[buttonIndex], GAME.GetInstance().SkillButtonSoulStarLevel[buttonIndex]);
			this.NetSendSkillIndex = 0;
		}
		else
		{
			this.pawn.SetSkillIndex(this.gameObject.GetComponent<AutoSkillPC>().strBtnInfo[buttonIndex].SkillIndex, this.gameObject.GetComponent<AutoSkillPC>().strBtnInfo[buttonIndex].SoulLevel, this.gameObject.GetComponent<AutoSkillPC>().strBtnInfo[buttonIndex].nSoulGroupID, this.gameObject.GetComponent<AutoSkillPC>().strBtnInfo[buttonIndex].SoulStarLevel);
		}
		this.pawn.BuffController.CheckPassiveBuff(BUFF_APPLY_TYPE.NONE, null, this.pawn, false);
		this.pawn.BuffController.CheckPassiveBuff(BUFF_APPLY_TYPE.PASSIVE_SKILL_USE, null, this.pawn, false);
		int skillBuffValue = this.pawn.GetSkillBuffValue("MPValue", int.Parse(list[6]));
		skillBuffValue += this.pawn.GetSkillBuffValue("MPValueBubble", int.Parse(list[6]));
		// Without enough MP (column 33 cost plus the MPValue and MPValueBubble buffs) the skill
		// index becomes 0 and nothing else starts. MPRecovery skills and a given mpvalue skip the
		// check. Example: MP 40 against cost 35 plus buff 10 needs 45, so the skill does not
		// start.
		if (!list[32].Equals("MPRecovery") && mpvalue == 0 && this.pawn.stat.MP < int.Parse(list[33]) + skillBuffValue)
		{
			this.pawn.SetSkillIndex(0, 1, 0, 0);
		}
		else
		{
			List<int> list2;
			if (!this.bForData)
			{
				list2 = GAME.GetInstance().FindBuffBySkillIndex(this.pawn.nUseSkillIndex);
			}
			else
			{
				list2 = this.gameObject.GetComponent<AutoSkillPC>().FindBuffBySkillIndex(this.pawn.nUseSkillIndex);
			}
			if (list2 != null)
			{
				for (int k = 0; k < list2.Count; k++)
				{
					List<string> Data = global::Data.GetInstance().BUFF_Dic[list2[k]];
					this.pawn.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.SKILL_USE, null, this.pawn, Data, false, false);
				}
			}
			int superArmorAttackBuff = this.pawn.GetSkillBuffValue("SuperArmorAttack", int.Parse(list[6]));
			int superArmorDefenseBuff = this.pawn.GetSkillBuffValue("SuperArmorDefense", int.Parse(list[6]));
			this.superArmorOffence = int.Parse(list[19]) + superArmorAttackBuff;
			this.superArmorDefence = int.Parse(list[20]) + superArmorDefenseBuff;
			// CurAttackType is 2 when column 28 is positive, otherwise 1 when column 50 is
			// positive, otherwise 0.
			if (float.Parse(list[28], CultureInfo.InvariantCulture) > 0f)
			{
				this.pawn.CurAttackType = 2;
			}
			else if (int.Parse(list[50]) > 0)
			{
				this.pawn.CurAttackType = 1;
			}
			else
			{
				this.pawn.CurAttackType = 0;
			}
			// The Cooltime buff is stored in ten-thousandths. Example: column 31 = 10, buff 5000
			// and button reduction 1 give 10 + 0.5 - 1 = 9.5.
			float cooltimeBuff = this.pawn.GetSkillBuffValue("Cooltime", int.Parse(list[6]));
			cooltimeBuff /= 10000f;
			// Type 1 remembers its button and cooldown, and EndSKill starts the cooldown when the
			// skill finishes.
			if (int.Parse(list[7]) == 1)
			{
				this.useSkillButtonIndex = buttonIndex;
				if (float.Parse(list[31], CultureInfo.InvariantCulture) != 0f)
				{
					this.SkillCooltim = float.Parse(list[31], CultureInfo.InvariantCulture) + cooltimeBuff - GAME.GetInstance().SkillButtonCoolTime[buttonIndex];
				}
			}
			this.curAttackType = (ATTACK)(int.Parse(list[8]));
			if (!this.bMoveInputContinue && list[21].Equals("On"))
			{
				this.CheckAutoTarget(float.Parse(list[22], CultureInfo.InvariantCulture), 0f);
			}
			// Flips the a/b selector so AttackTimeSync picks the other variant on this use.
			if (!list[14].Equals("0"))
			{
				if (this.ator.GetBool(this.Hash_SkillSelector))
				{
					this.ator.SetBool(this.Hash_SkillSelector, false);
				}
				else
				{
					this.ator.SetBool(this.Hash_SkillSelector, true);
				}
				base.StartCoroutine(this.AttackTimeSync(int.Parse(list[14]), this.pawn.nUseSkillIndex));
			}
			else
			{
				this.SummonHon();
				this.PlaySkillSound(0);
				this.PlaySkillSound(2);
			}
			if (list[10].Equals("TRUE"))
			{
				this.IgnoreCollider(false);
			}
			if (this.ator.GetBool(this.Hash_tHit))
			{
				this.ator.SetBool(this.Hash_tHit, false);
			}
			if (int.Parse(list[13]) != 0)
			{
				this.ator.SetTrigger(this.Hash_tStartSkill);
			}
			// Charging (type 2): store the button, reset the step, raise the animator's charging
			// flag and hold the cooldown and MP. A release that came during step 1, or a queued
			// charging press (bNextAttackIsCharging), is cancelled right away.
			if (int.Parse(list[7]) == 2)
			{
				this.nChargingButtonNum = buttonIndex;
				this.nCurrentChargingStep = 0;
				this.ator.SetBool(this.Hash_bCharging, true);
				if (fixCooltime == 0f)
				{
					this.SkillCooltim = float.Parse(list[31], CultureInfo.InvariantCulture) + cooltimeBuff - GAME.GetInstance().SkillButtonCoolTime[buttonIndex];
				}
				else
				{
					this.SkillCooltim = fixCooltime;
				}
				if (this.alreadyCancle)
				{
					this.CancelSkill(buttonIndex, false);
				}
				if (this.bNextAttackIsCharging)
				{
					this.alreadyCancle = true;
					this.bNextAttackIsCharging = false;
					this.CancelSkill(buttonIndex, false);
				}
				if (mpvalue == 0)
				{
					if (list[32].Equals("MPRecovery"))
					{
						// Sign example: cost 30 and buff 5 store 35, which CancelSkill's
						// addMP(-35) charges. An MPRecovery skill stores -35, which becomes +35. A
						// given mpvalue of 20 stores -20, paid as +20.
						this.SkillMP = (int.Parse(list[33]) + skillBuffValue) * -1;
					}
					else
					{
						this.SkillMP = int.Parse(list[33]) + skillBuffValue;
					}
				}
				else
				{
					this.SkillMP = -mpvalue;
				}
			}
			else if (int.Parse(list[7]) == 5)
			{
				// Hold type: Move only turns the body until CancelSkill releases it.
				this.bStopMovingForSkill = true;
				if (fixCooltime == 0f)
				{
					this.SkillCooltim = float.Parse(list[31], CultureInfo.InvariantCulture) + cooltimeBuff - GAME.GetInstance().SkillButtonCoolTime[buttonIndex];
				}
				else
				{
					this.SkillCooltim = fixCooltime;
				}
				if (mpvalue == 0)
				{
					if (list[32].Equals("MPRecovery"))
					{
						this.SkillMP = (int.Parse(list[33]) + skillBuffValue) * -1;
					}
					else
					{
						this.SkillMP = int.Parse(list[33]) + skillBuffValue;
					}
				}
				else
				{
					this.SkillMP = -mpvalue;
				}
			}
			else if (mpvalue == 0)
			{
				if (list[32].Equals("MPRecovery"))
				{
					this.pawn.addMP(int.Parse(list[33]) + skillBuffValue, 0);
				}
				else
				{
					this.pawn.addMP(-int.Parse(list[33]) - skillBuffValue, 0);
				}
			}
			else
			{
				this.pawn.addMP(mpvalue, 0);
			}
			// Instant types start their cooldown at once, on the UI (except for bForData) and on
			// AutoSkillPC.
			if (int.Parse(list[7]) != 1 && int.Parse(list[7]) != 2 && int.Parse(list[7]) != 5)
			{
				if (fixCooltime == 0f)
				{
					if (!this.bForData)
					{
						this.pawn.PlayerUi.StartCooltime(buttonIndex, float.Parse(list[31], CultureInfo.InvariantCulture) + cooltimeBuff - GAME.GetInstance().SkillButtonCoolTime[buttonIndex], false);
					}
					this.gameObject.GetComponent<AutoSkillPC>().SetCoolTime(buttonIndex, float.Parse(list[31], CultureInfo.InvariantCulture) + cooltimeBuff - GAME.GetInstance().SkillButtonCoolTime[buttonIndex]);
				}
				else
				{
					this.pawn.PlayerUi.StartCooltime(buttonIndex, fixCooltime, false);
					this.gameObject.GetComponent<AutoSkillPC>().SetCoolTime(buttonIndex, fixCooltime);
				}
			}
			// BubbleAdd skills set the pawn's AddWaitRP from column 35.
			if (list[34].Equals("BubbleAdd"))
			{
				this.pawn.AddWaitRP = int.Parse(list[35]);
			}
			if (this.autopcCon)
			{
				this.autopcCon.notifyUserInput(CALRERO.USER_INPUT.SKILL_DOWN, true);
			}
			if (list[14].Equals("0"))
			{
				this.PreInput();
			}
		}
	}

	/// <summary>
	/// Performs a counter attack. The skill must exist, and the owner sends SendCountAttack before
	/// the type check; only type 3 continues. It stops all coroutines, closes the counter window,
	/// remembers the original skill, and makes column 52's skill current. The rest follows
	/// DoSkillPase2 using the counter skill's row, except that the start-skill trigger is always
	/// set and no cooldown is started here.
	/// </summary>
	public void DoCountAttack(int skillindex)
	{
		if (!global::Data.GetInstance().SKILL_Dic.ContainsKey(skillindex))
		{
			return;
		}
		if (this.netPlayerType == NET_PLAYER.OWNER)
		{
			NetClient.GetInstance().SendCountAttack(skillindex);
		}
		List<string> list = global::Data.GetInstance().SKILL_Dic[skillindex];
		if (!list[7].Equals("3"))
		{
			return;
		}
		base.StopAllCoroutines();
		this.CountAttackReady = false;
		this.CountattackOriSkillID = skillindex;
		// From here on, list holds the counter skill's own row.
		this.pawn.SetSkillIndex(int.Parse(list[52]), 1, 0, 0);
		list = global::Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
		this.pawn.BuffController.CheckPassiveBuff(BUFF_APPLY_TYPE.PASSIVE_SKILL_USE, null, this.pawn, false);
		List<int>  list2;
		if (!this.bForData)
		{
			list2 = GAME.GetInstance().FindBuffBySkillIndex(skillindex);
		}
		else
		{
			list2 = this.gameObject.GetComponent<AutoSkillPC>().FindBuffBySkillIndex(this.pawn.nUseSkillIndex);
		}
		if (list2 != null)
		{
			for (int i = 0; i < list2.Count; i++)
			{
				List<string> Data = global::Data.GetInstance().BUFF_Dic[list2[i]];
				this.pawn.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.SKILL_USE, null, this.pawn, Data, false, false);
			}
		}
		int superArmorAttackBuff = this.pawn.GetSkillBuffValue("SuperArmorAttack", int.Parse(list[6]));
		int superArmorDefenseBuff = this.pawn.GetSkillBuffValue("SuperArmorDefense", int.Parse(list[6]));
		this.superArmorOffence = int.Parse(list[19]) + superArmorAttackBuff;
		this.superArmorDefence = int.Parse(list[20]) + superArmorDefenseBuff;
		int mpBuff = this.pawn.GetSkillBuffValue("MPValue", int.Parse(list[6]));
		mpBuff += this.pawn.GetSkillBuffValue("MPValueBubble", int.Parse(list[6]));
		if (list[32].Equals("MPRecovery"))
		{
			this.pawn.addMP(int.Parse(list[33]) + mpBuff, 0);
		}
		else
		{
			this.pawn.addMP(-int.Parse(list[33]) + mpBuff, 0);
		}
		if (float.Parse(list[28], CultureInfo.InvariantCulture) > 0f)
		{
			this.pawn.CurAttackType = 2;
		}
		else if (int.Parse(list[50]) > 0)
		{
			this.pawn.CurAttackType = 1;
		}
		else
		{
			this.pawn.CurAttackType = 0;
		}
		this.curAttackType = (ATTACK)(int.Parse(list[8]));
		if (!this.bMoveInputContinue && list[21].Equals("On"))
		{
			this.CheckAutoTarget(float.Parse(list[22], CultureInfo.InvariantCulture), 0f);
		}
		if (!list[14].Equals("0"))
		{
			base.StartCoroutine(this.AttackTimeSync(int.Parse(list[14]), this.pawn.nUseSkillIndex));
		}
		if (list[10].Equals("TRUE"))
		{
			this.IgnoreCollider(false);
		}
		if (this.ator.GetBool(this.Hash_tHit))
		{
			this.ator.SetBool(this.Hash_tHit, false);
		}
		this.ator.SetTrigger(this.Hash_tStartSkill);
		if (list[34].Equals("BubbleAdd"))
		{
			this.pawn.AddWaitRP = int.Parse(list[35]);
		}
	}

	/// <summary>
	/// Handles a skill button release or a forced cancel. Type 5 ends the hold: it destroys any
	/// laser, settles SkillMP, starts the held cooldown and frees movement. Type 2 finishes a
	/// charge: it settles MP, starts the cooldown, removes the charging effects and sound, hands
	/// the final step to the pawn's charging AP, and resets every charging field. A release that
	/// comes before the charging animation starts is recorded in alreadyCancle and acted on later.
	/// </summary>
	public void CancelSkill(int nButtonIndex, bool bCallFromBtn = true)
	{
		if (this.pawn.isHpZero())
		{
			return;
		}
		if (!this.bForData)
		{
			this.pawn.PlayerUi.SetClickButton(nButtonIndex, false);
		}
		if (!this.bForData && nButtonIndex != 5 && GAME.GetInstance().SkillButton[nButtonIndex] == 0)
		{
			return;
		}
		if (!this.bForData && !this.pawn.PlayerUi.ButtonUsable(nButtonIndex, false) && !this.ator.GetBool(this.Hash_bCharging))
		{
			return;
		}
		// The charge is still in step 1, so the release is remembered instead of acted on.
		if (this.bDoingSkilStep1Charging)
		{
			this.alreadyCancle = true;
			this.bDoingSkilStep1Charging = false;
			return;
		}
		List<string> list;
		if (!this.bForData)
		{
			list = global::Data.GetInstance().SKILL_Dic[GAME.GetInstance().SkillButton[nButtonIndex]];
		}
		else
		{
			list = global::Data.GetInstance().SKILL_Dic[this.gameObject.GetComponent<AutoSkillPC>().strBtnInfo[nButtonIndex].SkillIndex];
		}
		if (int.Parse(list[7]) == 5)
		{
			if (this.pawn.nUseSkillIndex != GAME.GetInstance().SkillButton[nButtonIndex] && !this.bForData)
			{
				return;
			}
			if (this.pawn.nUseSkillIndex != this.gameObject.GetComponent<AutoSkillPC>().strBtnInfo[nButtonIndex].SkillIndex && this.bForData)
			{
				return;
			}
			// A release on the same button as a queued press only drops that queued press.
			if (this.NextAttackState.nButtonIndex == nButtonIndex && this.NextAttackState.bReady)
			{
				this.NextAttackState.nButtonIndex = 0;
				this.NextAttackState.bReady = false;
				return;
			}
			if (this.pawn.gameObject.GetComponentInChildren<LazerControl>())
			{
				this.pawn.gameObject.GetComponentInChildren<LazerControl>().DestroyLazer();
			}
			this.pawn.addMP(-this.SkillMP, 0);
			this.SkillMP = 0;
			if (!this.bForData)
			{
				this.pawn.PlayerUi.StartCooltime(nButtonIndex, this.SkillCooltim, false);
			}
			this.gameObject.GetComponent<AutoSkillPC>().SetCoolTime(nButtonIndex, this.SkillCooltim);
			this.bStopMovingForSkill = false;
			this.SkillCooltim = 0f;
		}
		if (int.Parse(list[7]) == 2)
		{
			// A queued press on the same charging button becomes a queued charge, which
			// DoSkillPase2 cancels as soon as it starts.
			if (this.NextAttackState.nButtonIndex == nButtonIndex && this.NextAttackState.bReady)
			{
				this.bNextAttackIsCharging = true;
			}
			if (!this.bForData && nButtonIndex != 5 && GAME.GetInstance().SkillButton[nButtonIndex] != this.pawn.nUseSkillIndex)
			{
				return;
			}
			this.pawn.addMP(-this.SkillMP, 0);
			this.SkillMP = 0;
			// A value above 4 (99 when none) means no charge is active.
			if (this.nChargingButtonNum > 4)
			{
				return;
			}
			// The charging animation has not begun yet; StartChargingAni sees alreadyCancle and
			// cancels then.
			if (!this.bChargingStart)
			{
				this.alreadyCancle = true;
				return;
			}
			if (!this.bForData)
			{
				this.pawn.PlayerUi.StartCooltime(nButtonIndex, this.SkillCooltim, false);
			}
			this.gameObject.GetComponent<AutoSkillPC>().SetCoolTime(nButtonIndex, this.SkillCooltim);
			this.bChargingStart = false;
			this.StopChargingSound(this.nCurrentChargingStep);
			int chargingStep = 0;
			// The name check keeps the player's own transform from being destroyed when the lookup
			// resolves to it.
			Transform transform = base.transform.Find(this.strCurrentChargingEffname);
			if (transform && transform.name != base.transform.name)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
			transform = base.transform.Find(this.strNewChargingEffname);
			if (transform && transform.name != base.transform.name)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
			this.strCurrentChargingEffname = string.Empty;
			this.strNewChargingEffname = string.Empty;
			this.ator.SetBool(this.Hash_bCharging, false);
			chargingStep = this.CalChargingStep();
			this.fchargingTime = 0f;
			// A charge released during the skill passes its step to the pawn's charging AP. Slot
			// 5, or a skill that has already ended, sets the skill index to 0 instead.
			if (this.bDoingSkill && nButtonIndex != 5)
			{
				this.pawn.nChargingStep = chargingStep;
				this.pawn.SetChargingStepAP();
			}
			else
			{
				this.pawn.SetSkillIndex(0, 1, 0, 0);
			}
			this.nChargingButtonNum = 99;
			this.alreadyCancle = false;
			this.SkillCooltim = 0f;
			this.bNextAttackIsCharging = false;
			this.bDoingSkilStep1Charging = false;
			// A held camera animation is stopped half a second later through DelayStopCameraWalk.
			if (this.bPlayHoldCamAnim)
			{
				if (this.camWalker != null && !this.bForData)
				{
					base.StartCoroutine("DelayStopCameraWalk");
				}
				this.bPlayHoldCamAnim = false;
			}
			if (this.netPlayerType == NET_PLAYER.OWNER)
			{
				NetClient.GetInstance().SendCancelSkill();
			}
		}
		else if (!this.ator.GetBool(this.Hash_bCharging) && this.netPlayerType == NET_PLAYER.OWNER)
		{
			if (this.pawn.nUseSkillIndex == GAME.GetInstance().SkillButton[nButtonIndex] || this.NetSendSkillIndex == GAME.GetInstance().SkillButton[nButtonIndex])
			{
				NetClient.GetInstance().SendCancelSkill();
			}
		}
	}

	/// <summary>
	/// Starts the charge timer, the step 0 effect and the sound once the charging animation begins.
	/// A release already recorded, or an auto-mode charge not started from a button, is cancelled
	/// immediately.
	/// </summary>
	public void StartChargingAni()
	{
		this.fchargingTime = Time.deltaTime;
		this.bChargingStart = true;
		this.AddChargingEffect(0);
		this.playChargingSound(this.nCurrentChargingStep);
		if (this.alreadyCancle)
		{
			this.CancelSkill(this.nChargingButtonNum, false);
		}
		else if (this.pawn.GetComponent<AutoPC>())
		{
			if (this.pawn.GetComponent<AutoPC>().bUseAuto || this.pawn.GetComponent<AutoPC>().bSkillInAuto)
			{
				if (!this.bThisSkillfromBtn)
				{
					this.CancelSkill(this.nChargingButtonNum, false);
				}
				else if (this.bThisSkillfromBtn && this.alreadyCancle)
				{
					this.CancelSkill(this.nChargingButtonNum, false);
				}
			}
		}
	}

	/// <summary>
	/// Returns the charge step for fchargingTime: the first i from 0 to column 45 minus 1 whose
	/// time is under column 44 times (i + 1), or column 45 when the charge is longer. Example:
	/// column 44 = 0.5 and column 45 = 3 give 0 at 0.3 s, 1 at 0.7, 2 at 1.2 and 3 at 2.0. Peers
	/// read the skill in use; everyone else reads the charging button's skill, which needs a valid
	/// nChargingButtonNum.
	/// </summary>
	public int CalChargingStep()
	{
		List<string> list;
		if (this.netPlayerType != NET_PLAYER.PEER)
		{
			if (!this.bForData)
			{
				list = global::Data.GetInstance().SKILL_Dic[GAME.GetInstance().SkillButton[this.nChargingButtonNum]];
			}
			else
			{
				list = global::Data.GetInstance().SKILL_Dic[this.gameObject.GetComponent<AutoSkillPC>().strBtnInfo[this.nChargingButtonNum].SkillIndex];
			}
		}
		else
		{
			list = global::Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
		}
		for (int i = 0; i < int.Parse(list[45]); i++)
		{
			if (this.fchargingTime < float.Parse(list[44], CultureInfo.InvariantCulture) * (i + 1))
			{
				return i;
			}
		}
		return int.Parse(list[45]);
	}

	/// <summary>
	/// Loads the effect prefab for the step, attaches it to the player and records its name as the
	/// newest. At step 0 it is also the current one, so nothing is removed.
	/// </summary>
	private void AddChargingEffect(int nStep)
	{
		GameObject gameObject = (GameObject)ResManager.Instance.Load("effect/EF_ATK_all_Charging_" + nStep);
		gameObject.transform.position = base.transform.position;
		gameObject.transform.rotation = base.transform.rotation;
		gameObject.transform.parent = base.transform;
		this.strNewChargingEffname = gameObject.transform.name;
		if (nStep == 0)
		{
			this.strCurrentChargingEffname = this.strNewChargingEffname;
		}
	}

	/// <summary>
	/// After the delay, destroys the effect recorded as current (unless it is the player itself)
	/// and promotes the newest to current.
	/// </summary>
	private IEnumerator RemoveChargingEffect(float delay)
	{
		yield return new WaitForSeconds(delay);
		if (this.strCurrentChargingEffname != string.Empty)
		{
			Transform t = base.transform.Find(this.strCurrentChargingEffname);
			if (t && t.name != base.transform.name)
			{
				UnityEngine.Object.Destroy(t.gameObject);
			}
		}
		this.strCurrentChargingEffname = this.strNewChargingEffname;
		yield break;
	}

	/// <summary>
	/// Lets a queued press of the same type 1 skill chain into its follow-up. The queued button
	/// must be the one in use, both rows must share column 6, and the current row's column 52 must
	/// be nonzero; then DoNextAttack runs with it and tNextAttack fires. A queued skill on another
	/// button stays queued; in every other case bReady is cleared, whether it chained or not.
	/// </summary>
	public void CheckThunderSKill()
	{
		if (this.NextAttackState.bReady)
		{
			if (this.NextAttackState.bSkill)
			{
				if (this.useSkillButtonIndex != this.NextAttackState.nButtonIndex)
				{
					return;
				}
				List<string> list = global::Data.GetInstance().SKILL_Dic[GAME.GetInstance().SkillButton[this.NextAttackState.nButtonIndex]];
				if (this.bDoingSkill && int.Parse(list[7]) == 1 && this.pawn.nUseSkillIndex != 0)
				{
					List<string> list2 = global::Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
					if (int.Parse(list[6]) == int.Parse(list2[6]) && int.Parse(list2[52]) != 0 && int.Parse(list2[52]) != 0)
					{
						this.DoNextAttack(int.Parse(list2[52]));
						this.ator.SetTrigger(this.Hash_tNextAttack);
					}
				}
			}
			this.NextAttackState.bReady = false;
		}
	}

	/// <summary>
	/// Called once per loop of a repeating attack animation. The first call only counts. Each later
	/// call re-aims when column 21 is On and schedules the start-attack events again at ratio plus
	/// the loop count, since normalized time keeps growing across loops. Example: ratio 0.3 on the
	/// second call (count 1) waits for 1.3.
	/// </summary>
	public void WhirlWIndCheckLoop()
	{
		if (this.whilewindloopcount == 0)
		{
			this.whilewindloopcount++;
		}
		else
		{
			SoundManager.GetInstance().PlayOnce = true;
			if (!global::Data.GetInstance().SKILL_Dic.ContainsKey(this.pawn.nUseSkillIndex))
			{
				this.whilewindloopcount++;
			}
			else
			{
				List<string> list = global::Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
				List<string> list2 = global::Data.GetInstance().AniTime_Dic[int.Parse(list[14])];
				if (!this.bMoveInputContinue && list[21].Equals("On"))
				{
					this.CheckAutoTarget(float.Parse(list[22], CultureInfo.InvariantCulture), 0f);
				}
				for (int i = 0; i < int.Parse(list2[1]); i++)
				{
					List<string> list3 = global::Data.GetInstance().AniTime_Dic[int.Parse(list[14]) + i];
					if (float.Parse(list3[5], CultureInfo.InvariantCulture) != 0f)
					{
						base.StartCoroutine(this.StartAttack_yield(list3[3], float.Parse(list3[5], CultureInfo.InvariantCulture) + whilewindloopcount, int.Parse(list3[2])));
					}
				}
				this.whilewindloopcount++;
			}
		}
	}

	/// <summary>
	/// Places the cached hon object for the current skill on the player and plays the clip named in
	/// column 2 of its HON_EFFECT row. Nothing happens when the skill has no hon or it was not
	/// preloaded.
	/// </summary>
	public void SummonHon()
	{
		Animation animation = null;
		GameObject gameObject = null;
		if (this.pawn.nUseSkillIndex == 0)
		{
			return;
		}
		List<string> list = global::Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
		if (list[18].Equals("0"))
		{
			return;
		}
		list = global::Data.GetInstance().HON_EFFECT_Dic[int.Parse(list[18])];
		switch (list[1])
		{
		case "hon_knwu_001a":
			if (this.Kwonwoo == null)
			{
				return;
			}
			gameObject = this.Kwonwoo;
			animation = this.Kwonwoo.GetComponentInChildren<Animation>();
			break;
		case "hon_zega_001a":
			if (this.Jaegal == null)
			{
				return;
			}
			gameObject = this.Jaegal;
			animation = this.Jaegal.GetComponentInChildren<Animation>();
			break;
		case "hon_yrgi_001a":
			if (this.yrgi == null)
			{
				return;
			}
			gameObject = this.yrgi;
			animation = this.yrgi.GetComponentInChildren<Animation>();
			break;
		case "hon_hozo_001a":
			if (this.hozo == null)
			{
				return;
			}
			gameObject = this.hozo;
			animation = this.hozo.GetComponentInChildren<Animation>();
			break;
		case "hon_jnbi_001a":
			if (this.jnbi == null)
			{
				return;
			}
			gameObject = this.jnbi;
			animation = this.jnbi.GetComponentInChildren<Animation>();
			break;
		case "hon_chos_001a":
			if (this.chos == null)
			{
				return;
			}
			gameObject = this.chos;
			animation = this.chos.GetComponentInChildren<Animation>();
			break;
		case "hon_yepo_001a":
			if (this.yepo == null)
			{
				return;
			}
			gameObject = this.yepo;
			animation = this.yepo.GetComponentInChildren<Animation>();
			break;
		case "hon_hwch_001a":
			if (this.hwch == null)
			{
				return;
			}
			gameObject = this.hwch;
			animation = this.hwch.GetComponentInChildren<Animation>();
			break;
		}
		if (animation != null)
		{
			gameObject.transform.position = base.transform.position;
			gameObject.transform.rotation = base.transform.rotation;
			animation.animation.clip = animation.GetClip(list[2]);
			animation.animation.Play();
		}
	}

	/// <summary>
	/// Finishes the current skill. Type 1 skills start their held cooldown on the stored button,
	/// except for column 6 groups 1000, 2000 and 3000, and charging skills drop their delayed
	/// buffs. Then the skill flag, the attack and the skill index are reset, and the owner sends
	/// SendEndSkill.
	/// </summary>
	public void EndSKill()
	{
		if (this.pawn.nUseSkillIndex != 0)
		{
			List<string> list = global::Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
			if (int.Parse(list[7]) == 1 && int.Parse(list[6]) != 1000 && int.Parse(list[6]) != 2000 && int.Parse(list[6]) != 3000)
			{
				if (this.pawn.PlayerUi != null)
				{
					this.pawn.PlayerUi.StartCooltime(this.useSkillButtonIndex, this.SkillCooltim, false);
				}
				this.gameObject.GetComponent<AutoSkillPC>().SetCoolTime(this.useSkillButtonIndex, this.SkillCooltim);
				this.useSkillButtonIndex = 99;
				this.SkillCooltim = 0f;
			}
			if (int.Parse(list[7]) == 2)
			{
				this.pawn.BuffController.DelayAddBuff.Clear();
			}
		}
		this.bDoingSkill = false;
		this.endAttack();
		this.pawn.SetSkillIndex(0, 1, 0, 0);
		if (this.netPlayerType == NET_PLAYER.OWNER)
		{
			NetClient.GetInstance().SendEndSkill();
		}
	}

	/// <summary>
	/// Handles an attack button release or an auto stop, and endless mode always ends. An auto stop
	/// drops a queued normal attack. A real release marks it, so the next DoAttack ends endless
	/// mode. Any other call drops it. A queued skill is never touched.
	/// </summary>
	public void CancelAttack(bool bButtonRelease = false, bool bAuto = false)
	{
		this.bEndlessAttack = false;
		if (bAuto && !this.NextAttackState.bSkill)
		{
			this.NextAttackState.bReady = false;
		}
		if (this.NextAttackState.bReady && !this.NextAttackState.bSkill && bButtonRelease)
		{
			this.bDoAttackAlreadyCancel = true;
		}
		if (this.NextAttackState.bReady && !this.NextAttackState.bSkill && !bButtonRelease)
		{
			this.NextAttackState.bReady = false;
		}
	}

	/// <summary>
	/// Runs when an attack animation begins: adds the attack effect and refreshes curAttackType
	/// from the skill in use.
	/// </summary>
	public override void startAttackAni_Redef(int attackType)
	{
		this.pawn.addEffect(true, false, null);
		if (!global::Data.GetInstance().SKILL_Dic.ContainsKey(this.pawn.nUseSkillIndex))
		{
			return;
		}
		List<string> list = global::Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
		this.curAttackType = (ATTACK)(int.Parse(list[8]));
	}

	/// <summary>
	/// Decides what follows at the end of an attack or skill window, checked in order. Skills
	/// barred ends everything. A queued input is chained. Endless mode continues the combo.
	/// Otherwise the attack ends and the held attack button is checked. Every call first clears the
	/// target, the forced movement stop and the counter skill.
	/// </summary>
	public void PreInput()
	{
		this.targetPC = null;
		this.ForceMoveingStop = false;
		this.CountattackOriSkillID = 0;
		// Ending resets super armor to the resting value (run armor while the run flag is on) and
		// collision detection to Discrete.
		if (!this.pawn.bCanUseSkill)
		{
			this.bDoingAttack = false;
			this.EndSKill();
			if (this.pawn.stat.HP < 1)
			{
				this.pawn.checkDieWithState();
			}
			if (this.ator.GetBool(this.Hash_bMove))
			{
				this.superArmorDefence = this.RunSuperAmor;
			}
			else
			{
				this.superArmorDefence = 0f;
			}
			this.superArmorOffence = 0f;
			if (this.pawn.rigidbody)
			{
				this.pawn.rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
			}
		}
		else if (this.NextAttackState.bReady)
		{
			if (this.bDoingAttack)
			{
				this.bDoingAttack = false;
				if (this.netPlayerType == NET_PLAYER.OWNER)
				{
					NetClient.GetInstance().SendPos(true);
				}
				// A queued normal attack after an attack chains to column 52 of the current row. A
				// queued skill starts through DoSkill.
				if (!this.NextAttackState.bSkill)
				{
					if (!global::Data.GetInstance().SKILL_Dic.ContainsKey(this.pawn.nUseSkillIndex))
					{
						this.bDoingAttack = false;
						this.EndSKill();
						if (this.pawn.stat.HP < 1)
						{
							this.pawn.checkDieWithState();
						}
						if (this.ator.GetBool(this.Hash_bMove))
						{
							this.superArmorDefence = this.RunSuperAmor;
						}
						else
						{
							this.superArmorDefence = 0f;
						}
						this.superArmorOffence = 0f;
						if (this.pawn.rigidbody)
						{
							this.pawn.rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
						}
						this.NextAttackState.bReady = false;
						this.NextAttackState.nButtonIndex = 0;
						return;
					}
					// This lookup runs only when the current index is present in SKILL_Dic.
					List<string> list = global::Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
					if (!this.AddRootDebuff)
					{
						this.ator.applyRootMotion = true;
					}
					this.bDoingAttack = true;
					this.DoNextAttack(int.Parse(list[52]));
				}
				else
				{
					this.bEndlessAttack = false;
					this.DoSkill(this.NextAttackState.nButtonIndex, this.NextAttackState.bFromBtn);
				}
			}
			else if (this.bDoingSkill)
			{
				if (this.netPlayerType == NET_PLAYER.OWNER)
				{
					NetClient.GetInstance().SendPos(true);
				}
				this.pawn.CheckRelationPointRemove(this.pawn.nUseSkillIndex, false);
				// After a skill, a queued skill ends the current one first and opens the turn
				// window so the next skill can face a new direction.
				if (this.NextAttackState.bSkill)
				{
					this.EndSKill();
					this.bTurnBetweenComboAttack = true;
					this.DoSkill(this.NextAttackState.nButtonIndex, this.NextAttackState.bFromBtn);
				}
				else if (!this.NextAttackState.bSkill)
				{
					if (this.pawn.rigidbody)
					{
						this.pawn.rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
					}
					this.EndSKill();
					if (this.autopcCon != null)
					{
						this.DoAttack(false, this.autopcCon.bUseAuto, false);
					}
					else
					{
						this.DoAttack(false, false, false);
					}
				}
			}
			this.NextAttackState.bReady = false;
			this.NextAttackState.nButtonIndex = 0;
		}
		else if (this.bEndlessAttack)
		{
			if (!global::Data.GetInstance().SKILL_Dic.ContainsKey(this.pawn.nUseSkillIndex))
			{
				this.bDoingAttack = false;
				this.EndSKill();
				if (this.pawn.stat.HP < 1)
				{
					this.pawn.checkDieWithState();
				}
				if (this.ator.GetBool(this.Hash_bMove))
				{
					this.superArmorDefence = this.RunSuperAmor;
				}
				else
				{
					this.superArmorDefence = 0f;
				}
				this.superArmorOffence = 0f;
				if (this.pawn.rigidbody)
				{
					this.pawn.rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
				}
				return;
			}
			List<string> list2 = global::Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
			if (!this.AddRootDebuff)
			{
				this.ator.applyRootMotion = true;
			}
			this.DoNextAttack(int.Parse(list2[52]));
		}
		else
		{
			if (this.bDoingAttack && this.netPlayerType == NET_PLAYER.OWNER)
			{
				NetClient.GetInstance().SendPos(true);
			}
			if (this.bDoingSkill)
			{
				this.pawn.CheckRelationPointRemove(this.pawn.nUseSkillIndex, false);
			}
			this.bDoingAttack = false;
			this.EndSKill();
			if (this.pawn.stat.HP < 1)
			{
				this.pawn.checkDieWithState();
			}
			if (this.ator.GetBool(this.Hash_bMove))
			{
				this.superArmorDefence = this.RunSuperAmor;
			}
			else
			{
				this.superArmorDefence = 0f;
			}
			this.superArmorOffence = 0f;
			if (this.pawn.rigidbody)
			{
				this.pawn.rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
			}
			this.CheckContinuCombo(false);
		}
	}

	/// <summary>
	/// After an attack ends, attacks again if the UI's attack button is still held. In networked
	/// battles that is all. Elsewhere, auto play with a target also continues through OnAttacking,
	/// and bCrash (an armor break from ClearAllState) forces an auto attack first.
	/// </summary>
	public void CheckContinuCombo(bool bCrash = false)
	{
		if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1_BOT)
		{
			if (this.pawn.PlayerUi && this.pawn.PlayerUi.IsAttackBtnPressed())
			{
				this.DoAttack(false, false, false);
			}
		}
		else if (this.autopcCon != null)
		{
			if (this.pawn.PlayerUi && this.pawn.PlayerUi.IsAttackBtnPressed())
			{
				this.DoAttack(false, this.autopcCon.bUseAuto, false);
			}
			if (this.autopcCon.bUseAuto && this.autopcCon.targetNPC != null)
			{
				if (bCrash)
				{
					this.DoAttack(false, true, false);
				}
				this.autopcCon.OnAttacking();
			}
		}
	}

	public bool targetable()
	{
		return !this.pawn.bDied;
	}

	/// <summary>
	/// Spawns the area object for a projectile ID. Types other than '1' go to the buff variant. For
	/// type '1', the owner reports the spawn to the server and the local object is still created.
	/// Simulated calls take their position from simPosX, simPosY and simPosZ.
	/// </summary>
	public void RespawnRadiusEffectObj(int projectileID, Pawn target, int skillLevel, bool bAddOwner = false, bool bSim = false, float simPosX = 0f, float simPosY = 0f, float simPosZ = 0f)
	{
		if (!global::Data.GetInstance().PROJECTILE_Dic.ContainsKey(projectileID))
		{
			return;
		}
		List<string> list = global::Data.GetInstance().PROJECTILE_Dic[projectileID];
		int generationSkill = 0;
		List<string> list2 = null;
		// Finds the button skill that produced this projectile by matching projectile column 20
		// with skill column 6: four AutoSkillPC slots for data copies, six GAME buttons otherwise.
		// generationSkill stays 0 when nothing matches and when simulating.
		if (!bSim)
		{
			if (this.bForData)
			{
				for (int i = 0; i < 4; i++)
				{
					if (this.gameObject.GetComponent<AutoSkillPC>().strBtnInfo[i].SkillIndex != 0)
					{
						list2 = global::Data.GetInstance().SKILL_Dic[this.gameObject.GetComponent<AutoSkillPC>().strBtnInfo[i].SkillIndex];
						if (list[20] == list2[6])
						{
							generationSkill = this.gameObject.GetComponent<AutoSkillPC>().strBtnInfo[i].SkillIndex;
							break;
						}
					}
				}
			}
			else
			{
				for (int j = 0; j < 6; j++)
				{
					if (GAME.GetInstance().SkillButton[j] != 0)
					{
						list2 = global::Data.GetInstance().SKILL_Dic[GAME.GetInstance().SkillButton[j]];
						if (list[20] == list2[6])
						{
							generationSkill = GAME.GetInstance().SkillButton[j];
							break;
						}
					}
				}
			}
		}
		if (!list[2].Equals("1"))
		{
			this.RespawnRadiusEffectObjForBuff(projectileID, target, bAddOwner, generationSkill, false, 0f, 0f, 0f);
		}
		else
		{
			if (!bSim)
			{
				// The reported position is the target's position shifted forward by column 51 of
				// the skill in use.
				if (this.netPlayerType == NET_PLAYER.OWNER)
				{
					Vector3 position = target.transform.position;
					if (global::Data.GetInstance().SKILL_Dic.ContainsKey(this.pawn.nUseSkillIndex))
					{
						List<string> list3 = global::Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
						if (!list3[51].Equals("0"))
						{
							position = target.transform.position + this.pawn.gameObject.transform.forward * float.Parse(list3[51], CultureInfo.InvariantCulture);
						}
					}
					NetClient.GetInstance().SendRespawnRadiusEffectObj(projectileID, target, skillLevel, bAddOwner, position, generationSkill);
				}
			}
			else if (list[2].Equals("7"))
			{
				this.RespawnLazerObj(projectileID, skillLevel, true);
				return;
			}
			// Builds the attack area from the projectile columns and places it at the simulated or
			// target position. The effect named in column 0 is added as a child ('None' or empty
			// adds nothing). The area is then activated and, with bAddOwner, parented to the
			// player.
			GameObject gameObject = (GameObject)ResManager.Instance.Load("Weapon/RadiusEffectObject");
			gameObject.GetComponent<RadiusEffectObject>().InitObjInfo(this.pawn.gameObject, OBJECT_PURPOSE.CONTINUSE_ATTACK, (ATTACK)(int.Parse(list[3])), float.Parse(list[10], CultureInfo.InvariantCulture), float.Parse(list[8], CultureInfo.InvariantCulture), float.Parse(list[12], CultureInfo.InvariantCulture), float.Parse(list[6], CultureInfo.InvariantCulture), float.Parse(list[5], CultureInfo.InvariantCulture), skillLevel, float.Parse(list[11], CultureInfo.InvariantCulture), list[15], int.Parse(list[17]), generationSkill, int.Parse(list[21]), bSim);
			if (bSim)
			{
				gameObject.transform.position = new Vector3(simPosX, simPosY, simPosZ);
			}
			else
			{
				gameObject.transform.position = target.transform.position;
			}
			if (!list[0].Equals("None") && !list[0].Equals(string.Empty))
			{
				GameObject gameObject2 = (GameObject)ResManager.Instance.Load("effect/" + list[0]);
				gameObject2.transform.position = gameObject.transform.position;
				gameObject2.transform.parent = gameObject.transform;
			}
			gameObject.GetComponent<RadiusEffectObject>().ActiveObj();
			if (bAddOwner)
			{
				gameObject.transform.parent = this.pawn.transform;
			}
			// The column 51 forward offset is applied after activation, and only for local spawns.
			if (global::Data.GetInstance().SKILL_Dic.ContainsKey(this.pawn.nUseSkillIndex))
			{
				if (!bSim)
				{
					list = global::Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
					if (!list[51].Equals("0"))
					{
						gameObject.transform.position += this.pawn.gameObject.transform.forward * float.Parse(list[51], CultureInfo.InvariantCulture);
					}
				}
			}
		}
	}

	/// <summary>
	/// Spawns the laser 0.3 s after the request, attached to the player and set up from projectile
	/// columns 12, 10 and 5. Unless simulating, the owner reports it first.
	/// </summary>
	private IEnumerator DelayRewpawnLazereObj(int projectileID, int skilllevel, bool bSim = false)
	{
		if (!bSim)
		{
			if (this.netPlayerType == NET_PLAYER.OWNER)
			{
				NetClient.GetInstance().SendRespawnRadiusEffectObj(projectileID, null, skilllevel, false, Vector3.zero, this.pawn.nUseSkillIndex);
			}
		}
		yield return new WaitForSeconds(0.3f);
		GameObject Obj = (GameObject)ResManager.Instance.Load("Effect/EF_RATK_PC3_TP_Skill3");
		List<string> data = global::Data.GetInstance().PROJECTILE_Dic[projectileID];
		Obj.transform.position = this.pawn.gameObject.transform.position;
		Obj.transform.rotation = this.pawn.gameObject.transform.rotation;
		Obj.transform.parent = this.pawn.gameObject.transform;
		Obj.GetComponent<LazerControl>().InitLazerObj(this.pawn.gameObject, float.Parse(data[12], CultureInfo.InvariantCulture), int.Parse(data[10]), skilllevel, float.Parse(data[5], CultureInfo.InvariantCulture), bSim);
		yield break;
	}

	public void RespawnLazerObj(int projectileID, int skilllevel, bool bSim = false)
	{
		base.StartCoroutine(this.DelayRewpawnLazereObj(projectileID, skilllevel, bSim));
	}

	/// <summary>
	/// Spawns a buff area. The owner's network send comes first; after it, only projectile types 2,
	/// 3 and 6 continue. Type 2 maps to effect type 0, 3 to 3 and 6 to 6. Here the forward offset
	/// is applied before activation.
	/// </summary>
	public void RespawnRadiusEffectObjForBuff(int projectileID, Pawn target, bool bAddowner, int skillindex, bool bSim = false, float simPosX = 0f, float simPosY = 0f, float simPosZ = 0f)
	{
		if (!bSim)
		{
			if (this.netPlayerType == NET_PLAYER.OWNER)
			{
				NetClient.GetInstance().SendRespawnRadiusEffectObjForBuff(projectileID, target, bAddowner, target.transform.position, this.pawn.nUseSkillIndex);
			}
		}
		List<string> list = global::Data.GetInstance().PROJECTILE_Dic[projectileID];
		if (!list[2].Equals("2") && !list[2].Equals("3") && !list[2].Equals("6"))
		{
			return;
		}
		int effectType = 0;
		if (list[2].Equals("3"))
		{
			effectType = 3;
		}
		else if (list[2].Equals("6"))
		{
			effectType = 6;
		}
		GameObject gameObject = (GameObject)ResManager.Instance.Load("Weapon/RadiusEffectObject");
		gameObject.GetComponent<RadiusEffectObject>().InitObjInfo(this.pawn.gameObject, OBJECT_PURPOSE.BUFF, float.Parse(list[8], CultureInfo.InvariantCulture), float.Parse(list[12], CultureInfo.InvariantCulture), float.Parse(list[6], CultureInfo.InvariantCulture), int.Parse(list[19]), effectType, skillindex, int.Parse(list[21]), bSim);
		if (bSim)
		{
			gameObject.transform.position = new Vector3(simPosX, simPosY, simPosZ);
		}
		else
		{
			gameObject.transform.position = target.transform.position;
		}
		if (!list[0].Equals("None") && !list[0].Equals(string.Empty))
		{
			GameObject gameObject2 = (GameObject)ResManager.Instance.Load("effect/" + list[0]);
			gameObject2.transform.position = gameObject.transform.position;
			gameObject2.transform.parent = gameObject.transform;
		}
		if (bAddowner)
		{
			gameObject.transform.parent = this.pawn.transform;
		}
		if (global::Data.GetInstance().SKILL_Dic.ContainsKey(this.pawn.nUseSkillIndex))
		{
			list = global::Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
			if (!list[51].Equals("0"))
			{
				gameObject.transform.position += this.pawn.gameObject.transform.forward * float.Parse(list[51], CultureInfo.InvariantCulture);
			}
		}
		gameObject.GetComponent<RadiusEffectObject>().ActiveObj();
	}

	/// <summary>
	/// Snaps the player onto the ground found by a line cast from 1 unit above to 10 units below,
	/// moving through the rigidbody when there is one. No hit leaves the position unchanged.
	/// </summary>
	private void doGrounding()
	{
		LayerMask mask = 262144;
		RaycastHit raycastHit;
		if (Physics.Linecast(base.transform.position + new Vector3(0f, 1f, 0f), base.transform.position - new Vector3(0f, 10f, 0f), out raycastHit, mask))
		{
			if (this.pawn.rigidbody)
			{
				this.pawn.rigidbody.MovePosition(raycastHit.point);
			}
			else
			{
				base.gameObject.transform.position = raycastHit.point;
			}
		}
	}

	/// <summary>
	/// Replays a remote start of movement. In 1-vs-1-like modes the rigidbody is switched to
	/// kinematic. The body faces dir and Move runs as a simulated call.
	/// </summary>
	public void SimStartMove(Vector3 dir)
	{
		if (GAME.GetInstance().is1VS1Like() && !base.gameObject.GetComponent<Rigidbody>().isKinematic)
		{
			base.gameObject.GetComponent<Rigidbody>().isKinematic = true;
		}
		if (dir.magnitude > 0f)
		{
			Quaternion rotation = Quaternion.LookRotation(dir, Vector3.up);
			base.gameObject.transform.rotation = rotation;
		}
		this.Move(dir.x, dir.z, true);
	}

	/// <summary>
	/// Places the remote copy at the received position.
	/// </summary>
	public void SimMove(Vector3 pos)
	{
		base.gameObject.transform.position = new Vector3(pos.x, pos.y, pos.z);
	}

	/// <summary>
	/// Replays a turn. During an attack or skill only the facing changes; otherwise the copy jumps
	/// to pos and Move runs as a simulated call.
	/// </summary>
	public void SimTurn(Vector3 pos, float hori, float verti)
	{
		if (this.bDoingAttack || this.bDoingSkill)
		{
			this.Rotating(hori, verti);
		}
		else
		{
			base.gameObject.transform.position = pos;
			Vector3 vector = pos - base.gameObject.transform.position;
			this.Move((hori + vector.x) / 2f, (verti + vector.z) / 2f, true);
		}
	}

	/// <summary>
	/// Replays a stop: faces dir, jumps to pos and clears the run flag, with the same armor rule as
	/// Stop.
	/// </summary>
	public void SimStop(Vector3 pos, Vector3 dir)
	{
		this.instantRotating(dir);
		base.gameObject.transform.position = pos;
		if (this.ator.GetBool(this.Hash_bMove) && !this.bDoingAttack && !this.bDoingSkill)
		{
			this.superArmorDefence = 0f;
		}
		this.ator.SetBool(this.Hash_bMove, false);
		this.bMoving = false;
	}

	/// <summary>
	/// Replays a combo hit. It snaps the position when off by more than 0.2, faces dir, stops
	/// running and sets super armor from the row. Combo indices 10001 to 10005 and 20001 to 20005
	/// play attack1 to attack5 directly; any other index only sets armor and leaves nUseSkillIndex
	/// unchanged.
	/// </summary>
	public void SimAttack(Vector3 pos, Vector3 dir, int comboIndex)
	{
		this.bDoingAttack = true;
		if (Vector3.Distance(base.gameObject.transform.position, pos) > 0.2f)
		{
			base.gameObject.transform.position = pos;
		}
		base.gameObject.transform.forward = dir;
		if (this.ator.GetBool(this.Hash_bMove))
		{
			this.ator.SetBool(this.Hash_bMove, false);
			this.bMoving = false;
		}
		List<string> list = global::Data.GetInstance().SKILL_Dic[comboIndex];
		this.superArmorOffence = int.Parse(list[19]);
		this.superArmorDefence = int.Parse(list[20]);
		switch (comboIndex)
		{
		case 10001:
		case 20001:
			this.pawn.nUseSkillIndex = comboIndex;
			this.ator.Play("attack1");
			break;
		case 10002:
		case 20002:
			this.pawn.nUseSkillIndex = comboIndex;
			this.ator.Play("attack2");
			break;
		case 10003:
		case 20003:
			this.pawn.nUseSkillIndex = comboIndex;
			this.ator.Play("attack3");
			break;
		case 10004:
		case 20004:
			this.pawn.nUseSkillIndex = comboIndex;
			this.ator.Play("attack4");
			break;
		case 10005:
		case 20005:
			this.pawn.nUseSkillIndex = comboIndex;
			this.ator.Play("attack5");
			break;
		}
		if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
		{
			this.ator.applyRootMotion = false;
		}
	}

	public void SimMoveButtonRelease()
	{
	}

	/// <summary>
	/// Restores the resting super armor after a remote attack release.
	/// </summary>
	public void SimAttackButtonRelease()
	{
		if (this.ator.GetBool(this.Hash_bMove))
		{
			this.superArmorDefence = this.RunSuperAmor;
		}
		else
		{
			this.superArmorDefence = 0f;
		}
		this.superArmorOffence = 0f;
	}

	/// <summary>
	/// Restores the resting armor, removes charging effects and clears the attack flag after a
	/// remote skill end.
	/// </summary>
	public void SimEndSkill()
	{
		if (this.ator.GetBool(this.Hash_bMove))
		{
			this.superArmorDefence = this.RunSuperAmor;
		}
		else
		{
			this.superArmorDefence = 0f;
		}
		this.superArmorOffence = 0f;
		this.SimChargingEffectRemove();
		this.bDoingAttack = false;
	}

	/// <summary>
	/// Replays a skill start. It snaps the pose, makes the skill current, sets armor and triggers,
	/// and schedules only the radius attack effects from its timing rows. Charging skills raise the
	/// charging flag, and skills without rows go to PreInput at once.
	/// </summary>
	public void SimSkill(Vector3 pos, Vector3 dir, int skillIndex, int skillLevel)
	{
		this.bDoingSkill = true;
		base.gameObject.transform.position = pos;
		base.gameObject.transform.forward = dir;
		List<string> list = global::Data.GetInstance().SKILL_Dic[skillIndex];
		List<string> list2 = null;
		if (int.Parse(list[14]) > 0)
		{
			list2 = global::Data.GetInstance().AniTime_Dic[int.Parse(list[14])];
		}
		this.pawn.SetSkillIndex(skillIndex, skillLevel, 0, 0);
		this.superArmorOffence = int.Parse(list[19]);
		this.superArmorDefence = int.Parse(list[20]);
		if (this.ator.GetBool(this.Hash_tHit))
		{
			this.ator.SetBool(this.Hash_tHit, false);
		}
		if (int.Parse(list[13]) != 0)
		{
			this.ator.SetTrigger(this.Hash_tStartSkill);
		}
		if (list2 != null)
		{
			for (int i = 0; i < int.Parse(list2[1]); i++)
			{
				List<string> list3 = global::Data.GetInstance().AniTime_Dic[int.Parse(list[14]) + i];
				if (float.Parse(list3[7], CultureInfo.InvariantCulture) != 0f)
				{
					base.StartCoroutine(this.SimRadiusAttackEffect(list3[3], float.Parse(list3[7], CultureInfo.InvariantCulture)));
				}
			}
		}
		if (int.Parse(list[7]) == 2)
		{
			this.ator.SetBool(this.Hash_bCharging, true);
		}
		if (list[14].Equals("0"))
		{
			this.PreInput();
		}
	}

	/// <summary>
	/// Fires the radius weapon in simulated mode at the configured point of the animation. After
	/// the wait it ignores BreakSync and does not change coroutineCount.
	/// </summary>
	private IEnumerator SimRadiusAttackEffect(string aniName, float ratio)
	{
		yield return base.StartCoroutine(this.WaitForAnimationForRadiusAttack(aniName, ratio));
		AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);
		if (info.IsName(aniName))
		{
			this.pawn.CurAttackType = 2;
			this.radiusWeapon.radiusAttack(0, true);
		}
		yield break;
	}

	/// <summary>
	/// Remote counter attacks go through the same DoCountAttack path.
	/// </summary>
	public void SimCountAttack(int skillIndex)
	{
		this.DoCountAttack(skillIndex);
	}

	/// <summary>
	/// Ends a remote charge. It removes the effects and, while charging, computes the final step
	/// from the skill in use and applies it to the pawn's charging AP.
	/// </summary>
	public void SimCancelSkill()
	{
		this.SimChargingEffectRemove();
		if (this.ator.GetBool(this.Hash_bCharging))
		{
			this.bChargingStart = false;
			int nChargingStep = 0;
			this.ator.SetBool(this.Hash_bCharging, false);
			nChargingStep = this.CalChargingStep();
			this.fchargingTime = 0f;
			this.pawn.nChargingStep = nChargingStep;
			this.pawn.SetChargingStepAP();
		}
	}

	/// <summary>
	/// Removes both charging effects, but only when a current one is recorded.
	/// </summary>
	public void SimChargingEffectRemove()
	{
		if (this.strCurrentChargingEffname != string.Empty)
		{
			Transform transform = base.transform.Find(this.strCurrentChargingEffname);
			if (transform && transform.name != base.transform.name)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
			transform = base.transform.Find(this.strNewChargingEffname);
			if (transform && transform.name != base.transform.name)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
			this.strCurrentChargingEffname = string.Empty;
			this.strNewChargingEffname = string.Empty;
		}
	}

	public void SimProjectile(int skillIndex)
	{
		RangeWeapon rangeWeapon = this.rangeWeapon as RangeWeapon;
		if (rangeWeapon)
		{
			rangeWeapon.SimSpawnProjectile(skillIndex);
		}
	}

	/// <summary>
	/// Applies a hit reported over the network through HitProc, passing the server's damage, armor
	/// and critical flags and current HP.
	/// </summary>
	public void SimHit(Pawn attackerPawn, int attackType, float pushDistance, int damage, int isSuperArmored, int isCritical, int netCurHP)
	{
		if (this.myHitproc && attackerPawn)
		{
			this.myHitproc.Hit(0, attackerPawn.gameObject, (ATTACK)attackType, pushDistance, 0f, true, damage, 0f, isSuperArmored, isCritical, netCurHP, 0);
		}
	}

	[ObfuscationAttribute(Exclude = true)]
	private IEnumerator releaseSimAttack()
	{
		yield return new WaitForSeconds(Controller.MOVESPEED);
		this.CancelAttack(false, false);
		yield break;
	}

	public void SimResurrection(Vector3 spawnPos)
	{
		this.pawn.autoResurrection(0f, spawnPos);
	}

	/// <summary>
	/// Faces a direction on the horizontal plane at once.
	/// </summary>
	private void instantRotating(Vector3 targetDirection)
	{
		targetDirection.y = 0f;
		base.transform.rotation = Quaternion.LookRotation(targetDirection.normalized, Vector3.up);
	}

	/// <summary>
	/// Resets attack, skill, charging and movement state. The attack block runs when an attack or
	/// skill is active, and always for peers. It clears triggers, the skill index, the weapon
	/// attack and the collision mode; it ends any charge, starting its held cooldown; it drops
	/// delayed buffs and charging effects and ends the skill. The rest always runs: it stops
	/// rushes, moves to target and running. bsync also stops every coroutine, and bDie ends endless
	/// mode.
	/// </summary>
	public void ClearAllState(bool bsync = false, bool AmorBreak = false, bool bDie = false)
	{
		if (bDie)
		{
			this.bEndlessAttack = false;
		}
		if (this.bDoingAttack || this.bDoingSkill || this.netPlayerType == NET_PLAYER.PEER)
		{
			if (GAME.GetInstance().playMode != PLAY_MODE.BATTLE)
			{
				// Outside battle mode, an armor break while defensive armor is up shows a message
				// and may attack again through CheckContinuCombo(true).
				if (AmorBreak && this.superArmorDefence != 0f)
				{
					this.pawn.CharacterUI.SpawnAmorBreakMsg();
					this.CheckContinuCombo(true);
				}
			}
			if (this.ator.GetBool(this.Hash_tStartSkill))
			{
				this.ator.SetBool(this.Hash_tStartSkill, false);
			}
			if (this.bDoingSkill)
			{
				this.pawn.CheckRelationPointRemove(this.pawn.nUseSkillIndex, false);
			}
			this.pawn.SetSkillIndex(0, 1, 0, 0);
			this.weapon.endAttack();
			if (this.pawn.rigidbody)
			{
				this.pawn.rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
			}
			if (this.ator.GetBool(this.Hash_bCharging))
			{
				this.ator.SetBool(this.Hash_bCharging, false);
			}
			// An unfinished charge still starts the cooldown held for its button. In auto mode it
			// is also cancelled through CancelSkill before the charging fields are reset.
			if (this.bChargingStart)
			{
				this.bChargingStart = false;
				this.StopChargingSound(this.nCurrentChargingStep);
				if (this.nChargingButtonNum != 99)
				{
					if (!this.bForData)
					{
						this.pawn.PlayerUi.StartCooltime(this.nChargingButtonNum, this.SkillCooltim, false);
					}
					if (this.autopcCon && this.autopcCon.bUseAuto)
					{
						this.CancelSkill(this.nChargingButtonNum, true);
					}
					this.gameObject.GetComponent<AutoSkillPC>().SetCoolTime(this.nChargingButtonNum, this.SkillCooltim);
					this.nChargingButtonNum = 99;
					this.SkillCooltim = 0f;
					this.nCurrentChargingStep = 0;
					this.alreadyCancle = false;
				}
			}
			this.pawn.BuffController.DelayAddBuff.Clear();
			if (this.strCurrentChargingEffname != string.Empty)
			{
				Transform transform = base.transform.Find(this.strCurrentChargingEffname);
				if (transform && transform.name != base.transform.name)
				{
					UnityEngine.Object.Destroy(transform.gameObject);
				}
				this.strCurrentChargingEffname = string.Empty;
			}
			if (this.strNewChargingEffname != string.Empty)
			{
				Transform transform2 = base.transform.Find(this.strNewChargingEffname);
				if (transform2 && transform2.name != base.transform.name)
				{
					UnityEngine.Object.Destroy(transform2.gameObject);
				}
				this.strNewChargingEffname = string.Empty;
			}
			this.NextAttackState.bReady = false;
			this.EndSKill();
			this.superArmorOffence = 0f;
			this.bDoingAttack = false;
			this.pawn.RemoveAttackEffect();
			this.bDoAttackAlreadyCancel = false;
			this.bStopMovingForSkill = false;
		}
		if (this.autopcCon)
		{
			this.autopcCon.bUseSkillSendNet = false;
		}
		// Ends a running MoveToTarget loop on its next check.
		this.bMoveToTargetBreak = true;
		this.ator.SetBool(this.Hash_bMovetTarget, false);
		this.CountattackOriSkillID = 0;
		this.Stoprush = false;
		this.bUsingRush = false;
		this.ator.SetTrigger(this.Hash_tRushBack);
		if (this.ForceMoveingStop)
		{
			this.ForceMoveingStop = false;
		}
		if (this.bMoving)
		{
			this.bMoving = false;
			this.superArmorDefence = 0f;
			this.ator.SetBool(this.Hash_bMove, false);
		}
		if (bsync)
		{
			base.StopAllCoroutines();
		}
		// The camera walk is stopped half a second later, and only for the owner.
		if (this.camWalker != null && !this.bForData)
		{
			base.StartCoroutine("DelayStopCameraWalk");
		}
	}

	private IEnumerator DelayStopCameraWalk()
	{   
		yield return new WaitForSeconds(0.5f);
        if( this.camWalker != null)
        {
			if (netPlayerType == NET_PLAYER.OWNER)
			{
				this.camWalker.StopCurrentCameraWalk();
			}
			
		}
		yield break;
	}

	/// <summary>
	/// Resumes running toward the given direction 0.01 s after it starts.
	/// </summary>
	private IEnumerator MoveBetweenComboAttack(float hor, float ver)
	{
		yield return new WaitForSeconds(0.01f);
		this.Rotating(hor, ver);
		this.ator.SetBool(this.Hash_bMove, true);
		this.bMoving = true;
		yield break;
	}

	/// <summary>
	/// Death handling by mode. In networked battles only the local player's controller greys the
	/// camera, and free battle schedules a resurrection after 10 at a random respawn point with the
	/// HUD countdown. The free tutorial revives non-enemy players at a fixed point in the same way.
	/// Other modes only grey the screen, except in tutorials and for data copies.
	/// </summary>
	public void PlayerDie()
	{
		if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1_BOT)
		{
			if (NetClient.GetInstance().myPlayer != null && NetClient.GetInstance().myPlayer.controller == this)
			{
				if (Camera.main.GetComponentInChildren<GrayscaleEffect>())
				{
					Camera.main.GetComponentInChildren<GrayscaleEffect>().enabled = true;
				}
				if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE)
				{
					this.pawn.autoResurrection(10f, NetClient.GetInstance().getRandomRespawnPos());
					if (UnityEngine.Object.FindObjectOfType(typeof(Battle_Free_HUD)) != null)
					{
						UnityEngine.Object.FindObjectOfType<Battle_Free_HUD>().startResurrection(10);
					}
				}
			}
			return;
		}
		if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)
		{
			if (this.pawn.teamType != TEAM_TYPE.ALL_ENEMY)
			{
				if (Camera.main.GetComponentInChildren<GrayscaleEffect>())
				{
					Camera.main.GetComponentInChildren<GrayscaleEffect>().enabled = true;
				}
				Vector3 spawnPos = new Vector3(-31.81f, 0.5f, 21.4f);
				this.pawn.autoResurrection(10f, spawnPos);
				if (UnityEngine.Object.FindObjectOfType(typeof(Battle_Free_HUD)) != null)
				{
					UnityEngine.Object.FindObjectOfType<Battle_Free_HUD>().startResurrection(10);
				}
			}
			return;
		}
		if (Camera.main.GetComponentInChildren<GrayscaleEffect>() && !GAME.GetInstance().IsPlayTutorial && !this.bForData)
		{
			Camera.main.GetComponentInChildren<GrayscaleEffect>().enabled = true;
		}
	}

	/// <summary>
	/// Shows a one-button popup offering to switch to observing, and stores it on the guild war HUD
	/// so the confirm handler can close it.
	/// </summary>
	public void ShowObserverPopup()
	{
		PopupControl popupControl = PopupControl.OneButton(GuildWar_HUD.GetInstance().gameObject.transform);
		popupControl.Message = Data.GetString_UI("STRING_UI_GUILD_G3VS3_OBSERVER");
		popupControl.SetConfirmBtn(new PopupControl.ButtonClicked(this.OnClickConfirm_Observe), Data.GetString_UI("STRING_UI_GUILD_G3VS3_CHANGE_OBSERVER"));
		if (GuildWar_HUD.GetInstance() != null)
		{
			GuildWar_HUD.GetInstance().ObservePopup = popupControl.gameObject;
		}
	}

	[UsedImplicitly]
	private void OnClickConfirm_Observe()
	{
		if (GuildWar_HUD.GetInstance() != null)
		{
			UnityEngine.Object.DestroyObject(GuildWar_HUD.GetInstance().ObservePopup);
		}
		NetClient.GetInstance().ChangeObservingMode();
		if (Camera.main.GetComponentInChildren<GrayscaleEffect>())
		{
			Camera.main.GetComponentInChildren<GrayscaleEffect>().enabled = false;
		}
	}

	/// <summary>
	/// Pulls enemies within the radius (default 1.5) and field of view (default 360) toward the
	/// player. NPCs are moved through their AIController; players are moved through
	/// MoveToTargetStart at speed 20 as a non-skill move toward this player's collider. The angle
	/// test works like CheckAutoTarget's.
	/// </summary>
	public void AttractRadiusTargets(float RadiusLimit = 0f, float AngleLimit = 0f)
	{
		float radiusLimit = 1.5f;
		float angleLimit = 360f;
		if (RadiusLimit != 0f)
		{
			radiusLimit = RadiusLimit;
		}
		if (AngleLimit != 0f)
		{
			angleLimit = AngleLimit;
		}
		LayerMask mask = 2098176;
		Collider[] array = Physics.OverlapSphere(base.gameObject.transform.position, radiusLimit, mask);
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].CompareTag("PAWN") && array[i].gameObject.GetComponent<Pawn>().targetable())
			{
				if (array[i].gameObject.GetComponent<Pawn>().teamType != base.gameObject.GetComponent<Pawn>().teamType || array[i].gameObject.GetComponent<Pawn>().teamType == TEAM_TYPE.ALL_ENEMY)
				{
					float distance = Vector3.Distance(base.gameObject.transform.position, array[i].gameObject.transform.position);
					if (distance <= radiusLimit)
					{
						float angle = this.ContAngle(base.gameObject.transform.forward, array[i].gameObject.transform.position - base.gameObject.transform.position);
						if (angle <= angleLimit / 2f || angle >= 360f - angleLimit / 2f)
						{
							if (array[i].gameObject.GetComponent<Pawn>().bNPC)
							{
								array[i].gameObject.GetComponentInChildren<AIController>().moveTo(this.pawn.transform.position, 30f, true);
								array[i].gameObject.GetComponentInChildren<AIController>().CallForceMove(this.pawn.transform.position, false);
							}
							else
							{
								array[i].gameObject.GetComponentInChildren<PlayerController>().MoveToTargetStart(base.transform.collider, 20f, false, false, Vector3.one);
							}
						}
					}
				}
			}
		}
	}

	public void UseRush(bool bUse)
	{
		this.bUseRush = bUse;
	}

	/// <summary>
	/// Picks up a drop item whose code is also its BUFF_Dic key. The owner reports it unless it is
	/// already confirmed or spawnIndex is -1. The buff applies locally outside battle mode, in
	/// battle only after the server confirms, and always in the free tutorial. Then a message built
	/// from column 5 of the buff's effect row is shown and a sound plays.
	/// </summary>
	public void GetItem(DROP_ITEM_CODE itemCode, int spawnIndex, bool bServerConfirm = false, int itemID = 0)
	{
		int buffCode = (int)itemCode;
		if (this.netPlayerType == NET_PLAYER.OWNER && !bServerConfirm && spawnIndex != -1)
		{
			NetClient.GetInstance().SendUseItem(itemCode, spawnIndex, itemID);
		}
		if (GAME.GetInstance().playMode != PLAY_MODE.BATTLE || (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && bServerConfirm) || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)
		{
			if (this.DoBuffItem(buffCode))
			{
				List<string> list = global::Data.GetInstance().BUFF_Dic[buffCode];
				List<string> list2 = global::Data.GetInstance().BUFF_EFFECT_Dic[int.Parse(list[12])];
				string message = null;
				switch (buffCode)
				{
				// Codes 1002 to 1006 choose their message and icon update; any other code passes a
				// null message.
				case 1002:
					message = global::Data.GetString_MSG("STRING_MSG_MISSION_BREAKBOX_ATKUP", new object[]
					{
						int.Parse(list2[5])
					});
					if (this.pawn.PlayerUi)
					{
						this.pawn.PlayerUi.UIControl.BuffIcon.GetComponent<BuffIconControl>().SetIngameBuf(0, float.Parse(list2[3], CultureInfo.InvariantCulture));
					}
					break;
				case 1003:
					message = global::Data.GetString_MSG("STRING_MSG_MISSION_BREAKBOX_DEFUP", new object[]
					{
						int.Parse(list2[5])
					});
					if (this.pawn.PlayerUi)
					{
						this.pawn.PlayerUi.UIControl.BuffIcon.GetComponent<BuffIconControl>().SetIngameBuf(1, float.Parse(list2[3], CultureInfo.InvariantCulture));
					}
					break;
				case 1004:
					message = global::Data.GetString_MSG("STRING_MSG_MISSION_BREAKBOX_HEALHP", new object[]
					{
						int.Parse(list2[5])
					});
					if (this.pawn.PlayerUi)
					{
						this.pawn.PlayerUi.UIControl.BuffIcon.GetComponent<BuffIconControl>().RecoverHPorMp(true);
					}
					break;
				case 1005:
					message = global::Data.GetString_MSG("STRING_MSG_MISSION_BREAKBOX_HEALMP", new object[]
					{
						int.Parse(list2[5])
					});
					if (this.pawn.PlayerUi)
					{
						this.pawn.PlayerUi.UIControl.BuffIcon.GetComponent<BuffIconControl>().RecoverHPorMp(false);
					}
					break;
				case 1006:
					message = global::Data.GetString_MSG("STRING_MSG_MISSION_BREAKBOX_HEALFEVER", new object[]
					{
						int.Parse(list2[5])
					});
					break;
				}
				SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_POTIONUSE", base.gameObject.transform);
				this.pawn.ShowInstanceMessgae(message, true);
			}
		}
	}

	/// <summary>
	/// Applies the buff through CheckBuffByState when BUFF_Dic has the code, and reports whether it
	/// did.
	/// </summary>
	private bool DoBuffItem(int buffCode)
	{
		if (global::Data.GetInstance().BUFF_Dic.ContainsKey(buffCode))
		{
			List<string> Data = global::Data.GetInstance().BUFF_Dic[buffCode];
			this.pawn.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.NONE, null, this.pawn, Data, false, false);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays the death voice by class. Class 3 and unknown classes pass "0" as the path.
	/// </summary>
	public void PlayPCDeadSound()
	{
		string path = "0";
		if (this.pawn.CODE == 1)
		{
			path = "PC1_VOICE_DIE_1";
		}
		else if (this.pawn.CODE == 2)
		{
			path = "PC2_VOICE_DIE_1";
		}
		else if (this.pawn.CODE == 3)
		{
			path = "0";
		}
		SoundManager.GetInstance().DeadSoundPlay(path, base.gameObject.transform);
	}
}
