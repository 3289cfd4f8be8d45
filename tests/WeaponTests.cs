/*
 * These tests drive server-side weapons by hand. Each test starts a uLink server holding
 * ServerLogic and WeaponHandler, instantiates racers that carry a HitProbe, and has
 * WeaponHandler.CreateWeapon build a weapon from a Resources prefab after the needed script is
 * added to that prefab. Collisions are faked with SendMessage of OnTriggerEnter or OnTriggerStay.
 * The tests then check the RPCs HitProbe recorded and ServerLogic's death and kill dictionaries.
 * Engine.Step, Run and RunUntil move the scene on so that Start, deferred destruction and
 * lifetimes take effect.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The race server's side of a weapon: made by WeaponHandler for an owner, it hits racers on the
// server, which counts kills and deaths and tells the victim to respawn.
public class WeaponTests : System.IDisposable
{
	// The server this test started goes with it, so the next test starts from no connection.
	public void Dispose()
	{
		uLink.Network.Disconnect();
	}

	// Stands beside a racer's scripts and notes the RPCs a weapon sends it.
	public class HitProbe : MonoBehaviour
	{
		/// <summary>
		/// Gets one entry per respawn RPC, so a second hit on the same racer would show up as a
		/// second entry.
		/// </summary>
		public List<float> respawnTimes = new List<float>();
		public ReactionID reaction;
		public int dismounts;

		[RPC]
		public void RespawnFromHazardOrWeapon(Vector3 respawnLocation, float respawnTime, ReactionID reactionID)
		{
			respawnTimes.Add(respawnTime);
			reaction = reactionID;
		}

		[RPC]
		public void GetOffMountRPC() { dismounts++; }
	}

	/// <summary>
	/// Set by StartServerScene, which has to run before Racer because Racer adds each racer to this
	/// object's characterList.
	/// </summary>
	private ServerLogic serverLogic;

	// A running race server with ServerLogic and WeaponHandler; the stage, lobby and item handler
	// the real scene wires in are left out.
	private void StartServerScene()
	{
		Engine.Reset();
		Assert.Equal(uLink.NetworkConnectionError.NoError, uLink.Network.InitializeServer(4, WebServer.WebServerStandIn.FreePort()));
		GameObject server = new GameObject("Server");
		// Kept inactive while components are added, so they don't wake before any children are
		// stripped.
		server.SetActive(false);
		serverLogic = server.AddComponent<ServerLogic>();
		server.AddComponent<WeaponHandler>();
		foreach (Transform child in server.transform)
			Object.Destroy(child.gameObject);
		// Object.Destroy takes effect at the end of the frame, so this Step finishes the
		// destruction before the object is activated.
		Engine.Step();
		server.SetActive(true);
		Engine.Step();
	}

	// A racer as the server holds it (its server prefab has no animation scripts): instantiated
	// over the network and listed by ServerLogic.
	private GameObject Racer(string name)
	{
		GameObject prefab = new GameObject(name);
		// Only the network-instantiated copy is activated; the template itself never runs as a
		// racer.
		prefab.SetActive(false);
		prefab.tag = "Player";
		// CharacterController is a Collider, and it is what racer.collider hands to the weapons'
		// trigger methods.
		prefab.AddComponent<CharacterController>();
		prefab.AddComponent<CharacterStateOPS>();
		prefab.AddComponent<HitProbe>();
		GameObject racer = uLink.Network.Instantiate(prefab, prefab, Vector3.zero, Quaternion.identity, 0);
		racer.SetActive(true);
		serverLogic.characterList.Add(racer);
		// Lets the racer's scripts start before StartRacing changes its state.
		Engine.Step();
		racer.GetComponent<CharacterStateOPS>().StartRacing();
		return racer;
	}

	private static T WeaponPrefab<T>(WeaponID weaponID) where T : WeaponScript
	{
		// Adds the script to the loaded prefab asset itself, so every weapon CreateWeapon makes
		// from it carries the script and this weaponID. For LandMine the path is
		// "PrefabsWeapons/WeaponLandMineServer". Returning the script lets a test set fields such
		// as maxLifeTime first.
		T script = ((GameObject)Resources.Load("PrefabsWeapons/Weapon" + weaponID + "Server")).AddComponent<T>();
		script.weaponID = weaponID;
		return script;
	}

	private static uLink.NetworkViewID ViewID(GameObject go) { return go.uLinkNetworkView().viewID; }

	[Fact]
	public void AWeaponHitsARivalOnceButNeverItsOwnerAndTheServerScoresTheKill()
	{
		StartServerScene();
		GameObject owner = Racer("Owner");
		GameObject rival = Racer("Rival");
		WeaponPrefab<LandMineWeaponScript>(WeaponID.LandMine);

		WeaponScript weapon = WeaponHandler.CreateWeapon(WeaponID.LandMine, 2, owner);
		Engine.Step();
		// The owner is touched first and ignored; the second rival contact finds the rival already
		// respawning, so only one respawn is recorded.
		weapon.SendMessage("OnTriggerEnter", owner.collider);
		weapon.SendMessage("OnTriggerEnter", rival.collider);
		weapon.SendMessage("OnTriggerEnter", rival.collider);

		// Level 2 of the LandMine row of Documents/WeaponInfo.
		Assert.Equal(new[] { 2.5f }, rival.GetComponent<HitProbe>().respawnTimes);
		Assert.Equal(ReactionID.ExplodeRagdoll, rival.GetComponent<HitProbe>().reaction);
		Assert.Equal(CharacterState.respawning, rival.GetComponent<CharacterStateOPS>().characterState);
		Assert.Empty(owner.GetComponent<HitProbe>().respawnTimes);
		// Deaths are keyed by the victim's view ID, while kills and weaponKills are keyed by the
		// owner's.
		Assert.Equal(1, serverLogic.playerDeaths[ViewID(rival)]);
		Assert.False(serverLogic.playerDeaths.ContainsKey(ViewID(owner)));
		Assert.Equal(1, serverLogic.playerKills[ViewID(owner)]);
		Assert.Equal(new[] { WeaponID.LandMine }, serverLogic.weaponKills[ViewID(owner)]);

		// Spent on the hit: gone from the server and its clients.
		GameObject weaponGO = weapon.gameObject;
		Engine.Step();
		// Unity's overloaded == makes a destroyed object compare equal to null.
		Assert.True(weaponGO == null);
	}

	[Fact]
	public void AMountedRivalIsOnlyDismountedAndAnInvulnerableOneIsLeftAlone()
	{
		StartServerScene();
		GameObject owner = Racer("Owner");
		GameObject rider = Racer("Rider");
		GameObject respawning = Racer("Respawning");
		rider.GetComponent<CharacterStateOPS>().GetOnMountRPC();
		respawning.GetComponent<CharacterStateOPS>().SetRespawnInvincibilityTimer(3f);
		WeaponPrefab<LandMineWeaponScript>(WeaponID.LandMine);

		WeaponScript weapon = WeaponHandler.CreateWeapon(WeaponID.LandMine, 0, owner);
		Engine.Step();
		// The invulnerable racer is touched first, and the rider's dismount that follows shows the
		// mine wasn't spent on it.
		weapon.SendMessage("OnTriggerEnter", respawning.collider);
		weapon.SendMessage("OnTriggerEnter", rider.collider);

		Assert.Equal(1, rider.GetComponent<HitProbe>().dismounts);
		Assert.Empty(rider.GetComponent<HitProbe>().respawnTimes);
		Assert.Equal(0, respawning.GetComponent<HitProbe>().dismounts);
		Assert.Empty(respawning.GetComponent<HitProbe>().respawnTimes);
		Assert.Empty(serverLogic.playerDeaths);
		Assert.Empty(serverLogic.playerKills);
	}

	[Fact]
	public void TheServerRemovesAWeaponThatHitNobodyOnceItIsTooOld()
	{
		StartServerScene();
		GameObject owner = Racer("Owner");
		WeaponPrefab<LandMineWeaponScript>(WeaponID.LandMine).maxLifeTime = 0.2f;

		GameObject weaponGO = WeaponHandler.CreateWeapon(WeaponID.LandMine, 0, owner).gameObject;

		// With a lifetime of 0.2 s the weapon survives three frames, then must be removed within 2
		// s.
		Engine.Run(3);
		Assert.False(weaponGO == null);
		Assert.True(Engine.RunUntil(() => weaponGO == null, 2f));
	}

	[Fact]
	public void ATankShellThatHitsTheGroundExplodesOnTheServerHitsWhoIsInTheBlastAndIsRemoved()
	{
		StartServerScene();
		GameObject owner = Racer("Owner");
		GameObject rival = Racer("Rival");
		TankBulletWeaponScript prefab = WeaponPrefab<TankBulletWeaponScript>(WeaponID.TankBullet);
		// The blast child is added to the prefab so that each created shell has an explosion
		// trigger to activate.
		prefab.explosionTrigger = new GameObject("Blast");
		prefab.explosionTrigger.transform.parent = prefab.transform;

		TankBulletWeaponScript shell = (TankBulletWeaponScript)WeaponHandler.CreateWeapon(WeaponID.TankBullet, 0, owner);
		Engine.Step();
		GameObject ground = new GameObject("Ground");
		ground.tag = "StageGround";
		// A collider tagged StageGround turns on the blast, and a racer staying inside the blast
		// is then hit with a 2 s respawn.
		shell.SendMessage("OnTriggerEnter", ground.AddComponent<BoxCollider>());
		Assert.True(shell.explosionTrigger.activeSelf);
		shell.SendMessage("OnTriggerStay", rival.collider);

		Assert.Equal(new[] { 2f }, rival.GetComponent<HitProbe>().respawnTimes);
		GameObject shellGO = shell.gameObject;
		Assert.True(Engine.RunUntil(() => shellGO == null, 2f));
	}

	[Fact]
	public void AFireballThatTouchesARivalRespawnsIt()
	{
		StartServerScene();
		GameObject owner = Racer("Owner");
		GameObject rival = Racer("Rival");
		GameObject prefab = (GameObject)Resources.Load("PrefabsWeapons/WeaponFireballServer");
		// The fireball needs both scripts. The director is looked up by type because
		// CreateWeapon's return value is not kept.
		prefab.AddComponent<FireballWeaponStateOPS>();
		prefab.AddComponent<FireballWeaponDirectorS>();

		WeaponHandler.CreateWeapon(WeaponID.Fireball, 0, owner);
		Engine.Step();
		FireballWeaponDirectorS fireball = Object.FindObjectOfType<FireballWeaponDirectorS>();
		fireball.SendMessage("OnTriggerEnter", owner.collider);
		fireball.SendMessage("OnTriggerEnter", rival.collider);

		Assert.Empty(owner.GetComponent<HitProbe>().respawnTimes);
		Assert.Equal(new[] { fireball.respawnTime }, rival.GetComponent<HitProbe>().respawnTimes);
	}

	[Fact]
	public void YarnTiesARivalUpInsteadOfKnockingThemOut()
	{
		StartServerScene();
		GameObject owner = Racer("Owner");
		GameObject rival = Racer("Rival");
		WeaponPrefab<YarnWeaponScript>(WeaponID.Yarn);

		WeaponScript weapon = WeaponHandler.CreateWeapon(WeaponID.Yarn, 0, owner);
		Engine.Step();
		weapon.SendMessage("OnTriggerEnter", rival.collider);

		// Tying up leaves the rival racing and scores no death.
		Assert.True(rival.GetComponent<CharacterStateOPS>().isCharacterTiedUp);
		Assert.Equal(CharacterState.racing, rival.GetComponent<CharacterStateOPS>().characterState);
		Assert.Empty(serverLogic.playerDeaths);
	}
}
