/*
 * Runs the guerrilla card reveal: a card spins for two seconds, then a soul card built from the
 * player UI's service card values appears, and after two more seconds the soul info panel opens.
 * Start loads the info panel, hands it to MissionChecker and starts the guerrilla count. RollStop
 * and SoulInfoCall follow each other as chained coroutines, and the object deactivates itself at
 * the end.
 */
using UnityEngine;
using System.Collections;

public class CardRolling : MonoBehaviour {


    public GameObject Card;
    public GameObject SoulCard;
    public GameObject Label;

    private UILabel CNlabel;

    private TweenRotation RotationScript;

    private GameObject SoulInfo;

    private Soul Soul;


	void Start () 
    {

        // The card must carry a TweenRotation, which RollStop enables and disables to spin it.
        RotationScript = Card.GetComponent<TweenRotation>();

        //로딩 호츨
        this.SoulInfo = (GameObject)ResManager.Instance.Load("UI/UI_SoulInfo");
        // The info panel is placed at the origin under the nearest UIAnchor, moved to layer 12 and
        // hidden until SoulInfoCall shows it.
        this.SoulInfo.transform.parent = gameObject.GetComponentInParent<UIAnchor>().transform;
        this.SoulInfo.transform.localPosition = Vector3.zero;
        this.SoulInfo.transform.localScale = Vector3.one;
        NGUITools.SetLayer(this.SoulInfo, 12);
        this.SoulInfo.SetActive(false);


        GameObject CardEffect = (GameObject)ResManager.Instance.Load("effect/EF_UI_SoulCard_S");

        SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_CARDSTART", gameObject.transform);

        if (CardEffect != null)
        {
            CardEffect.layer = 12;
            // Raising the render queue by 10 makes the effect draw after materials left at the
            // original queue.
            CardEffect.renderer.material.renderQueue += 10;
            CardEffect.transform.position = Card.transform.position;
            CardEffect.transform.rotation = Card.transform.rotation;
        }
        
        StartCoroutine(RollStop());

		GAME.GetInstance ().GetComponent<MissionChecker> ().GuerrillaStartCount ();
		GAME.GetInstance ().GetComponent<MissionChecker> ().GuerrillaSoulInfo = SoulInfo;

        CNlabel = Label.GetComponentInChildren<UILabel>();
        CNlabel.text = Data.GetString_MSG("STRING_MSG_GUERILLA_RANDOM_001");



	}



    IEnumerator RollStop()
    {
        // Spins for two seconds, then swaps the spinning card for the soul card.
        RotationScript.enabled = true;
        yield return new WaitForSeconds(2);
        RotationScript.enabled = false;
        Card.transform.localRotation = new Quaternion(0, 0, 0, 0);
        Card.SetActive(false);
        SoulCard.SetActive(true);

        SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_CARDEND", gameObject.transform);



        //card 하나
        GameObject card = (GameObject)ResManager.Instance.Load("effect/EF_UI_ResultReward");


        if (card != null)
        {
            card.layer = 12;

            MeshRenderer[] cardComList;

            cardComList = card.GetComponentsInChildren<MeshRenderer>();

            for (int i = 0; i < cardComList.Length; i++)
            {
                cardComList[i].gameObject.layer = 12;
                // Each mesh of the reward effect is moved to layer 12, and its render queue is
                // raised by 10.
                cardComList[i].material.renderQueue += 10;
            }




            NGUITools.SetLayer(card, 12);
            card.transform.position = SoulCard.transform.position;
            card.transform.rotation = SoulCard.transform.rotation;
            card.transform.parent = SoulCard.transform;
            // The effect is parented to the soul card and offset 12 units upward.
            card.transform.localPosition = new Vector3(0, 12f);
            card.transform.localScale = new Vector3(1f, 1f, 1f);
        }



        // Equip slot 4 and the selected character's level are fixed values here. Each of the two
        // buff IDs is added to BuffIndexList only when it is non-zero, so a zero means no buff.
        Soul = new Soul();
        Soul.nSoulID = GAME.GetInstance ().Player.PlayerUi.PicServiceCard;
		Soul.nLevel = GAME.GetInstance ().getSelectedCharacterInfo ().nLevel;
		Soul.nEquipSlot = 4;
        Soul.nGrade = GAME.GetInstance().Player.PlayerUi.ServiceCardGrade;
        Soul.nStarLevel = GAME.GetInstance().Player.PlayerUi.ServiceCardStarLevel;
        Soul.nMagicBuffID = GAME.GetInstance().Player.PlayerUi.ServiceCardBuff1;
        Soul.nRareBuffID = GAME.GetInstance().Player.PlayerUi.ServiceCardBuff2;
        Soul.nEpicBuffID = GAME.GetInstance().Player.PlayerUi.ServiceCardUnique;

        if (GAME.GetInstance().Player.PlayerUi.ServiceCardBuff1 != 0)
        {
            Soul.BuffIndexList.Add(GAME.GetInstance().Player.PlayerUi.ServiceCardBuff1);
        }
        if (GAME.GetInstance().Player.PlayerUi.ServiceCardBuff2 != 0)
        {
            Soul.BuffIndexList.Add(GAME.GetInstance().Player.PlayerUi.ServiceCardBuff2);
        }
        if (GAME.GetInstance().Player.PlayerUi.ServiceCardUnique != 0)
        {
            Soul.nEpicBuffID = GAME.GetInstance().Player.PlayerUi.ServiceCardUnique;
        }


        SoulCard.GetComponent<SoulCardBtnInfo>().InitSoulCard((int)CALRERO.eSECT_SOUL_CARD.MAIN_SELECT_CARD, Soul, false);
        StartCoroutine(SoulInfoCall());

        GAME.GetInstance().Player.PlayerUi.InitServiceSkillButton();
    }


    IEnumerator SoulInfoCall()
    {
        // Two seconds after the reveal, the label is hidden, the info panel is shown and the
        // spinning card is destroyed.
        yield return new WaitForSeconds(2);
        Label.SetActive(false);
        SoulInfo.SetActive(true);
        Destroy(Card);
        SoulInfo.GetComponent<SoulInfoControl>().SkillAbility.SkillBasicInfo.GetComponentInChildren<UITable>().Reposition();
		GAME.GetInstance ().GetComponent<MissionChecker> ().GuerillaStageCount = 0;

		// InitSoulInfo runs one frame after the panel is activated and its table repositioned. The
		// roll object then deactivates itself.
		yield return new WaitForEndOfFrame ();
        
		SoulInfo.GetComponent<SoulInfoControl>().InitSoulInfo(Soul, true);
		gameObject .SetActive(false);
        
    }
}
