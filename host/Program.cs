using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game at Home with its data beside the host (host/data) and runs the frame loop for
/// the game seconds given as the first argument (10 by default). The log goes to standard output.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : 10f;
        string data = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "data");
        Directory.CreateDirectory(data);
        World.Fresh(Path.GetFullPath(data));
        SceneManager.LoadScene("Home");
        Engine.Run(seconds);
    }
}
