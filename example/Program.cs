// The console host: runs the commands of a file (or standard input) against the game's scripts.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        UnityEngine.Random.InitState(1);
        Commands commands = new Commands(Console.Out);
        if (args.Length > 0)
        {
            if (!File.Exists(args[0]))
            {
                Console.Error.WriteLine("no such file: " + args[0]);
                return 2;
            }
            using (TextReader reader = File.OpenText(args[0]))
            {
                commands.Run(reader);
            }
        }
        else
        {
            commands.Run(Console.In);
        }
        // Unity saves the preferences on quit.
        PlayerPrefs.Save();
        return EngineHost.Errors > 0 ? 1 : 0;
    }
}
