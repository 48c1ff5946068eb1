// Plain stand-in for the game server, written for this project: starts the Server on
// 127.0.0.1:8000 (or the port given as the first argument) and reads the stdin commands
// "drop" (close every client connection) and "quit".
using System;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new Server();
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 8000);
            Console.WriteLine("GameServer listening on 127.0.0.1:" + server.Port);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "drop") { server.DropAll(); Console.WriteLine("dropped all clients"); }
                else if (line == "quit") break;
                else if (line.Length > 0) Console.WriteLine("commands: drop, quit");
            }
            server.Stop();
        }
    }
}
