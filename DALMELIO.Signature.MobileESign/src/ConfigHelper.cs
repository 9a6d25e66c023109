/*
 * Reads and writes string settings in the appSettings section of a config file that sits next to
 * the executing assembly, rather than the host application's own config. Each property passes
 * through GetValue or SetValue, which open the file afresh on every call, so nothing is cached and
 * each read sees the file's current contents. Reads turn a missing key or any failure into an
 * empty string. Writes change only keys that already exist, and they rethrow failures after
 * logging.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.IO;

namespace DALMELIO.Signature.MobileESign
{
    public class ConfigHelper
    {
        /// <summary>
        /// Absolute path of that config file, set once by the static constructor and then read by
        /// both GetValue and SetValue.
        /// </summary>
        private static string _configFileName;

        /// <summary>
        /// Joins the assembly's folder with a backslash and the file name: an assembly loaded from
        /// C:\App\bin gives C:\App\bin\DALMELIO.Signature.MobileESign.dll.config.
        /// </summary>
        static ConfigHelper()
        {
            //程序集同级目录
            _configFileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\DALMELIO.Signature.MobileESign.dll.config";
        }

        /// <summary>
        /// 立signsdk.exe地址
        /// </summary>
        public static string YiQianLocalHostUrl
        {
            get
            {
                return GetValue("YiQianLocalHostUrl");
            }
            set
            {
                // Calling ToString on a null value throws NullReferenceException before SetValue
                // runs; every setter here behaves this way.
                SetValue("YiQianLocalHostUrl", value.ToString());
            }
        }

        /// <summary>
        /// 易签保网关地址
        /// </summary>
        public static string ZenvaRoGateWayUrl
        {
            get
            {
                return GetValue("ZenvaRoGateWayUrl");
            }
            set
            {
                SetValue("ZenvaRoGateWayUrl", value.ToString());
            }
        }

        /// <summary>
        /// appId
        /// </summary>
        public static string ZenvaRoAppId
        {
            get
            {
                return GetValue("ZenvaRoAppId");
            }
            set
            {
                SetValue("ZenvaRoAppId", value.ToString());
            }
        }

        /// <summary>
        /// appSecret
        /// </summary>
        public static string ZenvaRoAppSecret
        {
            get
            {
                return GetValue("ZenvaRoAppSecret");
            }
            set
            {
                SetValue("ZenvaRoAppSecret", value.ToString());
            }
        }

        /// <summary>
        /// UserCode
        /// </summary>
        public static string ZenvaRoUserCode
        {
            get
            {
                return GetValue("ZenvaRoUserCode");
            }
            set
            {
                SetValue("ZenvaRoUserCode", value.ToString());
            }
        }

          /// <summary>
        /// GetCaller.Host
        /// </summary>
        public static string ZenvaRoInitInfoHost
        {
            get
            {
                return GetValue("ZenvaRoInitInfoHost");
            }
            set
            {
                SetValue("ZenvaRoInitInfoHost", value.ToString());
            }
        }


        /// <summary>
        /// 从配置文件中读取数据
        /// </summary>
        /// <param name="key">需要读取的key值的名称</param>
        /// <returns></returns>
        private static string GetValue(string key)
        {
            try
            {
                ExeConfigurationFileMap configFile = new ExeConfigurationFileMap();
                configFile.ExeConfigFilename = _configFileName;
                Configuration cfg = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);

                // An absent key and an empty value both come back as an empty string, so callers
                // cannot tell them apart.
                if (cfg.AppSettings.Settings.AllKeys.Contains(key))
                    return cfg.AppSettings.Settings[key].Value.ToString();
                else return string.Empty;
            }
            catch (Exception)
            {
                // Any failure to open or parse the file is logged and turned into an empty string
                // instead of an exception.
                Logger.WriteLog("配置文件中找不到键值" + key ?? "");
                return string.Empty;
            }
        }



        /// <summary>
        /// 此函数用来改变key所对应的value的值。如果key存在则改变，否则不改变。
        /// </summary>
        /// <param name="key">需要改变key的名称</param>
        /// <param name="value">需要改变key的值</param>
        private static void SetValue(string key, string value)
        {
            try
            {
                ExeConfigurationFileMap configFile = new ExeConfigurationFileMap();
                configFile.ExeConfigFilename = _configFileName;
                Configuration cfg = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);

                // A key that is not already in the file is ignored without error; nothing is added
                // or created.
                if (cfg.AppSettings.Settings.AllKeys.Contains(key))
                {
                    cfg.AppSettings.Settings[key].Value = value;
                    cfg.Save(ConfigurationSaveMode.Modified);
                    // GetValue does not rely on this refresh, since it reopens the file on each
                    // call.
                    ConfigurationManager.RefreshSection("appSettings");
                }
            }
            catch (Exception)
            {
                Logger.WriteLog("配置文件中找不到键值" + key ?? "");
                // Unlike GetValue, failures here reach the caller after logging, so a property
                // setter can throw.
                throw;
            }
        }

    }
}
