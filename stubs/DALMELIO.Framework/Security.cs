// Stand-in for the host platform (DALMELIO.Framework): the contracts that the CA security plug-ins implement.
using System;

namespace DALMELIO.Framework
{
    /// <summary>A plug-in that the host places over its own window.</summary>
    public interface IRegionService
    {
        IntPtr ParentHandle { get; set; }
    }

    /// <summary>A CA security plug-in, as the host and the CA adapter call it.</summary>
    public interface ISecurity
    {
        string SignFile(string file);
        bool VerifySignFile(string file, string sign, string pkey);
        string GetPublicSignKey();
        string GetIssuer();
        string GetSignCertSN();
    }
}

namespace DALMELIO.Framework
{
    /// <summary>The operation a CA session is opened for.</summary>
    public enum OpSort
    {
        封装,
        签名,
        解密,
        生成标书
    }

    /// <summary>One tenderee's entry of a sealed bid: the envelope and the keys it was made with.</summary>
    public class CAItem
    {
        public string CA类型 { get; set; }
        public string 数字信封 { get; set; }
        public string 加密公钥 { get; set; }
        public string 加密证书序列号 { get; set; }
        public string 招标人加密公钥 { get; set; }
        public string 招标人加密方式 { get; set; }
        public string ZMD5 { get; set; }
        public string TMD5 { get; set; }
        public string 数字签名 { get; set; }
        public string 签名公钥 { get; set; }
        public string 签名证书序列号 { get; set; }
    }
}

namespace DALMELIO.Framework
{
    /// <summary>The region's CA adapter as the bidding module calls it (handed out by GIssuance.SecurityService).</summary>
    public interface ISecurityAutoXml
    {
        bool Init(OpSort sort);
        string GetCAName();
        void Sign(string file);
        void VerifySign(string file);
        void SignAndEncrypt(string source, string dest);
        void DecryptAndVerifySign(string source, string dest);
        void Close(bool success);
    }

    /// <summary>Base of a CA adapter that writes its signatures and envelopes to &lt;file&gt;CaInfo.xml.</summary>
    public abstract class ISecurityAutoXmlService : ISecurityAutoXml, IRegionService
    {
        public IntPtr ParentHandle { get; set; }

        public abstract bool Init(OpSort sort);
        public abstract string GetCAName();
        public abstract void Sign(string file);
        public abstract void VerifySign(string file);
        public abstract void SignAndEncrypt(string source, string dest);
        public abstract void DecryptAndVerifySign(string source, string dest);
        public abstract void Close(bool success);

        /// <summary>Runs the check made right after a file and its CaInfo.xml are written; a failure stops the creation.</summary>
        protected void VerifyInCreateFunc(Action verify)
        {
            try
            {
                verify();
            }
            catch (Exception ex)
            {
                throw new Exception("生成校验失败：" + ex.Message, ex);
            }
        }
    }
}
