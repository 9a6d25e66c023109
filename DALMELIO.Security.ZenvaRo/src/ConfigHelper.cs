/*
 * Reads and writes appSettings entries in a config file kept beside this assembly, and exposes
 * each needed entry as a static string property. Every get and set reopens the file through a
 * mapped configuration. Nothing is cached here, so each access reads the file again and sees edits
 * made outside the process. A read returns an empty string for a missing key or any failure. A
 * write changes only keys the file already holds, and it logs and rethrows any failure.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;

namespace DALMELIO.Security.ZenvaRo
{
    public class ConfigHelper
    {
        /// <summary>
        /// Set once by the static constructor to the full path of the mapped config file; every
        /// read and write uses it.
        /// </summary>
        private static string _configFileName;
        public static string YiQianLocalHostUrl
        {
            get { return GetValue("YiQianLocalHostUrl"); }
            // value.ToString() throws on null, so none of these setters can store a null value.
            set { SetValue("YiQianLocalHostUrl", value.ToString()); }
        }
        public static string ZenvaRoGateWayUrl
        {
            get { return GetValue("ZenvaRoGateWayUrl"); }
            set { SetValue("ZenvaRoGateWayUrl", value.ToString()); }
        }

        public static string ZenvaRoAppId
        {
            get { return GetValue("ZenvaRoAppId"); }
            set { SetValue("ZenvaRoAppId", value.ToString()); }
        }

        public static string ZenvaRoAppSecret
        {
            get { return GetValue("ZenvaRoAppSecret"); }
            set { SetValue("ZenvaRoAppSecret", value.ToString()); }
        }

        public static string ZenvaRoUserCode
        {
            get { return GetValue("ZenvaRoUserCode"); }
            set { SetValue("ZenvaRoUserCode", value.ToString()); }
        }

        public static string ZenvaRoInitInfoHost
        {
            get { return GetValue("ZenvaRoInitInfoHost"); }
            set { SetValue("ZenvaRoInitInfoHost", value.ToString()); }
        }

        static ConfigHelper()
        {
            // The path comes from the executing assembly's Location rather than the process base
            // directory, so the config file must sit in the same folder as this DLL.
            _configFileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\DALMELIO.Security.ZenvaRo.dll.config";
        }

        private static string GetValue(string key)
        {
            try
            {
                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
                fileMap.ExeConfigFilename = _configFileName;
                var config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                // Checking AllKeys first matters because the indexer returns null for an absent
                // key, and reading .Value on that null would throw.
                if (config.AppSettings.Settings.AllKeys.Contains(key))
                {
                    return config.AppSettings.Settings[key].Value.ToString();
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("配置文件中找不到键值" + key);
                return string.Empty;
            }

        }

        private static void SetValue(string key, string value)
        {
            try
            {
                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
                fileMap.ExeConfigFilename = _configFileName;
                var config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                // A key that is absent from the file is neither added nor reported, so the call
                // returns quietly with nothing written.
                if (config.AppSettings.Settings.AllKeys.Contains(key))
                {
                    config.AppSettings.Settings[key].Value = value;
                    // Modified mode writes back only the settings that changed, not the whole
                    // section.
                    config.Save(ConfigurationSaveMode.Modified);
                    ConfigurationManager.RefreshSection("appSettings");
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("配置文件中找不到键值" + key);
                throw;
            }

        }
    }
}
