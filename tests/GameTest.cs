using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test begins from a fresh world and a fresh data folder, and starts the game as the host does.
/// The game keeps some state in statics across scenes; a new process would start them at their initial values.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Data;

    protected GameTest()
    {
        Data = Directory.CreateTempSubdirectory("chapas").FullName;
        TournamentController.tournamentState = -1;
        TournamentController.won = false;
        TournamentScript.missionDone = false;
        GlobalGameManager.totalWins = 0;
        Set(typeof(InGameAdsManager), "partidas", 0);
        World.Fresh(Data);
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }

    /// <summary>Loads Home and runs until its start-up (save, ads) has settled.</summary>
    protected static void OpenHome(float seconds = 3f)
    {
        SceneManager.LoadScene("Home");
        Engine.Run(seconds);
    }

    /// <summary>A second run: a fresh world on the same data folder, started as the host does.</summary>
    protected void Restart()
    {
        World.Fresh(Data);
        OpenHome();
    }

    /// <summary>
    /// A finger on the cap, dragged by pull (world units), held, then lifted, as InputManager reads
    /// touches; aiming runs while the finger is still down.
    /// </summary>
    protected static void Drag(GameObject cap, Vector3 pull, float hold = 0.4f, Action aiming = null)
    {
        Vector3 at = cap.transform.position;
        Input.SetTouches(Camera.main.WorldToScreenPoint(at));
        Input.SetButton("Fire1", true);
        Engine.Step();
        Input.SetTouches(Camera.main.WorldToScreenPoint(at + pull));
        Engine.Run(hold);
        aiming?.Invoke();
        Input.SetButton("Fire1", false);
        Engine.Step();
        Input.SetTouches();
    }

    protected static PlayerData Player => MultiplayerParams.Instance.localPlayer;

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    static FieldInfo Field(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
        {
            var f = t.GetField(name, Any);
            if (f != null) return f;
        }
        throw new MissingFieldException(name);
    }

    /// <summary>A serialized or private field, read as the inspector would show it.</summary>
    protected static T Get<T>(object target, string field) =>
        (T)Field(target as Type ?? target.GetType(), field).GetValue(target is Type ? null : target);

    protected static void Set(object target, string field, object value) =>
        Field(target as Type ?? target.GetType(), field).SetValue(target is Type ? null : target, value);

    /// <summary>Calls a method by name, as a button, an animation event or the engine would.</summary>
    protected static object Call(object target, string method, params object[] args) =>
        (target as Type ?? target.GetType()).GetMethod(method, Any)!.Invoke(target is Type ? null : target, args);
}
