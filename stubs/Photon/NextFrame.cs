// Stands in for the SDKs' own network loop (Photon, Heyzap, Tapdaq, GoogleMobileAds): they answer never
// inside the caller's call, so their callbacks run here on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class NextFrame : MonoBehaviour
{
    static readonly List<Action> pending = new List<Action>();
    static NextFrame runner;

    static NextFrame()
    {
        Engine.OnReset += pending.Clear;
    }

    /// <summary>Runs the action at the next frame (after the current call has returned).</summary>
    public static void Run(Action action)
    {
        pending.Add(action);
        if (runner == null)
        {
            GameObject go = new GameObject("SDK callbacks");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<NextFrame>();
        }
    }

    void Update()
    {
        Action[] now = pending.ToArray();
        pending.Clear();
        foreach (Action action in now)
            action();
    }
}
