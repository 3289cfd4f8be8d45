/*
 * Checks that the CSV row parser keeps quoted commas and quotes, and that a thwomp moves step by
 * step through the engine frame loop and returns to where it started.
 */
using UnityEngine;
using Xunit;

public class GHToolTests
{
	[Fact]
	public void ParseRowKeepsCommasAndQuotesInsideAQuotedCell()
	{
		string[] cells = GHTool.ParseRow("7,\"Hello, \"\"friend\"\"\", next ,\r");

		// The quoted cell keeps its comma, and each doubled quote becomes one quote. " next "
		// keeps its spaces, and the "\r" after the last comma leaves an empty fourth cell.
		Assert.Equal(new[] { "7", "Hello, \"friend\"", " next ", "" }, cells);
	}

	[Fact]
	public void ThwompStompsByItsMoveThroughTheFrameLoopAndComesBack()
	{
		Engine.Reset();
		ThwompScript thwomp = new GameObject("thwomp").AddComponent<ThwompScript>();
		thwomp.moveVec = new Vector2(0f, -2f);
		thwomp.moveTime = 0.2f;
		thwomp.pauseTime = 0.2f;

		// Under way, not there at once.
		Assert.True(Engine.RunUntil(() => thwomp.transform.localPosition.y < 0f, 1f));
		// This proves the move is gradual: the first frame below zero is not yet at the full drop
		// of -2.
		Assert.True(thwomp.transform.localPosition.y > -2f);
		Assert.True(Engine.RunUntil(() => thwomp.transform.localPosition.y == -2f, 1f));
		Assert.True(Engine.RunUntil(() => thwomp.transform.localPosition.y == 0f, 1f));
	}
}
