/*
 * Gets a signature for a hex digest from a remote signing endpoint and checks such signatures
 * locally with SM2 over SM3-preprocessed data. SignMD5 stores the signer's public key in
 * _SignPubKey, so that field holds the key from the latest successful call.
 */
using System;
using System.Dynamic;
using System.ComponentModel.Design;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Resources;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALMELIO.Framework;
using SansecUtils;
namespace DALMELIO.Security.DRAVETIA
{
	public partial class SecurityService : ISecurity, IRegionService
	{
		public string SignMD5(string md5)
		{
			// The hex digest is sent as Base64 of its raw bytes, e.g. "0aff" becomes bytes
			// 0x0A,0xFF, then "Cv8=".
			string fileDigest = Convert.ToBase64String(SecurityHelper.HexToBytes(md5));
			dynamic response = HtmlRequstHelper.HtmlRequestForSignOnlyDynamic(this.URL + "/app/v2/scan/getSignInfo", string.Concat(new string[]
			{
				"{\"appId\":\"",
				this.appId,
				"\",\"subjectId\":\"",
				this._SubjectId,
				"\",\"channelId\":\"",
				this._ChannelId,
				"\",\"fileDigest\":\"",
				fileDigest,
				"\",\"pollStatus\":\"0\"}"
			}), fileDigest);
			// Success needs both a zero code and a true success flag; otherwise the service
			// message is logged and an exception thrown.
			if (Convert.ToInt32(response["code"]) == 0 && Convert.ToBoolean(response["success"]))
			{
				// The response variable is reused to hold the parsed data object.
				response = JsonConvert.DeserializeObject<JObject>(Convert.ToString(response["data"]));
				this._SignPubKey = Convert.ToString(response["signPubKey"]);
				return Convert.ToString(response["signFileDigest"]);
			}
			ServiceManager.LogDebug(string.Format("获取签名信息getSignInfo：{0}", Convert.ToString(response["message"])));
			throw new Exception("获取签名信息失败");
		}

		public bool VerifySignMD5(string md5, string sign, string pkey)
		{
			bool result;
			try
			{
				IAsymKeyOperateUtil asymKeyOperateUtil = new SM2Impl();
				// The same decoded public key feeds both the SM3 preprocessing and the
				// verification.
				byte[] data = HashUtil.dataPreProcessSM3(Convert.FromBase64String(pkey), SecurityHelper.HexToBytes(md5));
				result = asymKeyOperateUtil.publicKeyVerifySignature(Convert.FromBase64String(pkey), data, Convert.FromBase64String(sign));
			}
			catch (Exception innerException)
			{
				// Any failure, such as malformed Base64, is rethrown with the original as inner
				// exception.
				throw new Exception("验证失败", innerException);
			}
			return result;
		}
	}
}
