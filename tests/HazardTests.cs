/*
 * Checks that a hazard left alone takes its type's defaults, while one with OverrideDefaultValues
 * set keeps the values the scene gave it.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HazardTests
{
	[Fact]
	public void StageHazardsTakeTheirDefaultsUnlessTheSceneOverridesThem()
	{
		Engine.Reset();
		CactusHazard cactus = new GameObject("cactus").AddComponent<CactusHazard>();
		FallHazard tuned = new GameObject("hole").AddComponent<FallHazard>();
		tuned.OverrideDefaultValues = true;
		tuned.respawnTime = 3f;
		tuned.reactionID = ReactionID.Burned;

		// One frame is enough for the defaults to be applied.
		Engine.Step();

		Assert.Equal(ReactionID.Repelled, cactus.reactionID);
		Assert.Equal(1.8f, cactus.respawnTime);
		Assert.Equal(ReactionID.Burned, tuned.reactionID);
		Assert.Equal(3f, tuned.respawnTime);
	}
}
