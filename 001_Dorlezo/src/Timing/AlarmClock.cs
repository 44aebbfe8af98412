/*
 * Runs callbacks once after a given server time. SetAlarm queues an entry, the TimeSpan form
 * counting from Time.ServerNow, and Update invokes and removes each entry whose time has passed.
 * The pending entries are a plain list created in Start, not part of AlarmClockState, which holds
 * nothing.
 */
using Dorlezo.Management;
using System;
using System.Collections.Generic;

namespace Dorlezo.Timing
{
    public class AlarmClock : ManagerSingleton<AlarmClockState, AlarmClock>
    {
        List<AlarmEntry> entries;

        public AlarmClock() { }

        protected override void Start()
        {
            entries = new List<AlarmEntry>();
        }
        public static void SetAlarm(TimeSpan span, Action action)
        {
            SetAlarm(Time.ServerNow + span, action);
        }

        public static void SetAlarm(DateTime time, Action action)
        {
            var alarm = new AlarmEntry(time, action);
            // Requires Start to have run, since the list is created there.
            Instance.entries.Add(alarm);
        }

        internal override void Update()
        {
            // Walks backwards so RemoveAt does not shift entries not yet visited; an alarm added
            // by a callback is appended past the current index and waits for the next Update.
            for(int i = entries.Count - 1; i > -1; i--)
            {
                var entry = entries[i];
                // Strictly later: an alarm set for exactly now fires on a following Update.
                if (Time.ServerNow > entry.Time)
                {
                    // The entry is removed before its action runs, so an action that throws has
                    // still been taken off the list.
                    entries.RemoveAt(i);
                    entry.Action.Invoke();
                }
            }
        }

        internal override string Key
        {
            get
            {
                return "alarm-clock";
            }
        }
    }

    public class AlarmClockState : ManagerState
    {
        public AlarmClockState() { }
        internal override void InitialSetup() { }
    }

    class AlarmEntry
    {
        public AlarmEntry(DateTime time, Action action)
        {
            this.Time = time;
            this.Action = action;
        }

        public DateTime Time { get; private set; }
        public Action Action { get; private set; }
    }
}
