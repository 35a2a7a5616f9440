/*
 * Turns a weapon's contact with a collider into a hit. checkHit filters the target, then either
 * sends the hit to the server or applies it locally. CheckWeaponHit and CheckWeaponHitCapsule
 * collect candidate colliders with a sphere-and-cone test or a capsule sweep on layers 10 and 21,
 * and pass each new one to checkHit with ATTACK.NOPUSH. The owner's Pawn is looked up on first use
 * and then cached, so owner must be set before any of these calls. pushDistance and hitList are
 * shared state that each call rewrites.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;
using Thinksquirrel.Utilities;
using System.Globalization;

public class Weapon : MonoBehaviour
{
	/// <summary>
	/// Root object of the wielder. Pawn, PlayerController, Controller and AIController are all
	/// looked up among its children, and the sweeps skip colliders that belong to it.
	/// </summary>
	public GameObject owner;

	//보유 무기의 Basic collider 크기 재조정을 위한 것
	private Pawn pawn;
	private PlayerController playerCon;
	public bool bRange;
	/// <summary>
	/// Copied into the target's AttackergroupIndex and passed with every hit and PreHitcheck call.
	/// </summary>
	public int groupIndex;
	// 타겟 체크 했을 때 찾았는지
	private bool FindSameValue;

	public GameObject DebugObj;
	public GameObject DebugObj2;
	
	protected float sphereRadius = 1f;
	/// <summary>
	/// Overwritten for each accepted hit in checkHit: taken from skill column 11, from pDistance,
	/// or set to 1 as a fallback.
	/// </summary>
	public float pushDistance = 1f;

	/// <summary>
	/// Objects already passed to checkHit during the current sweep. It is cleared when each sweep
	/// ends, so it only stops the same object being hit twice within one call.
	/// </summary>
	private List<GameObject> hitList = new List<GameObject>();

	public bool isFirstHit = true;

	private void Awake()
	{
		// Puts the weapon on layer 10, which is one of the two layers in the sweeps' mask.
		gameObject.layer = 10;
	}

	/// <summary>
	/// Empty in this class; virtual so a subclass can override it.
	/// </summary>
	public virtual void startAttack(int groupindex=0)
	{
	}

	public virtual void endAttack()
	{
	}

	public virtual void radiusAttack(int groupindex, bool bSim = false)
	{
	}

	public virtual void setSphereRadius(float radius)
	{
	}
	
	public void checkHit( int skillID, Collider collider, ATTACK attackType= ATTACK.NONE, float pDistance = 0 , float FixSkillAP = 0, float saOffence = 0)
	{
		// Cached on first use; every later call reuses this Pawn.
		if (pawn == null)
			pawn = owner.GetComponentInChildren<Pawn>();

		// For a player pawn, only the owning client decides hits; a peer's copy returns here. NPC
		// attackers continue.
		if(!pawn.bNPC && owner.GetComponentInChildren<PlayerController>().netPlayerType == NET_PLAYER.PEER)
		{
			return;
		}

		//피격된 곳은 몇차로 리턴
		if (collider.gameObject.CompareTag("Chest") && !pawn.bNPC)
		{
			// Chests are handled before the PAWN tag test because they fail it. NPCs skip this
			// branch, and their chest hits then stop at the tag check.
			collider.gameObject.GetComponent<ChestManager>().ChestHit();
			return;
		}

		//PAWN 아니면 리턴
		if (!collider.gameObject.CompareTag("PAWN"))
		{
			return;
		}

		//같은 팀이면 리턴
		if (collider.gameObject.GetComponent<Pawn>().teamType == pawn.teamType &&
			pawn.teamType != TEAM_TYPE.ALL_ENEMY)
		{
			return;
		}

		if (isHitList(collider.gameObject))
		{
			return;
		}
		HitProc hit = collider.gameObject.GetComponentInChildren<HitProc>(); 
		
		if(hit)
		{
			Controller cont = owner.GetComponentInChildren<Controller>();

			if(cont != null)
			{

				if(hit.pawn.targetable())
				{
					// 스킬 테이블 NPC PC 분리
					if (Data.GetInstance().SKILL_Dic.ContainsKey(pawn.nUseSkillIndex) || FixSkillAP != 0f)
					{
						// With no fixed AP, push comes from column 11 of the skill row, and 0
						// there falls back to 1. For example, "2.5" gives 2.5 and "0" gives 1.
						// InvariantCulture keeps the dot as the decimal separator whatever the
						// device locale.
						if (FixSkillAP == 0f)
						{
							List<string> skillDatas = Data.GetInstance().SKILL_Dic[pawn.nUseSkillIndex];
							if (float.Parse(skillDatas[11], CultureInfo.InvariantCulture) != 0f)
							{
								pushDistance = float.Parse(skillDatas[11], CultureInfo.InvariantCulture);
							}
							else
							{
								pushDistance = 1f;
							}
						}
						else
						{
							// With a fixed AP, the caller's pDistance is used instead, and 0 again
							// means 1.
							if(pDistance == 0f)
								pushDistance = 1f;
							else
								pushDistance = pDistance;
						}
                        

                        // For the locally owned player, crit and damage are computed here and the
                        // hit is sent to the server instead of being applied directly. Immortal
                        // targets are dropped before any of this.
                        if (owner.GetComponentInChildren<PlayerController>() != null && owner.GetComponentInChildren<PlayerController>().netPlayerType == NET_PLAYER.OWNER)
                        {
                            if (hit.pawn.curState == CALRERO.CHAR_STATE.IMMORTAL)
                                return;

							hit.AttackergroupIndex = groupIndex;
							bool CRI = hit.calCRI(pawn);
							int damage = hit.calcDamage(pawn, FixSkillAP);
							// The owner path therefore always sends a push of 0, whatever was
							// chosen above.
							pushDistance = 0f;

							pawn.WaitRPToPoint();
							hit.PreHitcheck(groupIndex, owner, skillID); // 실제로 때린 무기도 맞는 애니메이션을 실행 해야하기 때문에

							// 피격 시 카운트어택 발생 인자값 변경 (피격 대상UID, 카운터 스킬ID) -> (정상 스킬ID, 카운터스킬ID)
							if (owner.GetComponentInChildren<PlayerController>().CountattackOriSkillID != 0)
							{
								NetClient.GetInstance().SendCS_HIT(
								pawn, hit.pawn,
								attackType != 0 ? attackType : cont.curAttackType,
								pushDistance,
								damage,
								(hit.superArmored(pawn.gameObject, saOffence) ? 1 : 0),
								(CRI ? 1 : 0),
								owner.GetComponentInChildren<PlayerController>().CountattackOriSkillID,
								skillID,
								groupIndex,
                                pawn.nChargingStep);
							}
							else
							{
								NetClient.GetInstance().SendCS_HIT(
								pawn, hit.pawn,
								attackType != 0 ? attackType : cont.curAttackType,
								pushDistance,
								damage,
								(hit.superArmored(pawn.gameObject, saOffence) ? 1 : 0),
								(CRI ? 1 : 0),
								skillID, 0,
								groupIndex,
                                pawn.nChargingStep);
							}
						
						// 피버모드 체크
							if (collider.gameObject.GetComponent<Pawn>())
							{
								pawn.CheckFeverMode();
							}
                        }
                        else if (owner.GetComponentInChildren<AIController>() != null && GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY && hit.pawn.gameObject.GetComponentInChildren<PlayerController>().netPlayerType == NET_PLAYER.OWNER)
                        {
                            NetClient.GetInstance().SendCS_HIT(
                               pawn, hit.pawn,
                               attackType != 0 ? attackType : cont.curAttackType,
                               0,
                               0,
                               (hit.superArmored(pawn.gameObject, saOffence) ? 1 : 0),
                               0,
                               skillID, 0,
                               groupIndex,
                               pawn.nChargingStep);
                            
                            // 지지자 피버사용
                            if (collider.gameObject.GetComponent<Pawn>())
                            {
                                pawn.CheckFeverMode();
                            }
                        }
						else
						{

							// Reaching this point with an AI attacker in BATTLE_PARTY means the
							// target is not locally owned, so nothing is done for it here.
							if (owner.GetComponentInChildren<AIController>() != null && GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY && hit.pawn.gameObject.GetComponentInChildren<PlayerController>().netPlayerType != NET_PLAYER.OWNER)
                                return;


							
							// The remaining cases apply the hit locally through PreHitcheck and
							// then Hit.
							hit.PreHitcheck(groupIndex, owner, skillID);	// 실제로 때린 무기도 맞는 애니메이션을 실행 해야하기 때문에

							if(attackType != 0)
								hit.Hit(groupIndex, owner, attackType, pushDistance, saOffence, false, 0, FixSkillAP, 0, 0, -1, skillID);
							else
								hit.Hit(groupIndex, owner, cont.curAttackType, pushDistance, saOffence, false, 0, FixSkillAP, 0, 0, -1, skillID);


                            //화면 흔들림 처리
                            if (FixSkillAP == 0f)
                            {
                                // The shake type comes from column 63 of the attacker's current
                                // skill row. Fixed-AP hits skip the shake entirely.
                                List<string> skillDatas = Data.GetInstance().SKILL_Dic[owner.GetComponent<Pawn>().nUseSkillIndex];
                                int CameraShaketype = int.Parse(skillDatas[63]);
                                if ( Camera.main != null && !owner.GetComponent<Pawn>().bDataPawn)
                                {
                                    CameraShake MainCameraShake = Camera.main.GetComponent<CameraShake>();
                                    // No new shake starts while one is already running, while
                                    // BossdieFOV is nonzero, or on LOW quality. Shake types other
                                    // than 1–4 do nothing.
                                    if (MainCameraShake && !MainCameraShake.IsShaking() && GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>().BossdieFOV == 0f
                                        && OptionManager.Instance.QUALITY != QUALITY_CODE.LOW)
                                    {
                                        switch (CameraShaketype)
                                        {
                                            case 1:
                                                MainCameraShake.Shake(
                                                CameraShake.ShakeType.CameraMatrix,
                                                2,
                                                Vector3.one,
                                                Vector3.one * 0.2f,
                                                0.1f,
                                                60,
                                                0.1f,
                                                1,
                                                true);
                                                break;
                                            case 2:
                                                Camera.main.GetComponent<CameraShake>().Shake(
                                                CameraShake.ShakeType.CameraMatrix,
                                                2,
                                                Vector3.one,
                                                Vector3.one * 0.1f,
                                                0.3f,
                                                60,
                                                0.1f,
                                                1,
                                                true);
                                                break;
                                            case 3:
                                                Camera.main.GetComponent<CameraShake>().Shake(
                                                CameraShake.ShakeType.CameraMatrix,
                                                3,
                                                new Vector3(0.5f, 1.2f, 0.5f),
                                                Vector3.one * 0.1f,
                                                0.8f,
                                                35, //shakeSpeed
                                                0.6f,
                                                1,
                                                true);
                                                break;
                                            case 4:
                                                Camera.main.GetComponent<CameraShake>().Shake(
                                                CameraShake.ShakeType.CameraMatrix,
                                                3,
                                                new Vector3(0.5f, 1.2f, 0.5f),
                                                Vector3.one * 0.1f,
                                                0.8f,
                                                35, //shakeSpeed
                                                0.7f,
                                                1,
                                                true);
                                                break;
                                        }
                                    }
                                }
                            }

							// Adds each target to the pawn's InUseSkillHitList only once.
							if (!isUseSkillHitList(collider.gameObject))
							{
								pawn.InUseSkillHitList.Add(collider.gameObject);
							}
                            
							// 피버모드 체크
							if (collider.gameObject.GetComponent<Pawn>())
							{
								pawn.CheckFeverMode();
							}
						}
					}

				}
			}
		}
	}

	bool isHitList(GameObject hitGO)
	{
		return false;
	}

	bool isUseSkillHitList(GameObject hitGO)
	{
		// Linear scan with reference equality over the pawn's list.
		for (int k = 0; k < pawn.InUseSkillHitList.Count; k++)
		{
			if (hitGO == pawn.InUseSkillHitList[k])
			{
				return true;
			}
		}
		return false;
	}

	/// Weapon HIT CHECK AREA ///

	public void CheckWeaponHit(Vector3 targetpos, float RadiusLimit = 0, float AngleLimit = 0)
	{
		// Sphere-and-cone sweep around targetpos. RadiusLimit is the sphere radius (default 3) and
		// AngleLimit is the full cone width (default 90); passing 0 keeps the default.
		if (pawn == null)
			pawn = owner.GetComponentInChildren<Pawn>();

		// Sphere check 거리
		float fDis;
		// Circle check 각도
		float fAngle;
		float fFitAngle = 3f;
		float fFovAngle = 90f;
		// 입력값 있으면 입력값으로 계산
		if(RadiusLimit != 0f)
			fFitAngle = RadiusLimit;
		if(AngleLimit != 0f)
			fFovAngle = AngleLimit;

		// 무기 슈팅순간 주변 유닛 탐색
		LayerMask mask = (1 << 10 | 1 << 21);

		// The mask is (1<<10)|(1<<21) = 1024 + 2097152 = 2098176, which selects layers 10 and 21.
		Collider[] colliders = Physics.OverlapSphere(targetpos, fFitAngle, (int)mask);        // mask 와 겹치는 collider 가져옴

		// 주변 유닛 순환
		for (int i = 0; i < colliders.Length; i++)
		{
			//##### 자기 자신은 제외!!! #####//
			if (colliders[i].gameObject == owner)
				continue;


			// Sphere Check
			fDis = Vector3.Distance(targetpos, colliders[i].gameObject.transform.position);
			// OverlapSphere returns colliders whose bounds touch the sphere; this keeps only those
			// whose transform position also lies inside it.
			if(fDis <= fFitAngle)
			{
				// The test treats the angle as wrapping at 360 around the owner's forward
				// direction. With the default 90, angles up to 45 or from 315 pass.
				fAngle = owner.GetComponentInChildren<Controller>().ContAngle(owner.transform.forward, (colliders[i].gameObject.transform.position - targetpos));

				// Circle Angle Check
				if (fAngle <= fFovAngle/2 || fAngle >= 360- fFovAngle/2)
				{
					// 이미 했던 타겟들 제외
					for (int k=0; k<hitList.Count; k++)
					{
						// 같은 값 찾았으면 pass..
						if (hitList[k].gameObject.Equals(colliders[i].gameObject))
						{
							FindSameValue = true;
							break;
						}
					}
					// The flag is reset before the next collider, so it only ever describes the
					// current one.
					if (FindSameValue)
					{
						FindSameValue = false;
					}
					else
					{
						// 무기위치에서 히트체크
						checkHit(pawn.nUseSkillIndex, colliders[i], ATTACK.NOPUSH);
						// Recorded after checkHit whether or not the hit was accepted, so a second
						// collider on the same object in this sweep is skipped.
						hitList.Add(colliders[i].gameObject);
					}
				}
			}	
		}
		// Cleared so the next sweep can hit the same targets again.
		hitList.Clear();
	}

	public void CheckWeaponHitCapsule(Vector3 startpos, Vector3 endpos, Vector3 direction, float fRadius, float skillDistanceLim)
	{
		// Capsule sweep from startpos to endpos along direction with unlimited cast distance.
		// Range is limited instead by skillDistanceLim, measured from startpos to each hit
		// object's position.
		if (pawn == null)
			pawn = owner.GetComponentInChildren<Pawn>();

		// 무기 슈팅순간 주변 유닛 탐색
		LayerMask mask = (1 << 10 | 1 << 21);

		RaycastHit[] colliders = Physics.CapsuleCastAll(startpos,endpos,fRadius, direction, Mathf.Infinity, mask);

		// 주변 유닛 순환
		for (int i = 0; i < colliders.Length; i++)
		{
			//##### 자기 자신은 제외!!! #####//
			if (colliders[i].collider == owner.transform.collider)
				continue;

			if (Vector3.Distance(startpos, colliders[i].collider.transform.position) > skillDistanceLim)
				continue;

			// 이미 했던 타겟들 제외
			for (int k = 0; k < hitList.Count; k++)
			{
				// 같은 값 찾았으면 pass..
				if (hitList[k].gameObject.Equals(colliders[i].collider.gameObject))
				{
					FindSameValue = true;
					break;
				}
			}
			// Same per-sweep duplicate handling as the sphere sweep: the flag is reset, and each
			// new object is checked once and recorded.
			if (FindSameValue)
			{
				FindSameValue = false;
			}
			else
			{
				// 무기위치에서 히트체크
				checkHit(pawn.nUseSkillIndex, colliders[i].collider, ATTACK.NOPUSH);
				hitList.Add(colliders[i].collider.gameObject);
			}
		}
		// Cleared at the end, so duplicates are only filtered within a single cast.
		hitList.Clear();
	}
}
