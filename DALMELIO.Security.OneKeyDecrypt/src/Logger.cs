/*
 * Appends timestamped lines to a per-day log file in a logs folder under the application's base
 * directory. A process-wide lock serialises writers, and any exception during the write is caught
 * and discarded, so a call to WriteLog never throws back to its caller.
 */
using System;
using System.IO;

namespace DALMELIO.Security.OneKeyDecrypt
{
    public class Logger
    {
        static readonly string filePath = AppDomain.CurrentDomain.BaseDirectory + @"logs\";
        static object obj = new object();

        public static void WriteLog(string strLog)
        {
            try
            {
                lock (obj)
                {
                    // The date is read on every call, so a write just after midnight opens a new
                    // file, e.g. 2024-05-01.log becomes 2024-05-02.log.
                    string fileName = DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                    string path = filePath + fileName;
                    if (!Directory.Exists(filePath))
                    {
                        Directory.CreateDirectory(filePath);
                    }
                    FileStream fileStream;
                    if (File.Exists(path))
                    {
                        fileStream = new FileStream(path, FileMode.Append, FileAccess.Write);
                    }
                    else
                    {
                        fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
                    }
                    StreamWriter streamWriter = new StreamWriter(fileStream);
                    // Each entry is the current local time in the default culture's format, a
                    // colon, then the message, e.g. "<time>:started".
                    streamWriter.WriteLine(DateTime.Now.ToString() + ":" + strLog);
                    streamWriter.Close();
                    fileStream.Close();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
