/*
 * Shared helpers: Bin is the test output folder holding the built programs, TempDir makes a new
 * randomly named folder, and Run starts a program under mono.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    static class Mono
    {
        public static readonly string Bin = System.AppDomain.CurrentDomain.BaseDirectory;

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Runs mono EXE ARGS in DIR and returns the exit status and standard output.</summary>
        public static (int code, string output) Run(string exe, string args, string dir, Dictionary<string, string> env = null)
        {
            // Only the path is quoted and args is passed as is, so "result.ini ExitCode=" reaches
            // the program as two arguments.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            foreach (var pair in env ?? new Dictionary<string, string>())
                info.EnvironmentVariables[pair.Key] = pair.Value;
            using (Process p = Process.Start(info))
            {
                // Reading all output before WaitForExit keeps a full pipe from blocking the child
                // process.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return (p.ExitCode, output);
            }
        }
    }
}
