// Stand-in for the Windows registry, compiled into DorneRix on systems other than Windows.
// The keys of HKEY_LOCAL_MACHINE stand in HKEY_LOCAL_MACHINE.txt in the current directory: a key
// exists when its path stands on a line (compared without regard to case), and a value is a line
// of key path, name and value separated by tabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Microsoft.Win32
{
    public static class Registry
    {
        public static readonly RegistryKey LocalMachine = new RegistryKey("");
    }

    public sealed class RegistryKey
    {
        private const string Store = "HKEY_LOCAL_MACHINE.txt";
        private readonly string path;
        private SafeHandle hkey = new SafeRegistryHandle(new IntPtr(1), false);

        internal RegistryKey(string path)
        {
            this.path = path;
        }

        public RegistryKey OpenSubKey(string name)
        {
            return OpenSubKey(name, false);
        }

        public RegistryKey OpenSubKey(string name, bool writable)
        {
            string key = Child(name);
            return Lines().Any(l => Same(l, key)) ? new RegistryKey(key) : null;
        }

        /// <summary>
        /// Throws for a missing key and refuses a key that still has subkeys, as Windows does.
        /// </summary>
        public void DeleteSubKey(string name)
        {
            string key = Child(name);
            List<string> lines = Lines();
            if (!lines.Any(l => Same(l, key)))
                throw new ArgumentException("The subkey " + key + " does not exist.");
            if (lines.Any(l => l.StartsWith(key + "\\", StringComparison.OrdinalIgnoreCase)))
                throw new InvalidOperationException("The subkey " + key + " has subkeys.");
            File.WriteAllLines(Store, lines.Where(l => !Same(l, key) && !l.StartsWith(key + "\t", StringComparison.OrdinalIgnoreCase)).ToArray());
        }

        public void Close()
        {
            hkey.Dispose();
        }

        public object GetValue(string name)
        {
            string prefix = path + "\t" + name + "\t";
            string line = Lines().LastOrDefault(l => l.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
            return line == null ? null : line.Substring(prefix.Length);
        }

        private string Child(string name)
        {
            return path == "" ? name : path + "\\" + name;
        }

        private static bool Same(string line, string key)
        {
            return string.Equals(line, key, StringComparison.OrdinalIgnoreCase);
        }

        private static List<string> Lines()
        {
            return File.Exists(Store) ? File.ReadAllLines(Store).ToList() : new List<string>();
        }
    }
}
