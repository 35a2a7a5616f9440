using UnityEngine;

/// <summary>
/// The master writes the guild's introduction (type 1) or notice (type 2).
/// </summary>
public class UIGuildTextInput : MonoBehaviour
{
	public UILabel Title;
	public UIInput TextInput;
	private int m_nType;

	public void InitBaseInfo(int type)
	{
		this.m_nType = type;
		this.Title.text = Data.GetString_UI((type == 1) ? "STRING_UI_GUILD_INTRODUCE" : "STRING_UI_GUILD_ANNOUNCE");
	}

	public void OnClickConfirm()
	{
		// Guild state changes 2 and 3 write the introduction and the notice.
		UINetManager.GetInstance().OnReqGuildStateChange(GAME.CurrentAID, this.m_nType + 1, this.TextInput.value);
		Object.Destroy(base.gameObject);
	}

	public void OnClickClose()
	{
		Object.Destroy(base.gameObject);
	}
}
