using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void ClientReachesTheMainMenuWithThePlayerSynced()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			Assert.True(MenuHandler.instance.mainMenu.background.activeSelf);
			Assert.NotEqual(string.Empty, GameModel.instance.playerModel.login_Name);
		}
	}
}
