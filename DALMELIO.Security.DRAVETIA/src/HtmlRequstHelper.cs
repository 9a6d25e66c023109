/*
 * Sends JSON bodies by HTTP POST and polls the same endpoint once a second until the parsed reply
 * meets a stop condition. PostUrl is the single transport: it checks connectivity, writes the
 * UTF-8 body, reads the whole reply as text and logs both sides under one request id. The polling
 * methods call it in a loop, parse each reply into a JObject, and either return or throw once
 * their time limit (120 s or 30 s) has passed. Every call blocks the calling thread for the whole
 * polling period.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Diagnostics;
using DALMELIO.Framework;

namespace DALMELIO.Security.DRAVETIA
{
    public static class HtmlRequstHelper
    {
        /// <summary>
        /// Windows connectivity check; when it returns false, PostUrl throws before any request
        /// object is built.
        /// </summary>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(int Description, int ReservedValue);


        //发送请求
        public static string PostUrl(string url, string postData)
        {
            //检查网络
            if (!InternetGetConnectedState(0, 0))
            {
                throw new NetworkException("网络异常，请检查！");
            }

            // The id joins the managed thread id and a millisecond timestamp, so the request and
            // response log lines of one call can be matched; two calls on one thread within the
            // same millisecond share an id.
            string requestId = string.Format("{0}-{1}", Thread.CurrentThread.ManagedThreadId, DateTime.Now.ToString("yyyyMMddHHmmssfff"));

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "post";
            request.ContentType = "application/json";
            request.Referer = "";
            byte[] postBytes = Encoding.UTF8.GetBytes(postData);
            // ContentLength counts bytes, not characters: a two-character Chinese body is six
            // UTF-8 bytes.
            request.ContentLength = postBytes.Length;

            //向服务器写入数据

            Stream requestStream = request.GetRequestStream();
            Debug.WriteLine(string.Format("WebRequest[{0}:{1}]请求数据：{2}", requestId, url, postData));
            if (ServiceManager.IsDebug)
                ServiceManager.LogDebug(string.Format("WebRequest[{0}:{1}]请求数据：{2}", requestId, url, postData));
            // The body must be fully written and the stream closed before GetResponse, which sends
            // the request.
            requestStream.Write(postBytes, 0, postBytes.Length);
            requestStream.Close();

            //发送请求并获取相应回应数据
            using (WebResponse response = request.GetResponse())
            {
                try
                {
                    //直到request.GetResponse()程序才开始向目标网页发送Post请求
                    using (StreamReader responseStream = new StreamReader(response.GetResponseStream()))
                    {

                        //返回结果网页（html）代码
                        string dataBack = responseStream.ReadToEnd();

                        String reHTML = dataBack.ToString();
                        Debug.WriteLine(string.Format("WebRequest[{0}:{1}]响应数据：{2}", requestId, url, reHTML));
                        if (ServiceManager.IsDebug)
                            ServiceManager.LogDebug(string.Format("WebRequest[{0}:{1}]响应数据：{2}", requestId, url, reHTML));
                        // The raw text is returned without inspecting it; HTTP error statuses
                        // surface as exceptions from GetResponse instead.
                        return reHTML;


                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public static Object HtmlRequestForQRCodeStatus(string url, string postData)
        {
            string result = PostUrl(url, postData);
            // The reply is parsed and returned as a JObject with no check of its fields.
            var item = JsonConvert.DeserializeObject<JObject>(result);

            return item;
        }

        public static Object HtmlRequestForDynamic(string url, string postData)
        {
            dynamic item = null;

            // code is only updated on a successful reply with non-null data, so a failed reply
            // leaves the previous value in place.
            var code = "";

            DateTime now = DateTime.Now;

            while (true)
            {
                string result = PostUrl(url, postData);
                item = JsonConvert.DeserializeObject<JObject>(result);
                // A reply that is not successful skips straight to the timeout check and the next
                // poll.
                if (item != null && Convert.ToBoolean(item["success"]) == true)
                {
                    var state = item["data"];

                    if (state == null)
                    {
                        // A successful reply with null data ends polling at once and is returned
                        // as is.
                        break;
                    }
                    // The top-level "code" is read, not one under "data"; the value "0" ends the
                    // loop.
                    code = Convert.ToString(item["code"]);
                }
                if (code == "0")
                {
                    break;
                }

                TimeSpan timeSpan = DateTime.Now.Subtract(now);
                // Elapsed time is measured from before the first request, so slow requests count
                // toward the 120 s limit.
                if (timeSpan.TotalSeconds > 120)
                    throw new Exception("操作超时，请重试！");//超过两分钟，认为用户没操作
                //返回的结果正常，则继续

                Thread.Sleep(1000);
            }

            return item;
        }

        

        public static Object HtmlRequestForSignOnlyDynamic(string url, string postData, string fileMD5)
        {
            dynamic item = null;

            // Starting at "0", a first reply that fails is compared as "0" against fileMD5 and
            // polling continues unless fileMD5 is "0".
            var code = "0";

            DateTime now=DateTime.Now;

            while (true)
            {
                string result = PostUrl(url, postData);
                item = JsonConvert.DeserializeObject<JObject>(result);
                if (item != null && Convert.ToBoolean(item["success"]) == true)
                {
                    var data = item["data"];

                    if (data == null)
                    {
                        break;
                    }
                    // Polling stops once the server's fileDigest equals fileMD5 exactly; the
                    // comparison is ordinal and case-sensitive.
                    code = Convert.ToString(item["data"]["fileDigest"]);
                }

                if (code == fileMD5)
                {
                    break;
                }

                var timeSpan = DateTime.Now.Subtract(now);
                if (timeSpan.TotalSeconds > 30)
                    throw new Exception("操作超时，请重试！");//超过30s，认为用户没操作

                //返回的结果正常，则继续

                Thread.Sleep(1000);
            }

            return item;
        }

        public static string HtmlRequestForDecodeDynamic(string url, string postData, List<String> encryptedSecrets)
        {
            dynamic item = null;
            var requestTime = DateTime.Now;

            while (true)
            {
                string result = PostUrl(url, postData);
                item = JsonConvert.DeserializeObject<JObject>(result);
                if (item != null && Convert.ToBoolean(item["success"]) == true)
                {
                    var data = item["data"];

                    if (data == null)
                    {
                        break;
                    }

                    // Only the first decryptList entry whose encryptFileDigest appears in
                    // encryptedSecrets is used; a list with no match keeps polling.
                    if (item["data"]["decryptList"] != null && Convert.ToBoolean(item["success"]))
                    {
                        foreach (var secret in item["data"]["decryptList"])
                        {
                            if (encryptedSecrets.Contains(secret["encryptFileDigest"].ToString()))
                            {
                                // decryptFileDigest is Base64 text decoded to UTF-8; invalid
                                // Base64 throws a FormatException out of the loop.
                                return Encoding.UTF8.GetString(Convert.FromBase64String(secret["decryptFileDigest"].ToString()));
                            }
                        }
                    }
                }

                var timeSpan = DateTime.Now.Subtract(requestTime);
                if (timeSpan.TotalSeconds > 30)
                    throw new Exception("操作超时，请重试！");//超过30s，认为用户没操作
                //返回的结果正常，则继续

                Thread.Sleep(1000);
            }

            // Reached only when a successful reply carries null data, giving an empty string
            // instead of a decoded value.
            return string.Empty;
        }

        

    }
}
