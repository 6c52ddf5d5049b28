// Stands in for the game's update/download server: `dotnet run --project stubs/UpdateServer -- <folder> <port>`
// serves the folder on http://127.0.0.1:<port>/ until Ctrl+C (see FileServer.cs, README.md).
using System;
using System.Threading;

namespace UpdateServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2 || !System.IO.Directory.Exists(args[0]) || !int.TryParse(args[1], out int port))
            {
                Console.Error.WriteLine("usage: UpdateServer <folder> <port>");
                return 2;
            }
            FileServer server = FileServer.Start(args[0], port);
            Console.WriteLine("Serving " + System.IO.Path.GetFullPath(args[0]) + " on http://127.0.0.1:" + server.Port + "/");
            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            done.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
