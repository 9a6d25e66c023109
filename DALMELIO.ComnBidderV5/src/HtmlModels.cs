/*
 * Fills Cache with one instance of each public, non-abstract, non-nested class that is an
 * HtmlSignPageModel. It loads first from the assembly of RModule's type, then from the 范本模块 file
 * when that differs from 模块 and exists, so the file's same-named types replace the earlier
 * entries.
 */
using System.Collections.Generic;
using DALMELIO.Framework;
using System.IO;
namespace DALMELIO.ComnBidderV5
{
    public static class HtmlModels
    {
        public static void Init()
        {
            LoadHtmlPageModelsFromAssembly(ServiceManager.RModule.GetType().Assembly);
            if (ServiceManager.Region.模块 != ServiceManager.Region.范本模块)//not default file
                if (File.Exists(ServiceManager.Region.范本模块))
                    LoadHtmlPageModelsFromAssembly(System.Reflection.Assembly.LoadFile(ServiceManager.Region.范本模块));
        }
        static void LoadHtmlPageModelsFromAssembly(System.Reflection.Assembly asm)
        {
            foreach (var type in asm.GetExportedTypes())
            {
                if (type == null || type.IsClass == false || type.IsPublic == false || type.IsAbstract)
                {
                    continue;
                }
                HtmlSignPageModel mdl = null;
                if (typeof(HtmlSignPageModel).IsAssignableFrom(type))
                    mdl = System.Activator.CreateInstance(type) as HtmlSignPageModel;
                if (mdl == null)
                {
                    continue;
                }
                // Keys are simple type names, so same-named types from different namespaces share
                // one entry, and the last one loaded wins.
                if (!Cache.ContainsKey(type.Name))
                    Cache.Add(type.Name, mdl);
                else
                    Cache[type.Name] = mdl;
            }
        }

        public static Dictionary<string, HtmlSignPageModel> Cache { get; private set; } = new Dictionary<string, HtmlSignPageModel>();
    }
}
