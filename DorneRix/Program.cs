/*
 * Cleans up OEM help entries when run with the /hascleanup switch. It first deletes a
 * language-specific shortcut from the public desktop, then removes OEM help topic subkeys under
 * HKEY_LOCAL_MACHINE. The shortcut name is read from an XML file using a language tag that
 * getZendadorLanguage derives from the current UI culture. For each registry key, reflection takes
 * the native handle out of the RegistryKey so that RegDisableReflectionKey can be called before
 * subkeys are deleted.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Globalization;
using System.Xml;
using System.Threading;

namespace DorneRix
{
    class Program
    {
        /// <summary>
        /// Win32 call that returns 0 (ERROR_SUCCESS) on success and a nonzero error code otherwise;
        /// the deletions below depend on that 0.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegDisableReflectionKey(IntPtr hBase);
        
        static void Main(string[] args)
        {
            // With no arguments or any other first argument, the program exits without doing
            // anything; the argument is lowercased, so "/HASCleanup" also matches.
            if (args.Length > 0 && args[0].ToLower() == "/hascleanup")
            {
                try
                {
                    // Remove Shortcut From Desktop
                    deleteShortCuts();

                    // Remove Support OEM
                    // Sub Key
                    String Path = @"SOFTWARE\Microsoft\Assistance\Client\1.0\Namespaces\OEM\TopicProperties";
                    RegistryKey oemKey = Registry.LocalMachine.OpenSubKey(Path);
                    // The key is first opened read-only just to test whether it exists, then
                    // closed and reopened writable.
                    if (oemKey != null)
                    {
                        oemKey.Close();
                        Type keyType = typeof(Microsoft.Win32.RegistryKey);
                        RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(Path,true);
                        // Reads the non-public "hkey" field and casts it to SafeHandle;
                        // DangerousGetHandle then gives the raw IntPtr the native call needs.
                        FieldInfo fieldInfo = keyType.GetField("hkey", BindingFlags.Instance | BindingFlags.NonPublic);
                        SafeHandle handle = (SafeHandle)fieldInfo.GetValue(registryKey);
                        int iResult = RegDisableReflectionKey(handle.DangerousGetHandle());
                        // If either named subkey is missing, DeleteSubKey throws, so control jumps
                        // to the catch and the remaining steps are skipped.
                        if (iResult == 0)
                        {
                            registryKey.DeleteSubKey(@"mshelp://help/?id=escalation");
                            registryKey.DeleteSubKey(@"mshelp://help/?id=home");
                        }
                        registryKey.Close();

                        //Main Key
                        Path = @"SOFTWARE\Microsoft\Assistance\Client\1.0\Namespaces\OEM";
                        // This step has to follow the deletions above, because deleting
                        // TopicProperties fails while it still has subkeys.
                        RegistryKey registryKey2 = Registry.LocalMachine.OpenSubKey(Path, true);
                        SafeHandle handle2 = (SafeHandle)fieldInfo.GetValue(registryKey2);
                        int iResult2 = RegDisableReflectionKey(handle2.DangerousGetHandle());
                        if (iResult2 == 0)
                        {
                            registryKey2.DeleteSubKey(@"TopicProperties");
                        }
                        registryKey2.Close();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                
            }
        }
        /// <summary>
        /// Deletes the public desktop shortcut whose name is listed in the XML file. For example,
        /// if the language is "fr-FR", the text of HPHAS/fr-FR becomes "&lt;text&gt;.lnk". A
        /// missing file, bad XML or missing node is ignored without any message.
        /// </summary>
        static void deleteShortCuts()
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                string language = getZendadorLanguage();
                string xmlFile = @"c:\windows\help\oem\scripts\hphas.xml";
                xDoc.Load(xmlFile);
                if (xDoc.DocumentElement.SelectSingleNode("HPHAS/" + language) != null)
                {
                    string shortcutName = xDoc.DocumentElement.SelectSingleNode("HPHAS/" + language).InnerText;
                    string dfile = @"c:\users\public\desktop\" + shortcutName + ".lnk";
                    if (File.Exists(dfile))
                    {
                        File.Delete(dfile);
                    }
                }
            }
            catch { }
          
        }

        /// <summary>
        /// Returns the "Common Programs" folder path, or "" if the key is missing (the null
        /// dereference is caught) or reading fails.
        /// </summary>
        static string getStartUpPath()
        {
            try
            {
                RegistryKey lsKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders");
                object sValue = lsKey.GetValue("Common Programs");
                return (string)sValue;       
            }
            catch { return ""; }
            
        }

          /// <summary>
          /// Maps the current UI culture to a language tag by its first two letters. For example,
          /// "fr-ca" gives "fr-FR", "pt-br" gives "pt-BR" and other Portuguese gives "pt-PT". An
          /// unlisted language, the empty invariant name or any exception gives "en-US".
          /// </summary>
          private static String getZendadorLanguage()
        {
            try
            {
                CultureInfo culture = System.Globalization.CultureInfo.CurrentUICulture;
                string language = culture.Name.ToLower();
                if (language != "")
                {
                    switch (language.Substring(0, 2))
                    {
                        case "ar": return "ar-SA";
                        case "pt": if (language == "pt-br") return "pt-BR"; else return "pt-PT";
                        case "cs": return "cs-CZ";
                        case "da": return "da-DK";
                        case "nl": return "nl-NL";
                        case "en": return "en-US";
                        case "fi": return "fi-FI";
                        case "fr": return "fr-FR";
                        case "de": return "de-DE";
                        case "el": return "el-GR";
                        case "he": return "he-IL";
                        case "hu": return "hu-HU";
                        case "it": return "it-IT";
                        case "ja": return "ja-JP";
                        case "ko": return "ko-KR";
                        case "nb": return "nb-NO";
                        // "nb", "no" and "nn" all map to the same tag.
                        case "no": return "nb-NO";
                        case "nn": return "nb-NO";
                        case "pl": return "pl-PL";
                        case "ru": return "ru-RU";
                        // Chinese names other than zh-cn, zh-hk and zh-tw, such as "zh-sg", fall
                        // back to "zh-CN".
                        case "zh": if (language == "zh-cn") return "zh-CN";
                                   if (language == "zh-hk") return "zh-HK";
                                   if (language == "zh-tw") return "zh-TW";
                            return "zh-CN";

                        case "es": return "es-ES";
                        case "sv": return "sv-SE";
                        case "tr": return "tr-TR";
                    }
                }
                return "en-US";
            }
            catch
            {
                return "en-US";
            }
        }

    }
}
