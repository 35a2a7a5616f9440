using CALRERO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Common base of PlayerController and AIController: the pawn and its animator, the weapons that
/// make the attacks, the debuff flags that buffs set, gravity for the character controller, and
/// the skill, hit and charging sounds. The subclasses hook in through the virtual members.
/// </summary>
public class Controller : MonoBehaviour
{
	// Stick dead zone and short delay used by PlayerController.
	public const float MOVESPEED = 0.1f;

	// Skill table columns of the sounds: cast (slot 0), hit (slot 1) and voice (slot 2).
	private const int SKILL_SOUND_COLUMN = 40;
	private const int SKILL_SOUND_SLOTS = 3;
	private const float GRAVITY = 20f;

	public Animator ator;
	public Pawn pawn;
	public Controller targetPC;
	public Weapon weapon;
	public Weapon subWeapon;
	public Weapon radiusWeapon;
	public Weapon rangeWeapon;
	public CutSceneManager cutSceneManager;
	public CameraWalkManager camWalker;
	public bool bPlayHoldCamAnim;
	public ATTACK curAttackType;
	public float superArmorOffence;
	public float superArmorDefence;
	// Percent change of the move speed, summed from the move buffs.
	public float MoveDebuff;
	public bool AddRootDebuff;
	public bool AddCurseDebuff;
	public bool bStopSkill;
	public float verticalSpeed;
	public CollisionFlags collisionFlags;

	private Color[] hitColorBackup;

	public virtual void releaseAttackOverride()
	{
	}

	public virtual void goStateOverride(int newState)
	{
	}

	public virtual void validHit()
	{
	}

	public virtual void startAttackAni_Redef(int attackType)
	{
	}

	/// <summary>
	/// Angle in degrees, 0 to 360 clockwise, from forward to dir on the ground plane.
	/// </summary>
	public float ContAngle(Vector3 forward, Vector3 dir)
	{
		float angle = (Mathf.Atan2(dir.x, dir.z) - Mathf.Atan2(forward.x, forward.z)) * Mathf.Rad2Deg;
		angle %= 360f;
		if (angle < 0f)
		{
			angle += 360f;
		}
		return angle;
	}

	public bool CheckElectricShok()
	{
		return this.pawn != null && this.pawn.curState == CHAR_STATE.ELECTRIC;
	}

	/// <summary>
	/// Pulls the character down while it is in the air; the last move's flags tell whether it
	/// stands on the ground.
	/// </summary>
	public void applyGravity()
	{
		if ((this.collisionFlags & CollisionFlags.CollidedBelow) != 0)
		{
			this.verticalSpeed = 0f;
		}
		else
		{
			this.verticalSpeed -= GRAVITY * Time.deltaTime;
		}
	}

	public void startAttack(int groupindex)
	{
		if (this.weapon != null)
		{
			this.weapon.startAttack(groupindex);
		}
	}

	public void startSubAttack(int groupindex)
	{
		if (this.subWeapon != null)
		{
			this.subWeapon.startAttack(groupindex);
		}
	}

	public void StartRangeAttack(int groupindex)
	{
		if (this.rangeWeapon != null)
		{
			this.rangeWeapon.startAttack(groupindex);
		}
	}

	public void radiusAttack(int groupindex)
	{
		if (this.radiusWeapon != null)
		{
			this.radiusWeapon.radiusAttack(groupindex, false);
		}
	}

	public void endAttack()
	{
		Weapon[] weapons = new Weapon[] { this.weapon, this.subWeapon, this.radiusWeapon, this.rangeWeapon };
		for (int i = 0; i < weapons.Length; i++)
		{
			if (weapons[i] != null)
			{
				weapons[i].endAttack();
			}
		}
	}

	/// <summary>
	/// Shows the skill's radius effect where the radius weapon last struck.
	/// </summary>
	public void StartRadiusEffect()
	{
		this.pawn.addEffect(true, true, null);
	}

