/*
 * Drives a certificate token through the shared RS_CertSafeClass instance to encrypt and decrypt
 * text, sign and verify a file's MD5 hash, and read certificate and device details. Each public
 * operation follows the same order. It gets the container id from the token's user list, checks
 * login status, logs in with an empty PIN string if needed, and then makes one library call. Every
 * library call returns a JSON string whose "code" field is "0000" on success. The private wrappers
 * read the payload from "data" and otherwise throw with the code shown as a CodeEnum name.
 * Failures are wrapped again at each level, while IsLogin and VALLEMEX_VerifySign turn every
 * failure into false.
 */
using System;
using RS_CertSafeLib;
using Newtonsoft.Json;
using DALMELIO.Framework;

namespace DALMELIO.Security.MidaDor
{
    /// <summary>
    /// 加密、签名、验签帮助类 
    /// </summary>
    public static class CryptoHelper_VALLEMEX
    {
        #region 变量定义

        /// <summary>    
        /// 数字签名密钥
        /// </summary>
        private static short CAPICOM_DIGITAL_SIGNATURE_KEY_USAGE = 0x00000001;     // 数字签名密钥
        /// <summary>        
        /// 数字加密密钥
        /// </summary>
        private static short CAPICOM_DATA_ENCIPHERMENT_KEY_USAGE = 0x00000002;     // 数字加密密钥

        /// <summary>
        /// Single library instance built when the class is first used and shared by every wrapper
        /// below; it is public and assignable, so replacing it redirects all later token calls.
        /// </summary>
        public static RS_CertSafeClass rcSafeClass = new RS_CertSafeClass();

        #endregion

        #region 容器初始化与关闭

        /// <summary>
        /// 初始化容器
        /// </summary>
        public static bool InitService()
        {       
            // Performs no setup and returns true; the library object already exists through the
            // static field initializer.
            return true;
        }

        /// <summary>
        /// 关闭容器
        /// </summary>
        public static bool Close()
        {
            // The try block only sets the flag, so this returns true and leaves rcSafeClass as it
            // is.
            bool retValue = false;

            try
            {
                retValue = true;
            }
            catch
            {
                retValue = false;
            }

            return retValue;
        }


        #endregion

        #region 数据加密

        /// <summary>
        /// 数据加密
        /// </summary>
        /// <param name="text">需要加密的数据文本</param>
        public static string EncryptDatabyCert(string text)
        {
            // Logging in is needed here only to read the encipherment certificate; the encryption
            // call itself receives just the text and that certificate string, not the container
            // id.
            try
            {
                //获取介质容器唯一标识
                string containerId = getContainerId();
                // getContainerId throws on a library error rather than returning empty, so this
                // check only handles an empty selected list entry, which gives an empty result
                // instead of an exception.
                if (!String.IsNullOrEmpty(containerId))
                {
                    //通过容器唯一标识获取锁登录状态
                    if (IsLogin(containerId))
                    {
                        //通过容器唯一标识获取证书公钥
                        string certBase64 = getCert(containerId, "CAPICOM_DATA_ENCIPHERMENT_KEY_USAGE");
                        // The key usage is passed as the constant's name string, which getCert
                        // maps to the encipherment value 2.
                        return EncryptData(text, certBase64);
                    }
                    else
                    {
                        //通过容器唯一标识PIN码登录
                        if (Login(containerId))
                        {
                            //通过容器唯一标识获取证书公钥
                            string certBase64 = getCert(containerId, "CAPICOM_DATA_ENCIPHERMENT_KEY_USAGE");
                            return EncryptData(text, certBase64);
                        }
                        else return string.Empty;
                    }
                    
                }
                else
                {
                    return string.Empty;
                }
            }
            catch(Exception ex)
            { 
            	// Inner failures from getCert or EncryptData already carry the lock-login prefix,
            	// so the message ends up with both prefixes. The caught exception is not kept as
            	// an inner exception.
            	throw new Exception("加密失败！" + ex.Message);
            }
        }

