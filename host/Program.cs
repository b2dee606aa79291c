using System;
using UnityStub;

namespace Host
{
    // The start: sets up the first scene as Unity would, then runs one typed command a line.
    public static class Program
    {
        public static int Main(string[] args)
        {
            Engine.Output = Console.WriteLine;
            Game.Boot(null);
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                try
                {
                    if (!Commands.Run(line)) break;
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                }
            }
            Engine.Quit();
            return 0;
        }
    }
}
