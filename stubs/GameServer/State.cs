// Stand-in for the game server: the one player's state and the server's data, read from the seed
// file (JSON shaped like the protobuf messages; property names as in namespace Protos).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Protos;

namespace GameServer
{
    public sealed class State
    {
        /// <summary>The player as GetPlayer returns it: profile, wallet, units, squads, runes, guild, PvE status.</summary>
        public PlayerResponse Player { get; set; }
        public MetadataResponse Metadata { get; set; }
        public GameDataResponse GameData { get; set; }
        public LocalizationBundleResponse Localization { get; set; }
        public StoreResponse Store { get; set; }
        /// <summary>What a pack of the store deals (store item id to its contents: runes, gear), each a new one of its definition.</summary>
        public Dictionary<string, InventoryDelta> PackContents { get; set; } = new Dictionary<string, InventoryDelta>();
        /// <summary>Opponents for PvP and the enemy squads of PvE nodes (matched in turn).</summary>
        public List<MatchedPlayer> Opponents { get; set; }
        /// <summary>Guilds other than the player's, to be found and joined.</summary>
        public List<GuildData> Guilds { get; set; }
        public List<Ally> Allies { get; set; }
        public LeaderboardResponse Leaderboard { get; set; }
        /// <summary>Other players' banners in each PvP event (event id to players).</summary>
        public Dictionary<string, List<LeaderboardPlayer>> EventLeaderboards { get; set; } = new Dictionary<string, List<LeaderboardPlayer>>();
        /// <summary>PvP battles fought before the start: the seed opponents' attacks on the player.</summary>
        public List<BattleRecord> BattleHistory { get; set; }
        /// <summary>The news feed's messages, answered by the news request only (the player's own
        /// interstitial messages come with the player and show as the main screen opens).</summary>
        public List<InterstitialMessage> News { get; set; } = new List<InterstitialMessage>();
        /// <summary>The player's maximum energy from a level on (level to maximum): a level-up raises it.</summary>
        public Dictionary<int, int> LevelEnergyMax { get; set; } = new Dictionary<int, int>();
        /// <summary>Gold (wallet item 4) that creating a guild costs.</summary>
        public int GuildCreationCost { get; set; }
        public int GuildMaxMembers { get; set; } = 50;
        /// <summary>Seconds that a rune the debug options grant stays in the inventory from the grant.</summary>
        public long RuneInventoryTime { get; set; }
        public int AllyMaxSize { get; set; } = 30;
        /// <summary>Other players who ask to join a guild the player creates: they join an open one, apply to an application-only one.</summary>
        public List<GuildPendingJoinRequest> GuildApplicants { get; set; } = new List<GuildPendingJoinRequest>();
        /// <summary>The ally-code message (its rewards) that the player's first ally code entered brings, while the player's entry incentive is open.</summary>
        public InterstitialMessage AllyCodeIncentive { get; set; }
        /// <summary>Ally codes of the seed opponents (code to player id).</summary>
        public Dictionary<string, string> AllyCodes { get; set; } = new Dictionary<string, string>();
        /// <summary>The player's guild chat, oldest first.</summary>
        [JsonIgnore]
        public List<GuildPlayerChat> GuildChat { get; } = new List<GuildPlayerChat>();

        /// <summary>
        /// Ids of the player's delayed-payment messages whose payment the store has confirmed since.
        /// No store confirms one here: only a test's own call adds to it (the seed cannot).
        /// </summary>
        [JsonIgnore]
        public List<string> PaidDelayedPurchases { get; } = new List<string>();

        /// <summary>The seed text, kept so the player can be reset to it.</summary>
        [JsonIgnore]
        public string SeedText { get; private set; }

        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            Converters = { new JsonStringEnumConverter() }
        };

        public static State Load(string seedPath)
        {
            string text = File.ReadAllText(seedPath);
            State state = JsonSerializer.Deserialize<State>(text, Json);
            state.SeedText = text;
            state.Player = FromNow(state.Player ?? new PlayerResponse());
            state.Metadata = state.Metadata ?? new MetadataResponse();
            state.GameData = state.GameData ?? new GameDataResponse();
            state.Localization = state.Localization ?? new LocalizationBundleResponse();
            state.Store = state.Store ?? new StoreResponse();
            state.Opponents = state.Opponents ?? new List<MatchedPlayer>();
            state.Guilds = state.Guilds ?? new List<GuildData>();
            state.Allies = state.Allies ?? new List<Ally>();
            state.Leaderboard = state.Leaderboard ?? new LeaderboardResponse();
            state.BattleHistory = state.BattleHistory ?? new List<BattleRecord>();
            // like the events' times, the seed's battle times are seconds from the moment it is read
            long now = Now();
            state.BattleHistory.ForEach(b => b.UnixTime += now / 1000);
            // and the seed guilds' dates are milliseconds from it
            state.Guilds.ForEach(g => { g.CreationDate += now; g.Members.ForEach(m => { m.JoinDate += now; m.LastLoginDate += now; }); });
            // and a pack's runes leave the inventory seconds from it, as the player's own do
            foreach (InventoryDelta contents in state.PackContents.Values)
            {
                contents.Rune.ForEach(r => r.InventoryExpireTime += now / 1000);
            }
            return state;
        }

        /// <summary>The player as the seed has it (for a reset).</summary>
        public PlayerResponse SeedPlayer()
        {
            return FromNow(JsonSerializer.Deserialize<State>(SeedText, Json).Player ?? new PlayerResponse());
        }

        /// <summary>
        /// The seed gives the start and end of events in seconds from the moment it is read
        /// (negative: before), so they are running, over or to come whenever the server starts;
        /// the player's runes leave the inventory seconds from it too.
        /// </summary>
        private static PlayerResponse FromNow(PlayerResponse player)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (PVPEvent pvpEvent in player.PvpEvent)
            {
                pvpEvent.StartTime += now;
                pvpEvent.EndTime += now;
            }
            foreach (ProvingGroundsEvent week in player.ProvingGroundsWeek)
            {
                week.StartTime += now;
                week.EndTime += now;
            }
            foreach (NexusMapEvent nexusEvent in player.NexusMapEvent)
            {
                nexusEvent.StartTime += now;
                nexusEvent.EndTime += now;
            }
            foreach (Rune rune in player.Rune)
            {
                rune.InventoryExpireTime += now;
            }
            return player;
        }

        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
