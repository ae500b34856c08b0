// Stand-in for the installer that HPInstaller launches, and for its pre-launch and follow-up
// programs: prints its arguments on one line and exits with the code in SETUP_EXIT_CODE (0 when unset).
using System;

namespace setup
{
    class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine(string.Join(" ", args));
            string code = Environment.GetEnvironmentVariable("SETUP_EXIT_CODE");
            return string.IsNullOrEmpty(code) ? 0 : Convert.ToInt32(code);
        }
    }
}
