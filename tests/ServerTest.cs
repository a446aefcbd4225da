using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>A test with the GameServer stand-in running on this machine.</summary>
public abstract class ServerTest : GameTest, IDisposable
{
    static readonly HttpClient http = new HttpClient();
    protected readonly GameServer.Server server = new GameServer.Server();
    protected static DataBaseManager Db => DataBaseManager.Instance;

    protected ServerTest() { server.Start(0); }

    public new void Dispose() { server.Stop(); base.Dispose(); }

    /// <summary>Home, with DataBaseManager's serialized server settings pointed at the stand-in.</summary>
    protected void OpenHomeOnServer()
    {
        OpenHome();
        Set(Db, "server_url", server.Url);
        Set(Db, "folder", "api/");
    }

    /// <summary>A form posted to the server as another install of the game would.</summary>
    protected string Post(string php, params string[] fields)
    {
        var form = new FormUrlEncodedContent(fields.Chunk(2).ToDictionary(p => p[0], p => p[1]));
        return http.PostAsync(server.Url + php, form).Result.Content.ReadAsStringAsync().Result;
    }

    /// <summary>Frames run with real time between them, so the requests can be answered.</summary>
    protected static void Until(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 10) { Engine.Step(); Thread.Sleep(1); }
        Assert.True(done());
    }
}
