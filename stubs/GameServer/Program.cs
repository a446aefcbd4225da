// Stands in for the game's web server: runs GameServer.Server until the process is killed.
// Usage: GameServer [port]   (no port: a free one). Prints the URL it listens on.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new Server();
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine(server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