	public void releaseAttack()
	{
		this.endAttack();
		this.releaseAttackOverride();
	}

	public void releaseMeleeWeaponAttacking()
	{
		if (this.weapon != null)
		{
			this.weapon.endAttack();
		}
		if (this.subWeapon != null)
		{
			this.subWeapon.endAttack();
		}
	}

	public void checkDieForKnock()
	{
		this.pawn.checkDie(false);
	}

	public void releaseKnockUpState()
	{
		this.releaseKnockState(CHAR_STATE.KNOCK_UP);
	}

	public void releaseKnockBackState()
	{
		this.releaseKnockState(CHAR_STATE.KNOCK_BACK);
	}

	private void releaseKnockState(CHAR_STATE state)
	{
		this.ator.SetBool("bKnock", false);
		if (this.pawn.curState == state)
		{
			this.pawn.changePawnState(CHAR_STATE.NORMAL);
		}
	}

	/// <summary>
	/// A buff zone (RadiusEffectObject) puts its buff effect on this pawn while it stands inside.
	/// </summary>
	public void InBuffZone(int buffID, Pawn caster, bool bSim)
	{
		this.pawn.BuffController.AddBuffQueue(buffID, this.pawn, "Ignore", caster != null ? caster : this.pawn, false, bSim);
	}

	public void OutBuffZone(int buffID)
	{
		this.pawn.BuffController.AddBuffQueue(buffID, this.pawn, "Ignore", this.pawn, true, false);
	}

	private int GetSkillSound(int slot)
	{
		List<string> skill;
		if (this.pawn == null || !Data.GetInstance().SKILL_Dic.TryGetValue(this.pawn.nUseSkillIndex, out skill) || skill.Count <= SKILL_SOUND_COLUMN + slot)
		{
			return 0;
		}
		int sound;
		int.TryParse(skill[SKILL_SOUND_COLUMN + slot], out sound);
		return sound;
	}

	public void PlaySkillSound(int slot)
	{
		SoundManager.GetInstance().Play(this.GetSkillSound(slot), base.transform);
	}

	public void StopSkillSound()
	{
		for (int i = 0; i < SKILL_SOUND_SLOTS; i++)
		{
			int sound = this.GetSkillSound(i);
			if (sound != 0)
			{
				// Play takes the index from 1 and StopTargetSound from 0.
				SoundManager.GetInstance().StopTargetSound(sound - 1, base.transform);
			}
		}
	}

	/// <summary>
	/// Plays the hit sound of the attacker's current skill on this character.
	/// </summary>
	public void playHitSound(Pawn attacker)
	{
		if (attacker != null && attacker.controller != null)
		{
			SoundManager.GetInstance().Play(attacker.controller.GetSkillSound(1), base.transform);
		}
	}

	public void playChargingSound(int step)
	{
		SoundManager.GetInstance().ChargingSoundPlay(step, base.transform);
	}

	public void StopChargingSound(int step)
	{
		SoundManager.GetInstance().StopChargingSoundPlay(step, base.transform);
	}

	/// <summary>
	/// Tints the character red for duration seconds.
	/// </summary>
	public void showHitEffect(float duration)
	{
		base.StartCoroutine(this.HitTint(duration));
	}

	private IEnumerator HitTint(float duration)
	{
		Renderer[] renderers = base.GetComponentsInChildren<Renderer>();
		// The colours are kept from the first hit, so overlapping tints restore the real ones.
		if (this.hitColorBackup == null || this.hitColorBackup.Length != renderers.Length)
		{
			this.hitColorBackup = new Color[renderers.Length];
			for (int i = 0; i < renderers.Length; i++)
			{
				this.hitColorBackup[i] = renderers[i].material.color;
			}
		}
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].material.color = Color.red;
		}
		yield return new WaitForSeconds(duration);
		for (int i = 0; i < renderers.Length; i++)
		{
			if (renderers[i] != null)
			{
				renderers[i].material.color = this.hitColorBackup[i];
			}
		}
	}
}
