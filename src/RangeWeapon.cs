/*
 * A ranged weapon that builds projectiles from table rows. The skill row's column 50 selects the
 * projectile row and column 51 gives the size. The prefab "Weapon/" plus projectile column 0 is
 * instantiated and given a Projectile component. Locally owned shots also report the skill index
 * to NetClient.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class RangeWeapon : Weapon
{
	Object projectileRes;
	/// <summary>
	/// Set in Start; SimSpawnProjectile fetches it again while it is still null.
	/// </summary>
	Controller con;

	void Start()
	{
		con = owner.GetComponentInChildren<Controller>();
	}

	public override void startAttack(int groupindex = 0)
	{
		// Fires only while the owner pawn's current attack type is RANGE.
		if (owner.GetComponent<Pawn>().CurAttackType != (int)CALRERO.ATTACK.RANGE)
		{
			return;
		}
		fire();
	}

	public override void endAttack()
	{
	}

	/// <summary>
	/// Apart from the type check, it has no area effect.
	/// </summary>
	public override void radiusAttack(int groupindex, bool bSim = false)
	{
		if (owner.GetComponent<Pawn>().CurAttackType != (int)CALRERO.ATTACK.RANGE)
		{
			return;
		}
	}

	void fire()
	{
		spawnProjectile();
	}

	/// <summary>
	/// Rebuilds a projectile for a given skill index, always through the long init overload, with
	/// zero attack value, a zero final float and false. It sends nothing over the network.
	/// </summary>
	public void SimSpawnProjectile(int skillIndex)
	{
		if (owner != null)
		{
			if (con == null)
			{
				con = owner.GetComponentInChildren<Controller>();
			}

			if (con == null)
			{
				return;
			}

			List<string> projectileData = Data.GetInstance().SKILL_Dic[skillIndex];
			// Invariant culture parses "1.5" as 1.5 even on devices that use a comma as the
			// decimal separator.
			float size = float.Parse(projectileData[51], CultureInfo.InvariantCulture);
			projectileData = Data.GetInstance().PROJECTILE_Dic[int.Parse(projectileData[50])];

			projectileRes = ResManager.Instance.LoadOnly("Weapon/" + projectileData[0]);
			GameObject proj = Instantiate(projectileRes) as GameObject;
			Projectile projectile = proj.AddComponent<Projectile>();

			// NPC shots start at the weapon's transform; player shots start at the pawn's
			// position.
			if (owner.GetComponent<Pawn>().bNPC)
			{
				proj.transform.position = this.transform.position;
			}
			else
			{
				proj.transform.position = owner.GetComponent<Pawn>().transform.position;
			}

			projectile.init(skillIndex, con, this, float.Parse(projectileData[7], CultureInfo.InvariantCulture), int.Parse(projectileData[13]), float.Parse(projectileData[6], CultureInfo.InvariantCulture), 
							projectileData[15], projectileData[14], float.Parse(projectileData[11], CultureInfo.InvariantCulture), int.Parse(projectileData[3]), size, float.Parse(projectileData[5], CultureInfo.InvariantCulture), float.Parse(projectileData[4], CultureInfo.InvariantCulture),
							0, 0, false);

		}

	}

	void spawnProjectile()
	{
		// Indexing throws KeyNotFoundException if the skill or projectile id is missing from the
		// tables.
		List<string> projectileData = Data.GetInstance().SKILL_Dic[owner.GetComponent<Pawn>().nUseSkillIndex];
		float size = float.Parse(projectileData[51], CultureInfo.InvariantCulture);
		projectileData = Data.GetInstance().PROJECTILE_Dic[int.Parse(projectileData[50])];
		
		projectileRes = ResManager.Instance.LoadOnly("Weapon/"+projectileData[0]);
		GameObject proj = Instantiate(projectileRes) as GameObject;
		Projectile projectile = proj.AddComponent<Projectile>();

		if (owner.GetComponent<Pawn>().bNPC)
		{
			proj.transform.position = this.transform.position;
		}
		else
		{
			proj.transform.position = owner.GetComponent<Pawn>().transform.position;
		}

		// Projectile type "4" uses the targeted overload, aimed at con.targetPC. Every other type
		// uses the long overload, whose final flag is true only for type 5.
		if (projectileData[2].Equals("4"))
		{
			projectile.init(owner.GetComponent<Pawn>().nUseSkillIndex, con, this, float.Parse(projectileData[9], CultureInfo.InvariantCulture), float.Parse(projectileData[6], CultureInfo.InvariantCulture), con.targetPC, owner.GetComponent<Pawn>().SkillAp, float.Parse(projectileData[11], CultureInfo.InvariantCulture), projectileData[15], int.Parse(projectileData[17]));
		}
		else
		{
			projectile.init(owner.GetComponent<Pawn>().nUseSkillIndex, con, this, float.Parse(projectileData[7], CultureInfo.InvariantCulture), int.Parse(projectileData[13]), float.Parse(projectileData[6], CultureInfo.InvariantCulture),
							projectileData[15], projectileData[14], float.Parse(projectileData[11], CultureInfo.InvariantCulture), int.Parse(projectileData[3]), size, float.Parse(projectileData[5], CultureInfo.InvariantCulture), float.Parse(projectileData[4], CultureInfo.InvariantCulture), 
			                owner.GetComponent<Pawn>().SkillAp, float.Parse(projectileData[1], CultureInfo.InvariantCulture), int.Parse(projectileData[2]) == 5);
		}

		PlayerController pc = con as PlayerController;
		// A controller that is not a PlayerController casts to null, so only an OWNER player
		// controller sends the shot.
		if(pc && pc.netPlayerType == NET_PLAYER.OWNER)
		{
			NetClient.GetInstance().SendProjectile(pc.pawn.nUseSkillIndex);
		}
	}
}
