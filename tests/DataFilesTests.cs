using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The Documents/* tables as the client start loads them (GameModel's Awake and the models it makes).
public class DataFilesTests
{
	[Fact]
	public void TheClientStartLoadsEveryTableWithoutAnErrorAndAnswersTheLookUpsTheJobsUse()
	{
		List<string> errors = new List<string>();
		Action<string, string> record = (type, message) =>
		{
			if (type == "Error" || type == "Exception")
			{
				errors.Add(type + ": " + message);
			}
		};
		using (TestGame game = new TestGame())
		{
			Engine.logged += record;
			Assert.True(game.StartClient());
			Engine.logged -= record;
			Assert.Empty(errors);
			GameModel model = GameModel.instance;

			// A customization's price and unlock: Robot costs 100 diamonds, unlocks at level 5 or for 10 diamonds.
			CustomizationInfo robot = model.customizationModel.GetCustomizationInfo(CustomizationModel.GetCustomizationID(BaseCharacterID.Robot));
			Assert.False(robot.IsCostInCoins());
			Assert.Equal(100, robot.costInDiamonds);
			Assert.Equal(5, robot.levelToUnlock);
			Assert.Equal(10, robot.costToUnlock);
			Assert.True(robot.IsLockedByLevel(4));

			// A level's reward: reaching level 11 gives 5 diamonds.
			Assert.Equal(LevelUpRewardType.rewardDiamonds, model.playerModel.GetLevelUpRewardType(10));
			Assert.Equal(5, model.playerModel.GetLevelInfo(11).rewardDiamonds);

			// An objective's rewards, skip cost and total come out as the file's columns 3..7 say
			// (coins, diamonds, XP, skip diamonds, total): "Knock out 18 racers." has a total of 18.
			ObjectiveInfo objective = model.objectiveModel.GetObjectiveInfo(ObjectiveID.Objective30);
			Assert.Equal("Knock out 18 racers.", objective.GetDescription());
			Assert.Equal(new[] { 200, 5, 100, 10, 18 }, new[] { objective.rewardCoin, objective.rewardDiamond, objective.rewardXP, objective.skipDiamond, objective.totalProgress });

			// A help chapter's title, and its "||" turned into a line break.
			Assert.Equal("How To Play", model.GetHelpTitle(0));
			Assert.Contains("\n", model.GetHelpContent(0));
		}
	}
}
