using System;
using System.IO;
using UnityEngine;

/// <summary>
/// dotnet run --project host -- [scene] [--platform NAME] [--seed N] [--save DIR], then one command a
/// line on standard input, until its end.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "LevelMap", save = Application.persistentDataPath;
        RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        int seed = Environment.TickCount;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--platform")
                platform = Enum.Parse<RuntimePlatform>(args[++i]);
            else if (args[i] == "--seed")
                seed = int.Parse(args[++i]);
            else if (args[i] == "--save")
                save = Path.GetFullPath(args[++i]);
            else
                scene = args[i];
        }
        GameHost host = new GameHost(save, platform, seed, Console.Out);
        host.Execute("scene " + scene);
        for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            Console.WriteLine("> " + line);
            try
            {
                host.Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        return 0;
    }
}
