using UnityEngine;

/// <summary>
/// Founding a guild: the name is checked with the server first, then the guild is made with the
/// prefab's mark and joining type (0 free, 1 by request) once the player confirms.
/// </summary>
public class UIGuildCreate : MonoBehaviour
{
	public UIInput NameInput;
	public UIButton CreateBtn;
	public UISprite GuildMark;
	public int GuildMarkId = 1;
	public int GuildType;

	private void Start()
	{
		this.CreateBtn.isEnabled = false;
	}

	public void OnChangeName()
	{
		this.CreateBtn.isEnabled = false;
	}

	public void OnClickNameCheck()
	{
		if (!string.IsNullOrEmpty(this.NameInput.value))
		{
			UINetManager.GetInstance().OnRequGuildNameCheck(GAME.CurrentAID, this.NameInput.value);
		}
	}

	/// <summary>
	/// The server accepted the name.
	/// </summary>
	public void GuildNameCheckEnd()
	{
		this.CreateBtn.isEnabled = true;
	}

	public void OnClickCreate()
	{
		base.GetComponentInParent<UIGuildBridge>().TwoButtonPopup(Data.GetString_MSG("STRING_MSG_GUILD_CREATE_CONFIRM", this.NameInput.value), this.SendCreate, 0, null);
	}

	private void SendCreate()
	{
		// The name goes to the chat server once the guild exists.
		AnimateUI.GetInstance().szGuildNameTemp = this.NameInput.value;
		UINetManager.GetInstance().OnReqGuildCreate(GAME.CurrentAID, this.NameInput.value, this.GuildMarkId, this.GuildType);
	}
}
