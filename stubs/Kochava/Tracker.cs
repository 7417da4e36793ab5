// Stand-in for the Kochava attribution SDK (Kochava.Tracker, Event, EventType, DebugLogLevel): no
// Kochava service is reached. The configuration, the identity links and the events sent are
// recorded in Tracker's public static state for a test to read; PlayerLoop.Reset clears it.
using System.Collections.Generic;
using UnityEngine;

namespace Kochava
{
    /// <summary>
    /// Only none is defined here; Kochava's enum also has error, warning, info, debug and trace
    /// levels.
    /// </summary>
    public enum DebugLogLevel
    {
        none = 0
    }

    public enum EventType
    {
        Purchase = 0,
        TutorialComplete = 1,
        AdView = 2
    }

    public class Event
    {
        public string level;
        public string score;
        public string destination;
        public double price;
        public string currency;
        public string name;
        public string adPlacement;

        public Event(EventType eventType)
        {
            this.eventType = eventType;
        }

        public EventType eventType { get; private set; }
    }

    public static class Tracker
    {
        static Tracker()
        {
            PlayerLoop.Cleared += Clear;
        }

        // Recorded calls.
        public static bool Initialized { get; private set; }
        public static readonly List<Event> Events = new List<Event>();
        public static readonly List<Dictionary<string, string>> IdentityLinks = new List<Dictionary<string, string>>();

        public static void Initialize()
        {
            Initialized = true;
        }

        public static void SendEvent(Event kochavaEvent)
        {
            Events.Add(kochavaEvent);
        }

        public static void SetIdentityLink(Dictionary<string, string> identityLinks)
        {
            IdentityLinks.Add(identityLinks);
        }

        public static class Config
        {
            public static string AppGuid { get; private set; }
            public static DebugLogLevel LogLevel { get; private set; }

            public static void SetAppGuid(string appGuid)
            {
                AppGuid = appGuid;
            }

            public static void SetLogLevel(DebugLogLevel logLevel)
            {
                LogLevel = logLevel;
            }
        }

        private static void Clear()
        {
            Initialized = false;
            Events.Clear();
            IdentityLinks.Clear();
            Config.SetAppGuid(null);
            Config.SetLogLevel(DebugLogLevel.none);
        }
    }
}
