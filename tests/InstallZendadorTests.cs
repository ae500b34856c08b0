/*
 * Checks that installZENDADOR prints the value after the last ExitCode= line, so 1602 wins over
 * the earlier 0, prints 259 when the file is absent, and exits 0 either way.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class InstallZendadorTests
    {
        [Theory]
        [InlineData("result.ini", "1602")]
        [InlineData("missing.ini", "259")]
        public void PrintsTheRestOfTheLastLineOfTheKeyOr259(string file, string expected)
        {
            string dir = Mono.TempDir();
            File.WriteAllText(Path.Combine(dir, "result.ini"), "ExitCode=0\nOther=5\nExitCode=1602\n");
            var (code, output) = Mono.Run(Path.Combine(Mono.Bin, "installZENDADOR.exe"), file + " ExitCode=", dir);
            Assert.Equal(0, code);
            Assert.Equal(expected, output.Trim());
        }
    }
}
