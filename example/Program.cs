// `dotnet run --project example`: starts at the main menu, reads one command a line from standard
// input and prints the screen after each (see Host). Debug messages go to standard error.
// An optional argument starts at another scene: `dotnet run --project example -- 3`.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        while (!Host.Finished && (line = Console.In.ReadLine()) != null)
        {
            string screen = Host.Run(line);
            if (screen != null)
            {
                Console.WriteLine("> " + line.Trim());
                Console.WriteLine(screen);
            }
        }
    }
}
