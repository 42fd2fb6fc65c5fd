// Stand-in for the game server: answers the game's RPC calls over HTTP on 127.0.0.1 from one
// player's state kept in memory, seeded from seed.json beside it (see README.md).
using System;
using System.IO;
using System.Threading;

public static class Program
{
    /// <summary>
    /// dotnet run --project stubs/GameServer [port] [seed file]. The port defaults to the one in
    /// GAME_SERVER_URL, else 8090.
    /// </summary>
    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : GameServer.Server.PortFromEnvironment();
        string seed = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "seed.json");
        using (var server = new GameServer.Server(port, seed))
        {
            server.Start();
            Console.WriteLine("game server: listening on " + server.BaseUrl + " (seed " + seed + ")");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
        }
        return 0;
    }
}
