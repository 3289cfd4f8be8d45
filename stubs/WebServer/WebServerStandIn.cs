// Stand-in for the game's web API server (a game's server, not rebuilt): answers every route WebModel, LobbyConnectionManager and ServerLogic call, computed from in-memory state and the request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using D = System.Collections.Generic.Dictionary<string, object>;

namespace WebServer
{
	public class WebServerStandIn
	{
		#region Values the data files do not hold
		const int StartCoins = 1000, StartDiamonds = 20, StartMountSlots = 1;
		// The look a new player wears, by customization type 1..5; Macie and her cloth are owned too.
		static readonly string[] StartLook = { null, "Dust", "DustBase", "none", "none", "none" };
		static readonly string[] StartAlsoOwned = { "BaseCharacter:Macie", "Clothes:MacieBase" };
		const int DefaultItemCoins = 500;		// price of any known item when CustomizationInfo.txt is absent
		const int XpToLevelFirst = 60, XpToLevelStep = 15, DiamondsToLevelFirst = 12, DiamondsToLevelStep = 2, DefaultMaxLevel = 60;
		const int PointsPerLeague = 100, XpPerRace = 20;
		static readonly int[] BonusCoinsPerPosition = { 30, 20, 10, 5 };
		static readonly int[] LeaguePointsPerPosition = { 10, 6, 2, -4 };
		const int DiamondsToChangeLoginName = 50, CoinsToGetOnMount = 20, FastHatchDiamondRatio = 5, MaxDailyDiamonds = 3;
		const double RegularEggHatchMinutes = 720, GoldenEggHatchMinutes = 240, FriendsListAutoRefreshRate = 30;
		const string PrivacyPath = "/privacy", PrivacyPage = "<html><body><h1>Privacy</h1><p>This server keeps accounts, profiles and messages in memory only, for as long as it runs, and shares them with no one.</p></body></html>";
		// LeagueIconInfo.txt and the league code hold no season reward, so a season pays the league's number times this.
		const int SeasonDiamondsPerLeague = 10;
		const string SeasonRewardType = "season";
		// Daily objectives 1..3 as PlayerModel.CreateDailyObjectives names them: coins, diamonds, eggs.
		static readonly int[][] DailyRewards = { null, new[] { 500, 0, 0 }, new[] { 0, 10, 0 }, new[] { 0, 0, 1 } };
		const string DailyEggType = "golden";
		// rewardCoin, rewardDiamond, rewardXP, skipDiamond of an objective ObjectiveInfo.txt does not list.
		static readonly int[] DefaultObjective = { 100, 0, 50, 10 };
		const string DefaultMountId = "00000000000000000000000000000000", DefaultMount = "BabyLoo";
		const int DefaultMountStat = 40, FeaturedMountHours = 24, FeaturedMountPrice = 100;
		static readonly Dictionary<string, int[]> MountStatRange = new Dictionary<string, int[]> { ["white"] = new[] { 20, 40 }, ["golden"] = new[] { 35, 55 }, ["legendary"] = new[] { 50, 70 } };
		static readonly Dictionary<string, int> MountSellPrice = new Dictionary<string, int> { ["white"] = 200, ["golden"] = 400, ["legendary"] = 600 };
		// Egg packs as MountModel.GetEggPackCost/GetEggPackAmount/GetIsEggPackCostInDiamond imply:
		// id, egg type, eggs, price (white and golden in coins, legendary in diamonds).
		static readonly (string id, string egg, int count, int cost)[] EggPacks =
		{
			("White", "white", 1, 2000), ("White1", "white", 5, 8000), ("White2", "white", 10, 12000),
			("Golden", "golden", 1, 5000), ("Golden1", "golden", 5, 20000), ("Golden2", "golden", 10, 30000),
			("Legendary", "legendary", 1, 350), ("Legendary1", "legendary", 5, 1400), ("Legendary2", "legendary", 10, 2100),
		};
		const double LongPollSeconds = 1.5;
		const int OnlineSeconds = 30, RaceCountdownSeconds = 5, MaxRacePlayers = 4;
		#endregion

		static readonly string[] TypeNames = { null, "BaseCharacter", "Clothes", "HeadAccessory", "FaceAccessory", "Trail", "Mount" };
		static readonly string[] TypeEnums = { null, "BaseCharacterID", "ClothID", "HeadAccessoryID", "FaceAccessoryID", "TrailID", "MountID" };
		static readonly DateTime Epoch = new DateTime(1970, 1, 1);

		class Item { public int Coins, Diamonds, Level, UnlockCost, Objectives; }
		class Mount { public string Id, Egg; public DateTime HatchEnd; public int CustomizationId; public int[] Stats; }
		class Room { public string Id, Password, Token, Ip; public int Port; public Player Host; public DateTime? CountdownAt; public List<Player> Players = new List<Player>(); public List<D> Results = new List<D>(); }
		class Player
		{
			public string Login, Display, Email = "", PasswordHash, DeviceId, AdvertisingId, LookMount = DefaultMountId;
			public int Coins = StartCoins, Diamonds = StartDiamonds, Xp, Level = 1, Points, GamesPlayed, NameChanges, Kills, Deaths, DailyDiamonds, DailyObjective, MountSlots = StartMountSlots;
			public DateTime DailyDay, LastRaceDay, LastSeen;
			public HashSet<int> Owned = new HashSet<int>();
			public int[] Look = new int[6];
			public List<Mount> Mounts = new List<Mount>();
			public Dictionary<string, int> Eggs = new Dictionary<string, int> { ["white"] = 0, ["golden"] = 0, ["legendary"] = 0 };
			public int[] Objectives = { 1, 2, 3 };
			public int[] Places = new int[MaxRacePlayers];	// races finished 1st..4th
			public Dictionary<Player, string> Friends = new Dictionary<Player, string>();
			public List<(DateTime time, D message)> Inbox = new List<(DateTime, D)>();
			public List<D> Rewards = new List<D>();		// reward messages not read yet
		}

