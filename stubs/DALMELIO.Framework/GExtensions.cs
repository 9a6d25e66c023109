// Stand-in for the host platform (DALMELIO.Framework): extension methods of the host.
using System;
using System.Collections.Generic;

namespace DALMELIO.Framework
{
    public static class GExtensions
    {
        public static string Name(this Enum value) => value.ToString();

        public static string Join(this IEnumerable<string> values, string separator) => string.Join(separator, values);
    }
}
