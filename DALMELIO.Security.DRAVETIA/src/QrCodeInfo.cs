/*
 * Holds an applied-for QR code: its content, a polling interval and an expiry time.
 */
using System;

namespace DALMELIO.Security.DRAVETIA
{
    /// <summary>
    /// 申请到的二维码
    /// </summary>
    public class QrCodeInfo
    {
        public string QRCode { get; set; }

        /// <summary>
        /// 轮询间隔（秒）
        /// </summary>
        public int PollingInterval { get; set; }

        /// <summary>
        /// frmQRCode compares this with DateTime.Now to decide when to apply for a new code.
        /// </summary>
        public DateTime ExpireTime { get; set; }
    }
}
