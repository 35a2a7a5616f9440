/*
 * Moves a projectile each frame, either in a straight line or along a sine-shaped arc toward a
 * target, and applies hits through the owner's Weapon. One of the two init overloads must run
 * after spawning. The straight overload also starts the lifetime coroutine, while the arc overload
 * relies on Update reaching the end of the flight. In OnTriggerEnter, a contact either hits a
 * single pawn once, tracked in hitList, or, for area shots, calls CheckWeaponHit to sweep a
 * sphere. destroyProjectile spawns the end effect and sound, then removes the object or, for some
 * arrows, pins it to the hit player for three seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CALRERO;
using CombatSystem;

public class Projectile : MonoBehaviour 
{
	public Pawn owner;

	public float speed;				// 방향성 있을시 이동속도로 사용된다.
	public float lifeTime;			// 지속시간
	private Controller Target;
	public bool targetExplosion;		// 타겟 폭발형

	private Vector3 direction;
	private Weapon weapon;
	/// <summary>
	/// Pawns this projectile has already hit; OnTriggerEnter checks it through isHitList so the
	/// same pawn is damaged at most once per projectile.
	/// </summary>
	public List<GameObject> hitList = new List<GameObject>();		// 히팅된 오브젝트 리스트
	/// <summary>
	/// Only ever compared with 1: at 1 the projectile is destroyed on its first new hit, while any
	/// other value lets it pass through targets until its lifetime ends.
	/// </summary>
	private int nCollisionRemain;
	/// <summary>
	/// "0" means no effect, and the code skips the effect when the name equals it.
	/// </summary>
	private string DestroyEffectName = "0";
	private string HitEffectName = "0";

	private float fSkillAP;		// 스킬쪽에 설정된 액션 포인트
	private bool MoveTarget;	// 타격시 타겟쪽으로 이동할 스킬인지 체크
	private bool FindSameValue;	// 스킬 타격시 효과 하나 더
	private float AttackRange;
	/// <summary>
	/// Normalized flight progress, advanced only in parabola mode; Update fires the area burst once
	/// it reaches 1.
	/// </summary>
	private float Timet;


	#region Parabola정보
	private float FlyingTime;
	private Vector3 DestPos;
	private Vector3 StartPos;
	private bool bParabola;
	private float MAX_Y;
	private float passtime = 0f;
	#endregion


	private BoxCollider boxcollider;
	private int SoundIndex;
	/// <summary>
	/// Set when an arrow sticks into a player; Update and OnTriggerEnter then return at once, so
	/// the pinned arrow neither moves nor hits again.
	/// </summary>
	private bool bMovingStop;

	private int SkillID;
	private float SuperAmorAttack;
	/// <summary>
	/// False when Awake had to add its own BoxCollider; only in that case may init resize it with
	/// colliderxy.
	/// </summary>
	private bool bHaveCollider = true;
	private float pushDistance = 0.0f;

	// 넉백, 넉다운, 대포
	private ATTACK eAttackType = ATTACK.NOTHING;

	void Awake() {
		boxcollider = gameObject.GetComponentInChildren<BoxCollider> ();

		if (!boxcollider)
		{
			boxcollider = gameObject.AddComponent<BoxCollider>();
			bHaveCollider = false;
		}

		boxcollider.isTrigger = true;
		// Trigger events need a Rigidbody on one side; it is kinematic and gravity-free so the
		// script's own position writes drive all movement.
		Rigidbody body = gameObject.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.isKinematic = true;
	}

	// Use this for initialization
	void Start () {
	
	}

	public void init(int skillid, Controller con, Weapon newWeapon, float speed, int CollisionRemain, float fLifeTime, string Effectname, string HitEFName, float RadiusAttackRange, int attackType, float projectile_pos, float saOffence, float pushdistance,float SkillAP = 0, float colliderxy = 0, bool movetotarget = false)
	{
		SuperAmorAttack = saOffence;
		SkillID = skillid;
		nCollisionRemain = CollisionRemain;
		weapon             = newWeapon;
		this.speed         = speed;
		owner               = con.pawn;

		fSkillAP       = SkillAP;
		MoveTarget = movetotarget;

		DestroyEffectName = Effectname;
		HitEffectName = HitEFName;
		pushDistance = pushdistance;
		
		// A nonzero radius turns the shot into an area burst, which CheckWeaponHit resolves on the
		// first valid pawn contact.
		if(RadiusAttackRange != 0) {
			AttackRange    = RadiusAttackRange;
			targetExplosion = true;
		}
		
		// 넉백, 넉다운, 대포
		eAttackType = (ATTACK)attackType;


		if(owner.bNPC == true)
		{
			// 타겟이 존재시 타겟 방향으로
			if(con.targetPC != null) {
				Target = con.targetPC;
				
				// For NPC owners the aim point is lifted 1.5 units, the owner turns only in the
				// horizontal plane, and direction is reset to the unit forward vector so speed
				// stays in units per second.
				Vector3 tempdir = con.targetPC.transform.position - transform.position;
				direction = tempdir + Vector3.up * 1.5f;

				transform.rotation = Quaternion.LookRotation(direction); //타대 머리 방향으로 몬스터가 회전한다.
				Vector3 dir  = new Vector3(direction.x, 0, direction.z);
				con.transform.rotation = Quaternion.LookRotation(dir);   //몬스터가 앞을 바라보고 선다. 화살이 포물선을 그리며 목표를 향해 날라간다.

				direction = transform.forward;
			}
			else
			{
				// 타겟이 없다면 내 앞쪽 방향으로
				direction = owner.transform.forward;
				transform.rotation = Quaternion.LookRotation(direction);
			}
		}
		else
		{
			// 타겟이 존재시 타겟 방향으로
			if(con.targetPC != null) {

				// Player shots aim straight at the target's pivot with no height offset.
				Vector3 tempdir = con.targetPC.transform.position - transform.position;
				direction = tempdir;
				con.transform.rotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
				transform.rotation = Quaternion.LookRotation(direction);
				direction = transform.forward;
			}
			else
			{
				// 타겟이 없다면 내 앞쪽 방향으로
				direction = owner.transform.forward;
				transform.rotation = Quaternion.LookRotation(direction);
			}
		}

		// Shifts the spawn point along the new facing; for example, projectile_pos 2 starts it two
		// units ahead.
		if (projectile_pos != 0f)
		{
			transform.position = transform.position + transform.forward * projectile_pos;
		}


		// Started by name so that OnTriggerEnter can cancel it with
		// StopCoroutine("delayedDestroy"); the two strings must stay identical.
		StartCoroutine("delayedDestroy", fLifeTime);					// 일정시간후에 지우는 코루틴 시작
		
		if (colliderxy != 0f && !bHaveCollider)
		{
			boxcollider.size = new Vector3(colliderxy, colliderxy, colliderxy);
		}

		// When a child CapsuleCollider exists, the box is switched off and the capsule does the
		// hit detection.
		if (gameObject.GetComponentInChildren<CapsuleCollider>())
		{
			boxcollider.enabled = false;
		}

	}

	// 파라볼라용 init
	public void init(int skillid, Controller con, Weapon newWeapon, float maxHeight, float Lifetime, Controller target, float SkillAP, float RadiusAttackRange, string Effectname, int sound)
	{
		// This overload starts no lifetime coroutine, so the projectile ends only when Update sees
		// Timet reach 1 and bursts.
		SkillID = skillid;
		Target = target;
		nCollisionRemain   = 1;
		weapon               = newWeapon;
		owner                 = con.pawn;

		// con.targetPC is used without a null check here, so an NPC caller must have a target set.
		if(owner.bNPC == true)
		{
			// 타겟이 존재시 타겟 방향으로

			Vector3 tempdir = con.targetPC.transform.position - transform.position;
			direction = tempdir + Vector3.up * 1.5f;

			transform.rotation = Quaternion.LookRotation(direction);
			Vector3 dir  = new Vector3(direction.x, 0, direction.z);
			con.transform.rotation = Quaternion.LookRotation(dir);
			
			direction = transform.forward;
		}

		fSkillAP            = SkillAP;

		// The arc starts one unit above the owner and ends at the target's position as captured
		// now; later target movement does not change the end point.
		StartPos        = owner.transform.position;
		StartPos.y+= 1;
		DestPos       = target.transform.position;
		MAX_Y          = maxHeight;
		// The lifetime doubles as flight time: with Lifetime 2, Timet is 0.5 after one second.
		FlyingTime     = Lifetime;
		AttackRange = RadiusAttackRange;
		targetExplosion = true;

		DestroyEffectName = Effectname;
		
		SoundIndex = sound;


		bParabola = true;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other == null)
			return;

		if (bMovingStop == true)
		{
			return;
		}

		// For player owners a chest takes the hit, and the projectile keeps flying.
		if ((owner.bNPC == false))
		{
			if (other.gameObject.CompareTag("Chest"))
			{
				other.gameObject.GetComponent<ChestManager>().ChestHit();
				return;
			}
		}

		if( other.gameObject != owner.gameObject && other.gameObject.GetComponent<Pawn>())
		{
			// Dead pawns are ignored, and so are pawns on the owner's team unless that team is
			// ALL_ENEMY.
			if(other.gameObject.GetComponent<Pawn>().curState == CHAR_STATE.DIE)
				return;

			// 같은 팀은 스킬에 타격을 입지 않는다.
			if ((other.gameObject.GetComponent<Pawn>().teamType == owner.GetComponent<Pawn>().teamType) && (owner.GetComponent<Pawn>().teamType != TEAM_TYPE.ALL_ENEMY))
			{
				return;
			}
			
			// 캐릭터 공격영역을 IsTrigger 처리
			if (other.isTrigger)
				return;

			// 타겟 폭발 공격일 경우 다른 오브젝트 타격시 바로 공격 판정발동
			if (targetExplosion == true) {
				// Area shots burst at the projectile's current position and ignore hitList.
				CheckWeaponHit(transform.position, AttackRange);
				destroyProjectile();
				return;
			}
			
			// 리스트에 없는거만 히팅 되도록
			if (isHitList(other.gameObject) == false)
			{
				hitList.Add(other.gameObject);			// 맞은 오브젝트는 리스트에 추가
				weapon.checkHit(SkillID, other, eAttackType, pushDistance, fSkillAP, SuperAmorAttack);			// Weapon_Normal에 있는 타격체크 함수로 히트 판정한다

				// 타격 판정 발동일 경우만 이펙트 활성화
				if(HitEffectName != "0")
					AddEffect(other);

				// 타격시 타겟쪽으로 이동하는 경우 이동 코루틴 호출
				if(owner.bNPC == false && (MoveTarget == true) && (owner.GetComponent<PlayerController>().netPlayerType == NET_PLAYER.OWNER)) {
					// Only the locally owned player lunges toward the victim.
					owner.GetComponent<PlayerController>().MoveToTargetStart(other, 30.0f, true, false, Vector3.one);
				}

				if (nCollisionRemain == 1)
				{
					// Stop 함수보다 먼저 위치해야함, 하위에 있을경우 Stop 처리후의 명령을 수행하지 않음
					StopCoroutine( "delayedDestroy" );
					// Passing the victim lets destroyProjectile decide whether an arrow sticks
					// into it.
					destroyProjectile(other.gameObject);
				}
			}
		}
	}

	// 이펙트 추가 함수
	void AddEffect(Collider other) {
		GameObject Effect = null;

		// Low quality skips all hit visuals, pooled ones included.
		if (OptionManager.Instance.QUALITY == QUALITY_CODE.LOW) {
			return;
		}

		// 공격받을 케릭터 발밑 이펙트 적용
		if (HitEffectName.Equals("EF_HIT_PC1_GS_Skill7")) {
		} else {
			// For the two excluded names Effect stays null; otherwise the pawn supplies it, and it
			// is raised one unit and normally parented so it follows the pawn.
			if (!HitEffectName.Equals("EF_HIT_NPC_Skill")) {
				Effect = other.gameObject.GetComponent<Pawn>().GetEffectObj(HitEffectName);
			}
		}
		if (Effect != null)
		{
			if (other.gameObject.GetComponent<Pawn>() != null){
				Effect.transform.position = new Vector3(other.gameObject.GetComponent<Pawn>().transform.position.x, other.gameObject.GetComponent<Pawn>().transform.position.y + 1, other.gameObject.GetComponent<Pawn>().transform.position.z);
			} else {
				Effect.transform.position = other.gameObject.transform.position;
			}

			if (!HitEffectName.Equals("EF_HIT_PC1_GS_Skill7")) {
				Effect.transform.rotation = other.gameObject.transform.rotation;
				Effect.transform.parent = other.gameObject.transform;
			}

			other.gameObject.GetComponent<Pawn>().currentEffectname = Effect.transform.name;

		}
		
		GameObject hitEffect = null;

		// NPC victims and the listed battle modes use shared pools. Skill IDs 10001–10005 and
		// 20001–20005, plus one attack name, use the combo pool, and one skill name uses the skill
		// pool. Other names get no pooled effect in these modes.
		if (other.gameObject.GetComponent<Pawn>().bNPC ||
			GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE ||
			GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1 ||
			GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM ||
			GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_RUBY ||
			GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FRIEND ||
            GAME.GetInstance().playSubMode == PLAY_SUB_MODE.EXPEDITION_DUNGEON ||
			GAME.GetInstance().playSubMode == PLAY_SUB_MODE.LOAD_OF_MASTER ||
			GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
			if(((SkillID > 10000 && SkillID < 10006) || (SkillID > 20000 && SkillID < 20006)))
			{
				// The object is popped and handed straight back to the pool, then positioned and
				// activated below.
				hitEffect = ObjectPoolMgr.GetInstance().ComboHit_Pool.pop();
				ObjectPoolMgr.GetInstance().ReturnObjectPool(OBJPOOL_TYPE.COMBO_HIT, hitEffect);
			}
			else if(HitEffectName.Equals("EF_HIT_PC1_GS_Skill7"))
			{
				hitEffect = ObjectPoolMgr.GetInstance().SkillHit_Pool.pop();
				ObjectPoolMgr.GetInstance().ReturnObjectPool(OBJPOOL_TYPE.SKILL_HIT, hitEffect);
			}
			else if(HitEffectName.Equals("EF_HIT_pc2_ds_attack1"))
			{
				hitEffect = ObjectPoolMgr.GetInstance().ComboHit_Pool.pop();
				ObjectPoolMgr.GetInstance().ReturnObjectPool(OBJPOOL_TYPE.COMBO_HIT, hitEffect);
			}
		}
		else
		{
			// Player victims in other modes get the pawn's own effect, or the PC pool for the NPC
			// skill name.
			if(!HitEffectName.Equals("EF_HIT_NPC_Skill"))
			{
				hitEffect = other.gameObject.GetComponent<Pawn>().GetEffectObj(HitEffectName);
			}
			else
			{
				hitEffect = ObjectPoolMgr.GetInstance().PCHit_Pool.pop();
				ObjectPoolMgr.GetInstance().ReturnObjectPool(OBJPOOL_TYPE.PC_HIT, hitEffect);
			}
		}

		if (hitEffect != null)
		{
			EffectControllor ec = hitEffect.GetComponent<EffectControllor>();
			if (ec)
			{
				ec.RecycleStart();
			}
			
			// Placed one unit above the projectile, not the victim, and facing along its flight.
			hitEffect.transform.position = new Vector3(transform.position.x, transform.position.y + 1.0f, transform.position.z);
			hitEffect.transform.rotation = transform.rotation;
			
			hitEffect.SetActive(true);
			
			if (ec)
			{
				ec.StartCoroutine(ec.ActiveCheck());
			}
		}
	}

	// 파라볼라를 그리는 함수
	Vector3 ParabolaPos(float t)
	{
		// Level case: with MAX_Y 3 and t 0.5, the midpoint of the line is lifted 3 units. Because
		// sin is 0 at t 0 and 1, the arc starts on StartPos and ends on DestPos.
		if(Mathf.Abs(StartPos.y - DestPos.y) < 0.1f) {								// 시작위치와 끝 위치의 높이차이가 없을 때
			Vector3 dlt     = DestPos - StartPos;
			Vector3 Temp    = StartPos + t * dlt;                         // 시작위치부터 도착지점까지의 직선 운동 중에 포물선 처리따로 해줌
			Temp.y = Temp.y + Mathf.Sin(t * Mathf.PI) * MAX_Y;			// Sin곡선으로 포물선을 그린다.
			return Temp;
		}
		else {
			// The double cross product gives a vector in the vertical plane of the start-to-end
			// line, at right angles to it, along which the bulge is applied. With no horizontal
			// offset the vector is zero and the path stays straight.
			Vector3 dltH  = DestPos - StartPos;
			Vector3 Height = DestPos - new Vector3(StartPos.x, DestPos.y, StartPos.z);
			Vector3 cross = Vector3.Cross(dltH, Height);									// 포물선의 위치 때문에 Cross를 구함
			Vector3 dltA    = Vector3.Cross(cross, dltH );								// 포물선의 위치 때문에 Cross를 구함2

			// The sign flips when the target is higher than the launch point.
			if(DestPos.y > StartPos.y) {												// 타겟보다 낮은 위치에서 발사했을 경우 반대로 포물선 처리
				dltA = -dltA;
			}

			Vector3 Temp = StartPos + t * dltH;											// 시작위치부터 도착지점까지의 직선 운동 중에 포물선 처리따로 해줌
			Temp += Mathf.Sin(t * Mathf.PI) * MAX_Y * dltA.normalized;					// Sin곡선으로 포물선을 그리되, 위에서 처리한 직선과 수직으로 만들어준다.
			return Temp;

		}
	}

	void Update () 
	{
		if (bMovingStop == true)
		{
			return;
		}

		// Parabola 타입일 경우의 방향설정
		if (bParabola == true) {
			passtime += Time.deltaTime;

			// The frame where Timet passes 1 can place the projectile slightly beyond DestPos.
			Timet = passtime / FlyingTime;
			transform.position = ParabolaPos(Timet);
		}
		// Parabola이 아닌 직선타입
		else {
			// direction is unit length, so speed is in units per second.
			transform.position += Time.deltaTime * speed * direction;
		}

		// Because Timet advances only in parabola mode, straight area shots burst only through
		// OnTriggerEnter.
		if(targetExplosion == true) {
			if (Timet >= 1.0f) {
				CheckWeaponHit(transform.position, AttackRange);
				destroyProjectile();
			}
		}
	}

	// Recycle Attack Check
	public void CheckWeaponHit(Vector3 targetpos, float RadiusLimit = 0)
	{
		float amount;
		// Radius defaults to 3 when none is given.
		float AttackDirection = 3f;

		if (RadiusLimit != 0)
			AttackDirection = RadiusLimit;

		// Only colliders on layers 10 and 21 are gathered.
		int layerMask = (1 << 10) | (1 << 21);

		Collider[] pawnList = Physics.OverlapSphere(targetpos, AttackDirection, layerMask);		// 콜라이더 캡슐(캐릭터)을 체크해서 타격처리

		for (int i = 0; i < pawnList.Length; ++i)
		{
			if (pawnList[i].gameObject == owner.gameObject)  // 자기 자신은 제외
				continue;


			///////////////////////////////////////////////////////////////////////
			// 캐릭터 공격영역을 IsTrigger 처리
			if (pawnList[i].isTrigger)
				continue;

			// 몬스터가 타대 발밑에서 스킬발동시 체크 예외 처리
			else if ((pawnList[i].gameObject.CompareTag("Chest")) && (owner.bNPC == false))
				pawnList[i].gameObject.GetComponent<ChestManager>().ChestHit();

			// 몬스터가 보물상자 공격 예외처리
			else if ((pawnList[i].gameObject.CompareTag("Chest")) && (owner.bNPC == true))
				continue;
			///////////////////////////////////////////////////////////////////////

			else if (pawnList[i].gameObject.CompareTag("PAWN"))
			{
				// Measured to the pawn's pivot, so a pawn whose collider overlaps the sphere but
				// whose pivot lies outside is skipped.
				amount = Vector3.Distance(targetpos, pawnList[i].gameObject.transform.position);

				if (amount > AttackDirection) // 타격범위 검사
					continue;

				// Reaching the locked target hits it alone and ends the sweep; pawns visited
				// earlier have already been hit. NPC bursts hit no other pawns. Super armor attack
				// is 0 here.
				if ((Target != null) && (pawnList[i].gameObject).Equals(Target.gameObject)) // 타겟은 1명만 타격
				{
					weapon.checkHit(SkillID, Target.collider, eAttackType, pushDistance, fSkillAP, 0);
					return;
				}

				else if (owner.bNPC == false)
				{
					weapon.checkHit(SkillID, pawnList[i], eAttackType, pushDistance, fSkillAP, 0);
				}

				// 이펙트 추가
				if ((HitEffectName != "0") && (HitEffectName != "0"))
					AddEffect(pawnList[i]);
			}
		}
	}


	#region 지연 파괴 코루틴 함수
	 [Obfuscation(Exclude = true)]
	IEnumerator delayedDestroy( float delay )
	{
		yield return new WaitForSeconds(delay);
		destroyProjectile();
	}
	#endregion


	void destroyProjectile(GameObject target=null)
	{
		// The end effect is looked up under effect/ and, if found, placed at the projectile's
		// final pose.
		if (!DestroyEffectName.Equals("0")){
			GameObject _Effect = (GameObject)ResManager.Instance.Load("effect/" + DestroyEffectName);

			if (_Effect != null)
			{
				_Effect.transform.position = transform.position;
				_Effect.transform.rotation = transform.rotation;
			}
		}

		// SoundIndex is set only by the arc init, so straight shots play no sound here.
		if (SoundIndex != 0){
			SoundManager.GetInstance().Play(SoundIndex, gameObject.transform);
		}


		// Lifetime expiry and area bursts arrive here without a target and simply remove the
		// object.
		if (target == null)
		{
			Destroy (gameObject);
			return;	
		}

		{
			// Only straight shots whose object name matches the two arrow names and that hit a
			// player are pinned.
			if (target.GetComponent<PlayerController>())
			{
				if (bParabola == false)
				{
					// 활일 경우에는 맞으면 바로 사라지는게 아니고 등에 맞는 방식으로 처리한다.

					//활
					if (gameObject.name.Contains("nwp_ar_001") || gameObject.name.Contains("EF_ATK_HMN_BO_Skill3_Arrow"))
					{
						bMovingStop = true;

						if (gameObject.name.Contains("EF_ATK_HMN_BO_Skill3_Arrow"))
						{
							gameObject.GetComponentInChildren<TrailRenderer>().enabled = false;
						}

						Transform targetTr = target.transform.Find("ROOT/Bip01/Bip01 Pelvis");
						// The arrow is put 0.5 units above the pelvis bone and pulled back 0.85
						// units along its flight. It is parented to the bone so it follows the
						// animation.
						gameObject.transform.position = new Vector3(targetTr.position.x, targetTr.position.y + 0.5f, targetTr.position.z) - gameObject.transform.forward * 0.85f;
						gameObject.transform.parent = targetTr;

						StartCoroutine(DestroyPj());
						return;
					}
				}
			}
			Destroy (gameObject);
		}
	}
	
	IEnumerator DestroyPj()
	{
		// A pinned arrow stays visible for three seconds.
		yield return new WaitForSeconds(3);

		Destroy(gameObject);
	}



	/// <summary>
	/// Linear scan over hitList, compared by reference.
	/// </summary>
	bool isHitList(GameObject hitGO) {
		int listCnt = hitList.Count;

		for (int i=0; i<listCnt; i++) {
			if (hitGO == hitList[i])
				return true;
		}

		return false;
	}
}
