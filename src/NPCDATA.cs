/// <summary>
/// An NPC's descriptive data from its NPC table row: kind, grade, names, drops, weapon animation
/// prefix, and which knock reactions it takes.
/// </summary>
[System.Serializable]
public class NPCDATA
{
	public int NPC_TYPE;
	public int GRADE;
	public int EXP_NPC;
	public string NPC_NAME;
	public string NPC_DESC;
	public int DROPBOX_GROUP_CODE;
	public string WEAPON_TYPE;
	public bool EnablePUSH;
	public bool EnableKnockBack;
	public bool EnableKnockUp;
	public bool EnableKnockDown;
}
