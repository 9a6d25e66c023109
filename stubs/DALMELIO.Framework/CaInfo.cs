// Stand-in for the host platform (DALMELIO.Framework): the model of a CaInfo.xml (signatures and envelopes of a bid
// file), rendered by GIssuance.Xml from the adapter's template and read back from the file.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DALMELIO.Framework
{
    public class ExCAInfoXmlModel
    {
        public List<扩展签名信息> 数字签名 { get; } = new List<扩展签名信息>();
        public List<扩展信封信息> 加密信封 { get; } = new List<扩展信封信息>();

        public ExCAInfoXmlModel() { }

        public ExCAInfoXmlModel(string caInfoXmlPath)
        {
            var root = XDocument.Load(caInfoXmlPath).Root;
            foreach (var e in root.Elements("数字签名"))
                数字签名.Add(new 扩展签名信息(A(e, "数字签名"), A(e, "签名公钥"), A(e, "签名证书厂家"), A(e, "签名证书序列号"), A(e, "签名方式").ToSafeInt()));
            foreach (var e in root.Elements("加密信封"))
                加密信封.Add(new 扩展信封信息(A(e, "数字信封"), A(e, "数字公私钥"), A(e, "密码"), e.Elements("信封项").Select(i =>
                    new 扩展信封项(A(i, "数字信封"), A(i, "加密公钥"), A(i, "加密证书厂家"), A(i, "加密证书序列号"), A(i, "加密方式").ToSafeInt(), A(i, "签名方式").ToSafeInt())).ToList()));
        }

        static string A(XElement e, string name) => (string)e.Attribute(name) ?? "";
    }

    public class 扩展签名信息
    {
        public 扩展签名信息(string 数字签名, string 签名公钥, string 签名证书厂家, string 签名证书序列号, int 签名方式)
        {
            this.数字签名 = 数字签名;
            this.签名公钥 = 签名公钥;
            this.签名证书厂家 = 签名证书厂家;
            this.签名证书序列号 = 签名证书序列号;
            this.签名方式 = 签名方式;
        }

        public string 数字签名 { get; }
        public string 签名公钥 { get; }
        public string 签名证书厂家 { get; }
        public string 签名证书序列号 { get; }
        /// <summary>1: hardware key; 2: phone, QR code or decrypt system.</summary>
        public int 签名方式 { get; }
    }

    public class 扩展信封信息
    {
        public 扩展信封信息(string 数字信封, string 数字公私钥, string 密码, List<扩展信封项> 信封项)
        {
            this.数字信封 = 数字信封;
            this.数字公私钥 = 数字公私钥;
            this.密码 = 密码;
            this.信封项 = 信封项;
        }

        public string 数字信封 { get; }
        /// <summary>The symmetric key (the decryption key of the one-key and bidder-decrypt kinds).</summary>
        public string 数字公私钥 { get; }
        public string 密码 { get; }
        public List<扩展信封项> 信封项 { get; }
    }

    public class 扩展信封项
    {
        public 扩展信封项(string 数字信封, string 加密公钥, string 加密证书厂家, string 加密证书序列号, int 加密方式, int 签名方式)
        {
            this.数字信封 = 数字信封;
            this.加密公钥 = 加密公钥;
            this.加密证书厂家 = 加密证书厂家;
            this.加密证书序列号 = 加密证书序列号;
            this.加密方式 = 加密方式;
            this.签名方式 = 签名方式;
        }

        public string 数字信封 { get; }
        public string 加密公钥 { get; }
        public string 加密证书厂家 { get; }
        public string 加密证书序列号 { get; }
        public int 加密方式 { get; }
        public int 签名方式 { get; }
    }
}
