// Stand-in for the engine's Android runtime permissions (UnityEngine.Android.Permission): the
// requests are recorded and no dialog is shown, so nothing is granted.
using System.Collections.Generic;

namespace UnityEngine.Android
{
    public struct Permission
    {
        public const string Camera = "android.permission.CAMERA";

        static readonly HashSet<string> granted = new HashSet<string>();

        /// <summary>The permissions asked for, in order.</summary>
        public static readonly List<string> Requested = new List<string>();

        public static bool HasUserAuthorizedPermission(string permission) { return granted.Contains(permission); }

        public static void RequestUserPermission(string permission) { Requested.Add(permission); }
    }
}
