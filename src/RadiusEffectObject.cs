/*
 * A trigger sphere that applies an area effect to pawns that touch it. One of the two InitObjInfo
 * overloads must fill in its settings before ActiveObj turns the collider on. OnTriggerEnter and
 * OnTriggerStay both call checkHit. For NORMAL_ATTACK it applies buff zones; for other purposes it
 * deals damage, or, when an explosion range was set, sweeps the area in CheckWeaponHit and
 * destroys itself. hitList keeps each object from being handled again until a periodic reset
 * clears it. SelfDelayDestroy ends the object after DestroyTime.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;

public class RadiusEffectObject : MonoBehaviour
{
	// 누가 쏘았는가?
	public GameObject owner;

	/// <summary>
	/// Stays off until ActiveObj or DelayActive gives it ShpereRadius as its radius and enables it.
	/// </summary>
	public SphereCollider Sphere;
	public float ShpereRadius;
	public float pushDistance = 1;

	/// <summary>
	/// Objects already handled. Without it, OnTriggerStay would reapply the effect on every physics
	/// step while a pawn stays inside.
	/// </summary>
	public List<GameObject> hitList = new List<GameObject>();

	public CALRERO.OBJECT_PURPOSE Purpose;
	public float FixskillAP;
	public CALRERO.ATTACK attackType;

	public float superamor = 0.0f;

	/// <summary>
	/// Zero switches the collider on at once and never clears hitList. Any other value delays
	/// activation by that many seconds and then clears hitList on the same period.
	/// </summary>
	public float ResetTime;
	public int nbuffID;
	public float DestroyTime;

	public int BuffType;

	private bool _bSim;
	private int thisSkillIndex;
	private bool bAddOriSkillBuff;

	/// <summary>
	/// Because Stay also reaches checkHit, a pawn still inside after hitList is cleared gets hit
	/// again.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		checkHit(other, _bSim);
	}

	void OnTriggerEnter(Collider other)
	{
		checkHit(other, _bSim);
	}

	void OnTriggerExit(Collider other)
	{
		// Only non-simulated buff zones undo their effect when a pawn leaves; attack objects
		// ignore exits.
		if (Purpose != CALRERO.OBJECT_PURPOSE.NORMAL_ATTACK || _bSim == true)
			return;
		if (isHitList(other.gameObject))
		{
			hitList.Remove(other.gameObject);
			other.gameObject.GetComponentInChildren<Controller>().OutBuffZone(nbuffID);
		}

		return;
	}

	// 지형지물 생성
	public void InitObjInfo(GameObject OBJOwner, CALRERO.OBJECT_PURPOSE Type, CALRERO.ATTACK ATType, float SkillLevelID, float Radius, float looptime, float Destroy, float superamorOffence, int skillLevel, float RadiusAttackRange, string EffectName, int soundindex, int skillindex, int skillbuffadd, bool bSim = false)
	{
		// Terrain overload; call it before ActiveObj, which reads ShpereRadius, ResetTime and
		// DestroyTime. SkillLevelID is stored as FixskillAP and later passed as the skill attack
		// value.
		_bSim = bSim;
		owner = OBJOwner;
		Purpose = Type;
		attackType = ATType;
		FixskillAP = SkillLevelID;

		ShpereRadius = Radius;
		ResetTime = looptime;
		DestroyTime = Destroy;
		superamor = superamorOffence;

		thisSkillIndex = skillindex;

		// A nonzero range turns contact damage into an explosion. The first valid pawn contact
		// runs CheckWeaponHit over AttackRange and destroys the object.
		if (RadiusAttackRange != 0)
		{
			AttackRange = RadiusAttackRange;
			bExplosion = true;
		}
		// The value "0" for the effect name and 0 for the sound index both mean none is played at
		// explosion.
		DestroyEffectName = EffectName;
		SoundIndex = soundindex;

		// Only the value 1 enables the extra skill buff; any other value disables it.
		if (skillbuffadd == 1)
		{
			bAddOriSkillBuff = true;
		}
		else
		{
			bAddOriSkillBuff = false;
		}
	}
	
	// 버프구역 생성
	public void InitObjInfo(GameObject OBJOwner, CALRERO.OBJECT_PURPOSE Type, float Radius, float looptime, float Destroy, int buff, int type, int skillindex, int skillbuffadd, bool bSim = false)
	{
		// Buff-zone overload; attackType, FixskillAP, superamor and the explosion fields keep
		// whatever values they already hold.
		_bSim = bSim;
		owner = OBJOwner;
		Purpose = Type;

		ShpereRadius = Radius;
		ResetTime = looptime;
		DestroyTime = Destroy;
		nbuffID = buff;
		BuffType = type;

		thisSkillIndex = skillindex;

		if (skillbuffadd == 1)
		{
			bAddOriSkillBuff = true;
		}
		else
		{
			bAddOriSkillBuff = false;
		}
	}

	// 액티브
	public void ActiveObj()
	{
		// With ResetTime 1 and DestroyTime 5, the collider turns on at 1s, hitList is cleared
		// around 2s, 3s and 4s, and the object is destroyed at 5s. The delay counts against the
		// lifetime, because both timers start now.
		if (ResetTime == 0)
		{
			Sphere.radius = ShpereRadius;
			Sphere.enabled = true;

			StartCoroutine(SelfDelayDestroy());
		}
		else
		{
			StartCoroutine(SelfDelayDestroy());
			StartCoroutine("DelayActive");
		}
	}

	[System.Reflection.Obfuscation(Exclude = true)]
	IEnumerator DelayActive()
	{
		yield return new WaitForSeconds(ResetTime);

		Sphere.radius = ShpereRadius;
		Sphere.enabled = true;
		StartCoroutine(HitlistResetLoop());
	}

	// 충돌을 했을때
	public void checkHit(Collider collider, bool bSim)
	{
		// A missing or dead owner removes the object on its first contact. The return is needed
		// because Destroy only takes effect at the end of the frame.
		if (!owner || owner.GetComponentInChildren<Pawn>().curState == CALRERO.CHAR_STATE.DIE)
		{
			Destroy(this.gameObject);
			return;
		}

		// In BATTLE mode, contacts do nothing unless the sub mode is 1VS1_BOT.
		if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
		{
			return;
		}

		// Only non-trigger colliders count, so overlapping zones and sensors are ignored.
		if (collider.isTrigger)
		{
			return;
		}
		if (Purpose == CALRERO.OBJECT_PURPOSE.NORMAL_ATTACK)
		{
			if (!collider.gameObject.CompareTag("PAWN"))
				return;

			// The pawn is recorded before the team checks below. A rejected same-team pawn
			// therefore stays listed and is not checked again until the list is cleared.
			if (!isHitList(collider.gameObject))
			{
				hitList.Add(collider.gameObject);

				// Types 3 and 6 run identical code. They apply nbuffID to targetable pawns outside
				// the owner's team, either NPCs or any non-owner pawn in BATTLE or EXPEDITION. An
				// ALL_ENEMY owner treats every pawn as a foe.
				if (BuffType == 3)	//범위버프
				{
					if (collider.gameObject.GetComponent<Pawn>().bNPC || ((GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE || GAME.GetInstance().playMode == CALRERO.PLAY_MODE.EXPEDITION) && collider.gameObject != owner))
					{
						if (collider.gameObject.GetComponent<Pawn>().teamType == owner.GetComponent<Pawn>().teamType && owner.GetComponent<Pawn>().teamType != CALRERO.TEAM_TYPE.ALL_ENEMY)
						{
							return;
						}
						if (collider.gameObject.GetComponentInChildren<Pawn>().targetable())
						{
							collider.gameObject.GetComponentInChildren<Controller>().InBuffZone(nbuffID, owner.GetComponent<Pawn>(), bSim);
						}
					}
				}
				else if (BuffType == 6)//범위디버프
				{
					if (collider.gameObject.GetComponent<Pawn>().bNPC || ((GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE || GAME.GetInstance().playMode == CALRERO.PLAY_MODE.EXPEDITION) && collider.gameObject != owner))
					{
						if (collider.gameObject.GetComponent<Pawn>().teamType == owner.GetComponent<Pawn>().teamType && owner.GetComponent<Pawn>().teamType != CALRERO.TEAM_TYPE.ALL_ENEMY)
						{
							return;
						}
						if (collider.gameObject.GetComponentInChildren<Pawn>().targetable())
						{
							collider.gameObject.GetComponentInChildren<Controller>().InBuffZone(nbuffID, owner.GetComponent<Pawn>(), bSim);
						}
					}
				}
				else
				{//셀프 버프설정
					// For other buff types, the buff goes to the owner, with no source pawn,
					// whenever the owner or a teammate enters.
					if (collider.gameObject == owner || (collider.gameObject.GetComponent<Pawn>().teamType == owner.GetComponent<Pawn>().teamType && owner.GetComponent<Pawn>().teamType != CALRERO.TEAM_TYPE.ALL_ENEMY))
					{
						owner.GetComponentInChildren<Controller>().InBuffZone(nbuffID, null, false);
					}
				}
			}
		}
		else
		{
			// Chests are hit on every enter and stay callback, since they never go into hitList.
			if(collider.gameObject.CompareTag("Chest"))
			{
				collider.gameObject.GetComponent<ChestManager>().ChestHit();
				return;
			}
			if (!collider.gameObject.CompareTag("PAWN"))
				return;

			// Outside BATTLE and EXPEDITION, only NPC pawns can be damaged.
			if (!(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE || GAME.GetInstance().playMode == CALRERO.PLAY_MODE.EXPEDITION) && !collider.gameObject.GetComponentInChildren<Pawn>().bNPC)
			{
				return;
			}

			if (collider.gameObject.GetComponent<Pawn>().teamType == owner.GetComponent<Pawn>().teamType && owner.GetComponent<Pawn>().teamType != CALRERO.TEAM_TYPE.ALL_ENEMY)
			{
				return;
			}
			if (collider.gameObject == owner)
			{
				return;
			}
			if (collider.gameObject.GetComponentInChildren<Pawn>().targetable() == false)
			{
				return;
			}

			// Explosions skip hitList entirely, because the sweep destroys this object.
			if (bExplosion)
			{
				CheckWeaponHit(this.gameObject.transform.position, AttackRange);
				return;
			}

			if (!isHitList(collider.gameObject))
			{
				hitList.Add(collider.gameObject);

				HitProc targetHP = collider.gameObject.GetComponentInChildren<HitProc>();
				if (targetHP)
				{
					// A PEER owner only replays the hit through HitforRE with true. An OWNER
					// computes crit and damage locally and may add the skill's original buff. Any
					// other owner uses HitforRE with false.
					if (owner.GetComponentInChildren<PlayerController>().netPlayerType == NET_PLAYER.PEER)
					{
						targetHP.HitforRE(owner, attackType, pushDistance, FixskillAP, thisSkillIndex, this.gameObject.transform.position, superamor, true);
					}
					else
					{
						Controller ownerController = owner.GetComponentInChildren<Controller>();
						if (ownerController && targetHP.pawn.targetable())
						{
							if (owner.GetComponentInChildren<PlayerController>() != null && owner.GetComponentInChildren<PlayerController>().netPlayerType == NET_PLAYER.OWNER)
							{
								targetHP.calCRI(owner.GetComponentInChildren<Pawn>());
								targetHP.calcDamage(owner.GetComponentInChildren<Pawn>(), FixskillAP);

								Pawn pc = owner.GetComponent<Pawn>();
								pc.WaitRPToPoint();
								if (bAddOriSkillBuff)
								{
									targetHP.PreHitcheck(0, owner.gameObject, thisSkillIndex, false);
								}
							}
							else
							{
								targetHP.HitforRE(owner, attackType, pushDistance, FixskillAP, thisSkillIndex, this.gameObject.transform.position, superamor, false);
							}
						}
					}
				}
			}
		}
	}

	string DestroyEffectName = "0";
	int SoundIndex;

	// 투사체 없어질때 폭파무기 처리
	float AttackRange;
	bool bExplosion = false;

	/// <summary>
	/// With RadiusLimit 0 the sweep radius defaults to 3.
	/// </summary>
	public void CheckWeaponHit(Vector3 targetpos, float RadiusLimit = 0)
	{
		float distance;
		float check = 3;

		if (RadiusLimit != 0)
		{
			check = RadiusLimit;
		}

		// Only colliders on layers 10 and 21 are returned.
		LayerMask whatIsTarget = (LayerMask)((1 << 10) | (1 << 21));

		Collider[] hitColliders = Physics.OverlapSphere(targetpos, check, whatIsTarget);

		foreach (Collider col in hitColliders)
		{
			if (col.gameObject.CompareTag("Chest"))
			{
				col.gameObject.GetComponent<ChestManager>().ChestHit();
				continue;
			}
			if (!col.gameObject.CompareTag("PAWN"))
				continue;

			// In other play modes, non-NPC pawns are skipped and the remaining targets are still
			// checked.
			if ((GAME.GetInstance().playMode != CALRERO.PLAY_MODE.BATTLE && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.LOAD_OF_MASTER && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.EXPEDITION) && !col.gameObject.GetComponentInChildren<Pawn>().bNPC)
			{
				continue;
			}

			if (col.gameObject.GetComponent<Pawn>().teamType == owner.GetComponent<Pawn>().teamType && owner.GetComponent<Pawn>().teamType != CALRERO.TEAM_TYPE.ALL_ENEMY)
			{
				continue;
			}
			if (col.gameObject == owner)
			{
				continue;
			}
			if (col.gameObject.GetComponentInChildren<Pawn>().targetable() == false)
			{
				continue;
			}

			// OverlapSphere tests collider bounds, but this distance is measured to the target's
			// pivot. A large pawn touching the sphere with its centre 3.5 away from a radius of 3
			// is skipped.
			distance = Vector3.Distance(targetpos, col.gameObject.transform.position);
			if (distance > check)
				continue;

			HitProc targetHP = col.gameObject.GetComponentInChildren<HitProc>();

			if (targetHP)
			{
				if (owner.GetComponentInChildren<PlayerController>().netPlayerType == NET_PLAYER.PEER)
				{
					targetHP.HitforRE(owner, attackType, pushDistance, FixskillAP, thisSkillIndex, this.gameObject.transform.position, superamor, true);
				}
				else
				{
					Controller ownerController = owner.GetComponentInChildren<Controller>();
					if (ownerController && targetHP.pawn.targetable())
					{
						if (owner.GetComponentInChildren<PlayerController>() != null && owner.GetComponentInChildren<PlayerController>().netPlayerType == NET_PLAYER.OWNER)
						{
							bool isFinal = targetHP.calCRI(owner.GetComponentInChildren<Pawn>());
							int damage = targetHP.calcDamage(owner.GetComponentInChildren<Pawn>(), FixskillAP);

							Pawn pc = owner.GetComponent<Pawn>();
							pc.WaitRPToPoint();
							if (bAddOriSkillBuff)
							{
								targetHP.PreHitcheck(0, owner.gameObject, thisSkillIndex, false);
							}
						}
						else
						{
							targetHP.HitforRE(owner, attackType, pushDistance, FixskillAP, thisSkillIndex, this.gameObject.transform.position, superamor, false);
						}
					}
				}
			}
		}

		// The effect is loaded from "effect/" plus the name and placed at this object's position
		// and rotation.
		if (!DestroyEffectName.Equals("0"))
		{
			GameObject e = ResManager.Instance.Load("effect/" + DestroyEffectName) as GameObject;
			if (e != null)
			{
				e.transform.position = transform.position;
				e.transform.rotation = transform.rotation;
			}
		}

		if (SoundIndex != 0)
		{
			SoundManager.GetInstance().Play(SoundIndex, this.gameObject.transform, true);
		}

		// The object is destroyed whether or not anything was hit.
		Destroy(this.gameObject);
	}

	/// <summary>
	/// This loop runs until the object is destroyed, which also stops its coroutines.
	/// </summary>
	IEnumerator HitlistResetLoop()
	{
		while (true)
		{
			yield return new WaitForSeconds(ResetTime);

			hitList.Clear();
		}
	}

	IEnumerator SelfDelayDestroy()
	{
		yield return new WaitForSeconds(DestroyTime);

		// Each listed pawn that still exists and has a Controller has the zone buff removed before
		// the object goes. Destroyed entries fail the Unity bool check.
		if (Purpose == CALRERO.OBJECT_PURPOSE.NORMAL_ATTACK)
		{
			for (int i = 0; i < hitList.Count; i++)
			{
				if (hitList[i] && hitList[i].GetComponentInChildren<Controller>())
				{
					hitList[i].GetComponentInChildren<Controller>().OutBuffZone(nbuffID);
				}
			}
		}

		Destroy(this.gameObject);
	}

	/// <summary>
	/// A linear scan by reference, with the same result as hitList.Contains.
	/// </summary>
	bool isHitList(GameObject hitGO)
	{
		for (int i = 0; i < hitList.Count; i++)
		{
			if (hitGO == hitList[i])
				return true;
		}
		return false;
	}
}
