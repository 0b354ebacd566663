// Stand-in for the Unity player's start: `dotnet run --project stubs/Player [--data DIR] [--server URL]`,
// then one command a line on standard input, as the README lists them.
using System;
using System.IO;

static class Program
{
    static int Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".arrowio");
        string server = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--server") server = args[i + 1];
        }
        Player player = new Player(data, server);
        if (server != null) player.RealTime();
        string line;
        while (!player.Quit && (line = Console.ReadLine()) != null)
        {
            try { Console.Write(player.Do(line)); }
            catch (Exception e) { Console.WriteLine(e.Message); }
        }
        if (!player.Quit) player.Do("quit");
        return 0;
    }
}
