// Stand-in for Fabric.Crashlytics.Crashlytics (Fabric SDK, not available here): reports go to the log only.
using UnityEngine;

namespace Fabric.Crashlytics
{
    public class Crashlytics
    {
        public static void RecordCustomException(string name, string reason, string stackTraceString)
        {
            Debug.Log("Crashlytics: " + name + ": " + reason);
        }
    }
}
