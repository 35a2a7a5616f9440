using UnityEngine;

/// <summary>
/// The guild battle's team choice, over the guild battle lobby: make a team (its master) or look for
/// the guild's teams. Either request takes the place of the choice, which the player may also close.
/// </summary>
public class UIGuildWarChoice : MonoBehaviour
{
	public void OnClickMakeTeam()
	{
		NetClient.GetInstance().SendGWCreateSquad();
		Object.Destroy(base.gameObject);
	}

	public void OnClickFindTeam()
	{
		NetClient.GetInstance().SendGwSquadList();
		Object.Destroy(base.gameObject);
	}

	public void OnClickClose()
	{
		NGUITools.SetLayer(SideBtnControl.GetInstance().ChatBtn.gameObject, 5);
		Object.Destroy(base.gameObject);
	}
}
