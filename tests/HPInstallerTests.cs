/*
 * Runs HPInstaller under mono in a fresh folder with a config edited per test, next to a setup.exe
 * that prints its arguments and exits with a chosen code, so each printed line marks one launch
 * and its place in the order. The cases check silent and normal arguments, pre-launch and
 * follow-up programs, the cancel and other exit codes, and broken settings.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    public class HPInstallerTests
    {
        // Runs HPInstaller.exe from a new folder beside the stand-in setup.exe, with the shipped
        // HPInstaller.exe.config changed by the settings given; a null value leaves the key out.
        static (int code, string[] lines) Run(string args, Dictionary<string, string> settings, string exitCode = "0")
        {
            string dir = Mono.TempDir();
            foreach (string file in new[] { "HPInstaller.exe", "HPInstaller.exe.config", "setup.exe" })
                File.Copy(Path.Combine(Mono.Bin, file), Path.Combine(dir, file));
            string configFile = Path.Combine(dir, "HPInstaller.exe.config");
            XDocument config = XDocument.Load(configFile);
            // These two apply to every run and are applied first, so a test's own setting for the
            // same key overrides them.
            var changes = new Dictionary<string, string> { ["normalArgs"] = "/log", ["cancelCode"] = "2" };
            foreach (var pair in changes.Concat(settings))
            {
                // Single throws unless the shipped config has exactly one entry for the key, so a
                // test can only change or drop keys already there.
                XElement add = config.Descendants("add").Single(e => (string)e.Attribute("key") == pair.Key);
                if (pair.Value == null)
                    add.Remove();
                else
                    add.SetAttributeValue("value", pair.Value);
            }
            config.Save(configFile);
            var (code, output) = Mono.Run(Path.Combine(dir, "HPInstaller.exe"), args, dir,
                new Dictionary<string, string> { ["SETUP_EXIT_CODE"] = exitCode });
            // Each launch prints one line, so splitting on newlines and dropping empty entries
            // gives the launches in order.
            return (code & 0xFF, output.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
        }

        [Theory]
        [InlineData("", "/log")]
        [InlineData("/s", "/s /log")]
        [InlineData("-S", "/s /log")]
        public void SuccessRunsTheInstallerWithNormalOrSilentArguments(string args, string installerArgs)
        {
            // "-S" yields the same installer arguments as "/s": the silent switch followed by
            // normalArgs.
            var (code, lines) = Run(args, new Dictionary<string, string>());
            Assert.Equal(0, code);
            Assert.Equal(new[] { installerArgs }, lines);
        }

        [Fact]
        public void PreLaunchAppEndsBeforeTheInstallerAndRunOnSuccessAppFollowsASuccess()
        {
            var (code, lines) = Run("/s", new Dictionary<string, string>
            {
                ["preLaunchApp"] = "setup.exe", ["preLaunchAppArgs"] = "pre",
                ["runOnSuccessApp"] = "setup.exe", ["runOnSuccessAppArgs"] = "post",
            });
            Assert.Equal(0, code);
            Assert.Equal(new[] { "pre", "/s /log", "post" }, lines);
        }

        [Fact]
        public void AFailingPreLaunchAppDoesNotStopTheRun()
        {
            // missing.exe cannot start, yet the installer still runs and the result is 0.
            var (code, lines) = Run("", new Dictionary<string, string> { ["preLaunchApp"] = "missing.exe" });
            Assert.Equal(0, code);
            Assert.Equal(new[] { "/log" }, lines);
        }

        // Linux keeps 8 bits of an exit status, so the stand-in's code stays below 256 and 1602 is seen as 66, 259 as 3.
        [Theory]
        [InlineData("2", 1602 & 0xFF)]
        [InlineData("7", 259 & 0xFF)]
        public void CancelGives1602AndAnyOtherCode259WithoutTheFollowUp(string exitCode, int expected)
        {
            var (code, lines) = Run("", new Dictionary<string, string>
            {
                ["runOnSuccessApp"] = "setup.exe", ["runOnSuccessAppArgs"] = "post",
            }, exitCode);
            // Exit code 2 equals cancelCode and maps to 1602, while 7 maps to 259; in both cases
            // the follow-up never prints post.
            Assert.Equal(expected, code);
            Assert.Equal(new[] { "/log" }, lines);
        }

        [Theory]
        [InlineData("preLaunchAppArgs", null)]
        [InlineData("cancelCode", "cancel")]
        public void ABadConfigGives259AndLaunchesNothing(string key, string value)
        {
            // Dropping preLaunchAppArgs while preLaunchApp is set, or giving a cancelCode that is
            // not a number, fails before anything is launched.
            var (code, lines) = Run("", new Dictionary<string, string> { ["preLaunchApp"] = "setup.exe", [key] = value });
            Assert.Equal(259 & 0xFF, code);
            Assert.Empty(lines);
        }
    }
}
