/*
 * Nests the enum of QR code purposes, which is passed when applying for a code.
 */
namespace DALMELIO.Security.DRAVETIA
{
    public class StatusHelper
    {
        /// <summary>
        /// 二维码类型
        /// </summary>
        public enum QRCodeType
        {
            登录 = 1,
            签名 = 2,
            加密 = 3,
            解密 = 4,
            签名及加密 = 5
        }
    }
}
