// Stand-in for the AndroidGoogleAnalytics plug-in: a component that logs the session and events it is given.
using UnityEngine;

public class AndroidGoogleAnalytics : MonoBehaviour
{
    public void StartSession() { Debug.Log("[Analytics] session started"); }
    public void StopSession() { Debug.Log("[Analytics] session stopped"); }
    public void LogEvent(string category, string action, string label, long value) { Log(category, action, label, value.ToString()); }
    public void LogEvent(string category, string action, string label, string value) { Log(category, action, label, value); }

    static void Log(string category, string action, string label, string value)
    {
        Debug.Log("[Analytics] event " + category + " / " + action + " / " + label + " / " + value);
    }
}
