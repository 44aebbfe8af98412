// Stand-in for the game's own server, on 127.0.0.1. It answers what the game's scripts send:
//   /data        the remote-data POST of RemoteDataLoader (JSON body os/iapUser/saleUser, header
//                x-api-key) with {version, news, sales} from its ServerData;
//   /tournament  the GET queries of Tournaments, Leaderboard and TournamentNotifications, encoded
//                as Craptography.Query does, chosen by their "key" argument: is-event-running,
//                join-tournament, level-update, is-tournament-running, leaderboard-query, next-event.
//   /            an empty reply, whose Date header gives the game its server time (ServerTimer).
// Its answers come from the state it keeps: users registered, tournaments joined, levels reported,
// and tournament events that start and end on its own clock (by the schedule in ServerData, or when
// a test or the player calls StartEvent/EndEvent). Nothing is kept past Stop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
    public class User
    {
        public string Id;
        public string Name;
        public int Prestige;
    }

    public class TournamentEvent
    {
        public string Id;
        public DateTime Start;
        public DateTime End;
        public object Rewards;

        public bool IsRunning(DateTime now)
        {
            return now >= Start && now < End;
        }
    }

    public class Entrant
    {
        public User User;
        public int Level;
    }

    public class Tournament
    {
        public string Id;
        public TournamentEvent Event;
        public readonly List<Entrant> Entrants = new List<Entrant>();
    }

    public class Server
    {
        readonly object m_Gate = new object();
        HttpListener m_Listener;

        public Server(ServerData data)
        {
            Data = data;
            if (data.FirstEventIn >= 0)
                NextEventStart = Clock().AddSeconds(data.FirstEventIn);
        }

        public ServerData Data { get; }

        /// <summary>The server's clock; a test may tie it to the game's.</summary>
        public Func<DateTime> Clock = () => DateTime.UtcNow;

        /// <summary>Each request line is passed here (the program prints them).</summary>
        public Action<string> Log = delegate { };

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        public readonly Dictionary<string, User> Users = new Dictionary<string, User>();
        public readonly List<TournamentEvent> Events = new List<TournamentEvent>();
        public readonly List<Tournament> Tournaments = new List<Tournament>();
        /// <summary>The bodies of the remote-data requests received.</summary>
        public readonly List<string> DataRequests = new List<string>();

        /// <summary>When the next scheduled event starts, or null when none is scheduled.</summary>
        public DateTime? NextEventStart;

        public TournamentEvent CurrentEvent
        {
            get { lock (m_Gate) { Advance(); return Events.LastOrDefault(); } }
        }

        /// <summary>Starts listening on 127.0.0.1 at the port given, or at a free one for 0.</summary>
        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            m_Listener = new HttpListener();
            m_Listener.Prefixes.Add(Url);
            m_Listener.Start();
            Task.Run(Serve);
        }

        public void Stop()
        {
            m_Listener?.Close();
            m_Listener = null;
        }

        /// <summary>Starts a tournament event now, running for the time given.</summary>
        public TournamentEvent StartEvent(TimeSpan length)
        {
            lock (m_Gate)
            {
                return Begin(Clock(), length);
            }
        }

        /// <summary>Ends the running event (and so its tournaments) now.</summary>
        public void EndEvent()
        {
            lock (m_Gate)
            {
                var now = Clock();
                var current = Events.LastOrDefault();
                if (current != null && current.IsRunning(now))
                    current.End = now;
            }
        }

        TournamentEvent Begin(DateTime start, TimeSpan length)
        {
            var started = new TournamentEvent
            {
                Id = "event-" + Guid.NewGuid().ToString("N").Substring(0, 8),
                Start = start,
                End = start + length,
                Rewards = Data.Rewards
            };
            Events.Add(started);
            return started;
        }

        // Starts the scheduled events whose time has come.
        void Advance()
        {
            var now = Clock();
            while (NextEventStart.HasValue && NextEventStart.Value <= now)
            {
                var start = NextEventStart.Value;
                Begin(start, TimeSpan.FromSeconds(Data.EventLength));
                NextEventStart = Data.EventEvery > 0 ? start.AddSeconds(Data.EventEvery) : (DateTime?)null;
            }
        }

        async Task Serve()
        {
            var listener = m_Listener;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    continue;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            int status = 200;
            string body, asked = request.Url.AbsolutePath;
            try
            {
                lock (m_Gate)
                {
                    Advance();
                    body = Answer(request, ref status, ref asked);
                }
            }
            catch (Exception e)
            {
                status = 500;
                body = e.Message;
            }
            Log(request.HttpMethod + " " + asked + " -> " + status + " " + body);
            var bytes = Encoding.UTF8.GetBytes(body);
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            try
            {
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception)
            {
                // The client has gone (a level update is sent and not waited for).
            }
        }

        string Answer(HttpListenerRequest request, ref int status, ref string asked)
        {
            var path = request.Url.AbsolutePath.TrimEnd('/');
            if (path == "/data")
            {
                if (request.Headers["x-api-key"] != Data.ApiKey)
                {
                    status = 403;
                    return "";
                }
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    DataRequests.Add(reader.ReadToEnd());
                asked += " " + DataRequests[DataRequests.Count - 1];
                return Json(new { version = Data.Version, news = Data.News, sales = Data.Sales });
            }
            if (path == "")
                return "{}";
            if (path != "/tournament")
            {
                status = 404;
                return "";
            }
            var args = Query.Decode(request.RawUrl, Data.Tangle);
            string key;
            if (args == null || !args.TryGetValue("key", out key))
            {
                status = 400;
                return "";
            }
            asked += " " + string.Join(",", args.Select(a => a.Key + "=" + a.Value));
            switch (key)
            {
                case "is-event-running":
                    return IsEventRunning(args);
                case "join-tournament":
                    return Join(args);
                case "level-update":
                    return LevelUpdate(args);
                case "is-tournament-running":
                    return IsTournamentRunning(args);
                case "leaderboard-query":
                    return LeaderboardQuery(args);
                case "next-event":
                    return NextEvent();
            }
            status = 404;
            return "";
        }

        string IsEventRunning(Dictionary<string, string> args)
        {
            var current = Events.LastOrDefault();
            return Json(new
            {
                rewards = current != null ? current.Rewards : Data.Rewards,
                eventId = current != null ? current.Id : "",
                isRunning = current != null && current.IsRunning(Clock())
            });
        }

        // Registers the player and puts them in a tournament of the running event: the one they are
        // already in, else the newest one with room, else a new one. No running event: an empty body.
        string Join(Dictionary<string, string> args)
        {
            var now = Clock();
            var current = Events.LastOrDefault();
            if (current == null || !current.IsRunning(now))
                return "";

            var user = Register(args["playerId"], args["playerName"], int.Parse(args["prestigeNumber"]));
            var tournaments = Tournaments.Where(t => t.Event == current).ToList();
            var tournament = tournaments.FirstOrDefault(t => t.Entrants.Any(e => e.User == user));
            if (tournament == null)
            {
                tournament = tournaments.LastOrDefault(t => t.Entrants.Count < Data.TournamentSize);
                if (tournament == null)
                {
                    tournament = new Tournament { Id = Guid.NewGuid().ToString(), Event = current };
                    Tournaments.Add(tournament);
                }
                tournament.Entrants.Add(new Entrant { User = user, Level = 1 });
            }
            return Json(new
            {
                rewards = current.Rewards,
                eventId = current.Id,
                tournamentId = tournament.Id,
                timeRemaining = (long)(current.End - now).TotalSeconds
            });
        }

        User Register(string id, string name, int prestige)
        {
            User user;
            if (!Users.TryGetValue(id, out user))
                Users[id] = user = new User { Id = id };
            user.Name = name;
            user.Prestige = prestige;
            return user;
        }

        // A level reached in a running tournament; the best one counts.
        string LevelUpdate(Dictionary<string, string> args)
        {
            var tournament = Find(args["tournamentId"]);
            if (tournament != null && tournament.Event.IsRunning(Clock()))
            {
                var entrant = tournament.Entrants.FirstOrDefault(e => e.User.Id == args["playerId"]);
                if (entrant != null)
                    entrant.Level = Math.Max(entrant.Level, int.Parse(args["levelNumber"]));
            }
            return "{}";
        }

        string IsTournamentRunning(Dictionary<string, string> args)
        {
            var tournament = Find(args["tournamentId"]);
            return Json(new
            {
                isRunning = tournament != null && tournament.Event.IsRunning(Clock()),
                doesExist = tournament != null
            });
        }

        // The top players by level; myRank counts equal levels as one rank, as the client's list
        // does, and is -1 when the player is already among the top.
        string LeaderboardQuery(Dictionary<string, string> args)
        {
            var tournament = Find(args["tournamentId"]);
            if (tournament == null)
                return Json(new { isRunning = false, doesNotExist = true, players = new object[0], myRank = -1, myCountry = "" });

            var playerId = args["playerId"];
            var ranked = tournament.Entrants.OrderByDescending(e => e.Level).ToList();
            var top = ranked.Take(Data.LeaderboardSize).ToList();
            var me = ranked.FirstOrDefault(e => e.User.Id == playerId);
            var myRank = me == null || top.Contains(me) ? -1 : ranked.Select(e => e.Level).Distinct().Count(l => l > me.Level) + 1;
            return Json(new
            {
                isRunning = tournament.Event.IsRunning(Clock()),
                doesNotExist = false,
                players = top.Select(e => new { isMe = e == me, country = "", name = e.User.Name, level = e.Level }),
                myRank,
                myCountry = ""
            });
        }

        string NextEvent()
        {
            var now = Clock();
            var exists = NextEventStart.HasValue;
            return Json(new { seconds = exists ? (long)(NextEventStart.Value - now).TotalSeconds : 0L, exists });
        }

        Tournament Find(string id)
        {
            return Tournaments.FirstOrDefault(t => t.Id == id);
        }

        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static string Json(object value)
        {
            return JsonSerializer.Serialize(value, s_Options);
        }
    }
}
