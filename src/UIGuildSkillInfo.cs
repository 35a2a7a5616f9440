using UnityEngine;

/// <summary>
/// The guild's skill: it grows with the guild's level and with yesterday's attendance.
/// </summary>
public class UIGuildSkillInfo : MonoBehaviour
{
	public UILabel GuildLevel;
	public UILabel Attendance;

	public void InitSkillData(int yesterdayAttendance, int guildLevel)
	{
		this.GuildLevel.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + guildLevel;
		this.Attendance.text = Data.GetString_UI("STRING_UI_GUILD_ATTENDANCE_YESTERDAY") + yesterdayAttendance + " " + Data.GetString_UI("STRING_UI_GUILD_PERSON");
	}

	public void OnClickClose()
	{
		Object.Destroy(base.gameObject);
	}
}
