/*
 * Fills one reward slot with an item's name, icon, background and grade badge. Item ID 0 hides the
 * slot's name, icon, grade and soul mark, and a positive ID draws the item from its ITEM_BASE_Dic
 * row. A negative ID changes nothing. The icon atlas is loaded before the sprite name is set, and
 * the soul mark is handled after the icon so it can change the icon's size.
 */
using System.Text;
using CALRERO;
using UnityEngine;

public class BestRewardInfo : MonoBehaviour
{
    //@ NGUI
    public UILabel ItemName;
    public UISprite IconSprite;
    public UISprite Background;
    public UISprite ItemGrade;
    public UISprite SoulEquipMark;

    //@ Functions_Public
    public void InitBestReward_Item(int nItemID, int nItemGrade)
    {
        // Background is not touched here, so an emptied slot keeps whatever slot sprite it had
        // before.
        if (nItemID == 0)
        {
            ItemName.enabled = false;
            IconSprite.enabled = false;
            ItemGrade.enabled = false;
            if (SoulEquipMark != null)
                SoulEquipMark.enabled = false;
        }
        else if (nItemID > 0)
        {
            // Column 2 of this row is the item class string that the checks below compare. An ID
            // missing from the dictionary makes the indexer throw.
            var idName = Data.GetInstance().ITEM_BASE_Dic[nItemID];
            ItemName.text = ItemSharedControl.MakeItemCaption(nItemID, 0);

            StringBuilder strTemp = new StringBuilder();
            // GetItemIcon with false gives the value used here as an atlas path under "Atlas/".
            // With true it gives the sprite name.
            strTemp.Append("Atlas/").Append(GAME.GetInstance().ItemMgr.GetItemIcon(nItemID, 0, nItemGrade, false));
            // The atlas must be set before spriteName so that the sprite is looked up in the new
            // atlas.
            IconSprite.atlas = ResManager.Instance.LoadAtlas(strTemp.ToString());
            IconSprite.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(nItemID, 0, nItemGrade, true);
            IconSprite.MakePixelPerfect();

            if (SoulEquipMark != null)
            {
                // The mark is hidden first, and SetSoulEquipMark is left to turn it back on for
                // items that need it.
                SoulEquipMark.enabled = false;
                GAME.GetInstance().SoulMgr.SetSoulEquipMark(nItemID, IconSprite, SoulEquipMark, false);
                if (idName[2].Equals("Soul_Parts"))
                {
                    // 소울 파편은 SetSoulEquipMark에서 사이즈가 붙다가 말았음. 때문에 여기서 마무리 지음
                    IconSprite.width = 144;
                    IconSprite.height = 144;
                }
            }

            if (nItemGrade == 0)			// 현재 강화 수치가 0일때는 기본 슬롯이 나타나도록 합니다.
                nItemGrade = 1;
            if (idName[2].Equals("Soul_Equip"))
            {
                // Soul equipment takes its grade from column 1 of SOUL_EQUIP_Dic. This happens
                // after the icon lookup, so the icon still used the grade passed in.
                nItemGrade = int.Parse(Data.GetInstance().SOUL_EQUIP_Dic[nItemID][1]);
            }

            // The builder is cleared and reused for the slot sprite name. For example, grade 3
            // gives "itemslot02_03".
            strTemp.Remove(0, strTemp.Length);
            strTemp.Append("itemslot02_0").Append(nItemGrade);
            Background.spriteName = strTemp.ToString();

            E_ITEM_EQUIP_TYPE eEquipType = GAME.GetInstance().ItemMgr.GetItemEquipType(nItemID);
            // The badge appears only when the item has an equip type and its class is
            // "ItemClass_Equip". Grade 3 shows "soulcard_rank_S03".
            if (eEquipType != E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_TYPE_NONE && idName[2].Equals("ItemClass_Equip"))
            {
                ItemGrade.enabled = true;

                strTemp.Remove(0, strTemp.Length);
                strTemp.Append("soulcard_rank_S0").Append(nItemGrade);
                ItemGrade.spriteName = strTemp.ToString();
                ItemGrade.MakePixelPerfect();
            }
            else
            {
                ItemGrade.enabled = false;
            }

            ItemGrade.MakePixelPerfect();
        }
    }
}
