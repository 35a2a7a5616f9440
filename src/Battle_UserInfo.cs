/*
 * Shows one row of the battle ranking list: a class icon, a name and a kill/death label such as
 * 3K/1D. Awake caches the three widgets under the assigned objects, so setData and the setters
 * only work after it has run. killCount and deathCount are the counters other scripts read for
 * ranking.
 */
using UnityEngine;

public class Battle_UserInfo : MonoBehaviour {
	public GameObject iconSpriteGO;
	public GameObject pointLabelGO;
	public GameObject nameLabelGO;

	[HideInInspector]
	public UISprite iconSprite;
	[HideInInspector]
	public UILabel pointLabel;
	[HideInInspector]
	public UILabel nameLabel;

	public int killCount;
	public int deathCount;
	
	void Awake()
	{
		iconSprite = iconSpriteGO.GetComponentInChildren<UISprite>();
		pointLabel = pointLabelGO.GetComponentInChildren<UILabel>();
		nameLabel = nameLabelGO.GetComponentInChildren<UILabel>();
	}
	
	public void setData(int iconIndex, string newName, int kill, int death) {
		
		killCount = kill;
		deathCount = death;
		
		updateKillDeath();
		
		setIcon(iconIndex);
		setName(newName);
	}
	
	public void setIcon(int index) {
		// Sprite names use a one-based suffix: index 0 gives ICN_BATTLE_001.
		iconSprite.spriteName = "ICN_BATTLE_00" + (index + 1);
	}
	public void setIcon(string iconName) {
		iconSprite.spriteName = iconName;
	}
	
	public void setName(string newName) {
		nameLabel.text = newName;
	}
	
	public void addKillCount() {
		killCount++;
		updateKillDeath();
	}
	
	public void addDeathCount() {
		deathCount++;
		updateKillDeath();
	}
	
	public void updateKillDeath() {
		pointLabel.text = killCount + "K/" + deathCount + "D";
	}
	
	public void setMine() {
		// Marks the local player's row by tinting both labels with components 255, 254 and 80
		// scaled to the 0–1 range.
		setLabelColor(new Color(255f / 255f, 254f / 255f, 80f / 255f));
		
	}
	
	void setLabelColor(Color newColor) {
		pointLabel.color = newColor;
		nameLabel.color = newColor;
	}
	
	public void showUpgrade() {
	}
	
	public void showDowngrade() {
	}
}
