using System;

namespace Sytavio.CHE.Host
{
    /// <summary>
    /// The start: plays Unity's part. Builds the first scene, runs the engine loop and reads the player's commands,
    /// one a line, from standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Session l_Session = new Session();
            l_Session.Start(System.Environment.TickCount);

            string l_Line;
            while (!l_Session.HasQuit && (l_Line = Console.ReadLine()) != null)
            {
                string l_Output = l_Session.Execute(l_Line);
                if (!string.IsNullOrEmpty(l_Output))
                {
                    Console.WriteLine(l_Output);
                }
            }

            return 0;
        }
    }
}
