// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics.CustomEvent). Nothing is sent anywhere:
// each event is written with Debug.Log, with its parameters, and kept in `events` for tests to read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        // Every event sent, in order: its name and a copy of its parameters (values as the caller passed them).
        public static List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Dictionary<string, object> copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, copy));
            Debug.Log("Analytics event " + customEventName + " {" + string.Join(", ", copy.Select(p => p.Key + ": " + p.Value)) + "}");
        }
    }
}
