/*
 * Keeps the OneKeyDecrypt behaviour and changes only the issuer name. Because the class lists
 * ISecurity again, calls through ISecurity reach this GetIssuer, while calls through the base type
 * reach the base one.
 */
using DALMELIO.Framework;

namespace DALMELIO.Security.BidderDecrypt
{
    /// <summary>
    /// 投标人解密：与一键解密一样，用招标书CaInfo.xml中的密码与随机数生成对称密钥加密投标文件，
    /// 厂家名称为“投标人解密”，解密时按此名称选用本类
    /// </summary>
    public class SecurityService : OneKeyDecrypt.SecurityService, ISecurity
    {
        public new string GetIssuer()
        {
            return "投标人解密";
        }
    }
}
