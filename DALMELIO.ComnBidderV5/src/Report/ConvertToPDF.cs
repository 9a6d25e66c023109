using DALMELIO.Framework;
using static DALMELIO.Framework.ServiceManager;
using System.Collections.Generic;
using System.IO;

namespace DALMELIO.ComnBidderV5.Report
{
    public static class ConvertToPDF
    {

        /// <summary>
        /// 运行转换
        /// </summary>
        /// <param name="src">原始文件</param>
        /// <param name="dest">目标文件</param>
        /// <param name="projectName">工程名称</param>
        /// <returns></returns>
        public static bool Run(string src, string dest, string projectName)
        {
            ReportPreProcessor p = new ReportPreProcessor();
            List<IParameter> inputList = new List<IParameter>();
            IParameter i = new Parameter();
            i.Name = "项目名称";
            i.Value = projectName;
            inputList.Add(i);

            // The template is always read from this fixed path under the solution work folder.
            string TemplateFile = Path.Combine(SlnService.CurrentSln.WorkDir, "施工清单", "工程量清单模板.xml");
            IReport r = p.PreProcess(TemplateFile, src, inputList, "SQLITE");

            ReportController c = new ReportController();
            // If dest is an absolute path, Path.Combine returns dest unchanged and WorkDir is
            // ignored.
            string destFile = Path.Combine(SlnService.CurrentSln.WorkDir, dest);

            if (File.Exists(destFile))
            {
                //检测是不是占用，避免弹出窗口提示
                DocumentHelper.ClosePDF(destFile);
                bool Block=true;
                int tries = 0;
                // Repeats until the exclusive open succeeds, closing the viewer each time, so the
                // old copy is deleted before CreatePDF writes. A file still held after 50 tries
                // fails the run.
                while(Block)
                {
                    if (ConvertToPDF.IsFileInUse(destFile))
                    {
                    if (++tries > 50) throw new IOException(string.Format("文件[{0}]被占用", Path.GetFileName(destFile)));
                    DocumentHelper.ClosePDF(destFile);
                    System.Threading.Thread.Sleep(100);
                    }
                    else
                    {
                        File.Delete(destFile);
                        Block = false;
                    }
                }
            }
            bool res = c.CreatePDF(r, destFile);
            return res;
        }//Run


        public static bool IsFileInUse(string fileName)
        {
            bool inUse = true;

            FileStream fs = null;
            try
            {

                // The exclusive open succeeds only when no other process holds the file. Only a
                // file that is there and cannot be opened is in use.
                fs = new FileStream(System.IO.Path.GetFullPath(fileName), FileMode.Open, FileAccess.Read, FileShare.None);
                inUse = false;
            }
            catch (IOException)
            {
                inUse = File.Exists(fileName);
            }
            catch
            {
                inUse = false;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
            return inUse;
        }//IsFileInUse
    }//ConvertToPDF
}
