/*
 * Runs DorneRix under mono against a temporary folder seeded with hphas.xml, one empty shortcut
 * per tag and a list of registry keys, then checks what it printed, which shortcuts went and which
 * keys remain. The cases cover both spellings of the cleanup switch, a run without it, a missing
 * help entry and the mapping from locale to shortcut tag.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class DorneRixTests
    {
        const string Oem = @"SOFTWARE\Microsoft\Assistance\Client\1.0\Namespaces\OEM";
        const string Topics = Oem + @"\TopicProperties";
        const string Escalation = Topics + @"\mshelp://help/?id=escalation";
        const string Home = Topics + @"\mshelp://help/?id=home";
        const string Other = @"SOFTWARE\Other";
        static readonly string[] Tags = { "de-DE", "en-US", "pt-BR", "pt-PT", "zh-HK", "zh-CN", "nb-NO" };

        // Runs DorneRix in a folder that stands in for drive C: and the registry, with one shortcut
        // a tag, named after it in hphas.xml; returns what it printed, the shortcuts it deleted and the keys left.
        static (string output, string[] deleted, string[] keys) Run(string args, string lang, params string[] keys)
        {
            string dir = Mono.TempDir();
            // On Linux a backslash is not a path separator, so this path is a single file name
            // inside dir and no folders need creating.
            string Shortcut(string tag) => Path.Combine(dir, @"c:\users\public\desktop\" + tag + ".lnk");
            File.WriteAllText(Path.Combine(dir, @"c:\windows\help\oem\scripts\hphas.xml"),
                "<root><HPHAS>" + string.Concat(Tags.Select(t => $"<{t}>{t}</{t}>")) + "</HPHAS></root>");
            foreach (string tag in Tags)
                File.WriteAllText(Shortcut(tag), "");
            File.WriteAllLines(Path.Combine(dir, "HKEY_LOCAL_MACHINE.txt"), keys);
            var (code, output) = Mono.Run(Path.Combine(Mono.Bin, "DorneRix.exe"), args, dir,
                new Dictionary<string, string> { ["LANG"] = lang });
            Assert.Equal(0, code);
            // A shortcut counts as deleted when its file is gone; the keys are read back from the
            // store after the run.
            return (output, Tags.Where(t => !File.Exists(Shortcut(t))).ToArray(),
                File.ReadAllLines(Path.Combine(dir, "HKEY_LOCAL_MACHINE.txt")));
        }

        [Fact]
        public void CleanupDeletesTheShortcutOfTheLanguageAndTheOemHelpEntries()
        {
            // de_AT has no tag of its own in hphas.xml, yet the de-DE shortcut is the one removed,
            // and nothing is printed.
            var (output, deleted, keys) = Run("/HasCleanup", "de_AT.UTF-8", Oem, Topics, Escalation, Home, Other);
            Assert.Equal("", output);
            Assert.Equal(new[] { "de-DE" }, deleted);
            // TopicProperties and both of its entries are gone, while OEM itself and the unrelated
            // key remain.
            Assert.Equal(new[] { Oem, Other }, keys);
        }

        [Fact]
        public void WithoutTheSwitchNothingChanges()
        {
            var (_, deleted, keys) = Run("", "de_AT.UTF-8", Oem, Topics, Escalation, Home, Other);
            Assert.Empty(deleted);
            Assert.Equal(new[] { Oem, Topics, Escalation, Home, Other }, keys);
        }

        [Fact]
        public void AMissingEntryIsPrintedAndTopicPropertiesStays()
        {
            var (output, _, keys) = Run("/hascleanup", "en_US.UTF-8", Oem, Topics, Home);
            Assert.Contains("mshelp://help/?id=escalation", output);
            // With the escalation key absent, the other keys, Home included, are left as they
            // were.
            Assert.Equal(new[] { Oem, Topics, Home }, keys);
        }

        [Theory]
        [InlineData("pt_BR.UTF-8", "pt-BR")]
        [InlineData("pt_PT.UTF-8", "pt-PT")]
        [InlineData("zh_HK.UTF-8", "zh-HK")]
        [InlineData("zh_SG.UTF-8", "zh-CN")]
        [InlineData("nn_NO.UTF-8", "nb-NO")]
        [InlineData("is_IS.UTF-8", "en-US")]
        public void TheUiCulturePicksTheShortcut(string lang, string tag)
        {
            // An empty key list is enough here; for example zh_SG picks zh-CN, nn_NO picks nb-NO,
            // and is_IS, which has no tag of its own, falls back to en-US.
            Assert.Equal(new[] { tag }, Run("/hascleanup", lang).deleted);
        }
    }
}
