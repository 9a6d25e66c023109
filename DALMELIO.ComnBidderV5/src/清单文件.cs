/*
 * Defines a tree node whose paths come from its first 清单节点 child. The enclosure path is taken from
 * that child, and the output path lies in the 输出文件 folder with the enclosure's extension.
 */
using System;
using System.Linq;
using DALMELIO.Framework;
using DALMELIO.Framework.Message;
using System.IO;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Xml.Serialization;

namespace DALMELIO.ComnBidderV5
{
    public class 清单文件 : G7节点
    {
        public override string CalcSignMark(string mark)
        {
            return $"{节点名称}_{mark}";
        }

        public override bool IsContent => false;

        public virtual string EnclosurePath()
        {
            // Without a 清单节点 child this throws rather than dereferencing null; with several, only
            // the first is used.
            if (!this.下级节点.Contains(p => p is 清单节点))
                throw new Exception("清单文件下必须包含一个清单节点");
            return (this.下级节点.FirstOrDefault(p => p is 清单节点) as 清单节点).EnclosureFilePath();
        }

        public virtual string OutputEnclosurePath()
        {
            GFileHelper.DirectoryCreate(Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "输出文件"), 5);
            return Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "输出文件", $"{NodeFileNameWithoutExtension()}{Path.GetExtension(EnclosurePath())}");
        }
    }
}
