/*
 * Appends timestamped text lines to a per-day log file in a logs folder under the application base
 * directory. One shared lock serializes writers, and any exception is discarded, so a failed write
 * never reaches the caller.
 */
using System;
using System.IO;
using System.Linq;

namespace DALMELIO.Security.RalviLin
{
    public class Logger
    {
        static readonly string filePath = AppDomain.CurrentDomain.BaseDirectory + @"logs\";

        static object obj=new object();
        public static void WriteLog(string strLog)
        {
            try
            {
                // The lock stops concurrent calls in this process from opening the same file at
                // once and interleaving their lines.
                lock(obj)
                {
                    // The file name comes from the current date, so the first write after midnight
                    // starts a new file.
                    string sFileName = DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                    string filepath = filePath + sFileName; //文件路径
                    if (!Directory.Exists(filePath))
                    {
                        Directory.CreateDirectory(filePath);
                    }
                    FileStream fs;
                    if (File.Exists(filepath))
                    {
                        fs = new FileStream(filepath, FileMode.Append, FileAccess.Write);
                    }
                    else
                    {
                        fs = new FileStream(filepath, FileMode.Create, FileAccess.Write);
                    }
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(fs);
                    sw.WriteLine(DateTime.Now.ToString() + ":" + strLog);
                    sw.Close();
                    fs.Close();
                }
            }
            catch(Exception)
            {

            }
          
        }

    }
}
