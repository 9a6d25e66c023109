/*
 * Posts the channel's identifiers and a numeric status to a remote close endpoint, returns whether
 * the reply's success field is true, and clears caches on every outcome.
 */
using System;
using DALMELIO.Framework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace DALMELIO.Security.DRAVETIA
{
    public partial class SecurityService:ISecurity,IRegionService
    {
        public bool Close(bool status)
        {
            // true is sent as channelStatus 1, false as 2.
            int _Status = status ? 1 : 2;
            bool flag= false;
            try
            {
                string resultStr = HtmlRequstHelper.PostUrl(URL + "/app/v2/scan/closeChannel", "{\"appId\":\"" + appId + "\",\"subjectId\":\"" + _SubjectId + "\",\"channelId\":\"" + _ChannelId + "\",\"channelStatus\":\"" + _Status + "\",\"qrCode\":\"" + _QRCODE + "\"}");
                dynamic model = JsonConvert.DeserializeObject<JObject>(resultStr);
                // A null reply leaves flag false.
                if (model != null)
                {
                    if (Convert.ToBoolean(model.success))
                        flag = true;
                }
                CleanCaches();
            }
            catch {
                // Any exception, including a failed post or parse, still clears caches and returns
                // false.
                CleanCaches();
                flag = false;
            }
            return flag;
        }
    }
}
