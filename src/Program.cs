/*
 * Runs the game from the console. It creates the data folders, resets the engine, starts a local
 * GameServer from AllData.json and points HttpRequest.Server at it, so every request goes there.
 * It then loads the scene given as the first argument, or scene 0 without one, and runs one frame.
 * After that it reads one command per line until Engine.HasQuit or end of input, and stops the
 * server last.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 控制台入口：搭好引擎和游戏服务器替身，建场景，然后一行一个命令地玩。
/// 用法：dotnet run --project src [scene]
/// </summary>
public static class Program
{
    const string Usage = "commands: look | click PATH | hold PATH SECONDS | key K | wait SECONDS | pause | resume | quit";

    public static void Main(string[] args)
    {
        string persistent = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        string streaming = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        Directory.CreateDirectory(persistent);
        Engine.Reset(persistent, streaming);

        // 所有请求都改发到本机的服务器替身
        GameServer server = new GameServer(File.ReadAllText(Path.Combine(streaming, "AllData.json")), "https://support.example/qq");
        HttpRequest.Server = server.Start();

        SceneManager.SetBuilder(SceneBuilder.Build);
        SceneManager.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 0);
        Engine.Frame();

        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "") continue;
            int space = line.IndexOf(' ');
            string cmd = space < 0 ? line : line.Substring(0, space);
            // 路径里可能有空格（如 "Button (1)"），所以参数取整行剩下的部分
            string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
            // Splits hold's arguments at the last space: 'hold Canvas/Button (1) 2' gives path
            // 'Canvas/Button (1)' and 2 seconds; last must be above 0 for that case to match.
            int last = arg.LastIndexOf(' ');
            switch (cmd)
            {
                case "look": Console.WriteLine(Engine.Look()); break;
                // Each when guard that fails falls through to default, so a missing argument
                // prints the usage line.
                case "click" when arg != "": Engine.Click(arg); break;
                case "hold" when last > 0: Engine.Hold(arg.Substring(0, last), float.Parse(arg.Substring(last + 1))); break;
                case "key" when arg != "": Engine.Key(arg); break;
                case "wait" when arg != "": Engine.Wait(float.Parse(arg)); break;
                case "pause": Engine.Pause(); break;
                case "resume": Engine.Resume(); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine(Usage); break;
            }
        }
        server.Stop();
    }
}
