/*
 * Fixed byte layouts of the in-match server messages. Each constructor fills the whole struct from
 * a received buffer in one assignment. Fields lie in declaration order with no gaps, so the order
 * and width of every field is the wire format: moving, adding or widening one shifts every byte
 * after it. Positions and directions take 12 bytes as VECTOR3, and rotations take 16 as VECTOR4.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Server messages of a match (SC_*): moves, attacks, skills, hits, buffs, items, NPCs. Each is
/// read with CALRERO_Util.BytesToStruct, so StructToBytes writes it; Pack = 1, no padding.
/// </summary>

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scStartMove
{
	/// <summary>
	/// 16 bytes: a 4-byte entity, then a 12-byte direction.
	/// </summary>
	public uint	Entity;
	public VECTOR3	Dir;

	internal scStartMove(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scStartMove>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scMove
{
	public uint	Entity;
	public VECTOR3	Pos;

	internal scMove(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scMove>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scTurn
{
	public uint	Entity;
	public VECTOR3	Pos;
	/// <summary>
	/// 24 bytes in all: entity 4, position 12, then hori and verti at 4 bytes each.
	/// </summary>
	public float	hori;
	public float	verti;

	internal scTurn(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scTurn>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scStopMove
{
	/// <summary>
	/// 28 bytes, carrying both the position and the direction after the entity.
	/// </summary>
	public uint	Entity;
	public VECTOR3	Pos;
	public VECTOR3	Dir;

	internal scStopMove(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scStopMove>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scAttack
{
	public uint	Entity;
	public VECTOR3	Pos;
	public VECTOR3	Dir;
	/// <summary>
	/// The skill index is unsigned here and in scSkill, while scCountAttack and scProjectile carry
	/// theirs as a signed int.
	/// </summary>
	public uint	skillIndex;

	internal scAttack(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scAttack>(binary);
	}
}

/// <summary>
/// Only the 4-byte entity; scAttackButtonRelease, scEndSkill, scCancelSkill, scDie and scLeave have
/// the same layout under their own types.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scMoveButtonRelease
{
	public uint	Entity;

	internal scMoveButtonRelease(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scMoveButtonRelease>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scAttackButtonRelease
{
	public uint	Entity;

	internal scAttackButtonRelease(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scAttackButtonRelease>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scEndSkill
{
	public uint	Entity;

	internal scEndSkill(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scEndSkill>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scSkill
{
	/// <summary>
	/// 52 bytes: entity, position and direction take 28, then six 4-byte fields, of which cooltime
	/// is a float and the rest are integers.
	/// </summary>
	public uint	Entity;
	public VECTOR3	Pos;
	public VECTOR3	Dir;
	public uint	skillIndex;
	public int	skillLevel;
	public int	result;
	public float	cooltime;
	public int	mpCost;
	public int	remainMP;

	internal scSkill(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scSkill>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scCountAttack
{
	public uint	Entity;
	public int	SkillIndex;

	internal scCountAttack(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scCountAttack>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scCancelSkill
{
	public uint	Entity;

	internal scCancelSkill(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scCancelSkill>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scProjectile
{
	public uint	Entity;
	public int	skillIndex;

	internal scProjectile(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scProjectile>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scFeverStart
{
	/// <summary>
	/// Entity is a signed int here, as in scBuff and the Dot messages, while most messages carry it
	/// as uint, so comparing the two needs a cast.
	/// </summary>
	public int	Entity;

	internal scFeverStart(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scFeverStart>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scHit
{
	public uint	AttackerEntity;
	public uint	targetEntity;
	public uint	attackType;
	public float	pushDistance;
	/// <summary>
	/// damage is a float here, whereas scDotDamage sends an int. isSuperArmored and isCritical that
	/// follow are 4-byte ints, not bools, and the struct is 32 bytes.
	/// </summary>
	public float	damage;
	public int	isSuperArmored;
	public int	isCritical;
	public int	targetCurHP;

	internal scHit(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scHit>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scBuff
{
	public int	Entity;
	public int	effectID;
	public int	targetEntity;
	public int	tempEntity;
	public int	overLapCode;
	public int	passiveOff;
	public float	value1;
	/// <summary>
	/// With Pack = 1 this double starts at byte 28, not at an 8-aligned 32: six ints (24 bytes) and
	/// the float (4) come before it, and nAdd after it brings the struct to 40 bytes.
	/// </summary>
	public double	value2;
	public int	nAdd;

	internal scBuff(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scBuff>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scUseItem
{
	/// <summary>
	/// The same three item fields as scDropItem, preceded by the entity, so 16 bytes against 12.
	/// </summary>
	public uint	Entity;
	public int	itemCode;
	public int	spawnIndex;
	public int	itemID;

	internal scUseItem(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scUseItem>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scDropItem
{
	public int	itemCode;
	public int	spawnIndex;
	public int	itemID;

	internal scDropItem(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scDropItem>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scResurrection
{
	public uint	Entity;
	public VECTOR3	Pos;

	internal scResurrection(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scResurrection>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scDotDamage
{
	/// <summary>
	/// 12 bytes, all signed ints.
	/// </summary>
	public int	Entity;
	public int	damage;
	public int	targetCurHP;

	internal scDotDamage(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scDotDamage>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scDotHp
{
	public int	Entity;
	public int	Hp;

	internal scDotHp(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scDotHp>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scDotMp
{
	public int	Entity;
	public int	Mp;

	internal scDotMp(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scDotMp>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scBubblePoint
{
	public int	Entity;
	public int	point;

	internal scBubblePoint(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scBubblePoint>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scIgnoreCollider
{
	public uint	Entity;

	internal scIgnoreCollider(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scIgnoreCollider>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scRespawnRadiusEffectObj
{
	public uint	Entity;
	public int	projectileID;
	public int	targetEntity;
	/// <summary>
	/// This field is what sets the layout apart from scRespawnRadiusEffectObjForBuff: 32 bytes here
	/// against 28 there, with AddOwner and TargetPos shifted by 4, so neither struct can read the
	/// other's message.
	/// </summary>
	public int	skillLevel;
	public int	AddOwner;
	public VECTOR3	TargetPos;

	internal scRespawnRadiusEffectObj(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scRespawnRadiusEffectObj>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scRespawnRadiusEffectObjForBuff
{
	public uint	Entity;
	public int	projectileID;
	public int	targetEntity;
	public int	AddOwner;
	public VECTOR3	TargetPos;

	internal scRespawnRadiusEffectObjForBuff(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scRespawnRadiusEffectObjForBuff>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scDie
{
	public uint	Entity;

	internal scDie(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scDie>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scLeave
{
	public uint	Entity;

	internal scLeave(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scLeave>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scKill
{
	/// <summary>
	/// Result comes before Entity here, unlike most messages, and a uint streak count follows: 12
	/// bytes.
	/// </summary>
	public int	Result;
	public uint	Entity;
	public uint	StraightKillCnt;

	internal scKill(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scKill>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scDeath
{
	/// <summary>
	/// The same first two fields as scKill without the streak count: 8 bytes.
	/// </summary>
	public int	Result;
	public uint	Entity;

	internal scDeath(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scDeath>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scPlayTime
{
	public int	remainPlayTime;

	internal scPlayTime(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scPlayTime>(binary);
	}
}

/// <summary>
/// No fields, so nothing is read into it and the message's arrival is all it conveys; scUDPLoginOK
/// has the same empty shape.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scStart
{
	internal scStart(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scStart>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scUDPLoginOK
{
	internal scUDPLoginOK(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scUDPLoginOK>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scNpcSpawn
{
	public int	NpcEntity;
	public int	aiCode;
	public int	NpcHP;
	public VECTOR3	npcPos;
	/// <summary>
	/// 40 bytes: three ints (12), the position (12) and the quaternion (16), which ToQuaternion
	/// turns into a Unity rotation.
	/// </summary>
	public VECTOR4	npcRot;

	internal scNpcSpawn(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scNpcSpawn>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scNpcMoveTo
{
	public int	NpcEntity;
	/// <summary>
	/// bRun is a 4-byte int. Both points carry only X and Z and no height, which makes 24 bytes in
	/// all.
	/// </summary>
	public int	bRun;
	public float	npcCurPos_X;
	public float	npcCurPos_Z;
	public float	npcPos_X;
	public float	npcPos_Z;

	internal scNpcMoveTo(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scNpcMoveTo>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scNpcInstantStop
{
	public int	NpcEntity;
	public VECTOR3	npcPos;

	internal scNpcInstantStop(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scNpcInstantStop>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scNpcSkill
{
	public int	NpcEntity;
	public int	SkillID;
	public int	TargetEntity;

	internal scNpcSkill(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scNpcSkill>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scChangeChar
{
	public int	Result;
	public int	Entity;
	public int	SlotIndex;
	public int	ClassCode;
	public int	Hp;
	public int	Mp;
	public VECTOR3	Pos;
	public VECTOR4	Rot;
	/// <summary>
	/// The marshaller needs SizeConst to size this array, so there are always 4 stSoulCoolTime
	/// entries. They follow the 24 bytes of six ints and the 28 of position and rotation, for 52
	/// bytes plus four times stSoulCoolTime's size.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public stSoulCoolTime[]	soulcooltimes;

	internal scChangeChar(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scChangeChar>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scMapData
{
	public VECTOR3	startPos;
	/// <summary>
	/// Always 2289 bytes after the 12-byte start position, 2301 bytes in all, read as one block.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2289)]
	public byte[]	MapData;

	internal scMapData(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scMapData>(binary);
	}
}
