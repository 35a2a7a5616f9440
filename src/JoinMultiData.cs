using System.Collections.Generic;

/// <summary>
/// A player of a multi-character match as SC_JOIN_MULTI announced it, with one CharacterData a
/// character slot and the slot in play.
/// </summary>
public class JoinMultiData
{
	public scJoinMulti scJoinMultiData;
	public List<CharacterData> charDatas = new List<CharacterData>();
	public int curSlot;
	public List<int> dieSlotList = new List<int>();

	public JoinMultiData(scJoinMulti data)
	{
		scJoinMultiData = data;
		if (data.Characters == null)
			return;

		for (int i = 0; i < data.Characters.Length; ++i)
			charDatas.Add(ToCharacterData(data.Characters[i]));
	}

	public CharacterData GetCharData(int slot)
	{
		return (slot >= 0 && slot < charDatas.Count) ? charDatas[slot] : null;
	}

	public CharacterData GetCurCharacter()
	{
		return GetCharData(curSlot);
	}

	static CharacterData ToCharacterData(stJoinCharacter c)
	{
		CharacterData charData = new CharacterData();
		charData.code = c.code;
		charData.Level = c.Level;
		charData.Hp = c.hp;
		charData.MaxHp = c.maxHp;
		charData.Mp = c.mp;
		charData.MaxMp = c.maxMp;
		charData.GodWeaponID = c.ultimateItemID;
		charData.weaponIDGL = c.weapon;

		// Parts are listed only when worn; soul slots keep their places, empty ones with ID 0.
		for (int i = 0; c.parts != null && i < c.parts.Length; ++i)
		{
			if (c.parts[i].ID != 0)
				charData.partIDGLs.Add(c.parts[i]);
		}
		if (c.activeSouls != null)
			charData.soulSkillIDGLs.AddRange(c.activeSouls);
		if (c.passiveSouls != null)
			charData.passiveSkills.AddRange(c.passiveSouls);
		return charData;
	}
}
