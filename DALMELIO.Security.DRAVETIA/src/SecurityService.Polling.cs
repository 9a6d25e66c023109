/*
 * Asks the remote scan service who is behind the current QR code and caches the answer in this
 * service's fields. PollingQrStatus reads _QRCODE and _QRCodeType and posts appId and the code to
 * getSubjectInfo. For login it keeps only the subject name. For signing, decryption and encryption
 * it also keeps the subject id, certificate number and channel id. The encryption types then make
 * a second call to getSealCertInfo with that id and channel id to fetch the public keys. A failed
 * response returns before _QrStatus is set; exceptions are logged, and only NetworkException
 * reaches the caller.
 */
using DALMELIO.Framework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Osw.Service;
using SansecKeyOperateUtil;
using System;

namespace DALMELIO.Security.DRAVETIA
{
    /// <summary>
    /// dorrolia 服务类
    /// </summary>
    public partial class SecurityService : ISecurity, IRegionService
    {
        /// <summary>
        /// 状态轮询扫码
        /// </summary>
        public void PollingQrStatus()
        {
            try
            {
                dynamic responseObject = null;
                // A null or empty code means there is nothing to poll, so no request is sent and
                // _QrStatus keeps its previous value.
                if (string.IsNullOrEmpty(_QRCODE))
                    return;
                #region 二维码登录认证
                // Every listed case sends the same getSubjectInfo request. A type with no case
                // sends nothing and falls straight through to set _QrStatus.
                switch (_QRCodeType)
                {

                    case StatusHelper.QRCodeType.登录:
                        // The body is built by string concatenation, for example appId a1 and code
                        // q9 give {"appId":"a1","qrCode":"q9"}.
                        responseObject = HtmlRequstHelper.HtmlRequestForDynamic(URL + @"/app/v2/scan/getSubjectInfo", @"{""appId"":""" + appId + @""",""qrCode"":""" + _QRCODE + @"""}");
                        // Both conditions must hold, code 0 and success true; if either fails the
                        // method returns, so the login name is not stored and _QrStatus is not
                        // set.
                        if (Convert.ToInt32(responseObject["code"]) == 0 && Convert.ToBoolean(responseObject["success"]))
                        {
                            // The data member is turned back into text and parsed again as a
                            // JObject, so the lookups below go by JSON property name.
                            responseObject = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(Convert.ToString(responseObject["data"]));
                            _CAName = Convert.ToString(responseObject["subjectName"]);
                        }
                        else return;
                        break;
                    #endregion

                    case StatusHelper.QRCodeType.签名:
                        responseObject = HtmlRequstHelper.HtmlRequestForDynamic(URL + "/app/v2/scan/getSubjectInfo", @"{""appId"":""" + appId + @""",""qrCode"":""" + _QRCODE + @"""}");
                        //响应成功
                        if (Convert.ToInt32(responseObject["code"]) == 0 && Convert.ToBoolean(responseObject["success"]))
                        {
                            responseObject = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(Convert.ToString(responseObject["data"]));
                            // Signing needs the subject id, certificate number and channel id as
                            // well as the name that login keeps.
                            _SubjectId = Convert.ToString(responseObject["subjectId"]); // 签章id
                            _CAName = Convert.ToString(responseObject["subjectName"]);
                            _SignSerialNum = Convert.ToString(responseObject["certNo"]);
                            _ChannelId = Convert.ToString(responseObject["channelId"]);
                        }
                        else return;
                        break;
                    // Decryption stores exactly the same four fields as signing.
                    case StatusHelper.QRCodeType.解密:
                        {
                            responseObject = HtmlRequstHelper.HtmlRequestForDynamic(URL + @"/app/v2/scan/getSubjectInfo", @"{""appId"":""" + appId + @""",""qrCode"":""" + _QRCODE + @"""}");
                            //响应成功
                            if (Convert.ToInt32(responseObject["code"]) == 0 && Convert.ToBoolean(responseObject["success"]))
                            {
                                responseObject = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(Convert.ToString(responseObject["data"]));
                                _SubjectId = Convert.ToString(responseObject["subjectId"]); // 签章id
                                _CAName = Convert.ToString(responseObject["subjectName"]);
                                _SignSerialNum = Convert.ToString(responseObject["certNo"]);
                                _ChannelId = Convert.ToString(responseObject["channelId"]);
                            }
                            else return;
                        }
                        break;
                    case StatusHelper.QRCodeType.加密:
                    // Both types share this path. The second request below uses _SubjectId and
                    // _ChannelId from the first, so the first call must succeed before the key
                    // lookup can be built.
                    case StatusHelper.QRCodeType.签名及加密:
                        responseObject = HtmlRequstHelper.HtmlRequestForDynamic(URL + "/app/v2/scan/getSubjectInfo", @"{""appId"":""" + appId + @""",""qrCode"":""" + _QRCODE + @"""}");
                        //响应成功
                        if (Convert.ToInt32(responseObject["code"]) == 0 && Convert.ToBoolean(responseObject["success"]))
                        {
                            responseObject = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(Convert.ToString(responseObject["data"]));
                            _SubjectId = Convert.ToString(responseObject["subjectId"]); // 签章id
                            _CAName = Convert.ToString(responseObject["subjectName"]);
                            _SignSerialNum = Convert.ToString(responseObject["certNo"]);
                            _ChannelId = Convert.ToString(responseObject["channelId"]);
                        }
                        else return;
                        //调用获取印章显示用数据接口
                        //入参（json）： {"appId":"移动应用ID","subjectId":"签章ID","channelId":"主证书渠道ID"}
                        responseObject = HtmlRequstHelper.HtmlRequestForQRCodeStatus(URL + @"/app/v2/scan/getSealCertInfo", @"{""appId"":""" + appId + @""",""subjectId"":""" + _SubjectId + @""",""channelId"":""" + _ChannelId + @"""}");
                        //响应成功
                        if (Convert.ToInt32(responseObject["code"]) == 0 && Convert.ToBoolean(responseObject["success"]))
                        {
                            // The keys sit two levels down, under data and then certData, and each
                            // level is parsed from its string form in turn.
                            responseObject = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(Convert.ToString(responseObject["data"]));
                            responseObject = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(Convert.ToString(responseObject["certData"]));
                            // Both public keys are kept only on the encryption path; the other
                            // types leave _SignPubKey and _EncryptPubKey as they were.
                            _SignPubKey = Convert.ToString(responseObject["signPubKey"]);
                            _EncryptPubKey = Convert.ToString(responseObject["encryptPubKey"]);
                        }
                        else return;
                        break;
                }
                // Reached after a case's requests all succeed, or for an unlisted type; any
                // earlier return or exception skips this line.
                _QrStatus = true;

            }
            catch (Exception ex)
            {
                // Every exception is logged. Only a NetworkException is rethrown, so any other
                // failure, such as a parse error, ends the call quietly with _QrStatus unchanged.
                DALMELIO.Framework.ServiceManager.LogError(ex);
                if (ex is NetworkException) throw ex;
            }


        }
    }
}
