// Stand-in for the Reporter log viewer asset: it gathers the messages Unity logs, and each draw
// shows all of them so far, in order.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    readonly List<string> captured = new List<string>();
    int drawn;
    public List<string> Shown => captured.GetRange(0, drawn);

    void OnEnable()
    {
        Application.logMessageReceived += Capture;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= Capture;
    }

    void Capture(string condition, string stackTrace, LogType type)
    {
        captured.Add(type == LogType.Log ? condition : type + ": " + condition);
    }

    public void OnGUIDraw()
    {
        drawn = captured.Count;
    }
}
