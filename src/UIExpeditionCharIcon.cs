using UnityEngine;

/// <summary>
/// One hero of the expedition team: class, level, name, battle power and HP. It is also a card the
/// player drags onto another team slot to trade places.
/// </summary>
public class UIExpeditionCharIcon : MonoBehaviour
{
	public UISprite ClassIcon;
	public UILabel Level;
	public UILabel Name;
	public UILabel WarPoint;
	public UISlider HP;
	public BasicDropItem DropItem;

	public void InitInfoByType(int classType, int level, long cid, int index, int curHp, int maxHp, string name, int warPoint)
	{
		this.ClassIcon.spriteName = "cha_change_icon_pc" + classType;
		this.Level.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + level;
		this.Name.text = name;
		this.WarPoint.text = warPoint.ToString();
		this.HP.value = (maxHp > 0) ? curHp / (float)maxHp : 0f;
		// A dropped expedition card carries its team slot, not the character id.
		this.DropItem.ncid = index;
	}
}
