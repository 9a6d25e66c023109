// Stand-in for the host platform (DALMELIO.Framework): the region's settings, read from Region.json beside the host
// program: its mark (专业标识), name, file extensions, the bidding module and the plug-ins to load.
using System;
using System.IO;
using Newtonsoft.Json;

namespace DALMELIO.Framework
{
    public class GRegion
    {
        public string 专业标识 { get; set; }
        public 地区信息 地区 { get; set; } = new 地区信息();
        public 扩展名信息 扩展名 { get; set; } = new 扩展名信息();
        /// <summary>The bidding module's dll.</summary>
        public string 模块 { get; set; }
        /// <summary>The dll holding the region's sample-text page models.</summary>
        public string 范本模块 { get; set; }
        /// <summary>The CA adapter's dll.</summary>
        public string 安全模块 { get; set; }
        /// <summary>The seal plug-in selector's dll.</summary>
        public string 签章模块 { get; set; }

        public class 地区信息
        {
            public string 名称 { get; set; }
        }

        public class 扩展名信息
        {
            public string 投标文件 { get; set; }
            public string 未加密投标文件 { get; set; }
        }

        internal static GRegion Load() =>
            JsonConvert.DeserializeObject<GRegion>(File.ReadAllText(Path.Combine(ServiceManager.ExesRoot, "Region.json")));
    }
}