        /// <summary>
        /// 解密数据
        /// </summary>
        /// <param name="key">需要解密的数据密文</param>
        public static string DecryptDatabyCert(string key)
        {
            // Unlike encryption, decryption sends the ciphertext together with the container id,
            // so the token's key is chosen by container rather than by a certificate string.
            try
            {
                //获取介质容器唯一标识
                string containerId = getContainerId();
                if (!String.IsNullOrEmpty(containerId))
                {
                    //通过容器唯一标识获取锁登录状态
                    if (IsLogin(containerId))
                    {
                        // The plaintext is the library's "rsKey" field.
                        return DecryptData(key, containerId);
                    }
                    else
                    {
                        //通过容器唯一标识PIN码登录
                        if (Login(containerId))
                        {
                            return DecryptData(key, containerId);
                        }
                        else return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            catch(Exception ex)
            { 
            	// An empty return from this method therefore means an empty container id, never a
            	// library error.
            	throw new Exception("解密失败！" + ex.Message);
            }
        }


        #endregion

        #region 数据签名

        /// <summary>
        /// 数据签名
        /// </summary>
        /// <param name="file">待签名文件</param>
        public static string SignFile(string file)
        {
            try
            {
                string signed = string.Empty;
                // The file is reduced to an MD5 hash string first, and only that string is sent to
                // the token. VerifySign recomputes it the same way, so both sides must hash
                // identical file bytes.
                string hashcodeMD5 = DALMELIO.Framework.SecurityHelper.MD5FileHash(file);
                //获取介质容器唯一标识
                string containerId = getContainerId();
                // Here an empty container id throws, where the encrypt and read methods return an
                // empty string instead.
                if (!String.IsNullOrEmpty(containerId))
                {
                    //通过容器唯一标识获取锁登录状态
                    if (IsLogin(containerId))
                    {
                        signed = Sign(hashcodeMD5, containerId);
                        // Sign throws on any non-"0000" code, so this check only catches a
                        // successful response whose "signdMsg" value converts to an empty string.
                        if (String.IsNullOrEmpty(signed)) throw new Exception("签名验证失败！失败原因：请插入有效的CA锁，并确保CA锁在有效期内！");
                    }
                    else
                    {
                        //通过容器唯一标识PIN码登录
                        if (Login(containerId))
                        {
                            signed = Sign(hashcodeMD5, containerId);
                            if (String.IsNullOrEmpty(signed)) throw new Exception("签名验证失败！失败原因：请插入有效的CA锁，并确保CA锁在有效期内！");
                        }
                    }
                    // Returns the "signdMsg" text exactly as the library gave it, with no further
                    // encoding.
                    return signed;
                }
                else
                {
                    throw new Exception("签名验证失败！失败原因：请插入有效的CA锁，并确保CA锁在有效期内！");
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the three throws above, lands here, so the user-facing
                // sentence appears twice: once from the inner throw and once as this prefix.
                throw new Exception("签名验证失败！失败原因：请插入有效的CA锁，并确保CA锁在有效期内！" + ex.Message);
            }
        }

        /// <summary>
        /// 验证数据签名
        /// </summary>
        /// <param name="file">待验证文件</param>
        /// <param name="sign">数据签名原文</param>
        /// <param name="SignPublicKey">签名公钥文本</param>
        public static bool VerifySign(string file, string sign, string SignPublicKey)
        {
            try
            {
                // The hash must equal the one SignFile computed; any change to the file gives a
                // different MD5 string and the library check fails.
                string hashcodeMD5 = DALMELIO.Framework.SecurityHelper.MD5FileHash(file);

                // SignPublicKey goes into the certBase64 position of the library call, so it is
                // handled as certificate text, the form getCert and GetUserCertificateB64Cer
                // return. Verification uses no container id and no login.
                return VALLEMEX_VerifySign(SignPublicKey, hashcodeMD5, sign);
            }
            catch (Exception)
            {
                // VALLEMEX_VerifySign never throws, so this catch only sees failures from hashing
                // the file; a non-matching signature returns false instead.
                throw new Exception("数据验签失败！");
            }
        }

        #endregion

        #region 获取介质信息

        /// <summary>
        /// 获取CA名称
        /// </summary>
        public static string GetCAName()
        {
            // Reads one field of the signature certificate, chosen by the type code "56" passed
            // through to the library. The result is empty only when the container id is empty.
            try
            {
                //获取介质容器唯一标识
                string containerId = getContainerId();

                if (!String.IsNullOrEmpty(containerId))
                {
                    //通过容器唯一标识获取锁登录状态
                    if (IsLogin(containerId))
                    {
                        //通过容器唯一标识获取证书公钥
                        string certBase64 = getCert(containerId, "CAPICOM_DIGITAL_SIGNATURE_KEY_USAGE");
                        return GetCertInfo(certBase64, "56");
                    }
                    else
                    {
                        //通过容器唯一标识PIN码登录
                        if (Login(containerId))
                        {
                            //通过容器唯一标识获取证书公钥
                            string certBase64 = getCert(containerId, "CAPICOM_DIGITAL_SIGNATURE_KEY_USAGE");
                            return GetCertInfo(certBase64, "56");
                        }
                        else return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception)
            {
                // The cause is dropped here, unlike the other readers, so only this fixed message
                // reaches the caller.
                throw new Exception("读取使用者信息出现异常，请检查锁是否插好！");
            }
        }

        /// <summary>
        /// 获取介质硬件序列号
        /// </summary>
        public static string GetCertExtensionByOid()
        {
            try
            {
                // Stays empty when the container id is empty. Otherwise it takes the "info" field
                // from GetDeviceInfo with type "1", which queries the token by container id rather
                // than reading a certificate.
                string jsonData = string.Empty;

                //获取介质容器唯一标识
                string containerId = getContainerId();

                if (!String.IsNullOrEmpty(containerId))
                {
                    //通过容器唯一标识获取锁登录状态
                    if (IsLogin(containerId))
                    {
                        //获取介质硬件序列号
                        jsonData = GetDeviceInfo(containerId, "1");
                    }
                    else
                    {
                        //通过容器唯一标识PIN码登录
                        if (Login(containerId))
                        {
                            //获取介质硬件序列号
                            jsonData = GetDeviceInfo(containerId, "1");
                        }
                    }
                }
                // Returns an empty string instead of throwing when the container id is empty;
                // library failures still throw.
                return jsonData;
            }
            catch (Exception ex)
            {
                throw new Exception("获取CA锁（硬件序列号）失败！失败原因：请插入有效的CA锁，并确保CA锁在有效期内！" + ex.Message);
            }
        }

        /// <summary>
        /// 获取CA锁唯一标识
        /// </summary>
        public static string GetKeySerial(string keyUsage)
        {
            try
            {
                // keyUsage follows getCert's rule: the exact signature constant name picks that
                // certificate, and any other string picks the encipherment one. The serial then
                // comes from GetCertInfo with type "2".
                string serial = string.Empty;

                //获取介质容器唯一标识
                string containerId = getContainerId();

                if (!String.IsNullOrEmpty(containerId))
                {
                    //通过容器唯一标识获取锁登录状态
                    if (IsLogin(containerId))
                    {
                        //通过容器唯一标识获取证书公钥
                        string certBase64 = getCert(containerId, keyUsage);
                        //获取序列号
                        serial = GetCertInfo(certBase64, "2");
                    }
                    else
                    {
                        //通过容器唯一标识PIN码登录
                        if (Login(containerId))
                        {
                            //通过容器唯一标识获取证书公钥
                            string certBase64 = getCert(containerId, keyUsage);
                            //获取序列号
                            serial = GetCertInfo(certBase64, "2");
                        }
                    }
                }

                // Empty only when the container id is empty, because every library failure throws.
                return serial;
            }
            catch (Exception ex)
            {
                throw new Exception("CA信息获取失败！失败原因：请插入有效的CA锁，并确保CA锁在有效期内！" + ex.Message);
            }
        }

        /// <summary>
        /// 获取用户证书B64编码公钥
        /// </summary>
        public static string GetUserCertificateB64Cer(string keyUsage)
        {
            // Returns getCert's Base64 text unchanged, the same string other methods pass to
            // GetCertInfo or the encrypt call. keyUsage follows getCert's name-matching rule.
            try
            {
                //获取介质容器唯一标识
                string containerId = getContainerId();

                if (!String.IsNullOrEmpty(containerId))
                {
                    //通过容器唯一标识获取锁登录状态
                    if (IsLogin(containerId))
                    {
                        //通过容器唯一标识获取证书公钥
                        return getCert(containerId, keyUsage);
                    }
                    else
                    {
                        //通过容器唯一标识PIN码登录
                        if (Login(containerId))
                        {
                            //通过容器唯一标识获取证书公钥
                            return getCert(containerId, keyUsage);
                        }
                        else return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            catch(Exception ex)
            { 
            	throw new Exception("CA信息获取失败！失败原因：请插入有效的CA锁，并确保CA锁在有效期内！" + ex.Message);
            }
        }

        #endregion

        #region GM 驱动函数内部使用

        /// <summary>
        /// 获取证书
        /// </summary>
        private static string getCert(string containerId, string keyUsage)
        {
            try
            {
                short usage = CAPICOM_DIGITAL_SIGNATURE_KEY_USAGE;
                // Matching is exact and case-sensitive. "CAPICOM_DIGITAL_SIGNATURE_KEY_USAGE"
                // gives usage 1, while "CAPICOM_DATA_ENCIPHERMENT_KEY_USAGE", "" or a misspelled
                // name all give 2. A null keyUsage throws from Equals and surfaces as a wrapped
                // lock-login failure.
                if (keyUsage.Equals("CAPICOM_DIGITAL_SIGNATURE_KEY_USAGE"))
                {
                    usage = CAPICOM_DIGITAL_SIGNATURE_KEY_USAGE;
                }
                else
                {
                    usage = CAPICOM_DATA_ENCIPHERMENT_KEY_USAGE;
                }

                //接口调用
                dynamic _result = JsonConvert.DeserializeObject(rcSafeClass.RS_GetCertBase64String(containerId, usage));
                // Convert.ToString turns the code token into text and the comparison is by string,
                // so a JSON number 0 becomes "0" and does not match "0000".
                string retValue = Convert.ToString(_result["code"]);
                if (retValue == "0000")
                {
                    //获取返回结果
                    return Convert.ToString(_result["data"]["certBase64"]);
                }
                else
                {
                    // Enum.Parse accepts a member name or a numeric string, so a code such as
                    // "0005" parses to the value 5. ToString then shows that member's name, or
                    // just "5" if no member has it. A non-numeric code with no matching name
                    // throws ArgumentException, which the catch below wraps.
                    throw new Exception("锁登录失败！错误类型：" + ((CodeEnum)Enum.Parse(typeof(CodeEnum), retValue)).ToString());
                }
            }
            catch (Exception ex)
            {
                // Wraps both the coded failure above and parse errors, so a non-success code
                // reaches the caller with the lock-login prefix twice.
                throw new Exception("锁登录失败！错误类型：" + ex.Message);
            }
        }

        /// <summary>
        /// 获取证书用户信息类型值
        /// </summary>
        private static string GetCertInfo(string certBase64, string type)
        {
            try
            {
                //接口调用
                dynamic _result = JsonConvert.DeserializeObject(rcSafeClass.RS_GetCertInfo(certBase64, type));
                string retValue = Convert.ToString(_result["code"]);
                // Same response contract as getCert. The value is the "info" field for whatever
                // the type code selects, and this call works on certificate text alone, with no
                // container id.
                if (retValue == "0000")
                {
                    //获取返回结果
                    return Convert.ToString(_result["data"]["info"]);
                }
                else
                {
                    throw new Exception("锁登录失败！错误类型：" + ((CodeEnum)Enum.Parse(typeof(CodeEnum), retValue)).ToString());
                }
            }
            catch (Exception ex)
            {
                throw new Exception("锁登录失败！错误类型：" + ex.Message);
            }
        }

        /// <summary>
        /// 获取介质硬件序列号
        /// </summary>
        private static string GetDeviceInfo(string containerId, string type)
        {
            try
            {
                //接口调用
                dynamic _result = JsonConvert.DeserializeObject(rcSafeClass.RS_KeyGetDeviceInfo(containerId, type));
                string retValue = Convert.ToString(_result["code"]);
                // Unlike GetCertInfo, this queries the token itself by container id and returns
                // its "info" field.
                if (retValue == "0000")
                {
                    //获取返回结果
                    return Convert.ToString(_result["data"]["info"]);
                }
                else
                {
                    throw new Exception("锁登录失败！错误类型：" + ((CodeEnum)Enum.Parse(typeof(CodeEnum), retValue)).ToString());
                }
            }
            catch (Exception ex)
            {
                throw new Exception("锁登录失败！错误类型：" + ex.Message);
            }
        }

        /// <summary>
        /// 数据解密
        /// </summary>
        /// <param name="encRsKey">需要解密的数据密文</param>
        /// <param name="containerId">容器唯一标识</param>
        private static string DecryptData(string encRsKey, string containerId)
        {
            try
            {
                //接口调用
                dynamic _result = JsonConvert.DeserializeObject(rcSafeClass.RS_KeyDecryptData(encRsKey, containerId));
                string retValue = Convert.ToString(_result["code"]);
                // Any non-"0000" code throws rather than returning an empty string.
                if (retValue == "0000")
                {
                    //获取返回结果
                    return Convert.ToString(_result["data"]["rsKey"]);
                }
                else
                {
                    throw new Exception("锁登录失败！错误类型：" + ((CodeEnum)Enum.Parse(typeof(CodeEnum), retValue)).ToString());
                }
            }
            catch (Exception ex)
            {
                throw new Exception("锁登录失败！错误类型：" + ex.Message);
            }
        }

        /// <summary>
        /// 数据加密
        /// </summary>
        private static string EncryptData(string text, string certBase64)
        {
            try
            {
                //接口调用
                dynamic _result = JsonConvert.DeserializeObject(rcSafeClass.RS_KeyEncryptData(text, certBase64));
                string retValue = Convert.ToString(_result["code"]);
                // The ciphertext is read from "encRsKey"; DecryptDatabyCert later passes that
                // string back to the library as is.
                if (retValue == "0000")
                {
                    //获取返回结果
                    return Convert.ToString(_result["data"]["encRsKey"]);
                }
                else
                {
                    throw new Exception("锁登录失败！错误类型：" + ((CodeEnum)Enum.Parse(typeof(CodeEnum), retValue)).ToString());
                }
            }
            catch (Exception ex)
            {
                throw new Exception("锁登录失败！错误类型：" + ex.Message);
            }
        }

        /// <summary>
        /// 签名
        /// </summary>
        private static string Sign(string hashcode, string containerId)
        {
            try
            {
                //接口调用
                dynamic _result = JsonConvert.DeserializeObject(rcSafeClass.RS_KeySignByP1(hashcode, containerId));
                string retValue = Convert.ToString(_result["code"]);
                // RS_KeySignByP1 receives the hash text and the container id; the signature is
                // read from the field named "signdMsg", spelled as in the response.
                if (retValue == "0000")
                {
                    //获取返回结果
                    return Convert.ToString(_result["data"]["signdMsg"]);
                }
                else
                {
                    throw new Exception("锁登录失败！错误类型：" + ((CodeEnum)Enum.Parse(typeof(CodeEnum), retValue)).ToString());
                }
            }
            catch (Exception ex)
            {
                throw new Exception("锁登录失败！错误类型：" + ex.Message);
            }
        }

        /// <summary>
        /// 验签
        /// </summary>
        private static bool VALLEMEX_VerifySign(string certBase64, string orgData, string signeddata)
        {
            // The argument order differs from the public method: certificate, original data, then
            // signature. Any code other than "0000" and any exception, including unparsable JSON,
            // yield false, so a caller cannot tell a non-matching signature from a library error.
            try
            {
                //接口调用
                dynamic _result = JsonConvert.DeserializeObject(rcSafeClass.RS_VerifySignByP1(certBase64, orgData, signeddata));
                string retValue = Convert.ToString(_result["code"]);
                if (retValue == "0000")
                {
                    //验签成功
                    return true;
                }
                else
                {
                    //验签失败
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        private static bool Login(string containerId)
        {
            // Calls RS_CertLogin with an empty PIN string. It returns true on "0000" and throws on
            // every other outcome.
            try
            {
                //接口调用
                dynamic _result = JsonConvert.DeserializeObject(rcSafeClass.RS_CertLogin(containerId, ""));
                string retValue = Convert.ToString(_result["code"]);
                if (retValue == "0000")
                {
                    //登录成功
                    return true;
                }
                else
                {         
                    throw new Exception("锁登录失败！错误类型：" + ((CodeEnum)Enum.Parse(typeof(CodeEnum), retValue)).ToString());
                }
            }
            catch (Exception ex)
            {
                throw new Exception("锁登录失败！错误类型：" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否登录
        /// </summary>
        private static bool IsLogin(string containerId)
        {
            // Counts "0000" from RS_KeyStatus as logged in. Every other code and any exception
            // count as not logged in, which sends callers on to Login.
            try
            {
                //接口调用
                dynamic _result = JsonConvert.DeserializeObject(rcSafeClass.RS_KeyStatus(containerId));
                string retValue = Convert.ToString(_result["code"]);
                if (retValue == "0000")
                {
                    //锁已登录
                    return true;
                }
                else
                {
                    //锁未登录
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取密钥容器唯一标识
        /// </summary>
        private static string getContainerId()
        {
            try
            {
                //接口调用
                dynamic _result = JsonConvert.DeserializeObject(rcSafeClass.RS_GetUserList());
                string retValue = Convert.ToString(_result["code"]);
                // The user list is split on "||" by first replacing each "||" with a single
                // character that Split can take. Element 1 is the second entry: "a||b||c" gives
                // "b". A list with no "||" yields one element, so indexing throws, and a single
                // "|" is not a separator.
                if (retValue == "0000")
                {
                    //获取返回结果
                    return Convert.ToString(_result["data"]["userlist"]).Replace("||", "孫").Split('孫')[1];
                }
                else
                {
                    throw new Exception("获取介质容器唯一标识失败！错误类型：" + ((CodeEnum)Enum.Parse(typeof(CodeEnum), retValue)).ToString());
                }
            }
            catch (Exception ex)
            {
                // Errors from the split, such as the index error above, are wrapped here with the
                // container-id prefix, and every public caller wraps them again.
                throw new Exception("获取介质容器唯一标识失败！错误类型：" + ex.Message);
            }
        }

        #endregion
    }
}
