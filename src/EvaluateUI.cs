/*
 * Fills a rating prompt's title, message and button labels with localized UI strings on start. It
 * sends the player to the shop on request and removes itself when closed.
 */
using UnityEngine;

public class EvaluateUI : MonoBehaviour
{
    public UIButton toShop;
    public UIButton closeBtn;
    public UIButton closeBtnOut;
    public UILabel titleLabel;
    public UILabel contentLabel;
    public UILabel RATELabel;
    public UILabel REFUSELabel;
	// Use this for initialization
	void Start ()
    {
        this.toShop.GetComponent<UISprite>().spriteName = "btn_050";
        this.closeBtn.GetComponent<UISprite>().spriteName = "btn_050";
        // The title and the rate button both read the STRING_UI_RATE key, so they show the same
        // text.
        this.titleLabel.text = Data.GetString_UI("STRING_UI_RATE");
        this.contentLabel.text = Data.GetString_UI("STRING_UI_EVALUATE");
        this.RATELabel.text = Data.GetString_UI("STRING_UI_RATE");
        this.REFUSELabel.text = Data.GetString_UI("STRING_UI_REFUSE");

	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void onclickToShop()
    {

        AnimateUI.GetInstance().GoToShop();
        // Once the shop has been opened, this prompt also closes.
        OnClickClose();
    }

    public void OnClickClose()
    {
        // Destroys the whole GameObject holding this prompt, not only this component.
        Destroy(this.gameObject);
    }
}
