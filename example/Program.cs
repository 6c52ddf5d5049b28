// The start: does Unity's part and no more. Points the engine stand-in at StreamingAssets/ and a
// data folder, builds the boot scene and runs frames until main.lua's Main has run (exit 0) or a
// limit passes (exit 1). Usage: dotnet run --project example [-- <work folder>]
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string repo = AppContext.BaseDirectory;
        while (repo != null && !File.Exists(Path.Combine(repo, "StreamingAssets", "PublishConfig.json")))
            repo = Path.GetDirectoryName(repo.TrimEnd(Path.DirectorySeparatorChar));
        if (repo == null)
        {
            Console.Error.WriteLine("StreamingAssets/PublishConfig.json not found above " + AppContext.BaseDirectory);
            return 2;
        }
        string work = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "norvevik-example");
        EngineHost.Reset(Path.Combine(repo, "StreamingAssets"), Path.Combine(work, "data"), Path.Combine(work, "Resources"));

        BootScene.Build();
        Stopwatch clock = Stopwatch.StartNew();
        bool ran = EngineHost.RunUntil(() => BootScene.MainRan() || clock.Elapsed.TotalSeconds > 60, int.MaxValue)
                   && BootScene.MainRan();
        EngineHost.Quit();
        Console.WriteLine(ran
            ? "Boot reached Lua: main.lua's Main ran after " + Time.frameCount + " frames (" + Time.time.ToString("0.0") + " s game time)."
            : "Boot did not reach main.lua's Main within 60 s (" + Time.frameCount + " frames).");
        return ran ? 0 : 1;
    }
}
