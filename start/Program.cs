// The start: engine scenes are not written, so this builds the root objects the client's and the dedicated server's
// scenes hold, with the game's own classes, and runs the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Program
{
	// The scene network view that ClientLogic and ServerLogic share; a scene would assign it.
	public const int SceneViewID = 1;

	public static int Main(string[] args)
	{
		Dictionary<string, string> options = ReadOptions(args);
		string web = Option(options, "web", "http://127.0.0.1:8080");
		if (args.Length > 0 && args[0] == "server")
			StartServer(web, int.Parse(Option(options, "port", "7100")), options.ContainsKey("lobby"));
		else
		{
			StartClient(web, Option(options, "host", "127.0.0.1"), int.Parse(Option(options, "port", "7100")), options.ContainsKey("lobby"));
			ConsoleInput.Start();
		}
		Engine.RunUntilQuit();
		return 0;
	}

	// The loading scene holds the LoadingModel and a camera; LoadingModel then loads "clientScene".
	public static void StartClient(string webURL, string host, int port, bool useLobby = false)
	{
		GameModel.lobbyURL = webURL;
		MainCamera();
		new GameObject("LoadingModel").AddComponent<LoadingModel>();
		BuildRacePrefabs(null);
		Engine.scenes["clientScene"] = () => BuildClientScene(host, port, useLobby);
		LoadingModel.gameLoadedDelegate += forced => Debug.Log("Main menu shown for " + GameModel.instance.playerModel.login_Name);
	}

	private static void BuildClientScene(string host, int port, bool useLobby)
	{
		MainCamera().AddComponent<CameraScript>();
		GameObject game = new GameObject("GameModel");
		foreach (Type t in new Type[] { typeof(WebModel), typeof(ServerVarsModel), typeof(SoundManager), typeof(FontModel),
			typeof(AccountLoginModel), typeof(BackgroundUpdateManager), typeof(BundleHandler), typeof(ChatModel),
			typeof(KeyboardModel), typeof(TutorialModel), typeof(SmallNotificationModel), typeof(FaceBookModel),
			typeof(IAPModel), typeof(MountModel), typeof(StatsModel), typeof(AdsModel), typeof(AllPlayerInfoModel),
			typeof(AnalyticsModel) })
		{
			game.AddComponent(t);
		}
		game.GetComponent<BackgroundUpdateManager>().enableBackgroundUpdates = true;
		game.AddComponent<GameModel>();
		MenuHandler menu = new GameObject("MenuHandler").AddComponent<MenuHandler>();
		// The prefabs the code instantiates without asking for their script carry it, as the scene's prefabs do.
		AccountLoginModel accounts = game.GetComponent<AccountLoginModel>();
		accounts.createAccountPanel.AddComponent<AccountCreatePanel>();
		accounts.accountInfoPanel.AddComponent<AccountInfoScript>();
		accounts.editPassWordPanel.AddComponent<AccountInfoPasswordEdit>();
		accounts.editLoginEmailPanel.AddComponent<AccountInfoEmailEdit>();
		accounts.loginPanel.AddComponent<AccountLoginPanel>();
		accounts.facebookAccountInfoPanel.AddComponent<AccountFaceBookInfoScript>();
		accounts.facebookNameChoicePanel.AddComponent<AccountFacebookNamePanel>();
		accounts.firstTimeSignupPanel.AddComponent<AccountFirstTimeShownPanelScript>();
		accounts.editUserNamePanel.AddComponent<AccountInfoUserNameEdit>();
		menu.prefabBankPanel.AddComponent<BankPanelScript>();
		ObjectivePanelScript objectives = menu.prefabObjectivePanel.AddComponent<ObjectivePanelScript>();
		menu.prefabObjectivePanel.AddComponent<DailyObjectiveContainerScript>();
		// The prefab's containerA..C are empty: the panel sets them to the containers it makes.
		foreach (ObjectiveContainerScript blank in new ObjectiveContainerScript[] { objectives.containerA, objectives.containerB, objectives.containerC })
			UnityEngine.Object.Destroy(blank.gameObject);
		OptionPanel options = menu.prefabOptionPanel.AddComponent<OptionPanel>();
		// Each flag carries its language, in the order of Language.
		tk2dButton[] flags = { options.flagUSAButton, options.flagHongKongButton, options.flagChinaButton, options.flagJapanButton,
			options.flagKoreaButton, options.flagDenmarkButton, options.flagDutchButton, options.flagFranceButton, options.flagGermanyButton,
			options.flagItalyButton, options.flagNorwayButton, options.flagRussiaButton, options.flagSpainButton, options.flagSwedenButton,
			options.flagTurkeyButton, options.flagPortugalButton };
		for (int i = 0; i < flags.Length; i++)
			flags[i].gameObject.AddComponent<EnumLanguage>().language = (Language)i;
		menu.prefabExitPanel.AddComponent<ExitPanelScript>();
		// An egg pack's button sits on the pack object, which the panel names after its pack id.
		BuyEggPanelScript eggShop = game.GetComponent<MountModel>().buyEggPanelPrefab.AddComponent<BuyEggPanelScript>();
		BuyEggPanelButtonScript eggPack = eggShop.eggPackGO.AddComponent<BuyEggPanelButtonScript>();
		eggPack.button = eggPack.gameObject.AddComponent<tk2dButton>();
		// The player search bar sits in the league and friends panel.
		LeagueAndFriendsModel league = menu.mainMenu.leagueAndFriendsModel;
		league.playerSearchContainer = new GameObject("playerSearchContainer", typeof(PlayerSearchBarScript));
		league.playerSearchContainer.transform.parent = league.transform;
		menu.prefabLeagueTutorial.AddComponent<LeagueTutorialScript>();
		menu.prefabItemInfoTutorial.AddComponent<ItemInfoTutorialScript>();
		GameObject client = new GameObject("ClientLogic");
		client.AddComponent<uLinkNetworkView>().viewID = new uLink.NetworkViewID(SceneViewID);
		ClientLogic clientLogic = client.AddComponent<ClientLogic>();
		clientLogic.clientConnectionManager.testHost = host;
		clientLogic.clientConnectionManager.testPort = port;
		clientLogic.clientConnectionManager.useLobby = useLobby;
	}

	// The dedicated server's scene: ServerLogic (before GameModel, which tells server from client by it),
	// GameModel with WebModel, and a main camera with CameraScript. LobbyConnectionManager reads config.txt.
	public static void StartServer(string webURL, int port, bool useLobby)
	{
		GameModel.lobbyURL = webURL;
		MainCamera().AddComponent<CameraScript>();
		GameObject server = new GameObject("ServerLogic");
		server.AddComponent<uLinkNetworkView>().viewID = new uLink.NetworkViewID(SceneViewID);
		ServerLogic serverLogic = server.AddComponent<ServerLogic>();
		BuildRacePrefabs(serverLogic);
		server.AddComponent<WeaponHandler>();
		serverLogic.connectionManager.useLobby = useLobby;
		serverLogic.connectionManager.currentDedicatedPort = port;
		GameObject game = new GameObject("GameModel");
		game.AddComponent<WebModel>();
		game.AddComponent<GameModel>();
	}

	// The race's prefabs carry their scripts, as the game's prefabs do. The server holds the six racers in
	// ServerLogic; a client finds each by the name the server sends.
	private static void BuildRacePrefabs(ServerLogic serverLogic)
	{
		string[] names = { "serverCharacterPrefab", "ownerCharacterPrefab", "proxyCharacterPrefab",
			"serverAICharacterPrefab", "ownerAICharacterPrefab", "proxyAICharacterPrefab" };
		GameObject[] racers = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			racers[i] = Racer(names[i]);
			uLink.NetworkInstantiator.AddPrefab(racers[i]);
		}
		BuildItemPrefabs();
		if (serverLogic == null)
			return;
		serverLogic.serverCharacterPrefab = racers[0];
		serverLogic.ownerCharacterPrefab = racers[1];
		serverLogic.proxyCharacterPrefab = racers[2];
		serverLogic.serverAICharacterPrefab = racers[3];
		serverLogic.ownerAICharacterPrefab = racers[4];
		serverLogic.proxyAICharacterPrefab = racers[5];
	}

	// By the scripts' suffixes: OPS on every copy, S on the server's, OP on the owner's and the proxy's, O on the
	// owner's; a bot's owner copy is driven by the AI. A script's field of a racer script points at its own.
	private static GameObject Racer(string name)
	{
		GameObject racer = (GameObject)Resources.Load(name);
		racer.tag = "Player";
		racer.AddComponent<CharacterStateOPS>();
		if (name.StartsWith("server"))
		{
			racer.AddComponent<CharacterRPCEaterS>();
			return racer;
		}
		racer.AddComponent<CharacterSpriteAnimationHelperLWF>();
		racer.AddComponent<CharacterAnimationOP>();
		if (name.StartsWith("owner"))
			racer.AddComponent<CharacterDirectorO>();
		if (name == "ownerAICharacterPrefab")
			racer.AddComponent<CharacterInputAIScript>();
		return racer;
	}

	// Items, weapons and mounts by one rule from the prefab's name: the id's own script where the game has one,
	// else the generic one, with the id set; the old-style fireball is made of its three parts.
	private static void BuildItemPrefabs()
	{
		ItemModel items = new ItemModel();
		items.InitializeItemModel();
		string[] copies = { "Proxy", "Server" };
		foreach (string copy in copies)
		{
			foreach (ItemID id in Enum.GetValues(typeof(ItemID)))
			{
				ItemScript item = (ItemScript)Script("PrefabsItems/Item" + id + copy, id + "ItemScript", typeof(ItemScript));
				item.itemID = id;
				item.itemCategory = items.GetItemCategory(id);
			}
			foreach (WeaponID id in Enum.GetValues(typeof(WeaponID)))
			{
				if (id != WeaponID.Fireball)
					((WeaponScript)Script("PrefabsWeapons/Weapon" + id + copy, id + "WeaponScript", typeof(WeaponScript))).weaponID = id;
			}
			foreach (MountID id in Enum.GetValues(typeof(MountID)))
				((GenericMountScript)Script("PrefabsMount/Mount" + id + copy, id + "MountScript", typeof(GenericMountScript))).mountID = id;
			// The two LWF weapons' animation sprites name their flag files.
			((GameObject)Resources.Load("PrefabsWeapons/WeaponBGE" + copy)).GetComponent<BGEWeaponScript>().LWFScript.animationFlagsPath = "LWFSprites/Weapons/BGE/BGELWF_flags";
			((GameObject)Resources.Load("PrefabsWeapons/WeaponMissileSalvo" + copy)).GetComponent<MissileSalvoWeaponScript>().lwfScript.animationFlagsPath = "LWFSprites/Weapons/MissileSalvo/MissileSalvoLWF_flags";
		}
		GameObject fireball = (GameObject)Resources.Load("PrefabsWeapons/WeaponFireballServer");
		fireball.AddComponent<FireballWeaponStateOPS>();
		fireball.AddComponent<FireballWeaponDirectorS>();
		fireball = (GameObject)Resources.Load("PrefabsWeapons/WeaponFireballProxy");
		fireball.AddComponent<FireballWeaponStateOPS>();
		fireball.AddComponent<FireballWeaponAnimationOP>().weaponID = WeaponID.Fireball;
		foreach (MountID id in Enum.GetValues(typeof(MountID)))
			((GameObject)Resources.Load("PrefabsMountAnimationSprites/" + id + "AnimatedSprite")).AddComponent<MountScriptLWF>().mountID = id;
	}

	// The per-level tables a prefab holds: one level each, at its plainest working value.
	private static readonly Dictionary<string, float> levelTables = new Dictionary<string, float>
	{
		{ "NumberOfWeapons", 1f }, { "BoostAmount", 1f }, { "BoostAcceleration", 1f }, { "BoostTime", 1f }, { "TrailTime", 1f },
		{ "SlowAmount", -1f }, { "SlowAcceleration", 1f }, { "SlowTime", 1f }, { "duration", 1f },
	};

	private static Component Script(string prefab, string name, Type fallback)
	{
		Component script = ((GameObject)Resources.Load(prefab)).AddComponent(Type.GetType(name) ?? fallback);
		foreach (FieldInfo f in script.GetType().GetFields())
		{
			float value;
			if (f.FieldType.IsArray && levelTables.TryGetValue(f.Name, out value) && ((Array)f.GetValue(script)).Length == 0)
				f.SetValue(script, f.FieldType == typeof(int[]) ? (object)new int[] { (int)value } : new float[] { value });
		}
		return script;
	}

	private static GameObject MainCamera()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		return camera;
	}

	private static Dictionary<string, string> ReadOptions(string[] args)
	{
		Dictionary<string, string> options = new Dictionary<string, string>();
		for (int i = 0; i < args.Length; i++)
		{
			if (!args[i].StartsWith("--"))
				continue;
			bool hasValue = i + 1 < args.Length && !args[i + 1].StartsWith("--");
			options[args[i].Substring(2)] = hasValue ? args[++i] : "true";
		}
		return options;
	}

	private static string Option(Dictionary<string, string> options, string name, string fallback)
	{
		string value;
		return options.TryGetValue(name, out value) ? value : fallback;
	}
}
