/*
 * Appends timestamped lines to one log file per local calendar day, kept in a logs folder under
 * the application base directory. It creates the folder and the file as needed. The static lock
 * lets only one thread in this process write at a time. Every exception is swallowed, so logging
 * never fails a caller.
 */
using System;
using System.IO;

namespace DALMELIO.Security.ZalroVan
{
    public class Logger
    {
        /// <summary>
        /// The trailing backslash lets the file path be built by plain concatenation.
        /// </summary>
        private static readonly string filePath = AppDomain.CurrentDomain.BaseDirectory + @"logs\";
        private static object obj = new object();//记录日志

        public static void WriteLog(string strLog)
        {
            try
            {
                lock (obj)
                {
                    // The "yyyy-MM-dd" name means that all writes on the same local day go to the
                    // same file.
                    string LogFileName = DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                    string fileFullPath = filePath + LogFileName;

                    //验证路径是否存在
                    if (!Directory.Exists(filePath))//不存在则创建
                    {
                        Directory.CreateDirectory(filePath);
                    }
                    FileStream fs;
                    //验证文件是否存在，有则追加，无则创建
                    if (File.Exists(fileFullPath))
                    {
                        fs = new FileStream(fileFullPath, FileMode.Append, FileAccess.Write);
                    }
                    else
                    {
                        fs = new FileStream(fileFullPath, FileMode.Create, FileAccess.Write);
                    }
                    StreamWriter sw = new StreamWriter(fs);
                    //开始写入
                    sw.WriteLine(DateTime.Now.ToString() + ":" + strLog);
                    //关闭流
                    sw.Close();
                    fs.Close();

                }
            }
            catch (Exception)
            {
            }
        }

    }
}
