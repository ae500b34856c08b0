/*
 * Wraps an installer: it reads its settings from the application config, optionally runs a
 * pre-launch program, then starts the configured program with silent and/or normal arguments and
 * waits for it to exit. The exit code picks the return value: the success code gives 0 and may
 * start a follow-up program, the cancel code gives 1602, and any other code gives 259. Any
 * exception while reading settings or starting processes also returns 259.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace HPInstaller
{
    class Program
    {
        /// <summary>
        /// All of these are set from app settings at the start of Main, which overwrites the
        /// initial values given here.
        /// </summary>
        private static string AppName;
        private static string silentArgs = "";
        private static string normalArgs = "";        
        private static int cancelCode;
        private static int successCode;
        private static string launchApp;
        private static string launchAppArgs;
        private static string preLaunchApp = "";
        private static string preLaunchAppArgs = "";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main(string[] Args)
        {
            try
            {
                // A missing key makes the indexer return null, so ToString throws and Main returns
                // 259; Convert.ToInt32 throws the same way on a non-numeric code.
                AppName = ConfigurationSettings.AppSettings["appName"].ToString();
                silentArgs = ConfigurationSettings.AppSettings["silentArgs"].ToString();
                normalArgs = ConfigurationSettings.AppSettings["normalArgs"].ToString();
                cancelCode = Convert.ToInt32(ConfigurationSettings.AppSettings["cancelCode"].ToString());
                successCode = Convert.ToInt32(ConfigurationSettings.AppSettings["successCode"].ToString());
                launchAppArgs = ConfigurationSettings.AppSettings["runOnSuccessAppArgs"].ToString();
                launchApp = ConfigurationSettings.AppSettings["runOnSuccessApp"].ToString();
                preLaunchApp = ConfigurationSettings.AppSettings["preLaunchApp"].ToString();
                preLaunchAppArgs = ConfigurationSettings.AppSettings["preLaunchAppArgs"].ToString();

                bool silent = false;
                string sArgs = "";

                //Check if called with /s or -s
                if (Args.Length > 0)
                {
                    // Only the first argument is checked, without regard to case; any further
                    // arguments are ignored.
                    if (Args[0].ToLower() == "/s" || Args[0].ToLower() == "-s")
                    {
                        silent = true;
                    }
                }

                //Run any pre app before starting the main app
                if (preLaunchApp != "")
                {
                    // Blocks until the pre-launch program exits; its errors are swallowed inside,
                    // so the main program still runs.
                    preLaunchApplication();
                }

                //Start process with silent or normal arguments
                ProcessStartInfo appSpawn = new ProcessStartInfo();
                Process p = new Process();
                p.StartInfo = appSpawn;

                // FileName is used as configured, while the working directory is set to the folder
                // of this executable.
                appSpawn.FileName = AppName;
                appSpawn.WorkingDirectory = Application.StartupPath;
                appSpawn.CreateNoWindow = true;

                if (silent)
                {
                    sArgs = silentArgs;
                }

                // Example: silent with silentArgs "/q" and normalArgs "/norestart" gives "/q
                // /norestart"; not silent gives " /norestart", with a leading space.
                if (normalArgs != null && normalArgs.Length > 0)
                {
                    sArgs = sArgs + " " + normalArgs;
                }

                appSpawn.Arguments = sArgs;

                p.Start();
                p.WaitForExit();

                int exitCode = p.ExitCode;
                // The success code is tested before the cancel code, so if both are set to the
                // same value, success wins.
                if (exitCode == successCode)
                {
                    if (launchApp != "")
                    {
                        // The follow-up program is started without waiting, from the startup
                        // folder joined by a backslash.
                        Process.Start(Application.StartupPath + "\\" + launchApp, launchAppArgs); 
                    }
                    return 0;
                }
                else if (exitCode == cancelCode)
                {
                    return 1602;
                }
                else
                {
                    return 259;
                }

            }
            catch (Exception)
            { 
                return 259;
            }
            
        }

        /// <summary>
        /// Starts the pre-launch program from the startup folder with its configured arguments and
        /// waits for it; its exit code is ignored, and any exception is swallowed.
        /// </summary>
        private static void preLaunchApplication()
        {
            try
            {
                ProcessStartInfo appSpawn = new ProcessStartInfo();
                Process p = new Process();
                p.StartInfo = appSpawn;

                appSpawn.FileName = Application.StartupPath + "\\" + preLaunchApp;
                appSpawn.Arguments = preLaunchAppArgs;
                appSpawn.CreateNoWindow = true;

                p.Start();
                p.WaitForExit();  
            }
            catch { } 
        }

        /// <summary>
        /// Errors from the existence check or the delete are swallowed.
        /// </summary>
        private static void deleteExisting()
        {
            try
            {
                if (File.Exists(Environment.CurrentDirectory + AppName))
                    File.Delete(Environment.CurrentDirectory + AppName);
            }
            catch { }
        }
    }
}
