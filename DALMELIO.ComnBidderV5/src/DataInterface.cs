/*
 * Exposes the current bid model, read from DataModel<DModel>.Current, as values shaped for export.
 * These include bidder names that depend on whether the bid is a consortium bid, filtered file
 * lists for each envelope and for the bill list, and booleans written as lowercase strings. Each
 * property reads the shared current model on every access, so it reflects the model's state when
 * read rather than a stored copy. The IP address override tries several external endpoints in
 * order and returns the first dotted four-number address found, or an empty string.
 */
using DALMELIO.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// 投标文件 2.1.0.C  投标人提交的投标文件
    /// </summary>
    public class DataInterfaceModel : DataInterfaceModelBase
    {
        public DModel DM
        {
            get
            {
                return DataModel<DModel>.Current;
            }
        }

        public string 投标单位名称_无联合体
        {
            get
            {
                return DataModel<DModel>.Current.投标单位信息.投标单位名称;
            }
        }

        public string 投标单位名称_联合体名称
        {
            get
            {
                // A consortium bid reports the consortium name; otherwise the single bidder's own
                // name is used.
                return DataModel<DModel>.Current.投标单位信息.是否联合体投标 ? DataModel<DModel>.Current.投标单位信息.联合体名称 : DataModel<DModel>.Current.投标单位信息.投标单位名称;
            }
        }

        public string 投标单位名称_牵头单位
        {
            get
            {
                // For a consortium this is the member whose role is exactly "牵头人"; if no member
                // has that role the result is null.
                return DataModel<DModel>.Current.投标单位信息.是否联合体投标 ? DataModel<DModel>.Current.投标单位信息.联合体列表.FirstOrDefault(p => p.角色 == "牵头人")?.单位名称 : DataModel<DModel>.Current.投标单位信息.投标单位名称;
            }
        }

        public List<G7联合体成员> 联合体列表
        {
            get
            {
                // Members with an empty name are dropped, and a non-consortium bid gets a new
                // empty list, so callers never receive null here.
                return DataModel<DModel>.Current.投标单位信息.是否联合体投标 ? DataModel<DModel>.Current.投标单位信息.联合体列表.Where(p => !string.IsNullOrEmpty(p.单位名称)).ToList() : new List<G7联合体成员>() { };
            }
        }

        public List<G7节点> 一信封投标文件
        {
            get
            {
                // Only visible nodes whose output file already exists on disk are kept, so a node
                // that has not been generated yet is left out; each read builds a new list.
                return DataModel<DModel>.Current.一信封投标文件.Where(p => p.IsVisible && System.IO.File.Exists(p.OutputFilePath())).ToList();
            }
        }
        public List<G7节点> 二信封投标文件
        {
            get
            {
                return DataModel<DModel>.Current.二信封投标文件.Where(p => p.IsVisible && System.IO.File.Exists(p.OutputFilePath())).ToList();
            }
        }


        public List<清单文件> 投标清单
        {
            get
            {
                return DataModel<DModel>.Current.投标清单.Where(p => p.IsVisible && System.IO.File.Exists(p.OutputFilePath())).ToList();
            }
        }

        public string 是否分包投标
        {
            get
            {
                // bool.ToString gives "True" or "False", and lowering it yields "true" or "false".
                return DataModel<DModel>.Current.投标信息.是否分包投标.ToString().ToLower();
            }
        }

        public string 分包比例类型
        {
            get
            {
                // Null when the bid is not subcontracted, whatever value is stored in the model.
                return DataModel<DModel>.Current.投标信息.是否分包投标 ? DataModel<DModel>.Current.投标信息.分包比例类型 : null;
            }
        }

        public string 企业类型
        {
            get
            {
                // Enterprise type is only reported for single bidders; the consortium ratio type
                // below is the counterpart and is null otherwise.
                return DataModel<DModel>.Current.投标单位信息.是否联合体投标 ? null : DataModel<DModel>.Current.投标信息.企业类型;
            }
        }
        public string 联合体小微比例类型
        {
            get
            {
                return DataModel<DModel>.Current.投标单位信息.是否联合体投标 ? DataModel<DModel>.Current.投标信息.联合体小微比例类型 : null;
            }
        }

        /// <summary>
        /// Starts as an empty list and nothing in this class fills it.
        /// </summary>
        public List<MFile> 文件组成列表
        {
            get;
            set;
        } = new List<MFile>();
        public override string IP地址
        {
            get
            {
                //从外网获取
                return this.GetExternalIP();
            }
        }
        /// <summary>
        /// Any exception from GetIP is swallowed, so the caller gets an empty string instead of an
        /// error.
        /// </summary>
        private string GetExternalIP()
        {
            string ip = string.Empty;
            //尝试从外网获取ip
            string[] urlArray = new string[]{
                "http://myip.fireflysoft.net",              // 获取外网ip源
                "http://rec.ipsource.example/getip.php", // 获取外网ip源
                "http://www.ipsource.example/getip.php", // 获取外网ip源
            };
            try
            {

                ip = GetIP(urlArray);

            }
            catch (Exception)
            {
            }
            return ip;
        }

        private string GetIP(string[] addrList)
        {
            string ip = "";
            int c = 0;
            // Endpoints are tried in order: an empty response or one with no match moves on to the
            // next, and the first match ends the loop; if none succeeds, "" is returned.
            while (c < addrList.Length)
            {
                string data = HttpGetData(addrList[c], Encoding.UTF8);
                if (string.IsNullOrEmpty(data))
                {
                    c++;
                    continue;
                }
                // Matches four dot-separated numbers, each limited to the range 0 to 255; it is
                // not anchored, so the first such run anywhere in the response body is taken.
                string reg = @"(?:(?:(25[0-5])|(2[0-4]\d)|((1\d{2})|([1-9]?\d)))\.){3}(?:(25[0-5])|(2[0-4]\d)|((1\d{2})|([1-9]?\d)))";

                Match m = Regex.Match(data, reg);
                if (m.Success)
                {
                    ip = m.Value;
                    break;
                }
                c++;
            }
            return ip;
        }

        /// <summary>
        /// Sends a GET and reads the whole body with the given encoding; on any exception it logs
        /// the URL through ServiceManager.LogError and returns an empty string, which GetIP treats
        /// as a miss.
        /// </summary>
        public string HttpGetData(string url, Encoding encode)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                request.ContentType = "application/json;charset=UTF-8";

                //获取服务器返回
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                //获取HTTP返回数据
                System.IO.Stream stream = response.GetResponseStream();
                System.IO.StreamReader sr = new System.IO.StreamReader(stream, encode);
                string str = sr.ReadToEnd();
                sr.Close();
                stream.Close();
                request.GetResponse().Close();
                request.Abort();
                return str;

            }
            catch (Exception)
            {
                ServiceManager.LogError(new Exception($"获取外网IP接口地址{url}访问异常！"));
                return string.Empty;
            }
        }

    }

    /// <summary>
    /// Holds an identifier, name, path and MD5 string for one entry of 文件组成列表.
    /// </summary>
    public class MFile
    {
        public string 标识 { get; set; }

        public string 名称 { get; set; }
        public string 文件路径 { get; set; }
        public string MD5 { get; set; }
    }
}
