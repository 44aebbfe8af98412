using System;
using Dorlezo.Util;

namespace Dorlezo.Timing
{
    /// <summary>
    /// The game clock. Init gives it the server's time (and so a connection); ServerNow then runs
    /// on from it by the real time passed to Update. Without a connection ServerNow is the device
    /// clock. DayRollover fires on the first Update of a new server day.
    /// </summary>
    public static class Time
    {
        private static DateTime server_time;
        private static float server_realtime;
        private static float realtime;
        private static DateTime last_day;
        private static bool first_connected;
        private static Action on_first_connected;

        public static readonly DockyardEvent ServerConnected = new DockyardEvent();
        public static readonly DockyardEvent ServerConnectionLost = new DockyardEvent();
        public static readonly DockyardEvent<DayOfWeek> DayRollover = new DockyardEvent<DayOfWeek>();

        /// <summary>
        /// Runs once, at the first connection; a handler added after it runs at once.
        /// </summary>
        public static event Action OnFirstConnected
        {
            add
            {
                if (first_connected)
                    value();
                else
                    on_first_connected += value;
            }
            remove { on_first_connected -= value; }
        }

        public static bool HasConnection { get; private set; }

        public static float DeltaTime { get; private set; }

        public static float SecondsSinceStart { get { return realtime; } }

        public static DateTime ServerNow
        {
            get { return HasConnection ? server_time.AddSeconds(realtime - server_realtime) : DateTime.Now; }
        }

        /// <summary>
        /// The server's time was now at the given real time since start.
        /// </summary>
        public static void Init(DateTime now, float realtimeSinceStartup)
        {
            server_time = now;
            server_realtime = realtimeSinceStartup;
            realtime = realtimeSinceStartup;
            last_day = now.Date;

            if (HasConnection)
                return;
            HasConnection = true;
            ServerConnected.Fire();
            if (!first_connected)
            {
                first_connected = true;
                var handler = on_first_connected;
                on_first_connected = null;
                if (handler != null) handler();
            }
        }

        /// <summary>
        /// The server can no longer be reached; ServerNow falls back to the device clock.
        /// </summary>
        public static void LoseConnection()
        {
            if (!HasConnection)
                return;
            HasConnection = false;
            ServerConnectionLost.Fire();
        }

        public static void Update(float deltaTime, float realtimeSinceStartup)
        {
            DeltaTime = deltaTime;
            realtime = realtimeSinceStartup;

            DateTime today = ServerNow.Date;
            if (last_day == default(DateTime))
                last_day = today;
            else if (today != last_day)
            {
                last_day = today;
                DayRollover.Fire(today.DayOfWeek);
            }
        }
    }
}
