using System.Collections.Generic;

/// <summary>
/// The players of a multi-character match by entity, each with its characters as SC_JOIN_MULTI
/// announced them, the character in play, the HP each slot has left and the slots that died.
/// </summary>
public class MultiCharManager
{
	public Dictionary<uint, JoinMultiData> dic = new Dictionary<uint, JoinMultiData>();

	/// <summary>
	/// A player that joins again replaces its earlier data.
	/// </summary>
	public void Add(scJoinMulti data)
	{
		dic[data.Entity] = new JoinMultiData(data);
	}

	public void Clear()
	{
		dic.Clear();
	}

	public JoinMultiData GetMultiData(uint entity)
	{
		JoinMultiData data;
		dic.TryGetValue(entity, out data);
		return data;
	}

	/// <summary>
	/// The character the player has in play.
	/// </summary>
	public CharacterData GetCharData(uint entity)
	{
		JoinMultiData data = GetMultiData(entity);
		return data != null ? data.GetCurCharacter() : null;
	}

	public CharacterData GetCharDataByIndex(uint entity, int index)
	{
		JoinMultiData data = GetMultiData(entity);
		return data != null ? data.GetCharData(index) : null;
	}

	public string GetUserName(uint entity)
	{
		JoinMultiData data = GetMultiData(entity);
		return data != null ? data.scJoinMultiData.userName : string.Empty;
	}

	public string GetGuildName(uint entity)
	{
		JoinMultiData data = GetMultiData(entity);
		return data != null ? data.scJoinMultiData.guildName : string.Empty;
	}

	/// <summary>
	/// Keeps the HP of the character in play, so it comes back with it after a swap.
	/// </summary>
	public void SaveCurCharHP(uint entity, int hp)
	{
		CharacterData charData = GetCharData(entity);
		if (charData != null)
			charData.Hp = hp;
	}

	public int[] GetCurHPAllChar(uint entity)
	{
		JoinMultiData data = GetMultiData(entity);
		if (data == null)
			return new int[0];
		int[] hps = new int[data.charDatas.Count];
		for (int i = 0; i < hps.Length; i++)
			hps[i] = data.charDatas[i].Hp;
		return hps;
	}

	public int[] GetMaxHpAllChar(uint entity)
	{
		JoinMultiData data = GetMultiData(entity);
		if (data == null)
			return new int[0];
		int[] hps = new int[data.charDatas.Count];
		for (int i = 0; i < hps.Length; i++)
			hps[i] = data.charDatas[i].MaxHp;
		return hps;
	}

	/// <summary>
	/// HP of the character in play as a fraction of its maximum; 0 when unknown.
	/// </summary>
	public float GetCurHpPer(uint entity)
	{
		CharacterData charData = GetCharData(entity);
		if (charData == null || charData.MaxHp <= 0)
			return 0f;
		return charData.Hp / (float)charData.MaxHp;
	}

	/// <summary>
	/// Marks the character in play as dead.
	/// </summary>
	public void addDieSlot(uint entity)
	{
		JoinMultiData data = GetMultiData(entity);
		if (data != null && !data.dieSlotList.Contains(data.curSlot))
			data.dieSlotList.Add(data.curSlot);
	}

	/// <summary>
	/// The first slot that holds a character still alive, or -1 when none is left.
	/// </summary>
	public int GetLiveSlot(uint entity)
	{
		JoinMultiData data = GetMultiData(entity);
		if (data == null)
			return -1;
		for (int i = 0; i < data.charDatas.Count; i++)
		{
			if (data.charDatas[i].code != 0 && !data.dieSlotList.Contains(i))
				return i;
		}
		return -1;
	}
}
