using System;

namespace iTimeKeep.Start
{
    /// <summary>
    /// dotnet run --project start -- [--server http://127.0.0.1:5080] [--storage DIR] [--link "[ID] URL"]
    /// (or the environment variables ITK_SERVER and ITK_DEVICE_STORAGE); --link opens the app with that link.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string server = Environment.GetEnvironmentVariable("ITK_SERVER") ?? "http://127.0.0.1:5080";
            string storage = Environment.GetEnvironmentVariable("ITK_DEVICE_STORAGE");
            string link = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--server") server = args[++i];
                else if (args[i] == "--storage") storage = args[++i];
                else if (args[i] == "--link") link = args[++i];
            }

            Console.Error.WriteLine("iTimeKeep on the text screen; server " + server + "; type 'help' for the commands");
            AppHost.Run(server, storage, Console.In, Console.Out, link);
            return 0;
        }
    }
}
