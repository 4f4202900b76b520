// Stand-in for the studio's analytics wrapper: events and timed events are written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZenmeNia
{
    public static class TallenorFlurry
    {
        public static void LogEvent(string eventName) { Debug.Log("analytics: " + eventName); }

        public static void LogEvent(string eventName, Dictionary<string, object> parameters)
        {
            Debug.Log("analytics: " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
        }

        public static void LogEvent(string eventName, string paramName, object value)
        {
            Debug.Log("analytics: " + eventName + " {" + paramName + "=" + value + "}");
        }

        public static void TimeStart(string eventName) { Debug.Log("analytics: start " + eventName); }

        public static void TimeEnd(string eventName) { Debug.Log("analytics: end " + eventName); }
    }
}
