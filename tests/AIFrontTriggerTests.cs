using UnityEngine;
using Xunit;

// A bot's front trigger: it runs ahead of the bot, a hazard it meets makes the bot jump, and it
// goes when the bot goes. The bot runs in a server process here, so its jump RPC is delivered
// locally (with no ClientLogic, CharacterDirectorO.Start logs a null reference after its set-up).
public class AIFrontTriggerTests : System.IDisposable
{
	// The server this test started goes with it, so the next test starts from no connection.
	public void Dispose()
	{
		uLink.Network.Disconnect();
	}

	public class JumpProbe : MonoBehaviour
	{
		public int jumps;

		[RPC]
		public void DoJump(Vector2 pos) { jumps++; }
	}

	[Fact]
	public void TheFrontTriggerRunsAheadMakesTheBotJumpAHazardAndGoesWithTheBot()
	{
		Engine.Reset();
		Assert.Equal(uLink.NetworkConnectionError.NoError, uLink.Network.InitializeServer(4, WebServer.WebServerStandIn.FreePort()));
		GameObject prefab = new GameObject("Bot");
		prefab.SetActive(false);
		prefab.AddComponent<CharacterController>();
		prefab.AddComponent<CharacterDirectorO>();
		prefab.AddComponent<CharacterInputAIScript>();
		prefab.AddComponent<JumpProbe>();
		Engine.Step();
		GameObject bot = uLink.Network.Instantiate(prefab, prefab, new Vector3(10f, 2f, 0f), Quaternion.identity, 0);
		bot.SetActive(true);
		Engine.Step();
		bot.GetComponent<CharacterStateOPS>().StartRacing();
		AIFrontTriggerScript trigger = Object.FindObjectOfType<AIFrontTriggerScript>();

		bot.transform.position += new Vector3(4f, 1f, 0f);
		Engine.Step();
		Assert.Equal(bot.transform.position + trigger.offset, trigger.transform.position);

		int jumpsBefore = bot.GetComponent<JumpProbe>().jumps;
		GameObject spikes = new GameObject("spikes");
		spikes.tag = "Hazard";
		trigger.SendMessage("OnTriggerEnter", spikes.AddComponent<BoxCollider>());
		Assert.True(bot.GetComponent<JumpProbe>().jumps > jumpsBefore);

		Object.Destroy(bot);
		Engine.Run(2);
		Assert.True(trigger == null);
	}
}
