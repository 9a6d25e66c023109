/*
 * Extension methods build the file names and relative archive paths for bid chapter files and bill
 * files. Paths go under Stage1 or Stage2 by envelope and then into a folder named by the item's
 * unique identifier. Names join the node name with the extension of the generated output or
 * attachment file and pass through ToSafeFileName.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 2.2.0 评标系统 投标文件解析
    /// </summary>
    public static class DataInterfaceExtension
    {

        public static string 是否牵头单位(this G7联合体成员 item)
        {
            // Returns "true" only when the role is exactly "牵头人", otherwise "false".
            return (item.角色 == "牵头人").ToString().ToLower();
        }

        public static string 文件名称(this G7节点 item)
        {
            var result = item.节点名称 + Path.GetExtension(item.OutputFilePath());

            return result;
        }
        public static string 一信封文件路径(this G7节点 item)
        {
            // For example, identifier "A1", node name "商务" and a ".pdf" output give
            // \Stage1\投标项目\A1\商务.pdf, if ToSafeFileName leaves the name unchanged.
            var result = $"{"\\Stage1\\投标项目"}\\{item.唯一标识}\\{文件名称(item).ToSafeFileName()}";
            return result;
        }

        public static string 二信封文件路径(this G7节点 item)
        {
            var result = $"{"\\Stage2\\投标项目"}\\{item.唯一标识}\\{文件名称(item).ToSafeFileName()}";
            return result;
        }

        public static string 附件名称(this 清单文件 item)
        {
            var result = item.节点名称 + Path.GetExtension(item.OutputEnclosurePath());

            return result;
        }

        public static string 一信封清单路径(this 清单文件 item)
        {
            // The main bill file takes its extension from OutputFilePath through 文件名称, while the
            // attachment paths below use OutputEnclosurePath through 附件名称.
            var result = $"{ "\\Stage1\\工程量清单"}\\{ item.唯一标识}\\{文件名称(item).ToSafeFileName()}";
            return result;
        }

        public static string 二信封清单路径(this 清单文件 item)
        {
            var result = $"{"\\Stage2\\工程量清单"}\\{item.唯一标识}\\{文件名称(item).ToSafeFileName()}";
            return result;
        }

        public static string 一信封清单附件路径(this 清单文件 item)
        {
            var result = $"{"\\Stage1\\工程量清单"}\\{item.唯一标识}\\{附件名称(item).ToSafeFileName()}";
            return result;
        }
        public static string 二信封清单附件路径(this 清单文件 item)
        {
            var result = $"{"\\Stage2\\工程量清单"}\\{item.唯一标识}\\{附件名称(item).ToSafeFileName()}";
            return result;
        }
    }
}
