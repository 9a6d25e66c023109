/*
 * Encrypts and decrypts files in 10 MiB chunks with AES-128 in CBC mode with PKCS7 padding. Both
 * key and IV come from the uppercase SHA-1 hex of the passphrase. Each chunk is finished on its
 * own with TransformFinalBlock, so every full 10 MiB plaintext chunk becomes 10 MiB plus one
 * 16-byte padding block. Decryption therefore reads in chunks exactly 16 bytes larger, and only
 * works on files written by AESEncryptFile with the same passphrase.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DALMELIO.Security.OneKeyDecrypt
{
    /// <summary>
    /// 文件操作工具类
    /// </summary>
    public class SecurityHelper_AES
    {
        //定义每次加密或解密读写的字符数量
        private const int ENCRYPT_BUFFER_LENGTH = 1024 * 1024 * 10;
        /// <summary>
        /// Equals a full encrypted chunk: 10485760 bytes is a multiple of 16, so PKCS7 adds a whole
        /// extra block, giving 10485776.
        /// </summary>
        private const int DECRYPT_BUFFER_LENGTH = 1024 * 1024 * 10 + 16;

        #region AES分块加密解密方法
        /// <summary>
        /// AES分块进行文件加密
        /// </summary>
        /// <param name="fileIn">读取文件流</param>
        /// <param name="fileOut">保存加密文件</param>
        /// <param name="key">密钥</param>
        public static void AESEncryptFile(string fileIn, string fileOut, string key)
        {
            //密钥
            string key1 = GetSha1Hash(key);
            //设置AES加密密钥
            string Vector = key1.Substring(0, 16);
            //设置AES初始化向量
            string SEVector = key1.Substring(key1.Length - 16);

            // FileShare.None stops any other handle from opening the source until it is closed in
            // the finally block; if the output cannot be created, the source is closed before the
            // exception is rethrown.
            FileStream sourceFile = new FileStream(fileIn, FileMode.Open, FileAccess.Read, FileShare.None);
            FileStream outFile;
            try { outFile = new FileStream(fileOut, FileMode.Create); }
            catch { sourceFile.Close(); throw; }
            //存储字节数量变量并设置为Chunk大小
            int bytesOfSize = ENCRYPT_BUFFER_LENGTH;
            //当前读取的块序号
            long sizeOfBuffer = 1;
            //计算最后一次读取字符量
            long sizeOfLastBuffer = sourceFile.Length % ENCRYPT_BUFFER_LENGTH;
            //计算总块数
            long totalSizeOfBuffer = (long)Math.Ceiling((double)sourceFile.Length / ENCRYPT_BUFFER_LENGTH);
            //缓冲区设置
            byte[] buffer = new byte[bytesOfSize];
            //需加密字符缓冲区
            byte[] encryptedBuffer = null;
            //结束标志
            bool endF = false;
            try
            {
                // Worked sizes for a 26214400-byte file: 3 chunks of 10485760, 10485760 and
                // 5242880 bytes, encrypted to 10485776, 10485776 and 5242896, a total of 26214448.
                RijndaelManaged aes = new RijndaelManaged();
                aes.Mode = CipherMode.CBC;//CBC模式
                aes.Padding = PaddingMode.PKCS7;//填充模式Pkcs7,后续解密需要注意
                aes.KeySize = 128;//密钥大小为128位，对应JAVA加密所用密钥大小
                aes.BlockSize = 128;//块大小,128位

                // The key is the first 16 hex characters of the hash and the IV the last 16, which
                // do not overlap in a 40-character string; ASCII hex gives exactly 16 UTF-8 bytes
                // each, and the copy into vs2 caps the key at 16 bytes and zero-fills anything
                // shorter.
                byte[] vs1 = Encoding.UTF8.GetBytes(Vector);

                byte[] vs2 = new byte[16];
                int length = vs1.Length;
                if (length > vs2.Length)
                    length = vs2.Length;
                Array.Copy(vs1, vs2, length);

                aes.Key = vs2;//此处加密方式为Key在前，16位字符
                aes.IV = Encoding.UTF8.GetBytes(SEVector);//IV在后，16位字符
                ICryptoTransform encryptor = aes.CreateEncryptor();

                while (!endF)
                {
                    // On the last chunk, when the length is not an exact multiple of the chunk
                    // size, the buffer is cut to the remainder so the final read and transform
                    // cover only real data; for exact multiples the full-size buffer is kept.
                    if (sizeOfBuffer == totalSizeOfBuffer && sizeOfLastBuffer != 0)
                    {
                        bytesOfSize = (int)sizeOfLastBuffer;
                        buffer = new byte[bytesOfSize];
                    }
                    //读取原来文件的内容
                    int index = sourceFile.Read(buffer, 0, bytesOfSize);
                    //设置读取位置
                    endF = sourceFile.Position >= sourceFile.Length;

                    //分块进行加密
                    encryptedBuffer = EncryptAES(buffer, index, encryptor);

                    //写入加密后文件
                    outFile.Write(encryptedBuffer, 0, encryptedBuffer.Length);
                    sizeOfBuffer++;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on success and on failure, so both handles are always released; after a
                // failure the output file is left with whatever chunks were already written.
                sourceFile?.Flush();
                sourceFile?.Close();
                outFile?.Flush();
                outFile?.Close();
            }
        }

        /// <summary>
        /// AES分块进行文件解密
        /// </summary>
        /// <param name="fileIn">加密文件</param>
        /// <param name="fileOut">解密文件</param>
        /// <param name="key">密钥</param>
        public static void AESDecryptFile(string fileIn, string fileOut, string key)
        {
            //密钥
            string key1 = GetSha1Hash(key);
            //设置AES加密密钥
            string Vector = key1.Substring(0, 16);
            //设置AES初始化向量
            string SEVector = key1.Substring(key1.Length - 16);
            // Mirrors AESEncryptFile with the larger chunk size; e.g. the 26214448-byte file above
            // is read as 10485776, 10485776 and 5242896 bytes and decrypted back to 26214400.
            FileStream sourceFile = new FileStream(fileIn, FileMode.Open, FileAccess.Read, FileShare.None);
            FileStream outFile;
            try { outFile = new FileStream(fileOut, FileMode.Create); }
            catch { sourceFile.Close(); throw; }

            //存储字节数量变量并设置为Chunk大小
            int bytesOfSize = DECRYPT_BUFFER_LENGTH;
            //当前读取的块序号
            long sizeOfBuffer = 1;
            //计算最后一次读取字符量
            long sizeOfLastBuffer = sourceFile.Length % DECRYPT_BUFFER_LENGTH;
            //计算总块数
            long totalSizeOfBuffer = (long)Math.Ceiling((double)sourceFile.Length / DECRYPT_BUFFER_LENGTH);
            //缓冲区设置
            byte[] buffer = new byte[bytesOfSize];
            //需要解密的字符缓冲区
            byte[] decryptedBuffer = null;
            //结束标志
            bool endF = false;
            try
            {
                RijndaelManaged aes = new RijndaelManaged();
                aes.Mode = CipherMode.CBC;//CBC模式
                aes.Padding = PaddingMode.PKCS7;//填充模式Pkcs7
                aes.KeySize = 128;//密钥大小为128位，对应JAVA加密所用密钥大小
                aes.BlockSize = 128;//块大小,128位
                byte[] vs1 = Encoding.UTF8.GetBytes(Vector);

                byte[] vs2 = new byte[16];
                int length = vs1.Length;
                if (length > vs2.Length)
                    length = vs2.Length;
                Array.Copy(vs1, vs2, length);
                aes.Key = vs2;//此处加密方式为Key在前，16位字符
                aes.IV = Encoding.UTF8.GetBytes(SEVector);//IV在后，16位字符

                ICryptoTransform decryptor = aes.CreateDecryptor();
                while (!endF)
                {
                    if (sizeOfBuffer == totalSizeOfBuffer && sizeOfLastBuffer != 0)
                    {
                        bytesOfSize = (int)sizeOfLastBuffer;
                        buffer = new byte[bytesOfSize];
                    }
                    //读取原来文件的内容
                    int index = sourceFile.Read(buffer, 0, bytesOfSize);
                    //设置读取位置
                    endF = sourceFile.Position >= sourceFile.Length;

                    //分块进行解密
                    decryptedBuffer = DecryptAES(buffer, index, decryptor);

                    //写入解密后文件
                    outFile.Write(decryptedBuffer, 0, decryptedBuffer.Length);
                    sizeOfBuffer++;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                sourceFile?.Flush();
                sourceFile?.Close();
                outFile?.Flush();
                outFile?.Close();
            }
        }
        #endregion

        #region 其他辅助方法
        //Aes文件加密
        private static byte[] EncryptAES(byte[] plainText, int bufferLength, ICryptoTransform transform)
        {
            // TransformFinalBlock treats the chunk as a complete message and appends PKCS7
            // padding, which keeps every chunk independent of the others.
            return transform.TransformFinalBlock(plainText, 0, bufferLength);
        }

        //Aes文件解密
        private static byte[] DecryptAES(byte[] encryptedData, int bufferLength, ICryptoTransform transform)
        {
            // Removes the padding that EncryptAES added, so each chunk shrinks by between 1 and 16
            // bytes.
            return transform.TransformFinalBlock(encryptedData, 0, bufferLength);
        }

        /// <summary>
        /// 计算字符串的hash值，步骤是，将字符串首先转为字节数组，得到hash后的字节数组，将每个字节转换为16进制，最终得到一串40位的大写hash字符串
        /// </summary>
        /// <param name="input">字符串</param>
        /// <returns>element</returns>
        private static string GetSha1Hash(string input)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(input);//将输入的明文字符串转换为字节数组
            SHA1 sha1 = new SHA1CryptoServiceProvider();//SHA1实例
            byte[] hashbytes = sha1.ComputeHash(bytes);//计算得到hash值，20个字节
            StringBuilder sb = new StringBuilder();

            //将hash值对应的字节数组每个转换为两位16进制数字字符
            for (int i = 0; i < hashbytes.Length; i++)
            {
                // "x2" gives two lowercase digits per byte, which the final ToUpper changes, e.g.
                // byte 0x0A becomes "0a" and then "0A".
                sb.Append(hashbytes[i].ToString("x2"));
            }
            return sb.ToString().ToUpper();
        }
        #endregion
    }
}
