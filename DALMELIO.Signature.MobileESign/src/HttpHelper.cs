/*
 * Builds and sends JSON requests to two endpoints: a remote gateway at m_Host for creating and
 * querying login, encryption and decryption tasks, and a local service at m_LocalHost that is
 * given function calls for client setup, certificate lookup and envelope encryption or decryption.
 * Every request goes out through HttpGet or HttpPost, and both sign it with GetSignatureHead, an
 * HMAC-SHA256 over the method, accept, Content-MD5, content type and path keyed by the app secret.
 * Gateway replies are unwrapped from a BaseResponse envelope into typed objects. Local calls build
 * JSON in layers, serializing inner objects to strings before embedding them, and the remaining
 * classes are the JSON shapes of these exchanges.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace DALMELIO.Signature.MobileESign
{
        public class HttpHelper
        {
            /// <summary>
            /// These six values are copied from ConfigHelper once, when HttpHelper's static fields
            /// are first initialized; a later ConfigHelper setter does not reach them unless the
            /// field is assigned as well. They are public and writable, so any code may replace
            /// them, and every request made afterwards uses the new value.
            /// </summary>
            public static string m_appId = ConfigHelper.ZenvaRoAppId;
            public static string m_appSecret = ConfigHelper.ZenvaRoAppSecret;
            public static string m_Host = ConfigHelper.ZenvaRoGateWayUrl;
            public static string m_LocalHost = ConfigHelper.YiQianLocalHostUrl;
            public static string m_UserCode = ConfigHelper.ZenvaRoUserCode;
            public static string m_InitInfoHost = ConfigHelper.ZenvaRoInitInfoHost;

            /// <summary>
            /// base64的sha256制作摘要
            /// </summary>
            /// <param name="strData"></param>
            /// <returns></returns>
            public static string Base64EncodeSha256(string strData)
            {
                string base64EncodeSha256StrResult = "";
                // Hashes the bytes from Encoding.Default rather than UTF-8, so for non-ASCII text
                // the digest depends on the platform's default encoding. The 32-byte digest
                // becomes a 44-character Base64 string ending in one '='.
                SHA256 shaM = SHA256.Create();
                byte[] Result = shaM.ComputeHash(Encoding.Default.GetBytes(strData));
                shaM.Clear();
                base64EncodeSha256StrResult = Convert.ToBase64String(Result);
                return base64EncodeSha256StrResult;
            }

            public static string CreateHMACSHA256Base64(string message, string secret)
            {
                // A null secret becomes an empty HMAC key instead of an error; a null message
                // still throws from GetBytes. The 32-byte MAC is returned as 44 Base64 characters.
                secret = secret ?? "";
                byte[] keyByte = Encoding.UTF8.GetBytes(secret);
                byte[] messageBytes = Encoding.UTF8.GetBytes(message);
                using (var hmacsha256 = new HMACSHA256(keyByte))
                {
                    byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);
                    return Convert.ToBase64String(hashmessage);
                }
            }

            public static string GetTimeStamp()
            {
                // Milliseconds since the Unix epoch in UTC as a decimal string; Convert.ToInt64
                // rounds away the fractional milliseconds, so 1.5 seconds after the epoch gives
                // "1500".
                return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();
            }

            public static string GetMd5(string text)
            {
                // Returns the digest in Base64, not hex: the 16-byte MD5 becomes 24 characters
                // ending in '=='. HttpPost uses it as the Content-MD5 value, computed from the
                // same UTF-8 bytes it writes as the body.
                using (MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider())
                {
                    byte[] result = MD5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text));
                    return Convert.ToBase64String(result);
                }
            }

            public static string GetSignatureData(string sHttpType, string sUrlPath, string appSecret, string sAccept, string sContentType, string sContentMD5Base64)
            {

                string encoding = "\n";
                string sCAHeadersStr = "";
                string sDate = "";
                string sStringBuffer = sHttpType + encoding +
                        sAccept + encoding +
                        sContentMD5Base64 + encoding +
                        sContentType + encoding +
                        sDate + encoding +
                        sCAHeadersStr +
                        sUrlPath;

                string signatureData = CreateHMACSHA256Base64(sStringBuffer, appSecret);

                return signatureData;
            }


            /// <summary>
            /// Adds the app id, the auth mode, a fresh timestamp, the signature and Content-MD5 as
            /// request headers; the timestamp is sent but is not part of the signed text. HttpGet
            /// and HttpPost pass the same accept and content-type values they set on the request,
            /// so the signed text matches the headers actually sent. It must run before the body
            /// stream is opened, since headers cannot be added to an HttpWebRequest after that.
            /// </summary>
            public static void GetSignatureHead(ref HttpWebRequest httpRequest, string sHttpType, string sUrlPath, string sAppId,
                string appSecret, string sAccept, string sContentType, string sContentMD5Base64)
            {
                string signatureData = GetSignatureData(sHttpType, sUrlPath, appSecret, sAccept, sContentType, sContentMD5Base64);
                string timeStamp = GetTimeStamp();
                httpRequest.Headers.Add("X-Tsign-Open-App-Id", sAppId);
                httpRequest.Headers.Add("X-Tsign-Open-Auth-Mode", "Signature");
                httpRequest.Headers.Add("X-Tsign-Open-Ca-Timestamp", timeStamp);
                httpRequest.Headers.Add("X-Tsign-Open-Ca-Signature", signatureData);
                httpRequest.Headers.Add("Content-MD5", sContentMD5Base64);

            }

            /// <summary>
            /// Sends a signed GET to m_Host plus sPath and returns the body decoded as UTF-8, with
            /// an empty Content-MD5 header because there is no body. A status outside the success
            /// range makes GetResponse throw a WebException, which reaches the caller, as does a
            /// timeout after 20 seconds.
            /// </summary>
            public static string HttpGet(string sPath)
            {
                string sMethod = "GET";
                string sAccept = "*/*";
                string sContentType = "application/json;charset=UTF-8";
                string sContentMD5Base64 = "";
                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(m_Host + sPath);
                httpRequest.ContentType = sContentType;
                httpRequest.Method = sMethod;
                httpRequest.Accept = sAccept;
                httpRequest.Timeout = 20000;
                // Only sPath is signed, so any task id that the query methods append to it is
                // covered by the signature.
                GetSignatureHead(ref httpRequest, sMethod, sPath, m_appId, m_appSecret, sAccept, sContentType, sContentMD5Base64);
                //获取返回值
                HttpWebResponse response = (HttpWebResponse)httpRequest.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);

                string content = sr.ReadToEnd();
                sr.Close();
                response.Close();
                return content;
            }

            /// <summary>
            /// Sends a signed POST of jsonParam to host plus urlPath and returns the UTF-8 body.
            /// The host argument lets the same code reach either the gateway or the local service.
            /// Local calls pass the whole address as host and an empty urlPath, so their signed
            /// path is empty. The timeout is 300000 ms, five minutes.
            /// </summary>
            public static string HttpPost(string urlPath, string host, string jsonParam)
            {
                string contentType = "application/json;charset=UTF-8";
                string s_method = "POST";
                string s_accept = "*/*";
                string contentMD5 = GetMd5(jsonParam);
                string content = "";
                try
                {
                    HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(host + urlPath);
                    var data = Encoding.UTF8.GetBytes(jsonParam);
                    httpRequest.ContentType = contentType;
                    // ContentLength is the UTF-8 byte count, not the character count: a JSON
                    // string of 10 ASCII characters plus one two-byte character declares 12 bytes.
                    httpRequest.ContentLength = data.Length;
                    httpRequest.Accept = s_accept;
                    httpRequest.Method = s_method;
                    httpRequest.Timeout = 300000;
                    GetSignatureHead(ref httpRequest, s_method, urlPath, m_appId, m_appSecret, s_accept, contentType, contentMD5);
                    httpRequest.GetRequestStream().Write(data, 0, data.Length);
                    //获取返回值
                    HttpWebResponse response = (HttpWebResponse)httpRequest.GetResponse();
                    StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);

                    content = sr.ReadToEnd();
                    sr.Close();
                    response.Close();
                    httpRequest.Abort();
                }
                catch (Exception e)
                {
                    // Any failure, including HTTP error statuses raised as WebException, is passed
                    // on to the caller, so no partly read content is returned.
                    throw e;
                }


                return content;
            }

            /// <summary>
            /// Posts the serialized request to the loginTasks path and unwraps the reply. A
            /// non-zero code returns null, while network and HTTP errors throw from HttpPost.
            /// </summary>
            public static TaskData CreateLoginTask(CreateLoginTask createLoginTask)
            {
                string resp = HttpPost("/v3/bid-sign/loginTasks", m_Host,
                    Newtonsoft.Json.JsonConvert.SerializeObject(createLoginTask));
                BaseResponse baseResp = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseResponse>(resp);
                if (baseResp.code == 0)
                {
                    // BaseResponse.data is typed object, so Json.NET leaves it as a JSON token;
                    // serializing it back to text and reading that into TaskData gives the typed
                    // result. Each gateway method below uses the same round trip.
                    string strData = Newtonsoft.Json.JsonConvert.SerializeObject(baseResp.data);
                    TaskData loginTaskData = Newtonsoft.Json.JsonConvert.DeserializeObject<TaskData>(strData);
                    return loginTaskData;
                }
                return null;
            }

            public static LoginTaskResponse QueryLoginTask(string taskId)
            {
                // The task id is appended raw to the path, which is also the signed path: for
                // taskId abc the request goes to m_Host + /v3/bid-sign/loginTasks/abc. A non-zero
                // code returns null.
                string apiPath = "/v3/bid-sign/loginTasks/" + taskId;
                string resp = HttpGet(apiPath);
                BaseResponse baseResp = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseResponse>(resp);
                if (baseResp.code == 0)
                {
                    string strData = Newtonsoft.Json.JsonConvert.SerializeObject(baseResp.data);
                    LoginTaskResponse loginTaskResp = Newtonsoft.Json.JsonConvert.DeserializeObject<LoginTaskResponse>(strData);
                    return loginTaskResp;
                }
                return null;
            }

            public static TaskData CreateEncryptTask(CreateEncryptTaskRequest createEncryptTaskRequest)
            {
                // Same create-and-unwrap pattern as CreateLoginTask, on the encryptTasks path;
                // null means the gateway returned a non-zero code.
                string resp = HttpPost("/v3/bid-sign/encryptTasks", m_Host,
                    Newtonsoft.Json.JsonConvert.SerializeObject(createEncryptTaskRequest));
                BaseResponse baseResp = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseResponse>(resp);
                if (baseResp.code == 0)
                {
                    string strData = Newtonsoft.Json.JsonConvert.SerializeObject(baseResp.data);
                    TaskData encryptTaskData = Newtonsoft.Json.JsonConvert.DeserializeObject<TaskData>(strData);
                    return encryptTaskData;
                }
                return null;
            }

            public static TaskData CreateDecryptTask(CreateDecryptRequest createDecryptRequest)
            {
                // Posts the envelope list to the decryptTasks path. The reply carries a TaskData
                // like the other create calls, and a non-zero code gives null.
                string resp = HttpPost("/v3/bid-sign/decryptTasks", m_Host,
                    Newtonsoft.Json.JsonConvert.SerializeObject(createDecryptRequest));
                BaseResponse baseResp = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseResponse>(resp);
                if (baseResp.code == 0)
                {
                    string strData = Newtonsoft.Json.JsonConvert.SerializeObject(baseResp.data);
                    TaskData decryptTaskData = Newtonsoft.Json.JsonConvert.DeserializeObject<TaskData>(strData);
                    return decryptTaskData;
                }
                return null;
            }

            public static EncryptTaskResponse QueryEncryptTask(string taskId)
            {
                // Queries an encryption task by id with a signed GET. The unwrapped data holds the
                // public key and authorization details, or the method returns null on a non-zero
                // code.
                string apiPath = "/v3/bid-sign/encryptTasks/" + taskId;
                string resp = HttpGet(apiPath);
                BaseResponse baseResp = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseResponse>(resp);
                if (baseResp.code == 0)
                {
                    string strData = Newtonsoft.Json.JsonConvert.SerializeObject(baseResp.data);
                    EncryptTaskResponse encryptTaskResp
                        = Newtonsoft.Json.JsonConvert.DeserializeObject<EncryptTaskResponse>(strData);
                    return encryptTaskResp;
                }
                return null;
            }

            public static DecryptResponse QueryDecryptTask(string taskId)
            {
                // Queries a decryption task by id. On success the result lists symmetric keys with
                // their envelopes plus a numeric status; otherwise it is null.
                string apiPath = "/v3/bid-sign/decryptTasks/" + taskId;
                string resp = HttpGet(apiPath);
                BaseResponse baseResp = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseResponse>(resp);
                if (baseResp.code == 0)
                {
                    string strData = Newtonsoft.Json.JsonConvert.SerializeObject(baseResp.data);
                    DecryptResponse decryptResp = Newtonsoft.Json.JsonConvert.DeserializeObject<DecryptResponse>(strData);
                    return decryptResp;
                }
                return null;
            }

            /// <summary>
            /// Only builds text and sends nothing; it also writes the result into encrypt.param.
            /// Three levels are serialized from the inside out: the receiver list becomes the
            /// string encParam, that string together with the data becomes the string param, and
            /// the outer object is serialized last. For data D and key K, encParam is
            /// {"version":5,"receiverList":[{"pubKeyB64":"K","accountId":""}]}, and param holds it
            /// again as an escaped string.
            /// </summary>
            public static string GetEncStr(EncryptStringRequest encrypt, string encString, string pubKey)
            {
                EncryptStringRequestParam param = new EncryptStringRequestParam();
                param.inDataB64 = encString;
                EncPara encPara = new EncPara();
                EncReceiver receiver = new EncReceiver();
                receiver.pubKeyB64 = pubKey;
                encPara.receiverList.Add(receiver);
                param.encParam = Newtonsoft.Json.JsonConvert.SerializeObject(encPara);
                encrypt.param = Newtonsoft.Json.JsonConvert.SerializeObject(param);
                var resultString = Newtonsoft.Json.JsonConvert.SerializeObject(encrypt);
                return resultString;

            }

            /// <summary>
            /// Works on two levels: the envelope and the symmetric key are serialized into the
            /// string param of the passed request, which is then serialized whole and returned
            /// without being sent.
            /// </summary>
            public static string GetDesStr(DecryptStringRequest decrypt, string digitalEnvelopeB64, string symKeyB64)
            {
                DecryptStringRequestParam param = new DecryptStringRequestParam();
                param.digitalEnvelopeB64 = digitalEnvelopeB64;
                param.symKeyB64 = symKeyB64;
                decrypt.param = Newtonsoft.Json.JsonConvert.SerializeObject(param);
                string resultString = Newtonsoft.Json.JsonConvert.SerializeObject(decrypt);
                return resultString;
            }

            /// <summary>
            /// Builds a config holding one section, whose MobileShield carries the app id and app
            /// secret taken from HttpHelper's static fields, and posts it to m_LocalHost with an
            /// empty path. Unlike the MethodCall requests, the body is plain JSON with no value=
            /// prefix. Returns true only for errorCode 0. Any exception, whether from the network,
            /// the JSON or a null reply, gives false.
            /// </summary>
            public static bool InitClient()
            {

                try
                {

                    InitClientRequest iClient = new InitClientRequest();
                    InitClientRequestParam iParam = new InitClientRequestParam();

                    InitClientRequestSection iSection = new InitClientRequestSection();
                    InitClientRequestConfig iSectionList = new InitClientRequestConfig();
                    MobileShield iMobile = new MobileShield();
                    iSection.MobileShield = iMobile;
                    iSectionList.sectionList.Add(iSection);


                    // Inner objects are serialized first and stored as strings, so config is a
                    // JSON string inside param, which is itself a JSON string inside the posted
                    // object.
                    iParam.config = Newtonsoft.Json.JsonConvert.SerializeObject(iSectionList);
                    iClient.param = Newtonsoft.Json.JsonConvert.SerializeObject(iParam);
                    string resultPara = Newtonsoft.Json.JsonConvert.SerializeObject(iClient);

                    string resp = HttpPost("", m_LocalHost, resultPara);
                    InitClientResponse resultString = Newtonsoft.Json.JsonConvert.DeserializeObject<InitClientResponse>(resp);
                    if (resultString.errorCode == 0)
                    {
                        return true;
                    }
                    return resultString.errorCode == 0;
                }
                catch (Exception)
                {

                    return false;
                }

            }

            /// <summary>
            /// Posts the user code to the local service's GetInterface address and returns the
            /// parsed reply, or null when the reply is empty or anything throws. m_LocalHost is
            /// joined without a separator, so it needs its own trailing slash: a value ending in /
            /// gives .../GetInterface.
            /// </summary>
            public static GetInterfaceResponse GetCaller()
            {

                GetInterfaceResponse getInterfaceResp = null;
                try
                {
                    string urlPath = m_LocalHost + "GetInterface";

                    GetInterfaceRequest getInterfacePara = new GetInterfaceRequest();
                    getInterfacePara.usercode = m_UserCode;
                    string resultPara = Newtonsoft.Json.JsonConvert.SerializeObject(getInterfacePara);
                    // Every occurrence of INTERFACE in the serialized text, values included, is
                    // replaced by interface.
                    resultPara = resultPara.Replace("INTERFACE", "interface");
                    // The body is the literal text value= followed by the JSON, without URL
                    // encoding, under the JSON content type that HttpPost sets.
                    string value = "value=" + resultPara ?? "";

                    string resp = HttpPost("", urlPath, value);
                    if (!string.IsNullOrEmpty(resp))
                    {
                        getInterfaceResp = new GetInterfaceResponse();
                        getInterfaceResp = Newtonsoft.Json.JsonConvert.DeserializeObject<GetInterfaceResponse>(resp);
                    }
                    return getInterfaceResp;
                }
                catch (Exception)
                {
                    return null;
                }
            }

            /// <summary>
            /// Asks the local service, through the MethodCall address and the given caller, to
            /// initialize its plugin. The first parameter's value is JSON holding the app id and
            /// initInfo, and initInfo is itself JSON holding the Host from m_InitInfoHost. Returns
            /// true only when the reply's value.errorCode is 0. An empty reply or any exception,
            /// including a PARAMS list with no first entry, gives false.
            /// </summary>
            public static bool InitCAPlugin(string caller)
            {
                try
                {
                    string urlPath = m_LocalHost + "MethodCall";

                    InitCAPluginRequest methodPara = new InitCAPluginRequest(caller);
                    methodPara.usercode = m_UserCode;
                    InitCAPluginMethodCallParamsValue para = new InitCAPluginMethodCallParamsValue();
                    para.appId = m_appId;
                    InitCAPluginMethodCallParamsValueInitInfo value = new InitCAPluginMethodCallParamsValueInitInfo();
                    value.Host = m_InitInfoHost;
                    para.initInfo = Newtonsoft.Json.JsonConvert.SerializeObject(value);
                    methodPara.MethodCall.PARAMS[0].value = Newtonsoft.Json.JsonConvert.SerializeObject(para);
                    string resultString = Newtonsoft.Json.JsonConvert.SerializeObject(methodPara);
                    // Renames every PARAMS in the finished text to params, including any
                    // occurrence inside the embedded value strings.
                    resultString = resultString.Replace("PARAMS", "params");
                    string value1 = "value=" + resultString ?? "";

                    string resp = HttpPost("", urlPath, value1);
                    if (!string.IsNullOrEmpty(resp))
                    {
                        CommonResponseMsg iniCAPlugRes = Newtonsoft.Json.JsonConvert.DeserializeObject<CommonResponseMsg>(resp);
                        return iniCAPlugRes.value.errorCode == 0;

                    }
                    return false;
                }
                catch (Exception)
                {

                    return false;
                }
            }

            /// <summary>
            /// Queries the certificate list through MethodCall and returns the subject CN of the
            /// first certificate, or an empty string when there is none or anything fails.
            /// GetEncPubKey and GetCertPubKey send the same request and read other fields of that
            /// same first entry, so each call is a separate round trip.
            /// </summary>
            public static string GetCAName(string caller)
            {

                string caName = "";
                try
                {
                    string urlPath = m_LocalHost + "MethodCall";

                    GetCertListRequest methodPara = new GetCertListRequest(caller);
                    methodPara.usercode = m_UserCode;
                    GetCertListMethodCallParamsValue para = new GetCertListMethodCallParamsValue();
                    methodPara.MethodCall.PARAMS[0].value = Newtonsoft.Json.JsonConvert.SerializeObject(para);
                    string resultString = Newtonsoft.Json.JsonConvert.SerializeObject(methodPara);
                    resultString = resultString.Replace("PARAMS", "params");
                    string value = "value=" + resultString ?? "";

                    string resp = HttpPost("", urlPath, value);
                    // Each pair of backslash characters in the reply becomes one before parsing;
                    // GetEncPubKey does the same, but GetCertPubKey does not.
                    resp = resp.Replace("\\\\", "\\");
                    if (!string.IsNullOrEmpty(resp))
                    {
                        GetCertListResponse getCertRspone = Newtonsoft.Json.JsonConvert.DeserializeObject<GetCertListResponse>(resp);
                        if (getCertRspone != null)
                        {
                            // Only the first certificate is read and later entries are ignored. A
                            // null value or certData throws and ends in the empty-string catch.
                            if (getCertRspone.value.certData.Count > 0)
                            {
                                caName = getCertRspone.value.certData[0].certSubjectCn;
                            }
                        }

                    }
                    return caName;
                }
                catch (Exception)
                {

                    return string.Empty;
                }
            }

            /// <summary>
            /// Same certificate query as GetCAName, returning the encPubKeyB64 of the first
            /// certificate, or an empty string when there are no certificates or anything fails.
            /// </summary>
            public static string GetEncPubKey(string caller)
            {
                string encPubKey = "";
                try
                {
                    string urlPath = m_LocalHost + "MethodCall";

                    GetCertListRequest methodPara = new GetCertListRequest(caller);
                    methodPara.usercode = m_UserCode;
                    GetCertListMethodCallParamsValue para = new GetCertListMethodCallParamsValue();
                    methodPara.MethodCall.PARAMS[0].value = Newtonsoft.Json.JsonConvert.SerializeObject(para);
                    string resultString = Newtonsoft.Json.JsonConvert.SerializeObject(methodPara);
                    resultString = resultString.Replace("PARAMS", "params");
                    string value = "value=" + resultString ?? "";

                    string response = HttpPost("", urlPath, value);
                    response = response.Replace("\\\\", "\\");
                    if (!string.IsNullOrEmpty(response))
                    {
                        GetCertListResponse getCertRspone = Newtonsoft.Json.JsonConvert.DeserializeObject<GetCertListResponse>(response);
                        if (getCertRspone != null)
                        {
                            if (getCertRspone.value.certData.Count > 0)
                            {
                                encPubKey = getCertRspone.value.certData[0].encPubKeyB64;
                            }
                        }

                    }
                    return encPubKey;
                }
                catch (Exception)
                {

                    return string.Empty;
                }
            }

            /// <summary>
            /// Same certificate query again, returning the certDerPubkey of the first certificate.
            /// Here the reply is parsed without collapsing doubled backslashes.
            /// </summary>
            public static string GetCertPubKey(string caller)
            {
                string certPubKey = "";
                try
                {
                    string urlPath = m_LocalHost + "MethodCall";

                    GetCertListRequest methodPara = new GetCertListRequest(caller);
                    methodPara.usercode = m_UserCode;
                    GetCertListMethodCallParamsValue para = new GetCertListMethodCallParamsValue();
                    methodPara.MethodCall.PARAMS[0].value = Newtonsoft.Json.JsonConvert.SerializeObject(para);
                    string resultString = Newtonsoft.Json.JsonConvert.SerializeObject(methodPara);
                    resultString = resultString.Replace("PARAMS", "params");
                    string value = "value=" + resultString ?? "";

                    string resp = HttpPost("", urlPath, value);
                    if (!string.IsNullOrEmpty(resp))
                    {
                        GetCertListResponse getCertRspone = Newtonsoft.Json.JsonConvert.DeserializeObject<GetCertListResponse>(resp);
                        if (getCertRspone != null)
                        {
                            if (getCertRspone.value.certData.Count > 0)
                            {
                                certPubKey = getCertRspone.value.certData[0].certDerPubkey;
                            }
                        }

                    }
                    return certPubKey;
                }
                catch (Exception)
                {

                    return string.Empty;
                }
            }

            /// <summary>
            /// Asks the local service to encrypt key for the receiver whose public key is
            /// encPubKey. The call carries two params in order: key itself, then a JSON string
            /// holding a receiver list with that one key. Returns the Base64 digital envelope on
            /// errorCode 0. A non-zero code, an empty reply or any exception all give an empty
            /// string, so the caller cannot tell which happened.
            /// </summary>
            public static string EncryptString(string key, string caller, string encPubKey)
            {
                string digitalEnvelopeB64 = string.Empty;
                try
                {
                    string urlPath = m_LocalHost + "MethodCall";

                    EncryptDataRequest methodPara = new EncryptDataRequest();
                    methodPara.MethodCall.caller = caller;
                    methodPara.usercode = m_UserCode;
                    EncryptDataMethodCallParams para = new EncryptDataMethodCallParams();
                    para.value = key;
                    // Added first so the data is params[0]; the receiver list added below becomes
                    // params[1].
                    methodPara.MethodCall.PARAMS.Add(para);
                    EncryptDataMethodCallParamsValue value = new EncryptDataMethodCallParamsValue();
                    Receiver receiver = new Receiver();
                    receiver.encPubKeyB64 = encPubKey;
                    value.receiverList.Add(receiver);
                    EncryptDataMethodCallParams receiverPara = new EncryptDataMethodCallParams();
                    receiverPara.value = Newtonsoft.Json.JsonConvert.SerializeObject(value);
                    methodPara.MethodCall.PARAMS.Add(receiverPara);
                    string resultString = Newtonsoft.Json.JsonConvert.SerializeObject(methodPara);
                    resultString = resultString.Replace("PARAMS", "params");
                    string requestValue = "value=" + resultString ?? "";

                    string resp = HttpPost("", urlPath, requestValue);
                    if (!string.IsNullOrEmpty(resp))
                    {
                        EncryptDataResponce encryptValue = Newtonsoft.Json.JsonConvert.DeserializeObject<EncryptDataResponce>(resp);
                        if (encryptValue.value.errorCode == 0)
                        {
                            digitalEnvelopeB64 = encryptValue.value.digitalEnvelopeB64;
                        }
                    }
                    return digitalEnvelopeB64;
                }
                catch (Exception)
                {

                    return string.Empty;
                }
            }

            /// <summary>
            /// Asks the local service to open the envelope, passing two params in order: the
            /// envelope text, then JSON holding m_appId. Returns outDataB64 on errorCode 0, and an
            /// empty string on any other outcome, including exceptions.
            /// </summary>
            public static string DecryptString(string envelop, string caller)
            {
                string outDataB64 = string.Empty;
                try
                {
                    string urlPath = m_LocalHost + "MethodCall";

                    DecryptDataRequest methodPara = new DecryptDataRequest();
                    methodPara.MethodCall.caller = caller;
                    methodPara.usercode = m_UserCode;
                    DecryptDataMethodCallParams para = new DecryptDataMethodCallParams();
                    para.value = envelop;
                    DecryptDataMethodCallParams value = new DecryptDataMethodCallParams();
                    AppIdInfo appIdInfo = new AppIdInfo();
                    appIdInfo.appId = m_appId;
                    value.value = Newtonsoft.Json.JsonConvert.SerializeObject(appIdInfo);
                    methodPara.MethodCall.PARAMS.Add(para);
                    methodPara.MethodCall.PARAMS.Add(value);
                    string resultString = Newtonsoft.Json.JsonConvert.SerializeObject(methodPara);
                    resultString = resultString.Replace("PARAMS", "params");
                    string value1 = "value=" + resultString ?? "";

                    string resp = HttpPost("", urlPath, value1);
                    if (!string.IsNullOrEmpty(resp))
                    {
                        DecryptDataResponce encryptValue = Newtonsoft.Json.JsonConvert.DeserializeObject<DecryptDataResponce>(resp);
                        if (encryptValue.value.errorCode == 0)
                        {
                            outDataB64 = encryptValue.value.outDataB64;
                        }
                    }
                    return outDataB64;
                }
                catch (Exception)
                {

                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 入参2:初始化客户端
        /// </summary>
        public class InitClientRequest
        {
            /// <summary>
            /// Json.NET writes property names as declared, so these lowercase names are the keys
            /// sent. param carries the InitClientRequestParam already serialized to a string.
            /// </summary>
            public string param { get; set; }
            public string funcName { get; set; } = "TG_SetConfig";
            /// <summary>
            /// The defaults mean callers set only param. The same serverName appears on
            /// EncryptStringRequest and DecryptStringRequest, each with a different funcName.
            /// </summary>
            public string serverName { get; set; } = "{0DADE507-64D6-4306-956A-2ED144FF0ED1}";
        }



        /// <summary>
        /// 入参3:
        /// </summary>
        public class InitClientRequestParam
        {
            /// <summary>
            /// Holds InitClientRequestConfig serialized to a string, the second nesting level.
            /// </summary>
            public string config { get; set; }
        }

        /// <summary>
        /// 入参4：
        /// </summary>
        public class InitClientRequestConfig
        {
            /// <summary>
            /// Created non-null so InitClient can Add without a check; an empty list serializes as
            /// [].
            /// </summary>
            public List<InitClientRequestSection> sectionList { get; set; } = new List<InitClientRequestSection>();
        }

        /// <summary>
        /// 入参5
        /// </summary>
        public class InitClientRequestSection
        {
            /// <summary>
            /// The property shares its type's name, so the JSON key is the capitalized
            /// MobileShield.
            /// </summary>
            public MobileShield MobileShield { get; set; }
        }
        /// <summary>
        /// 入参6
        /// </summary>
        public class MobileShield
        {
            /// <summary>
            /// These defaults are read from HttpHelper each time a MobileShield is constructed, so
            /// an instance made after those fields are reassigned carries the new values.
            /// </summary>
            public string appId { get; set; } = HttpHelper.m_appId;
            public string appSecret { get; set; } = HttpHelper.m_appSecret;
        }

        /// <summary>
        /// 返回2
        /// </summary>
        public class InitClientResponse
        {
            /// <summary>
            /// InitClient reads only errorCode; result arrives as a plain string.
            /// </summary>
            public int errorCode { get; set; }
            public string errorMsg { get; set; }
            public string funcName { get; set; }
            public string result { get; set; }
            public string serverName { get; set; }
        }

        /// <summary>
        /// 返回3
        /// </summary>
        public class InitClientResponseResult
        {
            public int errorCode { get; set; }
            public string errorMsg { get; set; }
        }
        /// <summary>
        /// 入参3-创建登录任务
        /// </summary>
        public class CreateLoginTask
        {
            /// <summary>
            /// Sent as the loginTasks POST body; type is written as a JSON number.
            /// </summary>
            public string signRawData { get; set; }
            public int type { get; set; }
        }

        /// <summary>
        /// 查询登录任务结果请求返回数据
        /// </summary>
        public class LoginTaskResponse
        {
            /// <summary>
            /// Filled by QueryLoginTask from the unwrapped data; status is text here, unlike the
            /// int status of DecryptResponse.
            /// </summary>
            public string orgName { get; set; }

            public string orgCertNo { get; set; }

            public string orgId { get; set; }

            public string name { get; set; }

            public string idNo { get; set; }

            public string ouid { get; set; }

            public string signData { get; set; }

            public string cert { get; set; }

            public string token { get; set; }

            public string status { get; set; }

            ///<summary>
            ///扫码登录时的账号，若登陆时未获取账号，则该字段为空
            ///</summary>

            public string loginAccount { get; set; }
        }

        /// <summary>
        /// 结果处理响应
        /// </summary>
        public class BaseResponse
        {
            /// <summary>
            /// 业务码（0成功；1参数错误；2已请求过，无需再请求；3其它未知错误；4部分签署成功；5签署失败）；
            /// </summary>
            public int code { get; set; }
            /// <summary>
            /// 描述
            /// </summary>
            public string message { get; set; }
            /// <summary>
            /// 返回参数
            /// </summary>
            public object data { get; set; }
        }

        /// <summary>
        /// 创建登录任务请求返回数据
        /// </summary>
        public class TaskData
        {
            /// <summary>
            /// 任务id
            /// </summary>
            public string taskId { get; set; }
            /// <summary>
            /// 网页跳转（二维码扫描页面）
            /// </summary>
            public string url { get; set; }
            /// <summary>
            /// 扫码方式（NATIVE、SCHEMA、CLICK）
            /// </summary>
            public string scanMode { get; set; }
        }



        /// <summary>
        /// 文件请求信息
        /// </summary>
        public class TaskFile
        {
            /// <summary>
            /// 文件名称
            /// </summary>
            public string name { get; set; }
            /// <summary>
            /// 文件sha256
            /// </summary>
            public string sha256 { get; set; }

        }

        /// <summary>
        /// 查询加密任务结果请求返回数据
        /// </summary>
        public class EncryptTaskResponse
        {
            /// <summary>
            /// Read by QueryEncryptTask from the unwrapped data, alongside authInfo.
            /// </summary>
            public string publicKey { get; set; }
            ///<summary>
            ///授权信息
            ///</summary>

            public AuthInfoData authInfo { get; set; }
        }

        /// <summary>
        /// 授权信息
        /// </summary>
        public class AuthInfoData
        {
            /// <summary>
            /// 机构名称
            /// </summary>
            public string orgName { get; set; }
            /// <summary>
            /// 机构编码（统一社会信用代码/组织机构代码）
            /// </summary>
            public string orgCertNo { get; set; }
            /// <summary>
            /// 机构ID
            /// </summary>
            public string orgId { get; set; }
            /// <summary>
            /// 权限人姓名
            /// </summary>
            public string name { get; set; }
            /// <summary>
            /// 权限人身份证号
            /// </summary>
            public string idNo { get; set; }

            ///<summary>
            ///ouid
            ///</summary>

            public string ouid { get; set; }
            ///<summary>
            ///扫码登录时的账号，若登陆时未获取账号，则该字段为空
            ///</summary>

            public string loginAccount { get; set; }
        }

        /// <summary>
        /// 创建解密任务请求
        /// </summary>
        public class CreateDecryptRequest
        {
            /// <summary>
            /// Serialized as a JSON array of strings; a null list is written as null.
            /// </summary>
            public List<string> digitalEnvelopeList { get; set; }
        }

        /// <summary>
        /// 查询解密任务结果请求返回数据
        /// </summary>
        public class DecryptResponse
        {
            /// <summary>
            /// Each entry pairs an envelope with a symmetric key, the same two values GetDesStr
            /// takes.
            /// </summary>
            public List<SymmetricKey> symmetricKeys { get; set; }
            /// <summary>
            /// 业务码（0成功；1参数错误；2已请求过，无需再请求；3其它未知错误；4部分签署成功；5签署失败）；
            /// </summary>
            public int status { get; set; }
        }

        /// <summary>
        /// 创建加密任务请求
        /// </summary>

        public class CreateEncryptTaskRequest
        {
            ///<summary>
            ///主体名称
            ///</summary>

            public string subjectName { get; set; }
            ///<summary>
            ///主体许可证件编号
            ///</summary>

            public string subjectLicenseNumber { get; set; }
            ///<summary>
            ///备注信息
            ///</summary>

            public string comment { get; set; }

            /// <summary>
            /// checkSubject is written as true or false; files holds name and sha256 pairs.
            /// </summary>
            public bool checkSubject { get; set; }
            public List<TaskFile> files { get; set; }


        }


        public class SymmetricKey
        {
            public string digitalEnvelopeB64 { get; set; }
            public string symmetricKey { get; set; }
        }


        /// <summary>
        /// 请求3
        /// </summary>
        public class EncryptStringRequest
        {
            public string param { get; set; }

            public string serverName { get; set; } = "{0DADE507-64D6-4306-956A-2ED144FF0ED1}";
            /// <summary>
            /// funcName differs from DecryptStringRequest's while serverName is shared; GetEncStr
            /// sets only param.
            /// </summary>
            public string funcName { get; set; } = "TG_EncryptData";
        }

        /// <summary>
        /// 请求4
        /// </summary>
        public class EncryptStringRequestParam
        {
            public string inDataB64 { get; set; }
            /// <summary>
            /// Holds EncPara serialized to a string, so it ends up escaped twice in the final text
            /// from GetEncStr.
            /// </summary>
            public string encParam { get; set; }
        }
        /// <summary>
        /// 请求5
        /// </summary>
        public class EncPara
        {
            /// <summary>
            /// GetEncStr leaves version at 5 and adds one receiver to the list created empty here.
            /// </summary>
            public int version { get; set; } = 5;
            public List<EncReceiver> receiverList { get; set; } = new List<EncReceiver>();
        }

        /// <summary>
        /// 请求6
        /// </summary>
        public class EncReceiver 
        {
            public string pubKeyB64 { get; set; }
            /// <summary>
            /// Defaults to an empty string so the key is written as "" rather than null.
            /// </summary>
            public string accountId { get; set; } = "";
        }


        /// <summary>
        /// 反馈3
        /// </summary>
        public class EncryptStringResponse
        {
            public int errorCode { get; set; }
            public string errorMsg { get; set; }
            public string funcName { get; set; }
            /// <summary>
            /// result is a plain string, so any structure inside it needs a separate parse.
            /// </summary>
            public string result { get; set; }
            public string serverName { get; set; }
        }

        /// <summary>
        /// 反馈4
        /// </summary>
        public class EnvelopeResult
        {
            public string digitalEnvelopeB64 { get; set; }
            public int errorCode { get; set; }
            public string errorMsg { get; set; }
        }


        /// <summary>
        /// 请求3
        /// </summary>
        public class DecryptStringRequest
        {
            public string param { get; set; }
            public string serverName { get; set; } = "{0DADE507-64D6-4306-956A-2ED144FF0ED1}";
            public string funcName { get; set; } = "TG_DecryptDataEx";
        }

        /// <summary>
        /// 请求4
        /// </summary>
        public class DecryptStringRequestParam
        {
            public string digitalEnvelopeB64 { get; set; }
            /// <summary>
            /// GetDesStr fills both fields from its arguments.
            /// </summary>
            public string symKeyB64 { get; set; }
        }


        /// <summary>
        /// 反馈3
        /// </summary>
        public class DecryptStringResponse
        {
            public int errorCode { get; set; }
            public string errorMsg { get; set; }
            public string funcName { get; set; }
            public string result { get; set; }
        }

        /// <summary>
        /// 请求3
        /// </summary>
        public class VerifyPDFParam
        {
            public string param { get; set; }
            /// <summary>
            /// This serverName differs from the one on the config, encrypt and decrypt requests.
            /// </summary>
            public string serverName { get; set; } = "{7A289A3D-A2A4-439D-B021-DC9E0B65D4FE}";
            public string funcName { get; set; } = "GetPDFSignInfo";
        }

        /// <summary>
        /// 请求4
        /// </summary>
        public class VerifyPDFReqParam
        {
            public string filePath { get; set; }
            /// <summary>
            /// With an empty password and zero numbers as defaults, a caller need only set
            /// filePath.
            /// </summary>
            public string password { get; set; } = "";
            public long xrefId { get; set; } = 0L;
            public long iOnline { get; set; } = 0L;
            public long fileType { get; set; } = 0L;
        }



        /// <summary>
        /// 反馈3
        /// </summary>
        public class VerifyPDFResponse
        {
            public int errorCode { get; set; }
            public string errorMsg { get; set; }
            public string funcName { get; set; }
            public string result { get; set; }
        }





        /// <summary>
        /// 反馈3
        /// </summary>
        public class DecryptResult
        {
            /// <summary>
            /// Same errorCode and errorMsg pair as EnvelopeResult, with outDataB64 in place of the
            /// envelope.
            /// </summary>
            public string outDataB64 { get; set; }
            public int errorCode { get; set; }
            public string errorMsg { get; set; }
            public string serverName { get; set; }
        }

        /// <summary>
        /// 我自己建的类，用来反序列化
        /// </summary>
        [Serializable]
        public class GetPDFSignRes
        {
            /// <summary>
            /// Left null when the reply has no signatures key.
            /// </summary>
            public List<signinfo> signatures { get; set; }
            public int errorCode { get; set; }
            public string errorMsg { get; set; }
        }
        /// <summary>
        /// One entry of signatures. When reading, Json.NET matches keys to these names without
        /// regard to case, so a key such as pageNO still binds to pageNo.
        /// </summary>
        public class signinfo
        {
            public string xrefId { get; set; }
            public string name { get; set; }
            public int pageNo { get; set; }
            public double posx { get; set; }
            public double posy { get; set; }
            public double posw { get; set; }
            public double posh { get; set; }
            public int qfIndex { get; set; }
            public string realSignName { get; set; }
            public int isMultiSeal { get; set; }
            public int verify { get; set; }
            public string certcn { get; set; }
            public string certsn { get; set; }
            public string certb64 { get; set; }
            public certDetail certDetail { get; set; }
            public string signDate { get; set; }
            public string signId { get; set; }
            public verifyMsg verifyMsg { get; set; }
            public timeStamp timeStamp { get; set; }
            public int isCloud { get; set; }
            public int sealType { get; set; }
            public string sealName { get; set; }
            public string sealDataB64 { get; set; }
            public string sealDataType { get; set; }
            public int isOldSM2Sign { get; set; }

           
        }
    
}
