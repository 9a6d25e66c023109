// Stand-in for the host platform (DALMELIO.Framework): reads a plug-in's .ini settings (key=value lines; sections
// and ; comments are ignored).
using System;
using System.IO;

namespace DALMELIO.Framework
{
    public static class IniHelper
    {
        public static string Get(string ini, string key, string defaultValue)
        {
            if (!File.Exists(ini)) return defaultValue;
            foreach (var raw in File.ReadAllLines(ini))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (eq <= 0 || line.StartsWith(";") || line.StartsWith("[")) continue;
                if (string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase)) return line.Substring(eq + 1).Trim();
            }
            return defaultValue;
        }

        public static bool Get(string ini, string key, bool defaultValue)
        {
            string v = Get(ini, key, (string)null);
            return v == null ? defaultValue : v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
