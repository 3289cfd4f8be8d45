using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The billing and Facebook plug-in stand-ins answer as for a player who has not paid and has not signed in.
public class BankAndFacebookTests
{
	[Fact]
	public void BuyingDiamondsInTheBankEndsUnpaidWithTheBalanceUnchanged()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			Assert.True(Engine.RunUntil(() => IAPModel.instance.iAPModelInitialized, 5));
			List<string> log = new List<string>();
			Action<string, string> record = (type, message) => log.Add(type + ": " + message);
			Engine.logged += record;
			PlayerModel player = GameModel.instance.playerModel;
			float diamonds = player.diamonds, coins = player.coins;

			MenuHandler.instance.statusBar.bankButton.Press();
			BankMenuItemScript pack = TestGame.Panel<BankPanelScript>().bankMenuItemScript[6];
			// The store gives no product details, so the pack shows the game's own amount and price.
			Assert.Equal("x" + IAPModel.GetDefaultIAPAmount(IAPItem.Diamonds1), pack.rewardAmount.Text);
			Assert.Equal(IAPModel.GetDefaultFormattedPrice(IAPItem.Diamonds1), pack.costText.Text);
			pack.itemButton.Press();

			// The store's failure reaches IAPModel, which only logs it; the panel learns of it only by the busy
			// spinner, shown for a fixed 4 seconds by PurchaseIAP, going away. No alert, nothing credited.
			Assert.Contains(log, entry => entry.StartsWith("Log: GH:purchaseFailedEvent: ") && entry.Contains(IAPModel.GetIAPIdentifier(IAPItem.Diamonds1)));
			Assert.True(LoadingModel.instance.gameObject.activeSelf);
			Assert.True(Engine.RunUntil(() => !LoadingModel.instance.gameObject.activeSelf, 6));
			Engine.logged -= record;
			Assert.Null(GameObject.Find("alertPanelPrefab(Clone)"));
			Assert.Equal(diamonds, player.diamonds);
			Assert.Equal(coins, player.coins);
			Assert.DoesNotContain(log, entry => entry.StartsWith("Exception"));
		}
	}

	[Fact]
	public void ConnectingFacebookShowsTheLoginFailedAlertAndLeavesTheAccountAlone()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			PlayerModel player = GameModel.instance.playerModel;
			string login = player.login_Name, token = player.auth_Token;

			// A guest's account button opens the first-time sign-up panel.
			MenuHandler.instance.statusBar.accountButton.Press();
			TestGame.Panel<AccountFirstTimeShownPanelScript>().faceBookSignupButton.Press();

			AccountAlertWarningScript alert = UnityEngine.Object.FindObjectOfType<AccountAlertWarningScript>();
			Assert.Equal(LocalizationModel.GetLocalizedString(224), alert.titleText.Text);
			Assert.Equal(LocalizationModel.GetLocalizedString(225), alert.messageText.Text);
			Assert.Equal(login, player.login_Name);
			Assert.Equal(token, player.auth_Token);
			Assert.False(player.isRegistered);
			Assert.False(player.isLoginThroughFaceBook);
		}
	}
}
