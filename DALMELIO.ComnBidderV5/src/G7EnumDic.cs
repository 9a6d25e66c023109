/*
 * Loads lookup tables from JSON: InitEnums fills 数据字典 from a file beside the executing assembly,
 * and InitTemplates fills 范本 from the current solution's work directory. Until they run, both hold
 * empty dictionaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
	public class G7EnumData
	{
	  	/// <summary>
	  	/// Each table starts empty, so an instance that was never loaded still has non-null
	  	/// dictionaries.
	  	/// </summary>
	  	public Dictionary<string,string> 地区 { get; set; } = new Dictionary<string, string>();
	  	public Dictionary<string,string> 行业 { get; set; } = new Dictionary<string, string>();
	  	public Dictionary<string,string> 专业 { get; set; } = new Dictionary<string, string>();
	  	public Dictionary<string,string> 模板标识 { get; set; } = new Dictionary<string, string>();
	  	public Dictionary<string,string> 报价方式 { get; set; } = new Dictionary<string, string>();
	  	public Dictionary<string,string> 报价单位 { get; set; } = new Dictionary<string, string>();
	  	public Dictionary<string,string> 开标类型 { get; set; } = new Dictionary<string, string>();
	}
    public static class G7EnumDic
    {
        public static G7EnumData 数据字典 { get; private set; } = new G7EnumData();
        public static Dictionary<string,string> 范本 { get; private set; } = new Dictionary<string, string>();

        public static void InitEnums()
        {
            var exedir = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            var dir = Path.Combine(exedir, "DataEnums");
			// A missing enum file is fatal, unlike a missing 范本.json.
			if (!File.Exists(Path.Combine(dir, "Geb7Enums.gjson"))) throw new Exception("缺少Geb7Enums.gjson文件，请重新安装！");
			数据字典 = JsonHelper.DeserializeObject<G7EnumData>(File.ReadAllText(Path.Combine(dir, "Geb7Enums.gjson"), Encoding.UTF8));
        }

        public static void InitTemplates()
        {
            var dir = Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "示范文本", "范本");
            // Without 范本.json, 范本 keeps whatever it held before.
            if (File.Exists(Path.Combine(dir, "范本.json")))
                范本 = JsonHelper.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(dir, "范本.json"), Encoding.UTF8));
        }
		
        /// <summary>
        /// Turns a slash-separated relative path into a Windows one, e.g. "//dir/a.pdf" becomes
        /// "dir\a.pdf"; null stays null because ?. short-circuits the whole chain.
        /// </summary>
        internal static string AsFilePath(this string value)
        {
            return value?.TrimStart('/')?.Replace("/", "\\").TrimStart('\\');
        }
    }
}
