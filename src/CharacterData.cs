using System.Collections.Generic;

/// <summary>
/// What a pawn is spawned from: class code, level, the weapon and parts to show, the souls it
/// carries and, for net players, the HP and guild figures the game server sends.
/// </summary>
public class CharacterData
{
	/// <summary>
	/// Class type, 1-based.
	/// </summary>
	public int code;
	public int Level;
	public long Exp;
	public int GodWeaponID;

	public IDGL weaponIDGL = new IDGL(0, 0, 0, 0);
	public List<IDGL> partIDGLs = new List<IDGL>();
	public List<IDGL> soulSkillIDGLs = new List<IDGL>();
	public List<IDGL> passiveSkills = new List<IDGL>();

	public APSTAT AP_Stat = new APSTAT();
	public DPSTAT DP_Stat = new DPSTAT();

	public int Hp;
	public int MaxHp;
	public int Mp;
	public int MaxMp;

	public int GuildLevel;
	public int GuildAttendence;
	public bool HaveGuildSkillBuff;
}
