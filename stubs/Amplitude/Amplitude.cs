// Stand-in for the Amplitude analytics SDK (Amplitude.Instance): no Amplitude service is reached.
// The API key, the user id and the events logged are recorded in public static state for a test to
// read; PlayerLoop.Reset clears it.
using System.Collections.Generic;
using UnityEngine;

public class Amplitude
{
    private static Amplitude s_Instance = new Amplitude();

    static Amplitude()
    {
        PlayerLoop.Cleared += Clear;
    }

    public static Amplitude Instance
    {
        get { return s_Instance; }
    }

    public bool logging;

    // Recorded calls.
    public static string ApiKey { get; private set; }
    public static string UserId { get; private set; }
    public static readonly List<(string Name, IDictionary<string, object> Properties)> Events = new List<(string, IDictionary<string, object>)>();

    public void init(string apiKey)
    {
        ApiKey = apiKey;
    }

    public void setUserId(string userId)
    {
        UserId = userId;
    }

    public void logEvent(string eventName)
    {
        Events.Add((eventName, null));
    }

    public void logEvent(string eventName, IDictionary<string, object> eventProperties)
    {
        Events.Add((eventName, eventProperties));
    }

    private static void Clear()
    {
        s_Instance = new Amplitude();
        ApiKey = null;
        UserId = null;
        Events.Clear();
    }
}
