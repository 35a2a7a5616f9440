/*
 * Fills one UI row of soul ability info; the same component serves both as a container row and as
 * the child stat rows it spawns. InitSkillAddStat and InitSoulAddStat add up positive stat values
 * in m_addStatDic, create one child per entry under AddStatGrid, and pass each key and value to
 * that child's InitAddStatInfo. InitAbilityInfo fills the title, text and icon for one grade from
 * the soul's buff IDs, or shows a not-gained placeholder when a buff ID is 0. InitChangeStatInfo
 * formats an old-to-new pair of values. Stat values come from fixed columns of string tables and
 * are parsed with invariant culture, so a decimal point reads the same in every locale.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;
using CALRERO.Networking;
using System.Text;
using System.Globalization;

/// <summary>
/// 스킬 기본 정보 (각 등급별 정보).
/// 스킬 성장 정보 (각 등급별 정보).
/// 영혼 레벨 업으로 올라가는 정보.
/// 영혼 리롤 전 정보와 비교.
/// </summary>
public class SkillAbilityInfo : MonoBehaviour
{
    public UILabel Title;
    public UILabel Info;
    public UISprite SkillIcon;

    public AddItem AddStatGrid;

    /// <summary>
    /// Set true when the MAGIC or RARE grade shows its not-yet-gained placeholder, and false when a
    /// real buff is shown.
    /// </summary>
    private bool m_bPreView = false;
    private SOUL_GRADE m_eGrade;
    /// <summary>
    /// Child row objects returned by AddStatGrid.SetItem, in the same order as the dictionary is
    /// enumerated.
    /// </summary>
    private List<GameObject> m_addStatList = new List<GameObject>();
    /// <summary>
    /// Keyed by stat type, so each stat shows once with the sum of every source that adds to it.
    /// </summary>
    private Dictionary<SKILL_ADD_STAT, float> m_addStatDic = new Dictionary<SKILL_ADD_STAT, float>();

    public void InitAbilityInfo(SOUL_GRADE eGrade, Soul soul)
    {
        m_eGrade = eGrade;

        // The class type comes from the selected character when no SoulControl exists, and from
        // SoulMgr.SelectedClass when one does.
        int nCharType = 0;

        if (SoulControl.GetInstance() == null)
        {
            nCharType = GAME.GetInstance().getSelectedCharacterInfo().nClassType;
        }
        else if (SoulControl.GetInstance() != null)
        {
            nCharType = GAME.GetInstance().SoulMgr.SelectedClass;
        }

        switch (m_eGrade)
        {
            #region 기본 능력.
            case SOUL_GRADE.NORMAL:
                Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_008");
                // Column 3 of the soul row is parsed as a skill ID; with the star level it selects
                // evolution data whose column 2 is parsed as the level passed to GetAbilityString.
                int nSkill = int.Parse(Data.GetInstance().SOUL_Dic[soul.nSoulID][3]);
                int nLV = int.Parse(GAME.GetInstance().SoulMgr.GetEvolutionData(nSkill, soul.nStarLevel)[2]);
                int nPrim = GAME.GetInstance().SoulMgr.GetPrimarySkillIndex(nCharType);

                // When a friend info window exists, the friend's class picks the primary-skill
                // column, while GetAbilityString still receives the local nCharType.
                if (FriendInfoControl.GetInstance() != null)
                {
                    nPrim = GAME.GetInstance().SoulMgr.GetPrimarySkillIndex(FriendInfoControl.GetInstance().FriendData.FriendInfo.nClassType);
                }

                // nPrim is used as a column index into the soul row, and the value there is parsed
                // as the passive ability ID.
                int nPassiveAbilityID = int.Parse(Data.GetInstance().SOUL_Dic[soul.nSoulID][nPrim]);
                Info.text = GAME.GetInstance().SoulMgr.GetAbilityString(nLV, nPassiveAbilityID, soul.nLevel, nCharType);
                break;
            #endregion

            case SOUL_GRADE.MAGIC:
                int nMBuffID = soul.nMagicBuffID;

                // A buff ID of 0 means the buff is not gained yet, so a placeholder is shown. A
                // negative ID matches neither branch and leaves the previous text and icon
                // unchanged.
                if (nMBuffID == 0)
                {
                    Title.text = Data.GetString_NAMING("STRING_NAME_SPECIALBUFF_BETERAN");
                    // The MAGIC grade uses green for both the placeholder and the real buff.
                    Title.color = new Color(0f, 200f / 255f, 0f);
                    Info.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_054");
                    SkillIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/SkillAbilityIconAtlas");
                    SkillIcon.spriteName = "ICON_SPECIALBUFF_VETERAN_NOGAIN";
                    m_bPreView = true;
                }
                else if (nMBuffID > 0)
                {
                    // BUFF_Dic columns are read as follows: 1 is the name key, 3 the tooltip key
                    // and 2 the icon sprite name.
                    Title.text = Data.GetString_NAMING(Data.GetInstance().BUFF_Dic[nMBuffID][1]);
                    Title.color = new Color(0f, 200f / 255f, 0f);
                    Info.text = Data.GetString_TOOLTIP(Data.GetInstance().BUFF_Dic[nMBuffID][3]);
                    SkillIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/SkillAbilityIconAtlas");
                    SkillIcon.spriteName = Data.GetInstance().BUFF_Dic[nMBuffID][2];
                    m_bPreView = false;
                }
                break;
            case SOUL_GRADE.RARE:
                int nRBuffID = soul.nRareBuffID;

                if (nRBuffID == 0)
                {
                    Title.text = Data.GetString_NAMING("STRING_NAME_SPECIALBUFF_HERO"); 
                    // The RARE grade uses blue.
                    Title.color = new Color(0f, 130f / 255f, 230f / 255f);
                    Info.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_055");
                    SkillIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/SkillAbilityIconAtlas");
                    SkillIcon.spriteName = "ICON_SPECIALBUFF_HERO_NOGAIN";
                    m_bPreView = true;
                }
                else if (nRBuffID > 0)
                {
                    Title.text = Data.GetString_NAMING(Data.GetInstance().BUFF_Dic[nRBuffID][1]);
                    Title.color = new Color(0f, 130f / 255f, 230f / 255f);
                    Info.text = Data.GetString_TOOLTIP(Data.GetInstance().BUFF_Dic[nRBuffID][3]);
                    SkillIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/SkillAbilityIconAtlas");
                    SkillIcon.spriteName = Data.GetInstance().BUFF_Dic[nRBuffID][2];
                    m_bPreView = false;
                }
                break;
            case SOUL_GRADE.EPIC:
                int nEBuffID = soul.nEpicBuffID;

                if (nEBuffID == 0)
                {
                    Title.text = Data.GetString_NAMING("STRING_NAME_SPECIALBUFF_LEGEND"); 
                    // The EPIC grade uses purple.
                    Title.color = new Color(120f / 255f, 0f, 230f / 255f);
                    
                    // The index is offset by the class type, e.g. class 2 gives 21 + 1 = 22; only
                    // the first ID of the returned list is read.
                    int nIndex = 21 + (nCharType - 1);
                    int nBuffID = GAME.GetInstance().SoulMgr.GetRegrantPreViewIDList(soul.nSoulID, soul.nStarLevel, nIndex)[0];
                    SkillIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/SkillAbilityIconAtlas");
                    SkillIcon.spriteName = "ICON_SPECIALBUFF_LEGEND_NOGAIN";
                    Info.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_056");
                }
                else if (nEBuffID > 0)
                {
                    Title.text = Data.GetString_NAMING(Data.GetInstance().BUFF_Dic[nEBuffID][1]);
                    Title.color = new Color(120f / 255f, 0f, 230f / 255f);
                    Info.text = Data.GetString_TOOLTIP(Data.GetInstance().BUFF_Dic[nEBuffID][3]);
                    SkillIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/SkillAbilityIconAtlas");
                    SkillIcon.spriteName = Data.GetInstance().BUFF_Dic[nEBuffID][2];
                }
                break;
        }
    }

    #region 스탯 정보.

    public void InitAddStatInfo(SKILL_ADD_STAT eType, float fValue)
    {
        // This default text uses the float's current-culture ToString. Only the cooldown and crit
        // cases overwrite it; a stat type not listed keeps the previous Title.
        Info.text = fValue.ToString();

        StringBuilder str = new StringBuilder();
        switch (eType)
        {
            case SKILL_ADD_STAT.ATTACK_POWER:
                Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_063");
                break;
            case SKILL_ADD_STAT.ADD_SKILL_AP:
                Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_064");
                break;
            case SKILL_ADD_STAT.ADD_HP:
                Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_065");
                break;
            case SKILL_ADD_STAT.ADD_MP:
                Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_066");
                break;
            case SKILL_ADD_STAT.DECREASE_DAMAGE:
                Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_068");
                break;
            case SKILL_ADD_STAT.DECREASE_COOLTIME:
                Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_072");
                // The cooldown value gets a localised unit suffix appended.
                str.Append(fValue).Append(Data.GetString_UI("STRING_UI_SOUL_LABEL_011"));
                Info.text = str.ToString();
                break;
            case SKILL_ADD_STAT.CRI_PROB:
                Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_067");
                string strProb = null;
                // "g3" keeps three significant digits, e.g. 12.345 shows as "12.3%".
                strProb = string.Format("{0:g3}%", fValue);
                Info.text = strProb;
                break;
        }
    }

    // 영혼 리롤 전 정보.
    public void InitChangeStatInfo(SKILL_ADD_STAT eType, float fOrigin, float fNext)
    {
        // Builds "old > new", e.g. attack 10 and 12 give "10 > 12", and crit gives "10% > 12%"; a
        // type not listed leaves Info empty, since it is always overwritten below.
        StringBuilder str = new StringBuilder();
        switch (eType)
        {
            case SKILL_ADD_STAT.ATTACK_POWER:
                Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_063");
                str.Append(fOrigin).Append(" > ").Append(fNext);
                break;
            case SKILL_ADD_STAT.ADD_SKILL_AP:
                Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_064");
                str.Append(fOrigin).Append(" > ").Append(fNext);
                break;
            case SKILL_ADD_STAT.ADD_HP:
                Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_065");
                str.Append(fOrigin).Append(" > ").Append(fNext);
                break;
            case SKILL_ADD_STAT.ADD_MP:
                Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_066");
                str.Append(fOrigin).Append(" > ").Append(fNext);
                break;
            case SKILL_ADD_STAT.DECREASE_DAMAGE:
                Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_068");
                str.Append(fOrigin).Append(" > ").Append(fNext);
                break;
            case SKILL_ADD_STAT.DECREASE_COOLTIME:
                Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_072");
                str.Append(fOrigin).Append(Data.GetString_UI("STRING_UI_SOUL_LABEL_011")).Append(" > ").Append(fNext).Append(Data.GetString_UI("STRING_UI_SOUL_LABEL_011"));
                break;
            case SKILL_ADD_STAT.CRI_PROB:
                Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_067");
                str.Append(fOrigin).Append("% > ").Append(fNext).Append("%");
                break;
        }
        Info.text = str.ToString();
    }

    /// <summary>
    /// Totals seven stats: first from the primary skill row, then from each equipped soul item,
    /// with each source adding to the same dictionary entries.
    /// </summary>
    public void InitSkillAddStat(int nSoulID, List<int> SoulEquipList)
    {
        Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_092");

        // The dictionary, the grid children and the list are cleared before rebuilding, so rows
        // from a previous soul do not remain.
        m_addStatDic.Clear();
        AddStatGrid.DestroyAllItem();
        m_addStatList.Clear();

        // A null equipment list is treated as no equipment.
        if(SoulEquipList == null)
        {
            SoulEquipList = new List<int>();
        }

        int nCharType = 0;

        if (SoulControl.GetInstance() == null)
        {
            nCharType = GAME.GetInstance().getSelectedCharacterInfo().nClassType;
        }
        else if (SoulControl.GetInstance() != null)
        {
            nCharType = GAME.GetInstance().SoulMgr.SelectedClass;
        }

        // The primary-skill column depends on the class, so the same soul can show different stats
        // for different classes.
        int nPrim = GAME.GetInstance().SoulMgr.GetPrimarySkillIndex(nCharType);
        int nSkillID = int.Parse(Data.GetInstance().SOUL_Dic[nSoulID][nPrim]);

        SetSkillStat(nSkillID);

        for(int i = 0; i < SoulEquipList.Count; i++)
        {
            SetSkillStatOnSoulEquip(SoulEquipList[i]);
        }

        // ItemCount must be set before SetItem. The returned list is then indexed alongside the
        // dictionary enumeration, so it needs at least as many items as the dictionary.
        AddStatGrid.ItemCount = m_addStatDic.Count;
        m_addStatList = AddStatGrid.SetItem("UI/UI_SkillBasicInfoStat", Vector3.one);

        int nIndex = 0;

        foreach (var stat in m_addStatDic)
        {
            // Each child is moved to the soul info window's layer before it is filled.
            NGUITools.SetLayer(m_addStatList[nIndex], SoulInfoControl.GetInstance().gameObject.layer);
            m_addStatList[nIndex].GetComponent<SkillAbilityInfo>().InitAddStatInfo(stat.Key, stat.Value);
            nIndex++;
        }

        AddStatGrid.GetComponent<UIGrid>().Reposition();
    }

    public void InitSoulAddStat(int nSoulID, int nStarLevel, int nSoulLevel)
    {
        m_addStatDic.Clear();
        AddStatGrid.DestroyAllItem();
        m_addStatList.Clear();

        Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_093");

        int nCharType = 0;

        if (SoulControl.GetInstance() == null)
        {
            nCharType = GAME.GetInstance().getSelectedCharacterInfo().nClassType;
        }
        else if (SoulControl.GetInstance() != null)
        {
            nCharType = GAME.GetInstance().SoulMgr.SelectedClass;
        }

        // Only elements 0 (attack) and 1 (HP) are read; a zero value is dropped by SetAddValue, so
        // this section shows between zero and two rows.
        int[] n = GAME.GetInstance().SoulMgr.GetSoulBuffEffectValue(nSoulID, nStarLevel, nCharType);
        SetAddValue(SKILL_ADD_STAT.ATTACK_POWER, n[0]);
        SetAddValue(SKILL_ADD_STAT.ADD_HP, n[1]);

        AddStatGrid.ItemCount = m_addStatDic.Count;
        m_addStatList = AddStatGrid.SetItem("UI/UI_SkillBasicInfoStat", Vector3.one);

        int nIndex = 0;

        foreach (var stat in m_addStatDic)
        {
            m_addStatList[nIndex].GetComponent<SkillAbilityInfo>().InitAddStatInfo(stat.Key, stat.Value);
            nIndex++;
        }

        AddStatGrid.GetComponent<UIGrid>().Reposition();
    }

    public void OnClickChange()
    {
    }

    #endregion

    #region 스킬 슬롯 정보창 관련 함수.

    private void SetSkillStat(int nPrimaryID)
    {
        List<string> skill = Data.GetInstance().SKILL_Dic[nPrimaryID];
        // Skill table columns 65 to 71 map in order to attack, skill AP, HP, MP, damage reduction,
        // cooldown reduction and crit chance.
        SetAddValue(SKILL_ADD_STAT.ATTACK_POWER, float.Parse(skill[65], CultureInfo.InvariantCulture));
        SetAddValue(SKILL_ADD_STAT.ADD_SKILL_AP, float.Parse(skill[66], CultureInfo.InvariantCulture));
        SetAddValue(SKILL_ADD_STAT.ADD_HP, float.Parse(skill[67], CultureInfo.InvariantCulture));
        SetAddValue(SKILL_ADD_STAT.ADD_MP, float.Parse(skill[68], CultureInfo.InvariantCulture));
        SetAddValue(SKILL_ADD_STAT.DECREASE_DAMAGE, float.Parse(skill[69], CultureInfo.InvariantCulture));
        SetAddValue(SKILL_ADD_STAT.DECREASE_COOLTIME, float.Parse(skill[70], CultureInfo.InvariantCulture));
        SetAddValue(SKILL_ADD_STAT.CRI_PROB, float.Parse(skill[71], CultureInfo.InvariantCulture));
    }

    private void SetSkillStatOnSoulEquip(int nItemID)
    {
        List<string> skill = Data.GetInstance().SOUL_EQUIP_Dic[nItemID];
        // The soul equipment table uses a different column order: 6 attack, 7 skill AP, 8
        // cooldown, 9 HP, 10 MP, 11 crit and 12 damage reduction.
        SetAddValue(SKILL_ADD_STAT.ATTACK_POWER, float.Parse(skill[6], CultureInfo.InvariantCulture));
        SetAddValue(SKILL_ADD_STAT.ADD_SKILL_AP, float.Parse(skill[7], CultureInfo.InvariantCulture));
        SetAddValue(SKILL_ADD_STAT.ADD_HP, float.Parse(skill[9], CultureInfo.InvariantCulture));
        SetAddValue(SKILL_ADD_STAT.ADD_MP, float.Parse(skill[10], CultureInfo.InvariantCulture));
        SetAddValue(SKILL_ADD_STAT.DECREASE_DAMAGE, float.Parse(skill[12], CultureInfo.InvariantCulture));
        SetAddValue(SKILL_ADD_STAT.DECREASE_COOLTIME, float.Parse(skill[8], CultureInfo.InvariantCulture));
        SetAddValue(SKILL_ADD_STAT.CRI_PROB, float.Parse(skill[11], CultureInfo.InvariantCulture));
    }

    private void SetAddValue(SKILL_ADD_STAT eDataIndex, float fValue)
    {
        // Only positive values count, so a stat that is 0 in every source gets no row. For
        // example, skill attack 5 plus item attack 3 gives one attack row of 8.
        if(fValue > 0)
        {
            if (m_addStatDic.ContainsKey(eDataIndex))
            {
                m_addStatDic[eDataIndex] += fValue;
            }
            else if (m_addStatDic.ContainsKey(eDataIndex) == false)
            {
                m_addStatDic.Add(eDataIndex, fValue);
            }
        }
    }

    #endregion
}
