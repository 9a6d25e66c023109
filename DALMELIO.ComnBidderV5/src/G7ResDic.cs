/*
 * Exposes fixed resource strings as static properties, each read through ReadResources from the
 * shared GCache.Resources dictionary, so every getter returns the dictionary value for its own
 * name.
 */
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
	/// <summary>
	/// 先平台通用资源文件，包含平台要用到的全部图标及字符串信息
	/// 各平台宜保持独立的资源文件
	/// </summary>
	public static class G7ResDic
	{
		public static string 浏览招标文件
		{
			get
			{
				return ReadResources("浏览招标文件");
			}
		}
		public static string 导出招标文件
		{
			get
			{
				return ReadResources("导出招标文件");
			}
		}

		public static string 编制投标文件
		{
			get
			{
				return ReadResources("编制投标文件");
			}
		}
		public static string 生成投标文件
		{
			get
			{
				return ReadResources("生成投标文件");
			}
		}
		public static string 查看投标文件
		{
			get
			{
				return ReadResources("查看投标文件");
			}
		}



		public static string XML清单附件后缀 { get { return ReadResources("XML清单附件后缀"); } }

		public static string EXCEL清单附件后缀 { get { return ReadResources("EXCEL清单附件后缀"); } }

		private static string ReadResources(string reskey)
		{
			// A missing key is stored with itself as value, so an unknown key returns its own name
			// and later reads find that entry.
			if (!GCache.Resources.ContainsKey(reskey)) GCache.Resources.Add(reskey, reskey);
			return GCache.Resources[reskey];
		}
	}
}
