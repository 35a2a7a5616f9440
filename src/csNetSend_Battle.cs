/*
 * Battle messages as fixed byte blocks: every struct uses sequential layout with Pack = 1, so its
 * fields sit back to back in declared order with no padding and its size is the sum of its fields.
 * Reordering, retyping or adding a field changes the bytes seen by whatever reads the block. Most
 * structs lead with the acting entity, followed by move, attack, skill, buff, damage-over-time or
 * hit data.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csEndSkill
{
	public uint Entity;										// NetIndex
}



[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csKill
{
	/// <summary>
	/// Entity plus MatchType makes 8 bytes, the same layout as csDeath.
	/// </summary>
	public uint Entity;										// 넷 인덱스
	public int MatchType;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csAttackButtonRelease
{
	public uint Entity;										// NetIndex
}



[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csCountAttack
{
	public uint Entity;										// NetIndex
	/// <summary>
	/// SkillIndex is an int here, while csAttack's skillIndex is a uint; both take 4 bytes, but
	/// values above int.MaxValue read differently.
	/// </summary>
	public int SkillIndex;
}


[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csMove
{
	public uint Entity;										// NetIndex
	public VECTOR3 Pos;
}



[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csMoveButtonRelease
{
	public uint Entity;										// NetIndex
}



[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csAttack
{
	public uint Entity;										// NetIndex
	public VECTOR3 Pos;
	public VECTOR3 Dir;
	public uint skillIndex;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csDeath
{
	public uint Entity;										// NetIndex
	public int MatchType;
}


[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csBubblePoint
{
	/// <summary>
	/// Entity is a signed int in this struct and several below, but a uint in csMove, csAttack and
	/// others, so the same index may need a cast between them.
	/// </summary>
	public int				Entity;
	public int				point;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csChargingStep
{
	public uint				myEntity;
	public uint				skillID;
	public uint				chargingStep;
}



[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csBuff
{
	public int					Entity;
	public int					effectID;
	public int					targetEntity;
	public int					tempEntity;
	public int					overLapCode;
	public int					passiveOff;
}
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csChangeChar
{
	public int				Entity;
	public int				RoomNumber;
	public int				SlotIndex;
	public int				ClassCode;
	public VECTOR3			Pos;
	public VECTOR4			Rot;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csIgnoreCollider
{
	public uint				Entity;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csDotMp
{
	public int					Entity;
	public int					Mp;
	public int					BuffID;
	public int					SkillID;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csDotHp
{
	public int					Entity;
	public int					Hp;
	public int					BuffID;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csDotDamage
{
	public int					Entity;
	
	public int					damage;
	public int					attackerEntity;
	public int					BuffID;
}
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csHit
{
	/// <summary>
	/// Eleven 4-byte fields make csHit 44 bytes; isSuperArmored and isCritical are ints rather than
	/// bools, keeping every field 4 bytes wide.
	/// </summary>
	public uint				AttackerEntity;
	public uint				targetEntity;
	public uint				attackType;
	public float			pushDistance;
	public float			damage;
	public int				isSuperArmored;
	public int				isCritical;
	public int				skillID;
	public int				countskillID;
	public int				groupIndex;
	public int				chargegrade;
};
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csFeverStart
{
	public int				Entity;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csCancelSkill
{
	public uint				Entity;
};
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csGWCoolTimeCheck
{
	public int				RubyCost;
}
