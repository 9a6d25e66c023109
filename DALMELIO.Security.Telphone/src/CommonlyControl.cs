/*
 * Builds transaction IDs from the current local time, writes a string to a file as UTF-8, and
 * reads a whole file back as UTF-8 text. Saving reports failure through its bool result and keeps
 * the exception message in a private field exposed by ErrorMssge. Reading does not touch that
 * field and passes exceptions to the caller.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/******************************************************
* 内容摘要：公用方法
******************************************************/
namespace DALMELIO.Security.Telphone
{
    public class CommonlyControl
    {
        /// <summary>
        /// Empty until a save fails, then holds the latest failure message; a later successful save
        /// leaves it unchanged.
        /// </summary>
        private string _errorMssge = string.Empty;

        /// <summary>
        /// 返回错误信息
        /// </summary>
        public string ErrorMssge
        {
            get { return _errorMssge; }
        }

        public string NewTransid()
        {
            string strTransid = string.Empty;

            // Taking DateTime.Now once keeps the seconds and milliseconds from the same instant;
            // two calls within one millisecond give the same ID.
            DateTime curDateTime = DateTime.Now;
            string strCurDateTime = curDateTime.ToString("yyyyMMddHHmmss");
            int intMillisecond = curDateTime.Millisecond;

            // Milliseconds are not zero-padded, so the length varies: 14:05:09.007 gives "1004" +
            // "20240101140509" + "7".
            strTransid = string.Format("1004{0}{1}", strCurDateTime, intMillisecond);
            return strTransid;
        }

        /// <summary>
        /// 保存文本文件
        /// </summary>
        /// <param name="content">文本内容</param>
        /// <param name="strSaveFilePath">完整文件名</param>
        public bool StringSaveTextFile(string content, string strSaveFilePath)
        {
            try
            {
                // FileMode.Create overwrites an existing file.
                using (FileStream Myfs = new FileStream(strSaveFilePath, FileMode.Create))
                {
                    // GetBytes writes no byte-order mark; a null content throws here, so the
                    // method returns false with the message saved.
                    byte[] strbyte = System.Text.Encoding.UTF8.GetBytes(content);
                    Myfs.Write(strbyte, 0, strbyte.Length);
                    Myfs.Flush();
                    Myfs.Close();
                    Myfs.Dispose();
                    return true;
                }
            }
            catch (Exception ex)
            {
                _errorMssge = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 打开文本文件
        /// </summary>
        /// <param name="filePath">文件完整路径</param>
        /// <returns></returns>
        public string OpenTextFile(string filePath)
        {
            try
            {
                string resultTxt = string.Empty;
                using (FileStream MyFs = new FileStream(filePath, FileMode.Open))
                {
                    // The buffer is sized to the whole file, so an empty file yields an empty
                    // string.
                    byte[] bFile = new byte[MyFs.Length];
                    MyFs.Read(bFile, 0, bFile.Length);
                    resultTxt = System.Text.Encoding.UTF8.GetString(bFile);
                    MyFs.Close();
                    MyFs.Dispose();
                    return resultTxt;
                }
            }
            catch (Exception ex)
            {
                // A missing file makes FileMode.Open throw, and that exception reaches the caller
                // instead of ErrorMssge.
                throw ex;
            }
        }

    }
}
