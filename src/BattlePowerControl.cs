/*
 * Shows four combat-power gauges: weapon, armor, accessory and soul. Each gauge compares the
 * selected character's current power with the recommended power for its level. Init builds each
 * cell from named children and divides all values by 10. It then gives any gap between the global
 * power total and the four parts to the first three cells. Finally it starts a staggered coroutine
 * per cell that animates the gauge. The cell buttons act as shortcuts to the matching inventory or
 * soul screen, and once closing starts, invalidateFlags blocks all of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CALRERO;
using CALRERO.Attributes;

public class BattlePowerControl : MonoBehaviour 
{
    public const string PREFAB = "UI/UI_BattlePower";

    /// <summary>
    /// Holds one gauge's widgets and its two power values. Init fills the values before the cell's
    /// coroutine reads them.
    /// </summary>
    sealed class Cell
    {
        public UILabel RecommendLabel;
        public UILabel CurrentLabel;
        public UILabel RecommendValue;
        public UILabel CurrentValue;
        public UISlider Gauge;
        public UISprite GaugeForeground;
        public int recommPower;
        public int currentPower;
    }

	//////////////////////////////////////////////////////////////////////////
	///UI일 경우 UI_BattlePower.prefab 참고할 것.
	//////////////////////////////////////////////////////////////////////////

    public GameObject WeaponCellGO;
    public GameObject ArmorCellGO;
    public GameObject AccessoryCellGO;
    public GameObject SoulCellGO;
    private Cell WeaponCell;
    private Cell ArmorCell;
    private Cell AccessoryCell;
    private Cell SoulCell;

    private bool invalidateFlags;

    public void Init()
    {
        WeaponCell = MakeCell(WeaponCellGO);
        ArmorCell = MakeCell(ArmorCellGO);
        AccessoryCell = MakeCell(AccessoryCellGO);
        SoulCell = MakeCell(SoulCellGO);

        var ch = GAME.GetInstance().getSelectedCharacterInfo();
        // The recommendation row is looked up by level. Column 1 feeds weapon, 0 feeds armor, 2
        // feeds accessory and 3 feeds soul.
        var recomm = Data.GetInstance().COMBATPOWER_Dic[ch.nLevel];
        WeaponCell.recommPower = SafeConvert.ToInt32(recomm[1]) / 10;
        ArmorCell.recommPower = SafeConvert.ToInt32(recomm[0]) / 10;
        AccessoryCell.recommPower = SafeConvert.ToInt32(recomm[2]) / 10;
        SoulCell.recommPower = SafeConvert.ToInt32(recomm[3]) / 10;

        int weapon = ch.CalcWarpoint(COMBATPOWER.WEAPON) / 10;
        int armor = ch.CalcWarpoint(COMBATPOWER.ARMOR) / 10;
        int accsy = ch.CalcWarpoint(COMBATPOWER.ACCESSORY) / 10;
        int soul = ch.CalcWarpoint(COMBATPOWER.SOUL) / 10;

        // nClassType starts at 1, while CharWarpoint is indexed from 0.
        int charType = GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1;
        int globalWarp = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[charType] / 10;

        // 현재 전투력에 해당하는 값이 합계와 차이가 있을 경우 분배하는 부분
        int def = weapon + armor + accsy + soul;
        int remain = 0, remain_each = 0;
        // Example: parts summing to 100 with a global total of 110 leave a gap of 10. Weapon,
        // armor and accessory each gain 3, and weapon also takes the remainder of 1. Soul never
        // receives a share. If the global total is not larger than the sum, nothing is added.
        if (globalWarp > def)
        {
            def = globalWarp - def;
            remain = def % 3;
            remain_each = def != 0 ? def / 3 : 0;
        }

        WeaponCell.currentPower = weapon + remain_each + remain;
        ArmorCell.currentPower = armor + remain_each;
        AccessoryCell.currentPower = accsy + remain_each;
        SoulCell.currentPower = soul;

        // Delays of 0.2, 0.35, 0.5 and 0.65 seconds make the gauges start one after another.
        StartCoroutine(CoUpdateCell(WeaponCell, 0.2f));
        StartCoroutine(CoUpdateCell(ArmorCell, 0.35f));
        StartCoroutine(CoUpdateCell(AccessoryCell, 0.5f));
        StartCoroutine(CoUpdateCell(SoulCell, 0.65f));
    }

    private Cell MakeCell(GameObject root)
    {
        var cell = new Cell()
        {
            RecommendLabel = root.GetChildComponent<UILabel>("RecommLabel"),
            CurrentLabel = root.GetChildComponent<UILabel>("CurrentLabel"),
            RecommendValue = root.GetChildComponent<UILabel>("RecommValue"),
            CurrentValue = root.GetChildComponent<UILabel>("CurrentValue"),
            Gauge = root.GetChildComponent<UISlider>("Gauge"),
            GaugeForeground = root.GetChildComponent<UISprite>("Gauge/Fore"),
        };
        cell.RecommendLabel.text = Data.GetString_UI("STRING_UI_ELITEDUNGEON_RECOMMEND_POWER");
        cell.CurrentLabel.text = Data.GetString_UI("STRING_UI_ELITEDUNGEON_NOW_POWER");

        return cell;
    }

    private IEnumerator CoUpdateCell(Cell cell, float delay)
    {
        cell.RecommendValue.text = cell.recommPower.ToString();
        cell.Gauge.value = 0f;
        cell.GaugeForeground.spriteName = "battle_power_gage_bar1";
        yield return new WaitForSeconds(delay);

        // The fill lasts ratio * 0.9 seconds. A cell at twice its recommendation therefore fills
        // for 1.8 seconds and ends with a gauge value of 2.
        float ratio = (float)cell.currentPower / cell.recommPower;
        float starttime = Time.time;
        float endtime = (starttime + ratio * 0.9f);
        bool overgauge = false;
        while (Time.time < endtime)
        {
            float t = Mathf.InverseLerp(starttime, endtime, Time.time);
            // 에이징 적용
            t = Mathf.Pow(t, 0.4f);
            cell.Gauge.value = t * ratio;
            cell.CurrentValue.text = Mathf.RoundToInt(t * cell.currentPower).ToString();
            // The bar switches to the second sprite once, when the shown value first reaches the
            // recommended power.
            if (!overgauge && 1f <= t * ratio)
            {
                overgauge = true;
                cell.GaugeForeground.spriteName = "battle_power_gage_bar2";
            }
            yield return null;
        }

        // Exact final values are set after the loop. This also covers a ratio of 0 or less, where
        // the loop never runs.
        cell.Gauge.value = ratio;
        cell.CurrentValue.text = cell.currentPower.ToString();
        if (ratio >= 1f)
        {
            cell.GaugeForeground.spriteName = "battle_power_gage_bar2";
        }
    }

    [UsedImplicitly]
    public void OnCloseBtn()  
    {
        // Set before the close tween so every shortcut ignores further clicks. The object is
        // destroyed after the delay returned by TweenPlayReverse.
        invalidateFlags = true;
        Destroy(gameObject, gameObject.TweenPlayReverse("CenterAnchor"));
    }
    [UsedImplicitly]
	public void OnWeaponBtn() 
    {
        // Each shortcut closes this window first and then opens its target screen.
        if (!invalidateFlags)
        {
            OnCloseBtn();
            AnimateUI.GetInstance().OpenInventory(INVEN_TYPE.INVEN_WEAPON, 0, 0);
        }
    }
    [UsedImplicitly]
    public void OnArmorBtn()  
    {
        if (!invalidateFlags)
        {
            OnCloseBtn();
            AnimateUI.GetInstance().OpenInventory(INVEN_TYPE.INVEN_ARMOR, 0, 0);
        }
    }
    [UsedImplicitly]
    public void OnAccessoryBtn()
    {
        if (!invalidateFlags)
        {
            OnCloseBtn();
            AnimateUI.GetInstance().OpenInventory(INVEN_TYPE.INVEN_ARMOR, 1, 0);
        }
    }
    [UsedImplicitly]
    public void OnSoulBtn() 
    {
        if (!invalidateFlags)
        {
            OnCloseBtn();
            AnimateUI.GetInstance().ClickSoul(0);
        }
    }
}
