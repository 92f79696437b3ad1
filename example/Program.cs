// The host: plays the Unity player's part. It boots the game, prints what the screen shows, then reads commands
// (click PATH, type PATH TEXT, wait SECONDS, show, quit) and prints the screen after each. Errors go to stderr.
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host.Boot();
            Console.Write(Host.Show());
            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                if (line == "quit") break;
                string error = Host.Command(line);
                if (error != null) Console.Error.WriteLine(error);
                Console.WriteLine("--");
                Console.Write(Host.Show());
            }
            return 0;
        }
    }
}
