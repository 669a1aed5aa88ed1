// The host's part: starts the web stand-in, points the scripts' fixed hosts at it, loads the
// scene named on the command line and reads commands from standard input, one a line.
using System;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var scene = args.Length > 0 ? args[0] : "Splash";
            Host.Setup();
            Host.Load(scene);
            string line;
            while (!Host.Quit && (line = Console.ReadLine()) != null)
            {
                var output = Host.Execute(line);
                if (output.Length > 0) Console.Write(output);
            }
            Host.Shutdown();
            return 0;
        }
    }
}
