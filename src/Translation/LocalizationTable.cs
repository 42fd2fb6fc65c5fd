using System.Collections.Generic;

namespace Translation
{
    /// <summary>
    /// Reads a language's text file: one "KEY=text" a line. Blank lines and lines starting with
    /// "#" are skipped; "\n" in a text stands for a line break.
    /// </summary>
    public static class LocalizationTable
    {
        public static Dictionary<string, string> Parse(string fileText)
        {
            Dictionary<string, string> table = new Dictionary<string, string>();
            foreach (string rawLine in fileText.Split('\n'))
            {
                string line = rawLine.TrimEnd('\r');
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }
                int separator = line.IndexOf('=');
                if (separator <= 0)
                {
                    continue;
                }
                table[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Replace("\\n", "\n");
            }
            return table;
        }
    }
}
