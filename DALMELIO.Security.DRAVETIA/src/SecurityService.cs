/*
 * Requests a QR code from a remote HTTP service and reports whether it has been scanned, keeping
 * the results in public properties for other code to read. The constructor stores the base URL and
 * app credentials that every request uses. ApplyQrCode clears cached state, posts a JSON request,
 * unpacks the response envelope and records the returned code in _QRCODE and the requested type in
 * _QRCodeType. QueryQrStatus runs one polling step and then returns _QrStatus.
 */
using DALMELIO.Framework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace DALMELIO.Security.DRAVETIA
{
    public partial class SecurityService : ISecurity, IRegionService
    {
        public IntPtr ParentHandle { get; set; }

        #region ####### 属性 #######
        /// <summary>
        /// Starts false and is read back by QueryQrStatus after each polling step.
        /// </summary>
        public bool _QrStatus { get; set; } = false;
        public string _QRCODE { get; set; }
        public string _SubjectId { get; set; }
        public string _ChannelId { get; set; }
        public string _CAName { get; set; }
        public string _EncryptPubKey { get; set; }
        public string _SignPubKey { get; set; }
        public string _SignSerialNum { get; set; }
        public string _EncryptSerialNum { get; set; }
        public StatusHelper.QRCodeType _QRCodeType { get; set; }
        #endregion

        #region ####### 字段 #######
        private string symmetricKey = string.Empty;
        private readonly string systemName = "投标文件编制工具";
        private readonly string appId = string.Empty;
        private readonly string appKey = string.Empty;
        private readonly string URL = string.Empty;
        #endregion

        #region ####### 构造函数 #######
        public SecurityService(string url, string appid, string appkey)
        {
            URL = url;
            appId = appid;
            appKey = appkey;
        }
        #endregion

        #region ####### 方法 #######
        public bool InitService()
        {
            return true;
        }

        public QrCodeInfo ApplyQrCode(StatusHelper.QRCodeType qrCodeType)
        {
            CleanCaches();
            _QRCodeType = qrCodeType;
            QrCodeInfo info = new QrCodeInfo();
            var name = Enum.GetName(typeof(StatusHelper.QRCodeType), qrCodeType);
            // Turns the enum into its underlying integer for the request body; an undefined value
            // gives a null name, so Enum.Parse throws.
            var value = (int)Enum.Parse(typeof(StatusHelper.QRCodeType), name);

            string re = HtmlRequstHelper.PostUrl(URL + "/app/v2/scan/generateQrCode",
                "{\"appId\":\"" + appId + "\",\"qrCodeType\":\"" + value + "\",\"systemName\":\"" + systemName +"\"}");
            dynamic json = JsonConvert.DeserializeObject<JObject>(re);

            // A code of 0 is success; each other code is turned into an exception with its own
            // message.
            if (Convert.ToInt32(json["code"]) == 0)
            {
                var data = Convert.ToString(json["data"]);
                // A success code with empty data is treated as a failure, and the service's
                // message is logged before it is thrown.
                if (string.IsNullOrEmpty(data))
                {
                    ServiceManager.LogDebug(string.Format("请求操作二维码对象generateQrCode：{0}", json["message"]));
                    throw new Exception(json["message"]);
                }
                // The data field holds JSON text, so it is parsed a second time to reach qrCode
                // and pollingTime.
                json = JsonConvert.DeserializeObject<JObject>(data);
                info.QRCode = Convert.ToString(json["qrCode"]);
                _QRCODE = Convert.ToString(json["qrCode"]);
                info.PollingInterval = Convert.ToInt32(json["pollingTime"]);
                // The expiry is set locally to 300 seconds from now and is not read from the
                // response.
                info.ExpireTime = DateTime.Now.AddSeconds(300);
                return info;
            }
            else if (-1 == Convert.ToInt32(json["code"]))
            {
                throw new Exception("没有权限");
            }
            else if (-2 == Convert.ToInt32(json["code"]))
            {
                throw new Exception("重复请求");
            }
            else if (1 == Convert.ToInt32(json["code"]))
            {
                throw new Exception("参数错误");
            }
            else if (2 == Convert.ToInt32(json["code"]))
            {
                throw new Exception("服务错误");
            }
            else
            {
                throw new Exception("未定义错误类型");
            }
        }

        /// <summary>
        /// The result is only as current as the polling step that runs just before it.
        /// </summary>
        public bool QueryQrStatus()
        {
            PollingQrStatus();
            return _QrStatus;
        }
        #endregion
    }
}
