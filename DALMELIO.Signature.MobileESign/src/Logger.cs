/*
 * Appends a timestamped line to a per-day log file in a logs folder under the application's base
 * directory. A static lock serializes writers, and any error is discarded, so logging never throws
 * to the caller.
 */
using System;
using System.IO;

namespace DALMELIO.Signature.MobileESign
{
    public class Logger
    {
        /// <summary>
        /// Ends with a backslash so the file name can be appended directly to it.
        /// </summary>
        private static readonly string filePath = AppDomain.CurrentDomain.BaseDirectory + @"logs\";
        private static object obj = new object();

        public static void WriteLog(string strLog)
        {
            try
            {
                lock (obj)
                {
                    // The name is rebuilt on every call, so entries written after midnight go to
                    // the next day's file.
                    var fileName = DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                    var full = filePath + fileName;

                    if (!Directory.Exists(filePath))
                    {
                        Directory.CreateDirectory(filePath);
                    }

                    FileStream fs;
                    if (File.Exists(full))
                    {
                        fs = new FileStream(full, FileMode.Append, FileAccess.Write);
                    }
                    else
                    {
                        fs = new FileStream(full, FileMode.Create, FileAccess.Write);
                    }

                    using (StreamWriter m_streamWriter = new StreamWriter(fs))
                    {
                        // Each line is the local time in the current culture's default format,
                        // then a colon, then the message.
                        m_streamWriter.WriteLine(DateTime.Now.ToString() + ":" + strLog);
                        m_streamWriter.Close();
                        fs.Close();
                    }
                }

            }
            catch (Exception)
            {
            }
        }
    }
}