		readonly object gate = new object();
		readonly Random random = new Random();
		readonly Dictionary<string, Dictionary<string, int>> enums = new Dictionary<string, Dictionary<string, int>>();
		readonly Dictionary<int, Item> catalogue;		// null when CustomizationInfo.txt is absent
		readonly Dictionary<int, int[]> objectiveInfo = new Dictionary<int, int[]>();
		readonly Dictionary<int, int[]> levelRewards = new Dictionary<int, int[]>();
		readonly int maxLevel = DefaultMaxLevel;
		readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
		readonly Dictionary<string, Player> tokens = new Dictionary<string, Player>();
		readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
		int guestCount = 100000, roomCount = 1000;
		int season = 1;
		HttpListener listener;

		public int Port { get; private set; }
		// --latest-version: requests from an older client are answered need_update.
		public string LatestVersion;

		public WebServerStandIn(string dataDir)
		{
			foreach (string name in TypeEnums.Skip(1).Concat(new[] { "LeagueID", "ObjectiveID" }))
			{
				enums[name] = LoadEnum(name);
			}
			List<string[]> rows = Rows(dataDir, "CustomizationInfo");
			if (rows != null)
			{
				catalogue = new Dictionary<int, Item>();
				foreach (string[] r in rows)
				{
					int type = Array.IndexOf(TypeNames, r[0].Trim()), value;
					if (type >= 1 && type <= 5 && enums[TypeEnums[type]].TryGetValue(r[1].Trim(), out value) && !catalogue.ContainsKey(value * 100 + type))
					{
						catalogue[value * 100 + type] = new Item { Coins = Cell(r, 4), Diamonds = Cell(r, 5), Level = Cell(r, 7), UnlockCost = Cell(r, 8), Objectives = Cell(r, 9) };
					}
				}
			}
			foreach (string[] r in Rows(dataDir, "ObjectiveInfo") ?? new List<string[]>())
			{
				if (enums["ObjectiveID"].TryGetValue(r[0].Trim(), out int id))
				{
					objectiveInfo[id] = new[] { Cell(r, 3), Cell(r, 4), Cell(r, 5), Cell(r, 6) };
				}
			}
			foreach (string[] r in Rows(dataDir, "PlayerLevelInfo") ?? new List<string[]>())
			{
				levelRewards[Cell(r, 0)] = new[] { Cell(r, 11), Cell(r, 12) };
			}
			if (levelRewards.Count > 0) maxLevel = levelRewards.Keys.Max();
		}

		#region Listener
		public static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Start(int port)
		{
			HttpListener http = new HttpListener();
			http.Prefixes.Add("http://127.0.0.1:" + port + "/");
			http.Start();
			listener = http;
			Port = port;
			Task.Run(async () =>
			{
				while (http.IsListening)
				{
					HttpListenerContext context;
					try { context = await http.GetContextAsync(); }
					catch (Exception) { break; }
					_ = Task.Run(() => Serve(context));
				}
			});
		}

		public void Stop()
		{
			listener?.Close();
			listener = null;
		}

		async Task Serve(HttpListenerContext context)
		{
			HttpListenerResponse response = context.Response;
			try
			{
				HttpListenerRequest request = context.Request;
				string path = request.Url.AbsolutePath.TrimEnd('/');
				if (path.StartsWith("/static/"))
				{
					// The server validator DLL is not served: this stand-in has no code it could check.
					response.StatusCode = 404;
					response.Close();
					return;
				}
				if (path == PrivacyPath)
				{
					byte[] page = Encoding.UTF8.GetBytes(PrivacyPage);
					response.ContentType = "text/html";
					response.ContentLength64 = page.Length;
					await response.OutputStream.WriteAsync(page, 0, page.Length);
					response.Close();
					return;
				}
				// The client's WWW always POSTs; the real verb travels in this header.
				string verb = (request.Headers["X-HTTP-Method-Override"] ?? request.HttpMethod).ToUpperInvariant();
				string auth = request.Headers["Authorization"];
				string token = auth != null && auth.StartsWith("token ") ? auth.Substring(6).Trim() : null;
				JsonObject body = null;
				using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					try { body = JsonNode.Parse(await reader.ReadToEndAsync()) as JsonObject; }
					catch (JsonException) { }	// a body of one zero byte means "no data"
				}
				D answer = Older(request.Headers["Accept"]) ? NeedUpdate() : path == "/longpoll/resources/message" ? await LongPoll(token) : null;
				if (answer == null)
				{
					lock (gate) answer = Route(verb, path, body ?? new JsonObject(), token, request.QueryString["since"]);
				}
				byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(answer);
				response.ContentType = "application/json";
				response.ContentLength64 = bytes.Length;
				await response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
				response.Close();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("WebServer: " + e);
				try { response.StatusCode = 500; response.Close(); } catch (Exception) { }
			}
		}

