/*
 * Splits semicolon-separated strings into parameter names or integer widths.
 */
using System;

namespace DALMELIO.ComnBidderV5.Report
{
    public static class StringArray
    {
        public static string[] GetParameters(string inParam)
        {
            string[] names = inParam.Split(';');
            return names;
        }

        public static int[] GetWidths(string widths)
        {
            string[] sarray = widths.Split(';');
            int len = sarray.Length;
            int[] inarray = new int[len];
            for (int i = 0; i < len; i++)
            {
                // Each piece goes through int.Parse, so "10;20" gives [10, 20] and an empty or
                // non-numeric piece throws.
                inarray[i] = int.Parse(sarray[i]);
            }
            return inarray;
        }
    }
}
