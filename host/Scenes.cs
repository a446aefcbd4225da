using System;
using UnityEngine;

/// <summary>
/// Registers the scene and prefab builders with the engine; the host and the tests use the same.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Home", Home.Build);
        Engine.RegisterScene("LocalScene", () => Match.Build(false));
        Engine.RegisterScene("MultiplayerScene", () => Match.Build(true));
        Engine.RegisterPrefab("Ball", () => Prefab(() => Match.Ball(true)));
        Engine.RegisterPrefab("MasterUnit", () => Prefab(() => Match.Unit("MasterUnit", "MasterPlayer", Vector3.zero, true)));
        Engine.RegisterPrefab("HostedUnit", () => Prefab(() => Match.Unit("HostedUnit", "HostedPlayer", Vector3.zero, true)));
    }

    static GameObject Prefab(Func<GameObject> build)
    {
        var go = build();
        Kit.Fill();
        return go;
    }
}

/// <summary>Test support: a fresh world, its data in the given folder.</summary>
public static class World
{
    public static void Fresh(string dataPath)
    {
        Engine.Reset();
        Application.persistentDataPath = dataPath;
        Scenes.Register();
    }
}
