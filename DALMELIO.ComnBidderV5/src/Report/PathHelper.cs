/*
 * String helpers for paths: they find the running assembly from its CodeBase URI, collapse ".."
 * segments, and build a relative path between two paths. All of them work by splitting strings,
 * with no file system access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DALMELIO.ComnBidderV5.Report
{
    public class PathHelper
    {

        public static string GetBinaryPath()
        {
            string path = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            int startSlashPos = "file:///".Length;
            int endSlashPos = path.LastIndexOf('/');
            path = path.Substring(startSlashPos, endSlashPos - startSlashPos);
            return path;
        }

        public static string GetBinaryName()
        {
            string path = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            // Keeps the text after the last '/' and removes ".dll", e.g. "Report.dll" gives
            // "Report"; other extensions stay.
            int startSlashPos = path.LastIndexOf('/') + 1;
            int endSlashPos = path.Length;
            path = path.Substring(startSlashPos, endSlashPos - startSlashPos);
            return path.Replace(".dll", "");
        }

        /// <summary>
        /// Each ".." removes the previously kept segment, and one with nothing before it is kept.
        /// The result is joined with '/' whatever spliter was, e.g. "a\b\..\c" gives "a/c".
        /// </summary>
        public static string FormatPath(string path, char spliter = '\\')
        {
            string[] val = path.Split(spliter);
            List<string> list2 = new List<string>();
            for (int i = 0; i < val.Length; i++)
            {
                if (val[i].Equals("..") && (list2.Count > 0))
                {
                    list2.RemoveAt(list2.Count - 1);
                }
                else
                {
                    list2.Add(val[i]);
                }
            }
            return string.Join("/", list2.ToArray());
        }

        /// <summary>
        /// E.g. absolutePath "C:\a\b" and relativeTo "C:\a\c\f.txt" share segments up to "a"
        /// (lastCommonRoot 1); one ".." for "b", then "c\" and "f.txt", give "..\c\f.txt". Segments
        /// are compared case-sensitively, and paths whose first segments differ throw
        /// ArgumentException.
        /// </summary>
        public static string RelativePath(string absolutePath, string relativeTo, char spliter = '\\')
        {
            string[] absoluteDirectories = absolutePath.Split(spliter);
            string[] relativeDirectories = relativeTo.Split(spliter);

            //Get the shortest of the two paths
            int length = absoluteDirectories.Length < relativeDirectories.Length ? absoluteDirectories.Length : relativeDirectories.Length;

            //Use to determine where in the loop we exited
            int lastCommonRoot = -1;
            int index;

            //Find common root
            for (index = 0; index < length; index++)
            {
                if (absoluteDirectories[index] == relativeDirectories[index])
                {
                    lastCommonRoot = index;
                }
                else
                {
                    break;
                }
            }

            //If we didn't find a common prefix then throw
            if (lastCommonRoot == -1)
            {
                throw new ArgumentException("Paths do not have a common base");
            }

            //Build up the relative path
            StringBuilder relativePath = new StringBuilder();

            //Add on the ..
            for (index = lastCommonRoot + 1; index < absoluteDirectories.Length; index++)
            {
                // Empty segments, such as those from a trailing separator, add no "..".
                if (absoluteDirectories[index].Length > 0)
                {
                    relativePath.Append(".." + spliter.ToString());
                }
            }

            //Add on the folders
            for (index = lastCommonRoot + 1; index < relativeDirectories.Length - 1; index++)
            {
                relativePath.Append(relativeDirectories[index] + spliter.ToString());
            }
            relativePath.Append(relativeDirectories[relativeDirectories.Length - 1]);

            return relativePath.ToString();
        }
    }
}
