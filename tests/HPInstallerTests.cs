using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class HPInstallerTests
    {
        // The settings of App.config; a test changes some and leaves a key out with null.
        static (int code, string[] lines) Run(string args, Dictionary<string, string> settings, string exitCode = "0")
        {
            var config = new Dictionary<string, string>
            {
                ["appName"] = "setup.exe", ["silentArgs"] = "/s", ["normalArgs"] = "/log",
                ["successCode"] = "0", ["cancelCode"] = "2",
                ["runOnSuccessApp"] = "", ["runOnSuccessAppArgs"] = "", ["preLaunchApp"] = "", ["preLaunchAppArgs"] = "",
            };
            foreach (var pair in settings)
                config[pair.Key] = pair.Value;
            string dir = Mono.TempDir();
            foreach (string exe in new[] { "HPInstaller.exe", "setup.exe" })
                File.Copy(Path.Combine(Mono.Bin, exe), Path.Combine(dir, exe));
            File.WriteAllText(Path.Combine(dir, "HPInstaller.exe.config"),
                "<configuration><appSettings>"
                + string.Concat(config.Where(p => p.Value != null).Select(p => $"<add key=\"{p.Key}\" value=\"{p.Value}\" />"))
                + "</appSettings></configuration>");
            var (code, output) = Mono.Run(Path.Combine(dir, "HPInstaller.exe"), args, dir,
                new Dictionary<string, string> { ["SETUP_EXIT_CODE"] = exitCode });
            return (code & 0xFF, output.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
        }

        [Theory]
        [InlineData("", "/log")]
        [InlineData("/s", "/s /log")]
        [InlineData("-S", "/s /log")]
        public void SuccessRunsTheInstallerWithNormalOrSilentArguments(string args, string installerArgs)
        {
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
            Assert.Equal(expected, code);
            Assert.Equal(new[] { "/log" }, lines);
        }

        [Theory]
        [InlineData("preLaunchAppArgs", null)]
        [InlineData("cancelCode", "cancel")]
        public void ABadConfigGives259AndLaunchesNothing(string key, string value)
        {
            var (code, lines) = Run("", new Dictionary<string, string> { ["preLaunchApp"] = "setup.exe", [key] = value });
            Assert.Equal(259 & 0xFF, code);
            Assert.Empty(lines);
        }
    }
}
