/*
 * Reports analytics only to the Unity log, with each line starting with "analytics:" so the lines
 * can be filtered. Timed events log a start line and an end line; no duration is measured here.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZenmeNia
{
    /// <summary>
    /// The game's analytics: events, with their parameters, and timed events go to the log.
    /// </summary>
    public static class TallenorFlurry
    {
        public static void LogEvent(string eventName) { Debug.Log("analytics: " + eventName); }

        public static void LogEvent(string eventName, Dictionary<string, object> parameters)
        {
            // Parameters print as key=value pairs in the dictionary's order, e.g. {level=3,
            // coins=10}.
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
