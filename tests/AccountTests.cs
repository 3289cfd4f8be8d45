using UnityEngine;
using Xunit;

public class AccountTests
{
	static AccountAlertWarningScript Alert() { return Object.FindObjectOfType<AccountAlertWarningScript>(); }

	// A guest signs up, logs out, then logs back in: a wrong password is refused with the account alert.
	[Fact]
	public void LogInWithNameAndPassword()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			PlayerModel player = GameModel.instance.playerModel;
			TestGame.SignUp("Racer01", "secret1");
			Assert.True(Engine.RunUntil(() => player.isRegistered && player.login_Name == "racer01", 10));

			MenuHandler.instance.statusBar.accountButton.Press();
			TestGame.Panel<AccountInfoScript>().logoutButton.Press();
			AccountLoginPanel login = TestGame.Panel<AccountLoginPanel>();
			// The title says what the panel is; the tap prompt stands in the empty name field.
			Assert.Equal(LocalizationModel.GetLocalizedString(FH.TRANSLATION.LOGIN_TITLE), login.titleText.Text);
			Assert.Equal(LocalizationModel.GetLocalizedString(FH.TRANSLATION.TAP_WHERE_REQUIRED), login.loginNameLabel.Text);
			TestGame.Type(login.enterLoginNameButton, "Racer01");
			TestGame.Type(login.enterPasswordButton, "wrong12");
			login.loginAccountButton.Press();
			Assert.True(Engine.RunUntil(() => Alert() != null && Alert().titleText.Text == "Login Failed", 10));
			Assert.Equal(string.Empty, player.auth_Token);

			TestGame.Type(login.enterPasswordButton, "secret1");
			login.loginAccountButton.Press();
			Assert.True(Engine.RunUntil(() => player.isRegistered && player.login_Name == "racer01", 10));
		}
	}

	// A registered player changes the email; one that fails the panel's own check is refused before it is sent.
	[Fact]
	public void ChangeEmail()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			PlayerModel player = GameModel.instance.playerModel;
			TestGame.SignUp("Racer02", "secret2");
			Assert.True(Engine.RunUntil(() => player.isRegistered, 10));

			MenuHandler.instance.statusBar.accountButton.Press();
			TestGame.Panel<AccountInfoScript>().editButton.Press();
			AccountInfoEmailEdit edit = TestGame.Panel<AccountInfoEmailEdit>();
			TestGame.Type(edit.emailEditButton, "racer@example");
			edit.confirmButton.Press();
			Engine.Step();
			Assert.Equal(LocalizationModel.GetLocalizedString(215), Alert().messageText.Text);
			// The alert's dimmer lies in front of the open panel, so it dims and blocks it.
			AccountsPanelScript dimmer = System.Array.Find(Object.FindObjectsOfType<AccountsPanelScript>(), p => p.isAlertPanelLayer);
			Assert.True(dimmer.transform.position.z < edit.transform.position.z);

			TestGame.Type(edit.emailEditButton, "racer@example.com");
			edit.confirmButton.Press();
			Assert.True(Engine.RunUntil(() => player.account_email == "racer@example.com", 10));
			Assert.Equal("racer@example.com", game.Get("/resources/player", player.auth_Token)["email"]);
		}
	}

	// A player who logs out is asked to log in again at the next start.
	[Fact]
	public void LogOutHoldsAtTheNextStart()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			PlayerModel player = GameModel.instance.playerModel;
			TestGame.SignUp("Racer03", "secret3");
			Assert.True(Engine.RunUntil(() => player.isRegistered && LoadingModel.instance.GetGameState() == GameState.Normal, 10));
			MenuHandler.instance.statusBar.accountButton.Press();
			TestGame.Panel<AccountInfoScript>().logoutButton.Press();
			Application.Quit();
			Engine.Step();
			Engine.Reset();

			Assert.True(game.StartClient());
			Assert.Equal(string.Empty, GameModel.instance.playerModel.auth_Token);
			Assert.NotNull(TestGame.Panel<AccountLoginPanel>());
		}
	}
}
