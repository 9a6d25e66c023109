/*
 * Gives access to the assembly's embedded resources through one lazily created ResourceManager.
 */
using System.Drawing;
using System.Resources;

namespace DALMELIO.Security.GarteTec.Properties
{
    /// <summary>
    /// 程序集资源（Resources.resx）
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            // The manager is created on first use and reused on every later access.
            get { return resourceMan ?? (resourceMan = new ResourceManager(typeof(Resources))); }
        }

        /// <summary>
        /// 扫码成功后盖在二维码上的图片
        /// </summary>
        internal static Bitmap 扫描成功
        {
            // ResourceManager.GetObject returns null when no resource of that name exists, and the
            // cast then also yields null.
            get { return (Bitmap)ResourceManager.GetObject("扫描成功"); }
        }
    }
}
