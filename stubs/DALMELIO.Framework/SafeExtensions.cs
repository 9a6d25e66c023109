// Stand-in for the host platform (DALMELIO.Framework): tolerant conversions, visible to every DALMELIO namespace.
using System;
using System.Linq;

namespace DALMELIO
{
    public static class SafeExtensions
    {
        public static string ToSafeString(this object o, string defaultValue = "") => o?.ToString() ?? defaultValue;

        public static double ToSafeDouble(this object o, double defaultValue = 0) =>
            o != null && double.TryParse(o.ToString().Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double v) ? v : defaultValue;

        /// <summary>"true", "1", "是" are true; "false", "0", "否" false; anything else the default.</summary>
        public static bool ToSafeBoolean(this object o, bool defaultValue = false)
        {
            switch (o?.ToString().Trim().ToLowerInvariant())
            {
                case "true": case "1": case "是": return true;
                case "false": case "0": case "否": return false;
                default: return defaultValue;
            }
        }

        /// <summary>The text with the characters a file name can't hold replaced.</summary>
        public static string ToSafeFileName(this string s, char replacement = '_')
        {
            if (s == null) return s;
            var invalid = System.IO.Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
            return new string(s.Select(c => invalid.Contains(c) ? replacement : c).ToArray());
        }

        /// <summary>The text without the suffix, when it ends with it.</summary>
        public static string TrimEnd(this string s, string suffix, StringComparison comparison = StringComparison.Ordinal) =>
            s != null && !string.IsNullOrEmpty(suffix) && s.EndsWith(suffix, comparison) ? s.Substring(0, s.Length - suffix.Length) : s;

        public static int ToSafeInt(this object o, int defaultValue = 0)
        {
            if (o == null) return defaultValue;
            return int.TryParse(o.ToString().Trim(), out int v) ? v : defaultValue;
        }
    }
}
