/*
 * Implements ISecurity for a mode that uses no certificates. EncryptFile looks for CaInfo.xml in a
 * folder next to the source's parent directory and reads its 密码 attribute. It decodes that
 * attribute twice from Base64, puts a random value in front, and AES-encrypts the file with the
 * combined string. It returns that string and keeps it in SymmetricKey, and EncodePassword keeps
 * the raw attribute. DecryptFile needs the same string passed in as envelope. The signing,
 * certificate and key members return fixed strings, empty strings or true, or throw.
 */
using DALMELIO.Framework;
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace DALMELIO.Security.OneKeyDecrypt
{
    /// <summary>
    /// 对生成的.ha进行加解密，替换完当前标段的secureservice
    /// </summary>
    public class SecurityService : ISecurity, IRegionService
    {
       #region IRegionService 成员

        public IntPtr ParentHandle { get; set; }

       #endregion

        /// <summary>
        /// These three fields are set only by EncryptFile and stay empty until it has run; they are
        /// assigned before the file is encrypted, so they hold new values even if encryption then
        /// fails.
        /// </summary>
        private string password = string.Empty;
        private string encodePassword=string.Empty;
        private string symmetricKey = string.Empty;//对称密钥，后续软件传输需要

        public SecurityService()
        {
        }

        /// <summary>
        /// 签名文件
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public string SignFile(string file)
        {
            // Returns the same constant text whatever file is passed; the file is never read.
            return "一键解密数字签名";
        }

        /// <summary>
        /// 验证文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="sign"></param>
        /// <param name="pkey"></param>
        /// <returns></returns>
        public bool VerifySignFile(string file, string sign, string pkey)
        {
            // Returns true for any arguments without reading the file.
            return true;
        }

        /// <summary>
        /// 加密文件
        /// </summary>
        /// <param name="source"></param>
        /// <param name="dest"></param>
        public string EncryptFile(string source, string dest)
        {
            string key = "";
            //1.读取“招标书/标段编号/CaInfo.xml”获取代理密码
            招标签名信息 zbcaInfo = GetZBCaInfo(source);
            if (zbcaInfo == null)
            {
                throw new Exception("读取CaInfo失败,无法用代理的密码进行加密");
            }
            if (string.IsNullOrEmpty(zbcaInfo.密码))
            {
                throw new Exception("密码为空,无法用代理的密码进行加密");
            }
            //加密密码，传输时需要将此参数带入邮箱传输服务账户密码，以实现与代理端对aes密钥的同步设置
            encodePassword = zbcaInfo.密码;

            //2.Base64解密密码得到加密用code；
             password = GetBase64DecodePassword(zbcaInfo.密码);

            //3.获取64位随机数，作为手动加密用密钥（文件在线加密用，标书加密用：一键解密不产生标书）
            string randomKey = SecurityHelper.GetRandom(64);
            Logger.WriteLog("一键解密对称密钥已生成");

            //3.将2、3步的密码，再拼接，产生完成对称加密用密钥；
            //对称密钥持久化，后续软件教研需要
            symmetricKey = key= randomKey+ password;

            //此处的密钥是经过2级密码拼接后的结果
            SecurityHelper_AES.AESEncryptFile(source, dest, key);           
            // The caller must keep this exact string, because DecryptFile needs it to recover the
            // file.
            return key;
        }

        /// <summary>
        /// 持久化属性；
        /// 民商传输需要aes的密钥，传输时需要将此参数写入邮箱传输服务的账户密码；
        /// </summary>
        public string SymmetricKey
        {
            get
            {
                return symmetricKey;
            }
        }

        public string EncodePassword
        {
            get
            {
                return encodePassword;
            }
        }
        /// <summary>
        /// 解密文件
        /// </summary>
        /// <param name="source"></param>
        /// <param name="dest"></param>
        /// <param name="envelope"></param>
        public void DecryptFile(string source, string dest, string envelope)
        {
            //解密与加密相反
            //1.aes解密密文
            string key = envelope;
            // The envelope is used unchanged as the passphrase, so it must be the string
            // EncryptFile returned for this file.
            SecurityHelper_AES.AESDecryptFile(source, dest, key);
        }

        //读取“招标书/标段编号/CaInfo.xml”获取代理密码
        private 招标签名信息 GetZBCaInfo(string zipFile)
        {
            招标签名信息 招标签名信息 = null;
            try
            {
                // Path layout, e.g. source C:\W\投标书\a.zip gives parentPath C:\W\投标书, its parent
                // C:\W, and the folder C:\W\招标书.
                string parentPath = Path.GetDirectoryName(zipFile);//施工文件目录/WorkspaceForBuilder/投标书;
                DirectoryInfo zbsPathInfo = Directory.GetParent(parentPath);
                DirectoryInfo zbsDir = new DirectoryInfo(zbsPathInfo.FullName + "\\招标书");
                if (!zbsDir.Exists)
                {
                    throw new Exception("工作目录下不存在招标书路径!");
                }
                DirectoryInfo[] dir = zbsDir.GetDirectories();
                if (dir == null || dir.Length == 0)
                {
                    throw new Exception("不存在CaInfo.xml的父目录!");
                }
                // Only the first subdirectory returned is searched; CaInfo.xml in any other
                // subdirectory is ignored.
                DirectoryInfo bdpath = dir[0];//招标书下面的标段文件夹
                FileInfo[] files = bdpath.GetFiles("*.xml");
                if (files == null || files.Length == 0)
                {
                    throw new Exception("CaInfo.xml的父目录下无xml文件!");
                }
                // string.Equals is ordinal, so the file name must match exactly, including case.
                FileInfo caInfoFile = files.FirstOrDefault(file => file.Name.Equals("CaInfo.xml"));
                if (caInfoFile == null || !caInfoFile.Exists)
                {
                    throw new Exception("未找到CaInfo.xml文件!");
                }
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(caInfoFile.FullName);
                // The path is evaluated from the document node, so the root element must be CA信息
                // with a direct 数字签名 child.
                XmlElement root = xmldoc.SelectSingleNode("CA信息/数字签名") as XmlElement;
                if (root != null)
                {
                    招标签名信息 = new 招标签名信息(root);
                }
                else
                {
                    throw new Exception("CaInfo.xml不存在数字签名节点!");
                }
            }
            catch
            {
                招标签名信息 = null;
            }
            return 招标签名信息;
        }

        //读取密码
        private string GetBase64DecodePassword(string encodePassword)
        {
            string password = "";
            // Decodes twice with Encoding.Default, which depends on the platform, e.g. "WVdKag=="
            // gives "YWJj" and then "abc".
            byte[] bytes = Convert.FromBase64String(encodePassword);
            string temp = System.Text.Encoding.Default.GetString(bytes);
            byte[] tempBytes = Convert.FromBase64String(temp);
            password = System.Text.Encoding.Default.GetString(tempBytes);

            return password;
        }

        /// <summary>
        /// Returns an empty string for any input.
        /// </summary>
        public string SignMD5(string md5)
        {
            return string.Empty;
        }

        /// <summary>
        /// 验证MD5摘要值,该函数取消多级证书签名验证
        /// </summary>
        /// <param name="md5"></param>
        /// <param name="sign"></param>
        /// <param name="pkey"></param>
        /// <returns></returns>
        public bool VerifySignMD5(string md5, string sign, string pkey)
        {
            // Always throws, so callers relying on MD5 verification fail in this mode.
            throw new Exception("未实现该功能");
        }

        public string EncryptByCert(string text)
        {
            throw new NotSupportedException();
        }

        public string EncryptByCertKey(string text, string pkey)
        {
            throw new NotSupportedException();
        }

        public string DecryptByCert(string text, string certid = null)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// GetIssuer and GetCAName return the same constant, and GetCASerial returns an empty
        /// string.
        /// </summary>
        public string GetIssuer()
        {
            return "一键解密";
        }

        public string GetCASerial()
        {
            return string.Empty;
        }

        public string GetCAName()
        {
            return "一键解密";
        }

        /// <summary>
        /// 获取签名公钥
        /// </summary>
        public string GetPublicSignKey()
        {
            return "一键解密签名公钥";
        }

        /// <summary>
        /// 获取加密公钥
        /// </summary>
        /// <returns></returns>
        public string GetPublicEncryptKey()
        {
            return "一键解密加密公钥";
        }

        /// <summary>
        /// 得到加密证书序列号
        /// </summary>
        /// <returns></returns>
        public string GetEncryptCertSN()
        {
            return "一键解密加密证书序列号";
        }

        public string GetSignCertSN()
        {
            return "一键解密签名证书序列号";
        }
    }

    /// <summary>
    /// Holds the attributes of the 数字签名 element in CaInfo.xml; EncryptFile uses only 密码.
    /// </summary>
    public class 招标签名信息
    {
        /// <summary>
        /// 签名方式
        /// 0：原始数据上的签名
        /// 1：摘要上的签名
        /// </summary>
        public int 签名方式 { get; internal set; }

        /// <summary>
        /// 证书厂家
        /// </summary>
        public string 签名证书厂家 { get; set; }

        /// <summary>
        /// 证书序列号
        /// </summary>
        public string 签名证书序列号 { get; set; }

        /// <summary>
        /// 签名公钥
        /// </summary>
        public string 签名公钥 { get; set; }

        /// <summary>
        /// 数字签名
        /// </summary>
        public string 数字签名 { get; internal set; }

        /// <summary>
        /// 签名标识
        /// </summary>
        public string 签名标识 { get; internal set; }

        /// <summary>
        /// 解密方式（0：标准，1：一键解密）
        /// </summary>
        public int 一键解密 { get; internal set; } = 1;

        /// <summary>
        /// 密码
        /// </summary>
        public string 密码 { get; internal set; }

        /// <summary>
        /// 签名时间
        /// </summary>
        public string 签名时间 { get; internal set; }

        /// <summary>
        /// XmlElement.GetAttribute returns an empty string for a missing attribute, so the string
        /// properties are never null, which is why EncryptFile tests 密码 with IsNullOrEmpty. When
        /// 解密方式 is absent, 一键解密 stays at 1, matching its initializer.
        /// </summary>
        public 招标签名信息(XmlElement xmlnode)
        {
            this.签名方式 = xmlnode.GetAttribute("签名方式").ToSafeInt();
            this.数字签名 = xmlnode.GetAttribute("数字签名");
            this.签名公钥 = xmlnode.GetAttribute("签名公钥");
            this.签名证书厂家 = xmlnode.GetAttribute("签名证书厂家");
            this.签名证书序列号 = xmlnode.GetAttribute("签名证书序列号");
            this.签名标识 = xmlnode.GetAttribute("签名标识");
            this.一键解密 = xmlnode.HasAttribute("解密方式") ? xmlnode.GetAttribute("解密方式").ToSafeInt() : 1;
            this.密码 = xmlnode.GetAttribute("密码");
            this.签名时间 = xmlnode.GetAttribute("签名时间");
        }
    }
}
