// Stand-in for the game's own server: the plain configuration it serves and runs by (app version,
// news story, sales, the tournament schedule and reward brackets), read from serverdata.json.
using System;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    public class ServerData
    {
        /// <summary>The "x-api-key" header the remote-data request must carry.</summary>
        public string ApiKey = "YOUR_API_KEY";

        /// <summary>The bytes the client's GooglePlayTangle.Data() gives; they key the query encoding (base64 in the file).</summary>
        public byte[] Tangle = new byte[0];

        /// <summary>The newest app version; an older installed app is told to update.</summary>
        public string Version;

        /// <summary>The news story (id, force_open, dismissible, title, text), or null for none.</summary>
        public object News;

        /// <summary>The sales (tier, duration in seconds, value, uuid), or null for none.</summary>
        public object Sales;

        /// <summary>Seconds from the server's start to the first tournament event; negative for none.</summary>
        public double FirstEventIn = -1;

        /// <summary>Seconds an event (and each tournament in it) runs.</summary>
        public double EventLength = 3600;

        /// <summary>Seconds from one event's start to the next; 0 for a single event.</summary>
        public double EventEvery;

        /// <summary>Players in one tournament; later joiners of the event go into a new one.</summary>
        public int TournamentSize = 50;

        /// <summary>Players listed at the top of a leaderboard.</summary>
        public int LeaderboardSize = 50;

        /// <summary>The reward brackets of an event (maxRank, shards), lowest maxRank first.</summary>
        public object Rewards;

        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip
        };

        /// <summary>Reads the settings from a JSON file, by default serverdata.json beside the program.</summary>
        public static ServerData Load(string path = null)
        {
            path = path ?? Path.Combine(AppContext.BaseDirectory, "serverdata.json");
            return JsonSerializer.Deserialize<ServerData>(File.ReadAllText(path), s_Options);
        }
    }
}
