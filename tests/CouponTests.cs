using Array = System.Array;
using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class CouponTests
{
	readonly GameSession session;

	public CouponTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>Enters a code in the coupon popup of the options' info tab and returns the
	/// message of the popup that answers, once it is closed.</summary>
	static string Redeem(OptionControl options, string code)
	{
		GameSession.Click(options.Option.CouponBtn);
		Assert.True(GameSession.Until(() => Object.FindObjectOfType<CouponPopupControl>() != null));
		CouponPopupControl coupon = Object.FindObjectOfType<CouponPopupControl>();
		Assert.True(GameSession.Until(() => coupon.TitleLabel.text == "Coupon"));
		coupon.InputBox.value = code;
		PopupControl[] before = Object.FindObjectsOfType<PopupControl>();
		PopupControl answer = null;
		GameSession.Click(coupon.transform.Find("ConfirmBtn"));
		Assert.True(GameSession.Until(() => coupon == null
			&& (answer = Array.Find(Object.FindObjectsOfType<PopupControl>(), p => Array.IndexOf(before, p) < 0)) != null));
		string message = answer.Message;
		GameSession.Click(answer.ConfirmButton);
		Assert.True(GameSession.Until(() => answer == null));
		return message;
	}

	[Fact]
	public void ACouponCodePaysItsRewardOnceAndAnUnknownCodeIsRefused()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		int cash = record.Cash;
		// The Town asks for its new flags every five minutes; the answer turns the coupons on.
		GameSession.Until(() => Engine.RequestsInFlight == 0);
		Engine.Step(300f);
		GameSession.Until(() => Engine.RequestsInFlight == 0);
		OptionControl options = OptionTests.Open();
		GameSession.Click(options.GameInfoBtn);
		Assert.True(options.Option.CouponBtn.gameObject.activeSelf);

		Assert.Equal("That coupon code is not valid.", Redeem(options, "NOSUCHCODE"));
		Assert.Equal(cash, record.Cash);

		// The known code, typed with its dash: the crystals go into the record, and the new-flag
		// refresh that follows brings them to the account.
		Assert.Equal("The coupon is registered and its reward is yours.", Redeem(options, "HELLO-HERO"));
		Assert.Equal(cash + 100, record.Cash);
		Assert.True(GameSession.Until(() => GAME.GetInstance().accountInfo.nCash == cash + 100));
		Assert.Equal((cash + 100).ToString(), AnimateUI.GetInstance().HomeUpperBtn.transform.GetChild(0).Find("Cash/Cash").GetComponent<UILabel>().text);

		Assert.Equal("This coupon has already been used.", Redeem(options, "HELLOHERO"));
		Assert.Equal(cash + 100, record.Cash);
		OptionTests.Close(options);
	}
}
