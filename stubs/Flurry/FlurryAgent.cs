// Stand-in for the Flurry analytics agent: a service that can't be had here; it records what the game sent.
using System.Collections.Generic;

public class FlurryAgent
{
    // One logged event: its name, a copy of its parameters, and whether a session was open when it was sent.
    public sealed class LoggedEvent
    {
        public readonly string Name;
        public readonly IReadOnlyDictionary<string, string> Parameters;
        public readonly bool InSession;

        internal LoggedEvent(string name, IReadOnlyDictionary<string, string> parameters, bool inSession)
        {
            Name = name;
            Parameters = parameters;
            InSession = inSession;
        }
    }

    static FlurryAgent instance;

    readonly List<LoggedEvent> events = new List<LoggedEvent>();

    public bool debug_mode;

    public static FlurryAgent Instance
    {
        get
        {
            if (instance == null) instance = new FlurryAgent();
            return instance;
        }
    }

    public bool SessionOpen { get; private set; }

    // The api key of the last session started.
    public string ApiKey { get; private set; }

    public IReadOnlyList<LoggedEvent> Events
    {
        get { return events; }
    }

    public void onStartSession(string apiKey)
    {
        ApiKey = apiKey;
        SessionOpen = true;
    }

    public void onEndSession()
    {
        SessionOpen = false;
    }

    public void logEvent(string eventId)
    {
        logEvent(eventId, null);
    }

    public void logEvent(string eventId, Dictionary<string, string> parameters)
    {
        Dictionary<string, string> copy = parameters == null
            ? new Dictionary<string, string>()
            : new Dictionary<string, string>(parameters);
        events.Add(new LoggedEvent(eventId, copy, SessionOpen));
    }

    // For a test: forgets the events and the session.
    public void Clear()
    {
        events.Clear();
        SessionOpen = false;
        ApiKey = null;
        debug_mode = false;
    }
}
