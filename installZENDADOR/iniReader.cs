/*
 * Scans a text file line by line and returns what is left of the last line that starts with a
 * given prefix. If the file is missing, no line matches, or reading fails, it returns "259".
 */
using System;
using System.IO;

namespace installZENDADOR
{
    public class iniReader
    {
        private const int MAX_ENTRY = 32768;

        private string m_Filename;
        private string m_Section;

        public iniReader (string file)
        {
            this.Filename = file;
        }

        public string Filename
        {
            get
            {
                return this.m_Filename;
            }
            set
            {
                this.m_Filename = value;
            }
        }

        internal string getResult (string section)
        {
            string buffer = "259";
            try
            {
                if(File.Exists(Filename))
                {
                    using (StreamReader reader = new StreamReader(Filename))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Each match overwrites buffer, so the last match wins; Replace
                            // removes every occurrence of the prefix in the line. Example: prefix
                            // "result=" and line "result=0" give "0".
                            if (line.StartsWith(section))
                            {
                                buffer = line.Replace(section, "");
                            }

                        }
                    }
                  
                }
            }
            catch { }

            return buffer;
        }
    }
}
