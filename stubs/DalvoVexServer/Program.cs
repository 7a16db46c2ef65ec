// Stand-in for the game's server, as a console program: dotnet run -- PORT DATA_FOLDER
using System;

namespace DalvoVexServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (new StandInServer(int.Parse(args[0]), args[1]))
            {
                Console.WriteLine("Stand-in server on http://localhost:" + args[0] + "/ with " + args[1] + "; Ctrl+C stops it.");
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