		/// <summary>
		/// Answers at once when messages wait for the player, else after a short wait with what came in
		/// meanwhile (often nothing).
		/// </summary>
		async Task<D> LongPoll(string token)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(LongPollSeconds);
			while (true)
			{
				lock (gate)
				{
					if (token == null || !tokens.TryGetValue(token, out Player me)) return Error("401", "authentication required");
					me.LastSeen = DateTime.UtcNow;
					if (me.Inbox.Count > 0 || DateTime.UtcNow >= end)
					{
						List<object> messages = me.Inbox.Select(m => (object)m.message).ToList();
						me.Inbox.Clear();
						return new D { ["messages"] = messages };
					}
				}
				await Task.Delay(100);
			}
		}
		#endregion

		/// <summary>
		/// True when LatestVersion is set and the version in the Accept header (WebModel: "...-vX.Y.Z+json") is below it.
		/// </summary>
		bool Older(string accept)
		{
			Match version = Regex.Match(accept ?? "", @"-v([\d.]+)\+json");
			return LatestVersion != null && version.Success && ParseVersion(version.Groups[1].Value) < ParseVersion(LatestVersion);
		}

		D NeedUpdate()
		{
			D answer = Error("need_update", "Version " + LatestVersion + " is out: update the game.");
			answer["latest_version"] = LatestVersion;
			return answer;
		}

		static Version ParseVersion(string v) => Version.Parse(v.Contains('.') ? v : v + ".0");

		/// <summary>
		/// One line typed into the console: "system_message TITLE|BODY" and "shut_down_game" go to every
		/// player; "end_season" gives each player the reward of their league, whose message stays unread
		/// until /actions/read_reward_message, and resets the points. Answers what was done.
		/// </summary>
		public string Command(string line)
		{
			string[] words = line.Trim().Split(' ', 2);
			DateTime now = DateTime.UtcNow;
			lock (gate)
			{
				switch (words[0])
				{
					case "system_message":
					{
						string[] text = (words.Length > 1 ? words[1] : "").Split('|', 2);
						foreach (Player p in players.Values) Send(p, "system_message", new D { ["message_title"] = text[0].Trim(), ["message_body"] = text.Length > 1 ? text[1].Trim() : "" }, now);
						return "system_message sent to " + players.Count + " players.";
					}
					case "shut_down_game":
						foreach (Player p in players.Values) Send(p, "shut_down_game", new D(), now);
						return "shut_down_game sent to " + players.Count + " players.";
					case "end_season":
						foreach (Player p in players.Values)
						{
							D reward = new D { ["reward_type"] = SeasonRewardType, ["season"] = season, ["points"] = p.Points, ["league_name"] = LeagueName(p.Points), ["diamonds"] = League(p.Points) * SeasonDiamondsPerLeague };
							p.Rewards.Add(reward);
							p.Diamonds += (int)reward["diamonds"];
							p.Points = 0;
							Send(p, "reward_message", reward, now);
						}
						return "Season " + season++ + " ended for " + players.Count + " players.";
					default:
						return "Lines: system_message TITLE|BODY, shut_down_game, end_season.";
				}
			}
		}

		#region Routes
		D Route(string verb, string path, JsonObject b, string token, string since)
		{
			DateTime now = DateTime.UtcNow;
			Player me = null;
			if (token != null && tokens.TryGetValue(token, out me))
			{
				me.LastSeen = now;
				Daily(me, now);
			}
			Room server = token == null ? null : rooms.Values.FirstOrDefault(r => r.Token == token);

			// Routes open without a player token.
			switch (path)
			{
				case "/resources/server_time":
					return new D { ["server_time"] = Time(now) };
				case "/resources/server_vars":
					return new D
					{
						["xp_per_race"] = XpPerRace, ["bonus_coins_per_position"] = BonusCoinsPerPosition, ["league_points_per_position"] = LeaguePointsPerPosition,
						["diamonds_to_change_login_name"] = DiamondsToChangeLoginName, ["coins_to_get_on_mount"] = CoinsToGetOnMount,
						["fast_hatch_diamond_ratio"] = FastHatchDiamondRatio, ["regular_egg_hatch_minutes"] = RegularEggHatchMinutes, ["golden_egg_hatch_minutes"] = GoldenEggHatchMinutes,
						["friends_list_auto_refresh_rate"] = FriendsListAutoRefreshRate, ["need_to_sync_bank_item_amounts"] = false, ["show_tapjoy_video"] = false, ["privacy_url"] = "http://127.0.0.1:" + Port + PrivacyPath,
					};
				case "/resources/advertising_id_info":
				{
					Player p = players.Values.FirstOrDefault(x => x.AdvertisingId != null && x.AdvertisingId == Str(b, "id"));
					return p == null ? new D() : new D { ["login_name"] = p.Login, ["registered_password"] = p.PasswordHash != null, ["registered_facebook"] = false };
				}
				case "/resources/player" when verb == "POST":
					return CreateAccount(b);
				case "/resources/auth_token":
				{
					Player p = Find(Str(b, "login_name"));
					if (p == null || p.PasswordHash == null || p.PasswordHash != Hash(Str(b, "password"))) return Error("401", "Wrong login name or password.");
					return new D { ["auth_token"] = NewToken(p), ["login_name"] = p.Login };
				}
				case "/resources/auth_token_facebook":
					// No account is ever tied to a Facebook id: tying needs a token this stand-in cannot verify.
					return Error("400", "No account is linked to this Facebook id.");
				case "/actions/register_facebook":
				case "/actions/link_facebook":
				case "/actions/invite_facebook_friends":
					return Error("401", "The Facebook token cannot be verified.");
				case "/actions/reward/debug":
					return Error("403", "Debug rewards are off on this server.");
				case "/actions/reward/evtazo":
					return Error("403", "Ad rewards cannot be verified.");
				case "/actions/join_race":
					return Error("403", "The verification code cannot be checked.");
				case "/actions/register_unity_server":
				{
					string ip = Str(b, "public_ip");
					int port = Int(b, "udp_port");
					foreach (Room old in rooms.Values.Where(r => r.Ip == ip && r.Port == port).ToList()) rooms.Remove(old.Id);
					// The bots' looks and names are read from the id's characters, up to 15 of them (CustomizationModel).
					Room room = new Room { Id = RandomHex(8) + (++roomCount), Password = RandomHex(8), Token = RandomHex(16), Ip = ip, Port = port };
					rooms[room.Id] = room;
					return new D { ["race_id"] = room.Id, ["race_password"] = room.Password, ["auth_token"] = room.Token };
				}
				case "/resources/race" when server != null:
					return new D { ["race_id"] = server.Id, ["players"] = server.Players.Select(p => (object)p.Login).ToList() };
				case "/resources/race_result":
					return server == null ? Error("401", "race server authentication required") : RaceResult(server, b, now);
			}
			if (path.StartsWith("/actions/iap_verify/"))
			{
				// No receipt can be verified here, so none is approved and nothing is credited.
				return new D { ["verification_result"] = 0, ["product_id"] = Str(b, "product_id") ?? "", ["log"] = "receipt could not be verified" };
			}
			// A public profile: a race server without a lobby room asks for its racers' without a token.
			if (path.StartsWith("/resources/player/"))
			{
				string[] parts = path.Split('/');
				Player p = Find(parts[3]);
				if (p == null) return Error("404", "No such player.");
				return parts.Length > 4 ? new D { ["login_name"] = p.Login, ["online_status"] = Online(p, now) } : Public(p, now);
			}
			if (me == null) return Error("401", "authentication required");

			switch (path)
			{
				case "/resources/player" when verb == "PUT":
				{
					string email = (Str(b, "email") ?? "").Trim();
					if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$") || players.Values.Any(x => x != me && x.Email.Equals(email, StringComparison.OrdinalIgnoreCase)))
					{
						return Error("403", "This email cannot be used.");
					}
					me.Email = email;
					return new D { ["email"] = me.Email };
				}
				case "/resources/player":
					return Profile(me, now);
				case "/actions/register":
				{
					if ((CheckNewName(Str(b, "login_name"), me) ?? CheckPassword(Str(b, "password"), "400")) is D no) return no;
					Rename(me, Str(b, "login_name"));
					me.PasswordHash = Hash(Str(b, "password"));
					me.Email = Str(b, "email") ?? me.Email;
					return new D { ["login_name"] = me.Login };
				}
				case "/actions/player/change_password":
				{
					if (CheckPassword(Str(b, "new_password"), "403") is D no) return no;
					me.PasswordHash = Hash(Str(b, "new_password"));
					return new D { ["login_name"] = me.Login };
				}
				case "/actions/player/change_login_name":
				{
					// The first change is free, later ones cost diamonds (AccountInfoUserNameEdit).
					if ((CheckNewName(Str(b, "login_name"), me) ?? Pay(me, 0, me.NameChanges > 0 ? DiamondsToChangeLoginName : 0)) is D no) return no;
					me.NameChanges++;
					Rename(me, Str(b, "login_name"));
					return new D { ["login_name"] = me.Login, ["diamonds"] = me.Diamonds };
				}
				case "/actions/player/update_advertising_id":
					me.AdvertisingId = Str(b, "id");
					return new D();
				case "/actions/player/purchase_level":
				{
					if (me.Level >= maxLevel) return Error("403", "Already at the highest level.");
					if (Pay(me, 0, DiamondsToLevel(me.Level)) is D no) return no;
					me.Xp = 0;
					LevelUp(me);
					return new D { ["diamonds"] = me.Diamonds, ["coins"] = me.Coins, ["xp"] = me.Xp, ["level"] = me.Level, ["xp_to_level"] = XpToLevel(me.Level), ["diamonds_to_level"] = DiamondsToLevel(me.Level) };
				}
				case "/resources/customizations":
					return new D { ["purchased_customizations"] = me.Owned.OrderBy(id => id).Select(id => (object)new D { ["customization_id"] = id }).ToList() };
				case "/actions/purchase_customization":
				case "/actions/quick_purchase_customization":
					return Purchase(me, Int(b, "customization_id"), path.Contains("quick"));
				case "/actions/equip_customizations":
					return Equip(me, b);
				case "/resources/mount_info":
					return MountInfo(me);
				case "/actions/buy_egg_pack":
				{
					var pack = EggPacks.FirstOrDefault(e => e.id.Equals(Str(b, "egg_pack"), StringComparison.OrdinalIgnoreCase));
					if (pack.id == null) return Error("404", "No such egg pack.");
					bool inDiamonds = pack.egg == "legendary";
					if (Pay(me, inDiamonds ? 0 : pack.cost, inDiamonds ? pack.cost : 0) is D no) return no;
					me.Eggs[pack.egg] += pack.count;
					return new D { ["egg_counts"] = MountInfo(me)["egg_counts"], ["mount_slots"] = me.MountSlots, ["coins"] = me.Coins, ["diamonds"] = me.Diamonds };
				}
				case "/actions/buy_mount_slot":
				{
					// Nest n costs 0, then 200/1000 coins or 10/50 diamonds, then (n-3) x 5000 coins or x 100 diamonds (MountModel).
					int slot = me.MountSlots + 1;
					D no = Str(b, "payment_type") == "diamonds" ? Pay(me, 0, SlotCost(slot, 10, 50, 100)) : Pay(me, SlotCost(slot, 200, 1000, 5000), 0);
					if (no != null) return no;
					me.MountSlots = slot;
					return new D { ["coins"] = me.Coins, ["diamonds"] = me.Diamonds, ["mount_slots"] = me.MountSlots };
				}
				case "/actions/hatch_egg":
				{
					string egg = Str(b, "egg_type") ?? "";
					if (!me.Eggs.ContainsKey(egg)) return Error("404", "No such egg type.");
					if (me.Eggs[egg] <= 0) return Error("400", "No egg of this type left.");
					if (me.Mounts.Count >= me.MountSlots) return Error("403", "No free nest.");
					me.Eggs[egg]--;
					double minutes = egg == "white" ? RegularEggHatchMinutes : egg == "golden" ? GoldenEggHatchMinutes : 0;
					Mount mount = new Mount { Id = RandomHex(16), Egg = egg, HatchEnd = now.AddMinutes(minutes) };
					me.Mounts.Add(mount);
					return new D { ["egg_type"] = egg, ["id"] = mount.Id };
				}
				case "/actions/collect_mount":
				case "/actions/quick_hatch":
				case "/actions/sell_mount":
				case "/actions/trade_mount":
					return MountAction(me, path, b, now);
				case "/resources/featured_mount":
					return Featured(now);
				case "/resources/current_objectives":
					return new D { ["objectives"] = me.Objectives.Cast<object>().ToList() };
				case "/actions/player/collect_objective":
				case "/actions/player/skip_objective":
					return Objective(me, Int(b, "objective_id"), path.EndsWith("skip_objective"));
				case "/actions/collect_daily_objective":
				{
					int id = Int(b, "objective_id");
					if (id < 1 || id > 3 || id != me.DailyObjective) return Error("400", "This daily objective is not the current one.");
					me.Coins += DailyRewards[id][0];
					me.Diamonds += DailyRewards[id][1];
					me.Eggs[DailyEggType] += DailyRewards[id][2];
					me.DailyObjective = (id + 1) % 4;
					return new D { ["daily_objective"] = me.DailyObjective, ["coins"] = me.Coins, ["diamonds"] = me.Diamonds };
				}
				case "/actions/collect_daily_diamonds":
				{
					int count = Math.Max(1, Int(b, "diamonds"));
					if (me.DailyDiamonds + count > MaxDailyDiamonds) return Error("400", "No daily diamonds left today.");
					me.DailyDiamonds += count;
					me.Diamonds += count;
					return new D { ["diamonds"] = me.Diamonds, ["daily_diamond_count"] = MaxDailyDiamonds - me.DailyDiamonds };
				}
				case "/actions/read_reward_message":
				{
					// The reward was given at the season's end; reading its message marks it read.
					D reward = me.Rewards.FirstOrDefault(r => (string)r["reward_type"] == Str(b, "type"));
					if (reward == null) return Error("404", "No unread reward of this type.");
					me.Rewards.Remove(reward);
					return new D { ["reward_type"] = reward["reward_type"], ["diamonds"] = me.Diamonds };
				}
				case "/resources/league":
					return new D
					{
						["listing"] = players.Values.Where(p => League(p.Points) == League(me.Points)).OrderByDescending(p => p.Points)
							.Select(p => (object)new D { ["login_name"] = p.Login, ["display_name"] = p.Display, ["points"] = p.Points }).ToList()
					};
				case "/resources/friends":
					return new D
					{
						["friends"] = me.Friends.Select(f => (object)new D
						{
							["login_name"] = f.Key.Login, ["display_name"] = f.Key.Display, ["status"] = f.Value, ["league_name"] = LeagueName(f.Key.Points),
							["online_status"] = Online(f.Key, now), ["points"] = f.Key.Points,
						}).ToList()
					};
				case "/actions/friend_request":
				case "/actions/modify_friend_request":
				case "/actions/ignore_friend":
				case "/actions/send_chat_message":
				case "/actions/race_invite":
					return Social(me, path, b, now);
				case "/resources/unread_notifications":
				{
					long.TryParse(since, out long sinceSeconds);
					DateTime from = Epoch.AddSeconds(sinceSeconds);
					List<object> unread = me.Inbox.Where(m => m.time >= from).Select(m => (object)m.message).ToList();
					me.Inbox.RemoveAll(m => m.time >= from);
					// A reward message stays unread until /actions/read_reward_message takes it.
					unread.AddRange(me.Rewards.Where(r => !unread.Any(m => ((D)m)["payload"] == r)).Select(r => (object)new D { ["type"] = "reward_message", ["payload"] = r }));
					// An empty object means nothing is unread (BackgroundUpdateManager.UnreadMessageReceivedHandler).
					return unread.Count == 0 ? new D() : new D { ["messages"] = unread };
				}
				case "/actions/host_race":
				{
					LeaveRooms(me);
					Room room = rooms.Values.FirstOrDefault(r => r.Host == null && r.Players.Count == 0 && r.CountdownAt == null);
					if (room == null) return Error("503", "No race server is free.");
					room.Host = me;
					room.Players.Add(me);
					return new D { ["race_id"] = room.Id };
				}
			}
			if (path.StartsWith("/actions/join_race/") || path.StartsWith("/resources/race/")) return RaceRoom(me, path, now);
			return Error("404", "No route " + verb + " " + path);
		}

		D CreateAccount(JsonObject b)
		{
			Player p;
			if (Str(b, "password") != null)
			{
				// A registered account made in one step (PlayerModel.PlayerRecreateAccount).
				if ((CheckNewName(Str(b, "login_name"), null) ?? CheckPassword(Str(b, "password"), "400")) is D no) return no;
				p = NewPlayer(Str(b, "login_name"), Str(b, "device_id"));
				p.PasswordHash = Hash(Str(b, "password"));
				p.Email = Str(b, "email") ?? "";
				return new D { ["auth_token"] = NewToken(p), ["login_name"] = p.Login };
			}
			// One guest account per device: the device gets its guest back until that guest registers.
			string device = Str(b, "device_id") ?? "";
			p = players.Values.FirstOrDefault(x => x.DeviceId == device && x.PasswordHash == null);
			if (p == null)
			{
				string name;
				do { name = "guest" + (++guestCount); } while (players.ContainsKey(name));
				p = NewPlayer(name, device);
			}
			D profile = Profile(p, DateTime.UtcNow);
			profile["auth_token"] = NewToken(p);
			return profile;
		}

		Player NewPlayer(string name, string device)
		{
			Player p = new Player { Login = name.ToLowerInvariant(), Display = name, DeviceId = device };
			for (int type = 1; type <= 5; type++)
			{
				p.Owned.Add(p.Look[type] = ItemId(type, StartLook[type]));
			}
			foreach (string[] item in StartAlsoOwned.Select(s => s.Split(':')))
			{
				p.Owned.Add(ItemId(Array.IndexOf(TypeNames, item[0]), item[1]));
			}
			Daily(p, DateTime.UtcNow);
			players[p.Login] = p;
			return p;
		}

		D RaceResult(Room server, JsonObject b, DateTime now)
		{
			Player p = Find(Str(b, "login_name"));
			int place = Int(b, "place");
			if (p == null) return Error("404", "No such player.");
			if (place < 1 || place > LeaguePointsPerPosition.Length) return Error("400", "Place out of range.");
			p.Coins += Math.Max(0, Int(b, "coins"));
			p.Diamonds += Math.Max(0, Int(b, "diamonds"));
			p.Points = Math.Max(0, p.Points + LeaguePointsPerPosition[place - 1]);
			p.Kills += Math.Max(0, Int(b, "kills"));
			p.Deaths += Math.Max(0, Int(b, "deaths"));
			p.GamesPlayed++;
			p.Places[place - 1]++;
			p.LastRaceDay = now.Date;
			AddXp(p, XpPerRace);
			server.Results.Add(new D { ["login_name"] = p.Login, ["place"] = place, ["coins"] = Int(b, "coins"), ["diamonds"] = Int(b, "diamonds"), ["disconnected"] = Str(b, "disconnected") });
			return new D { ["login_name"] = p.Login, ["coins"] = p.Coins, ["diamonds"] = p.Diamonds, ["xp"] = p.Xp, ["level"] = p.Level, ["points"] = p.Points, ["league_name"] = LeagueName(p.Points) };
		}

		D Purchase(Player me, int id, bool quick)
		{
			Item item = ItemInfo(id);
			if (item == null) return Error("404", "No such customization.");
			if (me.Owned.Contains(id)) return Error("400", "Already owned.");
			if (quick && item.UnlockCost <= 0) return Error("400", "This item has no unlock price.");
			if (!quick && ((item.Level > 0 && me.Level < item.Level) || (item.Objectives > 0 && Collected(me) < item.Objectives))) return Error("403", "This item is still locked.");
			// Coins when a coin price is set, else diamonds (CustomizationInfo.IsCostInCoins); a quick purchase pays the unlock price.
			if ((quick ? Pay(me, 0, item.UnlockCost) : item.Coins > 0 ? Pay(me, item.Coins, 0) : Pay(me, 0, item.Diamonds)) is D no) return no;
			me.Owned.Add(id);
			return new D { ["customization_id"] = id, ["coins"] = me.Coins, ["diamonds"] = me.Diamonds };
		}

		D Equip(Player me, JsonObject b)
		{
			int[] look = (int[])me.Look.Clone();
			for (int type = 1; type <= 5; type++)
			{
				if (!b.ContainsKey(TypeNames[type])) continue;
				look[type] = Int(b, TypeNames[type]);
				if (look[type] % 100 != type || !me.Owned.Contains(look[type])) return Error("403", TypeNames[type] + " " + look[type] + " is not owned.");
			}
			string mount = Str(b, "Mount");
			if (mount != null && mount != DefaultMountId && !me.Mounts.Any(m => m.Id == mount && m.CustomizationId != 0)) return Error("403", "Mount " + mount + " is not owned.");
			me.Look = look;
			me.LookMount = mount ?? me.LookMount;
			return new D { ["current_customization"] = Look(me) };
		}

		D MountInfo(Player me)
		{
			List<object> mounts = new List<object>();
			foreach (Mount m in me.Mounts)
			{
				D entry = new D { ["id"] = m.Id, ["hatch_time"] = Time(m.HatchEnd), ["egg_type"] = m.Egg };
				if (m.CustomizationId != 0)
				{
					// Only a hatched mount has a customization id; an entry without one is an egg in its nest.
					entry["customization_id"] = m.CustomizationId;
					entry["stats"] = m.Stats;
				}
				mounts.Add(entry);
			}
			return new D { ["mounts"] = mounts, ["egg_counts"] = me.Eggs.ToDictionary(e => e.Key, e => (object)e.Value), ["mount_slots"] = me.MountSlots };
		}

		D MountAction(Player me, string path, JsonObject b, DateTime now)
		{
			Mount mount = me.Mounts.FirstOrDefault(m => m.Id == Str(b, "mount_id"));
			if (mount == null) return Error("404", "No such mount.");
			bool hatched = mount.CustomizationId != 0;
			switch (path)
			{
				case "/actions/collect_mount":
				{
					if (hatched) return Error("400", "Already collected.");
					if (mount.HatchEnd > now) return Error("403", "The egg is still hatching.");
					List<int> pool = MountPool();
					int[] range = MountStatRange[mount.Egg];
					mount.CustomizationId = pool[random.Next(pool.Count)] * 100 + 6;
					mount.Stats = Enumerable.Range(0, 5).Select(i => random.Next(range[0], range[1] + 1)).ToArray();
					return new D { ["customization_id"] = mount.CustomizationId, ["id"] = mount.Id };
				}
				case "/actions/quick_hatch":
				{
					// Every hour or part of an hour left costs FastHatchDiamondRatio diamonds (MountModel.GetFastHatchCost).
					if (hatched) return Error("400", "Already collected.");
					if (Pay(me, 0, (int)Math.Ceiling(Math.Max(0, (mount.HatchEnd - now).TotalMinutes) / 60) * FastHatchDiamondRatio) is D no) return no;
					mount.HatchEnd = now;
					return new D { ["id"] = mount.Id, ["diamonds"] = me.Diamonds };
				}
				case "/actions/sell_mount":
					if (!hatched) return Error("400", "An egg cannot be sold.");
					me.Mounts.Remove(mount);
					me.Coins += MountSellPrice[mount.Egg];
					if (me.LookMount == mount.Id) me.LookMount = DefaultMountId;
					return new D { ["coins"] = me.Coins };
				default:
				{
					D featured = Featured(now);
					if (!hatched) return Error("400", "An egg cannot be traded.");
					if (Int(b, "trade_id") != (int)featured["trade_id"]) return Error("400", "This offer has ended.");
					if (Pay(me, 0, FeaturedMountPrice) is D no) return no;
					mount.CustomizationId = (int)featured["customization_id"];
					return new D { ["diamonds"] = me.Diamonds, ["id"] = mount.Id };
				}
			}
		}

		/// <summary>
		/// The featured mount changes every FeaturedMountHours; its trade id is the number of that period.
		/// </summary>
		D Featured(DateTime now)
		{
			long period = FeaturedMountHours * 3600L;
			long index = (long)(now - Epoch).TotalSeconds / period;
			List<int> pool = MountPool();
			return new D
			{
				["customization_id"] = pool[(int)(index % pool.Count)] * 100 + 6, ["price"] = FeaturedMountPrice, ["trade_id"] = (int)index,
				["end_time"] = Time(Epoch.AddSeconds((index + 1) * period)),
			};
		}

		/// <summary>
		/// Collects (or, paying its skip price, skips) a current objective: the rewards are credited and
		/// the next objective is one past the highest current one, ending at TheEnd1..3.
		/// </summary>
		D Objective(Player me, int id, bool skip)
		{
			if (!me.Objectives.Contains(id) || id >= enums["ObjectiveID"]["TheEnd1"]) return Error("404", "Not a current objective.");
			if (!objectiveInfo.TryGetValue(id, out int[] info)) info = DefaultObjective;
			if (skip && Pay(me, 0, info[3]) is D no) return no;
			me.Coins += info[0];
			me.Diamonds += info[1];
			AddXp(me, info[2]);
			int next = me.Objectives.Max() + 1;
			me.Objectives[Array.IndexOf(me.Objectives, id)] = next;
			return new D { ["next_objective"] = next, ["coins"] = me.Coins, ["diamonds"] = me.Diamonds, ["xp"] = me.Xp, ["level"] = me.Level };
		}

		D Social(Player me, string path, JsonObject b, DateTime now)
		{
			Player other = Find(Str(b, "login_name"));
			if (other == null || other == me) return Error("404", "No such player.");
			other.Friends.TryGetValue(me, out string theirs);
			switch (path)
			{
				case "/actions/friend_request":
					if (theirs == "req")
					{
						// They asked first: asking back accepts.
						me.Friends[other] = other.Friends[me] = "acc";
						Send(other, "accept_friend_request", new D { ["player"] = me.Login }, now);
					}
					else if (!(me.Friends.TryGetValue(other, out string mine) && mine == "acc"))
					{
						me.Friends[other] = "req";
						if (theirs != "ign") Send(other, "friend_invite", new D { ["from"] = me.Login }, now);
					}
					return new D { ["login_name"] = other.Login, ["status"] = me.Friends[other] };
				case "/actions/modify_friend_request":
				{
					string action = Str(b, "action");
					if (theirs != "req" || (action != "acc" && action != "rej")) return Error("400", "No friend request to answer.");
					other.Friends[me] = action;
					if (action == "acc") me.Friends[other] = "acc";
					Send(other, action == "acc" ? "accept_friend_request" : "reject_friend_request", new D { ["player"] = me.Login }, now);
					return new D { ["login_name"] = other.Login, ["status"] = action };
				}
				case "/actions/ignore_friend":
					me.Friends[other] = "ign";
					other.Friends.Remove(me);
					return new D { ["login_name"] = other.Login, ["status"] = "ign" };
				case "/actions/send_chat_message":
				{
					bool delivered = theirs != "ign";
					if (delivered) Send(other, "chat_message", new D { ["from"] = me.Login, ["message"] = Str(b, "message") ?? "", ["display_name"] = me.Display }, now);
					return new D { ["delivered"] = delivered };
				}
				default:
				{
					if (!rooms.TryGetValue(Str(b, "race_id") ?? "", out Room room) || !room.Players.Contains(me)) return Error("404", "No such race of yours.");
					Send(other, "game_invite", new D { ["from"] = me.Login, ["race_id"] = room.Id }, now);
					return new D { ["race_id"] = room.Id };
				}
			}
		}

		/// <summary>
		/// /actions/join_race/ID, /resources/race/ID, /resources/race/ID/start, /resources/race/ID/leave_race.
		/// </summary>
		D RaceRoom(Player me, string path, DateTime now)
		{
			string[] parts = path.Split('/');
			if (parts.Length < 4 || !rooms.TryGetValue(parts[3], out Room room)) return Error("404", "No such race.");
			string action = parts[1] == "actions" ? "join" : parts.Length > 4 ? parts[4] : "info";
			if (action == "join")
			{
				if (room.CountdownAt != null || (room.Players.Count >= MaxRacePlayers && !room.Players.Contains(me))) return Error("406", "This race can no longer be joined.");
				if (!room.Players.Contains(me))
				{
					LeaveRooms(me);
					room.Players.Add(me);
				}
				return new D { ["race_id"] = room.Id };
			}
			if (!room.Players.Contains(me)) return Error("401", "Not in this race.");
			if (action == "start")
			{
				if (room.Host != me) return Error("403", "Only the host starts the race.");
				room.CountdownAt = room.CountdownAt ?? now.AddSeconds(RaceCountdownSeconds);
				return new D { ["race_id"] = room.Id, ["countdown_at"] = Time(room.CountdownAt.Value) };
			}
			if (action == "leave_race")
			{
				LeaveRooms(me);
				return new D { ["race_id"] = room.Id };
			}
			D answer = new D { ["id"] = room.Id, ["players"] = room.Players.Select(p => (object)p.Login).ToList() };
			if (room.Host != null) answer["hosted_by_player"] = room.Host.Login;
			if (room.CountdownAt != null)
			{
				answer["countdown_at"] = Time(room.CountdownAt.Value);
				if (now >= room.CountdownAt.Value)
				{
					// The way into the race server opens when the countdown ends.
					answer["public_ip"] = room.Ip;
					answer["udp_port"] = room.Port;
					answer["race_password"] = room.Password;
				}
			}
			return answer;
		}

		void LeaveRooms(Player me)
		{
			foreach (Room room in rooms.Values.Where(r => r.Players.Contains(me) && r.CountdownAt == null))
			{
				room.Players.Remove(me);
				if (room.Players.Count == 0) room.Host = null;
			}
		}
		#endregion

		#region Player state
		D Public(Player p, DateTime now)
		{
			return new D
			{
				["login_name"] = p.Login, ["display_name"] = p.Display, ["level"] = p.Level, ["points"] = p.Points, ["league_name"] = LeagueName(p.Points),
				["games_played"] = p.GamesPlayed, ["kills_lifetime"] = p.Kills, ["deaths_lifetime"] = p.Deaths, ["online_status"] = Online(p, now),
				["wins_lifetime"] = p.Places[0], ["second_places_lifetime"] = p.Places[1], ["third_places_lifetime"] = p.Places[2], ["fourth_places_lifetime"] = p.Places[3],
				["current_customization"] = Look(p),
			};
		}

		D Profile(Player p, DateTime now)
		{
			D profile = Public(p, now);
			int league = League(p.Points);
			profile["email"] = p.Email;
			profile["coins"] = p.Coins;
			profile["diamonds"] = p.Diamonds;
			profile["xp"] = p.Xp;
			profile["xp_to_level"] = XpToLevel(p.Level);
			profile["diamonds_to_level"] = DiamondsToLevel(p.Level);
			profile["points_to_next_league"] = league >= enums["LeagueID"].Values.Max() ? 0 : league * PointsPerLeague - p.Points;
			profile["name_change_count"] = p.NameChanges;
			profile["iap_count"] = 0;	// no receipt is ever verified, so no purchase is counted
			profile["daily_diamond_count"] = MaxDailyDiamonds - p.DailyDiamonds;	// daily diamonds left today
			profile["first_play_of_day"] = p.LastRaceDay != now.Date;
			profile["daily_objective"] = p.DailyObjective;
			profile["objectives"] = p.Objectives.Cast<object>().ToList();
			return profile;
		}

		D Look(Player p)
		{
			D look = new D();
			for (int type = 1; type <= 5; type++) look[TypeNames[type]] = p.Look[type];
			Mount mount = p.Mounts.FirstOrDefault(m => m.Id == p.LookMount && m.CustomizationId != 0);
			look["Mount"] = mount == null
				? new D { ["mountUniqueID"] = DefaultMountId, ["customization_id"] = ItemId(6, DefaultMount), ["eggType"] = "white", ["stats"] = Enumerable.Repeat(DefaultMountStat, 5).ToArray() }
				: new D { ["mountUniqueID"] = mount.Id, ["customization_id"] = mount.CustomizationId, ["eggType"] = mount.Egg, ["stats"] = mount.Stats };
			return look;
		}

		static void Daily(Player p, DateTime now)
		{
			if (p.DailyDay == now.Date) return;
			p.DailyDay = now.Date;
			p.DailyDiamonds = 0;
			p.DailyObjective = 1;
		}

		void AddXp(Player p, int xp)
		{
			p.Xp += xp;
			while (p.Level < maxLevel && p.Xp >= XpToLevel(p.Level))
			{
				p.Xp -= XpToLevel(p.Level);
				LevelUp(p);
			}
		}

		void LevelUp(Player p)
		{
			p.Level++;
			if (levelRewards.TryGetValue(p.Level, out int[] reward))
			{
				p.Coins += reward[0];
				p.Diamonds += reward[1];
			}
		}

		static int XpToLevel(int level) => XpToLevelFirst + XpToLevelStep * (level - 1);

		static int DiamondsToLevel(int level) => DiamondsToLevelFirst + DiamondsToLevelStep * (level - 1);

		static int SlotCost(int slot, int second, int third, int step) => slot <= 1 ? 0 : slot == 2 ? second : slot == 3 ? third : (slot - 3) * step;

		int League(int points) => Math.Min(enums["LeagueID"].Values.Max(), 1 + points / PointsPerLeague);

		string LeagueName(int points) => enums["LeagueID"].First(e => e.Value == League(points)).Key.ToLowerInvariant();

		static int Collected(Player p) => p.Objectives.Max() - 3;

		string Online(Player p, DateTime now)
		{
			if (rooms.Values.Any(r => r.CountdownAt <= now && r.Players.Contains(p))) return "in_game";
			return (now - p.LastSeen).TotalSeconds < OnlineSeconds ? "online" : "offline";
		}

		static D Pay(Player p, int coins, int diamonds)
		{
			if (p.Coins < coins) return Error("400", "Not enough coins.");
			if (p.Diamonds < diamonds) return Error("400", "Not enough diamonds.");
			p.Coins -= coins;
			p.Diamonds -= diamonds;
			return null;
		}

		static void Send(Player to, string type, D payload, DateTime now) => to.Inbox.Add((now, new D { ["type"] = type, ["payload"] = payload }));

		Player Find(string login) => login != null && players.TryGetValue(login.ToLowerInvariant(), out Player p) ? p : null;

		D CheckNewName(string name, Player self)
		{
			if (name == null || !Regex.IsMatch(name, @"^\w{6,12}$")) return Error("400", "A login name is 6 to 12 letters, digits or underscores.");
			Player holder = Find(name);
			return holder != null && holder != self ? Error("400", "This login name is taken.") : null;
		}

		static D CheckPassword(string password, string code) => password == null || password.Trim().Length < 6 ? Error(code, "A password has at least 6 characters.") : null;

		void Rename(Player p, string name)
		{
			players.Remove(p.Login);
			p.Login = name.ToLowerInvariant();
			p.Display = name;
			players[p.Login] = p;
		}

		string NewToken(Player p)
		{
			string token = RandomHex(20);
			tokens[token] = p;
			return token;
		}

		Item ItemInfo(int id)
		{
			int type = id % 100;
			if (type < 1 || type > 5) return null;
			if (catalogue != null) return catalogue.TryGetValue(id, out Item item) ? item : null;
			return enums[TypeEnums[type]].ContainsValue(id / 100) ? new Item { Coins = DefaultItemCoins } : null;
		}

		int ItemId(int type, string member) => enums[TypeEnums[type]][member] * 100 + type;

		List<int> MountPool() => enums["MountID"].Where(e => e.Value > 0 && e.Key != DefaultMount).Select(e => e.Value).OrderBy(v => v).ToList();
		#endregion

		#region Helpers
		static D Error(string code, string message) => new D { ["_error"] = new D { ["http_code"] = code, ["message"] = message } };

		static string Str(JsonObject b, string key)
		{
			if (!(b[key] is JsonValue value)) return null;
			return value.TryGetValue(out string s) ? s : value.ToJsonString();
		}

		static int Int(JsonObject b, string key)
		{
			int.TryParse(Str(b, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int n);
			return n;
		}

		static string Time(DateTime utc) => utc.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

		static string Hash(string password) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")));

		static string RandomHex(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();

		static int Cell(string[] row, int index) => index < row.Length && int.TryParse(row[index].Trim(), out int n) ? n : 0;

		/// <summary>
		/// Data rows of Resources/Documents/NAME.txt (row 0 is the header), or null without the file.
		/// </summary>
		static List<string[]> Rows(string dataDir, string name)
		{
			string path = Path.Combine(dataDir ?? "", name + ".txt");
			if (!File.Exists(path)) return null;
			List<string[]> rows = new List<string[]>();
			foreach (string raw in File.ReadAllText(path).Split('\n').Skip(1))
			{
				string line = raw.EndsWith("\r") ? raw.Substring(0, raw.Length - 1) : raw;
				if (line.Trim().Length > 0) rows.Add(ParseRow(line));
			}
			return rows;
		}

		/// <summary>
		/// Comma-separated cells; inside double quotes a comma is literal and "" is one quote.
		/// </summary>
		static string[] ParseRow(string row)
		{
			List<string> cells = new List<string>();
			StringBuilder cell = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < row.Length; i++)
			{
				char c = row[i];
				if (quoted && c == '"' && i + 1 < row.Length && row[i + 1] == '"') cell.Append(row[i++]);
				else if (c == '"') quoted = !quoted;
				else if (c == ',' && !quoted)
				{
					cells.Add(cell.ToString());
					cell.Clear();
				}
				else cell.Append(c);
			}
			cells.Add(cell.ToString());
			return cells.ToArray();
		}

		/// <summary>
		/// Member names and values of one of the game's enum files, embedded in this program.
		/// </summary>
		static Dictionary<string, int> LoadEnum(string name)
		{
			string text;
			using (StreamReader reader = new StreamReader(typeof(WebServerStandIn).Assembly.GetManifestResourceStream(name + ".cs")))
			{
				text = Regex.Replace(reader.ReadToEnd(), @"/\*.*?\*/|//[^\n]*", "", RegexOptions.Singleline);
			}
			text = text.Substring(text.IndexOf('{') + 1);
			Dictionary<string, int> members = new Dictionary<string, int>();
			int next = 0;
			foreach (string[] pair in text.Substring(0, text.LastIndexOf('}')).Split(',').Select(part => part.Split('=')))
			{
				if (pair[0].Trim().Length == 0) continue;
				if (pair.Length > 1) next = int.Parse(pair[1].Trim(), CultureInfo.InvariantCulture);
				members[pair[0].Trim()] = next++;
			}
			return members;
		}
		#endregion
	}
}
