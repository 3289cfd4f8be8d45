using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ShopTests
{
	// In the customization panel the player taps an item to try it on and taps it again to buy it.
	[Fact]
	public void BuyACustomizationItem()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			PlayerModel player = GameModel.instance.playerModel;
			CustomizationModel shop = GameModel.instance.customizationModel;
			int bandage = CustomizationModel.GetCustomizationID(HeadAccessoryID.Bandage);
			int price = shop.GetCustomizationCost(bandage);
			float coins = player.coins;
			Assert.Equal(CustomizationState.InStore, shop.GetCustomizationState(bandage));

			CustomizationMenuItemScript item = UnityEngine.Object.FindObjectsOfType<CustomizationMenuItemScript>().Single(i => i.displayName.Text == shop.GetCustomizationName(bandage));
			item.itemButton.Press();
			item.itemButton.Press();
			Assert.True(Engine.RunUntil(() => shop.GetCustomizationState(bandage) == CustomizationState.Purchased, 10));
			Assert.Equal(coins - price, player.coins);
			Assert.Equal(coins - price, Convert.ToSingle(game.Get("/resources/player", player.auth_Token)["coins"]));
		}
	}

	// The server's profile after a jump of several levels (an objective's XP can give one) unlocks every
	// item whose level was passed, not only those of the final level.
	[Fact]
	public void ALevelJumpUnlocksEveryLevelItPasses()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			PlayerModel player = GameModel.instance.playerModel;
			CustomizationModel shop = GameModel.instance.customizationModel;
			int spoon = CustomizationModel.GetCustomizationID(BaseCharacterID.Spoon);
			Assert.Equal(CustomizationState.Locked, shop.GetCustomizationState(spoon));
			Dictionary<string, object> profile = game.Get("/resources/player", player.auth_Token);
			profile["level"] = 10;
			profile["xp"] = 10;

			typeof(PlayerModel).GetMethod("SyncPlayerInfoConnectionSuccessfulHandler", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(player, new object[] { profile, false });

			Assert.Equal(CustomizationState.InStore, shop.GetCustomizationState(spoon));
		}
	}
}
