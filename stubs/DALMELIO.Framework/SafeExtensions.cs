// Stand-in for the host platform (DALMELIO.Framework): tolerant conversions, visible to every DALMELIO namespace.
using System;

namespace DALMELIO
{
    public static class SafeExtensions
    {
        public static int ToSafeInt(this object o, int defaultValue = 0)
        {
            if (o == null) return defaultValue;
            return int.TryParse(o.ToString().Trim(), out int v) ? v : defaultValue;
        }
    }
}
