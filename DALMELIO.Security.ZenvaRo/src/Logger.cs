/*
 * Appends timestamped lines to a per-day log file in a logs folder under the application base
 * directory. A shared lock serializes writers within the process. Every failure, including I/O
 * errors, is swallowed, so logging never throws into its caller.
 */
using System;
using System.IO;

namespace DALMELIO.Security.ZenvaRo
{
    public class Logger
    {
        /// <summary>
        /// The path ends with a backslash, so file names are appended directly.
        /// </summary>
        private readonly static string filePath = AppDomain.CurrentDomain.BaseDirectory + "logs\\";
        private static object obj = new object();

        public static void WriteLog(string strLog)
        {
            try
            {
                // The lock covers folder creation and the whole open-write-close sequence, so two
                // threads never interleave writes to the same file.
                lock (obj)
                {
                    // The file name uses local time, so a new file starts at local midnight.
                    string sFileName = System.DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                    string path = filePath + sFileName;

                    if (!Directory.Exists(filePath))
                    {
                        Directory.CreateDirectory(filePath);
                    }

                    FileStream fs;
                    StreamWriter sw;
                    if (File.Exists(path))
                    {
                        fs = new FileStream(path, FileMode.Append, FileAccess.Write);
                    }
                    else
                    {
                        fs = new FileStream(path, FileMode.Create, FileAccess.Write);
                    }
                    sw = new StreamWriter(fs);
                    // DateTime.Now.ToString() follows the current culture, so the line prefix
                    // format varies with machine settings.
                    sw.WriteLine(System.DateTime.Now.ToString() + ":" + strLog);
                    sw.Close();
                    fs.Close();
                }

            }
            catch (Exception ex)
            {
            }
        }
    }
}
