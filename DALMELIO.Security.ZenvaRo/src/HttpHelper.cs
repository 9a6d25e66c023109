/*
 * Builds HMAC-signed HTTP requests and wraps the local certificate service's method calls. Each
 * request passes through HttpPost or HttpGet. These compute the body's MD5, sign method, Accept,
 * MD5 and content type with HMAC-SHA256, and send the results as headers. Each wrapper builds a
 * request object, serializes it, patches key names in the text, prefixes "value=", posts to the
 * local host and parses the JSON reply. A handle from GetCaller must pass through InitCAPlugin
 * before the certificate, encrypt and decrypt calls use it; SecurityService.Caller performs that
 * sequence. The wrappers swallow exceptions and return null, false or an empty string.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace DALMELIO.Security.ZenvaRo
{
    /// <summary>
    /// All members are static; the only shared state is the configuration fields, which are read
    /// from ConfigHelper when the type is first used.
    /// </summary>
    public class HttpHelper
    {
        #region 1.获取签名相关方法
        /**
        * @brief:
        * 1.对哈希数据的Base64编码
        * @param
        * strData    需要签名的字符串
        * @return:
        * base64EncodeSha256 返回的base64签名
        */
        public static string Base64EncodeSha256(string strData)
        {
            string base64EncodeSha256 = "";
            //SHA摘要签名
            SHA256 sha256 = SHA256.Create();
            // Encoding.Default depends on the runtime and system settings, so non-ASCII input can
            // hash differently on different machines. The 32-byte digest always encodes to 44
            // Base64 characters.
            byte[] resultByte = sha256.ComputeHash(Encoding.Default.GetBytes(strData));
            sha256.Clear();
            //base64编码
            base64EncodeSha256 = Convert.ToBase64String(resultByte);

            return base64EncodeSha256;
        }

        /**
        * @brief:
        * 1.获取哈希消息鉴别码
        * @param
        * message    请求内容
        * secret     服务器下发秘钥
        * @return:
        * 返回 base64(secret,message)
        */
        public static string CreateHMACSHA256Base64(string message, string secret)
        {

            // A null secret becomes an empty HMAC key instead of throwing. A null message is not
            // handled and throws in GetBytes.
            secret = secret ?? "";//可为null
            byte[] keyByte = Encoding.UTF8.GetBytes(secret);
            byte[] messageBytes = Encoding.UTF8.GetBytes(message);
            using (var hmacsha256 = new HMACSHA256(keyByte))
            {
                byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);
                // HMAC-SHA256 yields 32 bytes, so every signature is 44 Base64 characters long.
                return Convert.ToBase64String(hashmessage);
            }
        }

        /**
        * @brief:
        * 1.获取timestamp
        * @param
        * 无
        * @return:
        * 返回 timestamp
        */
        public static string GetTimeStamp()
        {
            //为方便不同国家的开发者统一不同地方的时间，禁止直接使用 DateTime.Now.Millisecond
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();


        }

        /**
        * @brief:
        * 1.获得MD5的Base64编码
        * @param
        * text   需要获得md5的字符串
        * @return:
        * 返回 MD5的Base64编码
        */
        public static string GetMd5(string text)
        {
            using (MD5CryptoServiceProvider md5Hash = new MD5CryptoServiceProvider())
            {
                // The MD5 of the UTF-8 bytes is 16 bytes, which gives a 24-character Base64
                // string; HttpPost sends it as Content-MD5 and also signs it.
                byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(text));

                //MD5 Base64
                string strMd5Base64 = Convert.ToBase64String(data);
                return strMd5Base64;
            }
        }

        /**
        * @brief:
        * 1.获取签名所需data，格式如下
        * HTTPRequestMethod + "\n"
        * + Accept + "\n"
        * + Content MD5 + "\n"
        * + Content-Type + "\n"
        * + Date + "\n"
        * + Timestamp + "\n"
        * + Enterprise Signature 签名算法（推荐）
        * + Request URL
        * @param
        * sHttpType:请求类型
        * sUrlPath:请求链接path
        * sAccept:Accept
        * sContentMD5Base64:对Json请求串的md5+base64编码
        * appsecret:应用秘钥
        * @return:
        * 返回 data    用来创建签名中的参数，得到signature
        */
        public static string GetSignatureData(string sHttpType, string sUrlPath, string appSecret, string sAccept, string sContentType, string sContentMD5Base64)
        {
            string substr = "\n";
            //构建hmacsha256被签名数据
            string Date = "";//不再使用，置空
            string timestamp = "";//不再使用，置空
            string data = sHttpType + substr + sAccept + substr + sContentMD5Base64 + substr + sContentType + substr + Date + substr + timestamp + sUrlPath;

            //构建请求头
            string signature = CreateHMACSHA256Base64(data, appSecret);
            return signature;
        }

        /**
        * @brief:
        * 1.设置请求头X-Tsign-Open-App-Id / X-Tsign-Open-Ca-Timestamp / X-Tsign-Open-Ca-Signature
        * @param
        * sHttpType:请求类型
        * sUrlPath:请求链接path
        * sAccept:Accept
        * sContentMD5Base64:对Json请求串的md5+base64编码
        * appsecret:应用秘钥
        * @return:
        * 无
        */
        public static void GetSignatureHead(ref HttpWebRequest httpRequest, string sHttpType, string sUrlPath, string sAppId, string appSecret, string sAccept, string sContentType, string sContentMD5Base64)
        {
            // The timestamp header sent below is produced separately, and GetSignatureData leaves
            // its own timestamp empty, so the signature does not cover it.
            string signature = GetSignatureData(sHttpType, sUrlPath, appSecret, sAccept, sContentType, sContentMD5Base64);
            string timestamp = GetTimeStamp();
            // Only headers are changed, so these Adds must run before HttpPost opens the request
            // stream.
            httpRequest.Headers.Add("X-Tsign-Open-App-Id", sAppId);
            httpRequest.Headers.Add("X-Tsign-Open-Auth-Mode", "Signature");
            httpRequest.Headers.Add("X-Tsign-Open-Ca-Timestamp", timestamp);
            httpRequest.Headers.Add("X-Tsign-Open-Ca-Signature", signature);
            // HttpPost computes this MD5 from the same string it then encodes as UTF-8 for the
            // body, so the header matches the bytes written.
            httpRequest.Headers.Add("Content-MD5", sContentMD5Base64);
        }

        /// <summary>
        /// These initializers run once, when HttpHelper is first used, and each one reads the
        /// config file through ConfigHelper; missing keys leave empty strings. A later ConfigHelper
        /// setter does not reach these fields unless they are also assigned directly.
        /// </summary>
        public static string m_appId = ConfigHelper.ZenvaRoAppId;
        public static string m_appSecret = ConfigHelper.ZenvaRoAppSecret;
        /// <summary>
        /// Used only by HttpGet; the wrapper methods post to URLs built from m_LocalHost instead.
        /// </summary>
        public static string m_Host = ConfigHelper.ZenvaRoGateWayUrl;
        public static string m_LocalHost = ConfigHelper.YiQianLocalHostUrl;
        public static string m_UserCode = ConfigHelper.ZenvaRoUserCode;
        public static string m_InitInfoHost = ConfigHelper.ZenvaRoInitInfoHost;
        #endregion

        /**
        * @brief:
        * 1.发送通讯
        * @param
        * sPath:链接后路径
        * @return:
        * 返回 result:Http要求的返回结果
        */
        public static string HttpGet(string sPath)
        {
            //签名用参数
            string sHttpType = "GET";
            string sAccept = "*/*";
            //GET的简化
            string sContentType = "application/json;charset=UTF-8";
            // A GET has no body, so both the MD5 term of the signature and the Content-MD5 header
            // are empty strings.
            string sContentMD5Base64 = "";

            // The URL is m_Host and sPath joined with no separator added, and only sPath is
            // signed.
            HttpWebRequest httpRequest = (HttpWebRequest)(HttpWebRequest.Create(m_Host + sPath));
            httpRequest.ContentType = sContentType;

            httpRequest.Method = sHttpType;
            httpRequest.Accept = sAccept;
            // 20000 ms is a 20-second limit. On timeout or an error status, GetResponse throws a
            // WebException, and HttpGet does not catch it.
            httpRequest.Timeout = 20000;

            GetSignatureHead(ref httpRequest, sHttpType, sPath, m_appId, m_appSecret, sAccept, sContentType, sContentMD5Base64);


            //interrupt wait
            HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();
            // The body is decoded as UTF-8 whatever charset the server declares.
            StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8);
            string result = streamReader.ReadToEnd();
            streamReader.Close();
            httpResponse.Close();
            return result;
        }

        /**
        * @brief:
        * 1.发送通讯
        * @param
        * urlPath:链接后路径
        * host:请求地址
        * jsonParam:json格式的post请求参数
        * @return:
        * 返回 result:Http要求的返回结果
        */
        public static string HttpPost(string urlPath, string host, string jsonParam)
        {
            //签名用参数
            string sContentType = "application/json;charset=UTF-8";
            string sHttpType = "POST";
            string sAccept = "*/*";
            // The MD5 is taken from the same string later encoded as the body, so Content-MD5
            // matches what is sent.
            string sContentMd5 = GetMd5(jsonParam);

            // Each wrapper passes an empty urlPath, so host alone is the URL and the signed path
            // is empty.
            HttpWebRequest httpRequest = (HttpWebRequest)(WebRequest.Create(host + urlPath));
            Byte[] jsonByte = Encoding.UTF8.GetBytes(jsonParam);
            httpRequest.ContentType = sContentType;
            // ContentLength counts UTF-8 bytes, not characters: "value=中" is 7 characters but 9
            // bytes. It has to be set before GetRequestStream.
            httpRequest.ContentLength = jsonByte.Length;

            httpRequest.Accept = sAccept;
            httpRequest.Method = sHttpType;
            httpRequest.Timeout = 20000;

            // Headers are added before GetRequestStream because HttpWebRequest rejects header
            // changes once the request stream has been obtained.
            GetSignatureHead(ref httpRequest, sHttpType, urlPath, m_appId, m_appSecret, sAccept, sContentType, sContentMd5);
            Stream requestStream = httpRequest.GetRequestStream();
            requestStream.Write(jsonByte, 0, jsonByte.Length);
            // A timeout or error status throws a WebException here; HttpPost lets it escape, and
            // every wrapper's catch absorbs it.
            HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();
            StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8);
            string result = streamReader.ReadToEnd();
            streamReader.Close();
            httpResponse.Close();
            httpRequest.Abort();
            return result;
        }

        #region 1.本地JS方法
        /**
        * @brief:
        * 获取GetInterface
        * @return GetInterfaceResponse 返回对象
        */
        public static GetInterfaceResponse GetCaller()
        {
            GetInterfaceResponse ret = null;
            try
            {
                // The endpoint is m_LocalHost with the function name appended directly, so the
                // configured value needs its own trailing separator.
                string host = m_LocalHost + "GetInterface";

                GetInterfaceRequest request = new GetInterfaceRequest();
                request.usercode = m_UserCode;
                string method = JsonConvert.SerializeObject(request);
                // Json.NET writes the property name INTERFACE, and this plain-text replacement
                // turns it into the lowercase key. Any value that contains the text INTERFACE
                // would change as well.
                method = method.Replace("INTERFACE", "interface");

                // The body is "value=" followed by the raw JSON text, with no URL encoding; every
                // wrapper sends this same form.
                string jsonParam = "value=" + method ?? "";

                string urlPath = "";
                string callResult = HttpPost(urlPath, host, jsonParam);
                if (!string.IsNullOrEmpty(callResult))
                {
                    ret = new GetInterfaceResponse();
                    // The reply's value string is the caller handle that InitCAPlugin and every
                    // MethodCall request need.
                    ret = JsonConvert.DeserializeObject<GetInterfaceResponse>(callResult);
                }
                return ret;
            }
            catch (Exception ex)
            {
                // Any failure, including a timeout or an unparseable reply, is reported only as
                // null.
                return null;
            }
        }

        /**
        * @brief:
        * 初始化证书服务
        * @param caller：通过GetInterface获取
        * @return bool 成功或失败
        */
        public static bool InitCAPlugin(string caller)
        {
            try
            {
                // The MethodCall endpoint is shared by every wrapper below; the function name
                // travels inside the request body instead of the URL.
                string host = m_LocalHost + "MethodCall";

                // The constructor stores caller in MethodCall, and InitCAPluginMethodCall's
                // constructor adds one empty parameter, so PARAMS[0] exists here.
                InitCAPluginRequest request = new InitCAPluginRequest(caller);
                request.usercode = m_UserCode;
                InitCAPluginMethodCallParamsValue value = new InitCAPluginMethodCallParamsValue();
                // The settings object becomes a JSON string held as that parameter's value, so the
                // request embeds JSON inside JSON.
                request.MethodCall.PARAMS[0].value = JsonConvert.SerializeObject(value);
                string method = JsonConvert.SerializeObject(request);
                // Json.NET writes the field name PARAMS unchanged, and this replacement renames
                // the quoted key followed by a colon to params.
                method = method.Replace("\"PARAMS\":", "\"params\":");

                string jsonParam = "value=" + method ?? "";

                string urlPath = "";
                string callResult = HttpPost(urlPath, host, jsonParam);
                if (!string.IsNullOrEmpty(callResult))
                {
                    CommonResponseMsg responseObj = JsonConvert.DeserializeObject<CommonResponseMsg>(callResult);
                    // Success means errorCode 0. A reply with no value member keeps
                    // CommonResponseMsg's default value object, whose errorCode is 0; an explicit
                    // null value throws into the catch and gives false.
                    return responseObj.value.errorCode == 0;
                }

                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /**
        * @brief:
        * 获取证书名称
        * @param caller：通过GetInterface获取
        * @return string 证书名称
        */
        public static string GetCAName(string caller)
        {
            string caName = "";
            try
            {
                string host = m_LocalHost + "MethodCall";

                // Each of the four certificate getters sends this same TG_GetCertList request and
                // differs only in the field it takes from the reply, so each call is a separate
                // round trip.
                GetCertListRequest request = new GetCertListRequest(caller);
                request.usercode = m_UserCode;
                GetCertListMethodCallParamsValue value = new GetCertListMethodCallParamsValue();
                request.MethodCall.PARAMS[0].value = JsonConvert.SerializeObject(value);
                string method = JsonConvert.SerializeObject(request);
                method = method.Replace("\"PARAMS\":", "\"params\":");

                string jsonParam = "value=" + method ?? "";

                string urlPath = "";
                string callResult = HttpPost(urlPath, host, jsonParam);
                if (!string.IsNullOrEmpty(callResult))
                {
                    GetCertListResponse retObj = JsonConvert.DeserializeObject<GetCertListResponse>(callResult);
                    // Only the first certificate is used. An empty list leaves the result empty,
                    // and a null value member throws into the catch, which also returns an empty
                    // string.
                    if (retObj != null && retObj.value.certData.Count > 0)
                    {
                        caName = retObj.value.certData[0].certSubjectCn;
                    }
                }

                return caName;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }



        }

        /**
        * @brief:
        * 获取encCert
        * @param caller：通过GetInterface获取
        * @return string encCert
        */
        public static string GetEncCert(string caller)
        {
            string encCert = "";
            try
            {
                string host = m_LocalHost + "MethodCall";

                GetCertListRequest request = new GetCertListRequest(caller);
                request.usercode = m_UserCode;
                GetCertListMethodCallParamsValue value = new GetCertListMethodCallParamsValue();
                request.MethodCall.PARAMS[0].value = JsonConvert.SerializeObject(value);
                string method = JsonConvert.SerializeObject(request);
                method = method.Replace("\"PARAMS\":", "\"params\":");

                string jsonParam = "value=" + method ?? "";

                string urlPath = "";
                string callResult = HttpPost(urlPath, host, jsonParam);
                if (!string.IsNullOrEmpty(callResult))
                {
                    GetCertListResponse retObj = JsonConvert.DeserializeObject<GetCertListResponse>(callResult);
                    if (retObj != null && retObj.value.certData.Count > 0)
                    {
                        // EncryptString later uses this Base64 certificate as the single envelope
                        // receiver.
                        encCert = retObj.value.certData[0].encryptCertBase64;
                    }
                }

                return encCert;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }


        }

        /**
        * @brief:
        * 获取证书公钥
        * @param caller：通过GetInterface获取
        * @return string 公钥
        */
        public static string GetCertPubKey(string caller)
        {
            string certPubKey = "";
            try
            {
                string host = m_LocalHost + "MethodCall";

                GetCertListRequest request = new GetCertListRequest(caller);
                request.usercode = m_UserCode;
                GetCertListMethodCallParamsValue value = new GetCertListMethodCallParamsValue();
                request.MethodCall.PARAMS[0].value = JsonConvert.SerializeObject(value);
                string method = JsonConvert.SerializeObject(request);
                method = method.Replace("\"PARAMS\":", "\"params\":");

                string jsonParam = "value=" + method ?? "";

                string urlPath = "";
                string callResult = HttpPost(urlPath, host, jsonParam);
                if (!string.IsNullOrEmpty(callResult))
                {
                    GetCertListResponse retObj = JsonConvert.DeserializeObject<GetCertListResponse>(callResult);
                    if (retObj != null && retObj.value.certData.Count > 0)
                    {
                        // The key is returned exactly as the service sends it, with no decoding.
                        certPubKey = retObj.value.certData[0].certDerPubkey;
                    }
                }

                return certPubKey;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }


        }

        /**
        * @brief:
        * 获取Cert序列号
        * @param caller：通过GetInterface获取
        * @return string 证书序列号
        */
        public static string GetCertSerial(string caller)
        {
            string certSerial = "";
            try
            {
                string host = m_LocalHost + "MethodCall";

                GetCertListRequest request = new GetCertListRequest(caller);
                request.usercode = m_UserCode;
                GetCertListMethodCallParamsValue value = new GetCertListMethodCallParamsValue();
                request.MethodCall.PARAMS[0].value = JsonConvert.SerializeObject(value);
                string method = JsonConvert.SerializeObject(request);
                method = method.Replace("\"PARAMS\":", "\"params\":");

                string jsonParam = "value=" + method ?? "";

                string urlPath = "";
                string callResult = HttpPost(urlPath, host, jsonParam);
                if (!string.IsNullOrEmpty(callResult))
                {
                    GetCertListResponse retObj = JsonConvert.DeserializeObject<GetCertListResponse>(callResult);
                    if (retObj != null && retObj.value.certData.Count > 0)
                    {
                        // The serial comes from the first listed certificate, as in the other
                        // three getters.
                        certSerial = retObj.value.certData[0].certSerial;
                    }
                }

                return certSerial;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }


        }

        /**
        * @brief:
        * 数字信封加密明文
        * @param key：数字信封原始明文
        * @param caller：通过GetInterface获取
        * @param encCert：通过GetEncCert获取
        * @return string 数字信封
        */
        public static string EncryptString(string key, string caller, string encCert)
        {
            string envelop = string.Empty;
            try
            {
                string host = m_LocalHost + "MethodCall";

                EncryptDataRequest EncryptDataRequest = new EncryptDataRequest();
                EncryptDataRequest.MethodCall.caller = caller;
                EncryptDataRequest.usercode = m_UserCode;

                // The key to protect becomes the first parameter.
                EncryptDataMethodCallParams encKey = new EncryptDataMethodCallParams();
                encKey.value = key;
                EncryptDataRequest.MethodCall.PARAMS.Add(encKey);

                EncryptDataMethodCallParamsValue valueObj = new EncryptDataMethodCallParamsValue();
                Receiver receiver = new Receiver();
                receiver.encCertB64 = encCert;
                valueObj.receiverList.Add(receiver);

                // The second parameter carries the receiver settings as JSON: version 6 and one
                // receiver holding encCert.
                EncryptDataMethodCallParams recievers = new EncryptDataMethodCallParams();
                recievers.value = JsonConvert.SerializeObject(valueObj);
                EncryptDataRequest.MethodCall.PARAMS.Add(recievers);


                string method = JsonConvert.SerializeObject(EncryptDataRequest);
                method = method.Replace("\"PARAMS\":", "\"params\":");

                string jsonParam = "value=" + method ?? "";

                string urlPath = "";
                string callResult = HttpPost(urlPath, host, jsonParam);
                if (!string.IsNullOrEmpty(callResult))
                {
                    EncryptDataResponce responce = JsonConvert.DeserializeObject<EncryptDataResponce>(callResult);
                    // A nonzero errorCode leaves the result empty and errorMsg is dropped, so a
                    // service error and a network failure both come back as an empty string.
                    if (responce.value.errorCode == 0)
                    {
                        envelop = responce.value.digitalEnvelopeB64;
                    }
                }

                return envelop;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }


        }

        /**
        * @brief:
        * 解密数字信封
        * @param envelop：数字信封
        * @param caller：通过GetInterface获取
        * @return string 数字信封原始明文
        */
        public static string DecryptString(string envelop, string caller)
        {
            string ret = string.Empty;
            try
            {
                string host = m_LocalHost + "MethodCall";

                DecryptDataRequest request = new DecryptDataRequest();
                request.MethodCall.caller = caller;
                request.usercode = m_UserCode;

                DecryptDataMethodCallParams encKey = new DecryptDataMethodCallParams();
                encKey.value = envelop;
                // The envelope is the only parameter of this call.
                request.MethodCall.PARAMS.Add(encKey);

                string method = JsonConvert.SerializeObject(request);
                method = method.Replace("\"PARAMS\":", "\"params\":");

                string jsonParam = "value=" + method ?? "";

                string urlPath = "";
                string callResult = HttpPost(urlPath, host, jsonParam);
                if (!string.IsNullOrEmpty(callResult))
                {
                    DecryptDataResponce responce = JsonConvert.DeserializeObject<DecryptDataResponce>(callResult);
                    if (responce.value.errorCode == 0)
                    {
                        // outDataB64 is returned still Base64-encoded; no decoding is done here.
                        ret = responce.value.receiverInfo.outDataB64;
                    }
                }

                return ret;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }

        }

        #endregion
    }
}
