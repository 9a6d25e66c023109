/*
 * Encrypts and decrypts whole files with AES-128 in CBC mode, deriving both key and IV from a
 * SHA-1 hex digest of the caller's passphrase. AESEncryptFile and AESDecryptFile follow the same
 * steps: hash the key, open the input exclusively, create or truncate the output, then stream the
 * file in fixed chunks. Each chunk is finished and padded separately through TransformFinalBlock.
 * Every 10 MiB plaintext chunk grows by one 16-byte padding block, so the decrypt chunk size is 16
 * bytes larger, and both constants must stay in step or stored files will no longer decrypt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DALMELIO.Security.RalviLin
{
    public class SecurityHelper_AES
    {
        /// <summary>
        /// 加密文件时的块大小
        /// </summary>
        const int ENCRYPT_BUFFER_LENGTH = 10 * 1024 * 1024;

        /// <summary>
        /// 解密文件时的块大小
        /// </summary>
        const int DECRYPT_BUFFER_LENGTH = 10 * 1024 * 1024 + 16;

        /// <summary>
        /// AES 文件加密
        /// </summary>
        /// <param name="fileIn">输入文件路径</param>
        /// <param name="fileOut">输出文件路径</param>
        /// <param name="key">加密的密钥</param>
        public static void AESEncryptFile(string fileIn, string fileOut, string key)
        {
            //SHA1加密密钥
            var sha1Key = GetSha1Hash(key);
            // GetSha1Hash returns 40 uppercase hex characters. The key takes characters 0 to 15
            // and the IV takes characters 24 to 39, so the two never overlap.
            var AESKey1 = sha1Key.Substring(0, 16);
            var AESKey2 = sha1Key.Substring(sha1Key.Length - 16);

            //加密文件
            FileStream fsInput = new FileStream(fileIn, FileMode.Open, FileAccess.Read, FileShare.None);
            FileStream fsOutput;
            // If the output cannot be opened, the input that is already open is closed before the
            // exception is rethrown, because the finally block below is not yet in effect.
            try { fsOutput = new FileStream(fileOut, FileMode.Create); } //打开输出流
            catch { fsInput.Close(); throw; }


            int bufferLength = ENCRYPT_BUFFER_LENGTH;
            long lastLength = 1; //最后一块的当前长度
            // Example: a 26,214,400-byte file gives 3 chunks, two of 10,485,760 bytes and a last
            // one of 5,242,880. A file that is an exact multiple leaves a remainder of 0, and
            // every chunk stays full size.
            long lastBufferLength = fsInput.Length % ENCRYPT_BUFFER_LENGTH; //最后一块的大小
            long maxBlockCount = (long)Math.Ceiling(fsInput.Length / (double)ENCRYPT_BUFFER_LENGTH); //总文件块数

            byte[] buffer = new byte[bufferLength];
            byte[] encryptedContent = null;
            bool readToEnd = false;

            try
            {
                //使用AES加密文件----------------------------------
                RijndaelManaged myRijndael = new RijndaelManaged();
                myRijndael.Mode = CipherMode.CBC;
                myRijndael.Padding = PaddingMode.PKCS7;
                myRijndael.KeySize = 128;
                myRijndael.BlockSize = 128;
                // Hex digits are ASCII, so these 16 characters always give exactly 16 bytes. The
                // copy into key1 would truncate or zero-fill any other length to the 128-bit key
                // size.
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(AESKey1);
                byte[] key1 = new byte[16];
                int valueLen = bytes.Length;
                if (valueLen > key1.Length)
                    valueLen = key1.Length;
                Array.Copy(bytes, key1, valueLen);
                myRijndael.Key = key1;
                myRijndael.IV = System.Text.Encoding.UTF8.GetBytes(AESKey2);
                ICryptoTransform encryptor = myRijndael.CreateEncryptor();

                //循环加密文件内容并分块写入
                while (!readToEnd)
                {
                    // On the last chunk the buffer is shrunk to the remainder size. readLength,
                    // not the buffer size, still decides how many bytes are transformed.
                    if (lastLength == maxBlockCount && lastBufferLength != 0)
                    {
                        bufferLength = (int)lastBufferLength;
                        buffer = new byte[bufferLength];
                    }
                    int readLength = fsInput.Read(buffer, 0, bufferLength);
                    // An empty input still passes through once: Read returns 0, Position 0 >=
                    // Length 0 ends the loop, and the 0-byte chunk encrypts to a single 16-byte
                    // padding block.
                    readToEnd = fsInput.Position >= fsInput.Length; //判断是否读完
                    // Each chunk is a complete padded CBC message, so the 26,214,400-byte example
                    // writes 10,485,776 + 10,485,776 + 5,242,896 = 26,214,448 bytes.
                    encryptedContent = EncryptAES(buffer, readLength, encryptor); //加密
                    fsOutput.Write(encryptedContent, 0, encryptedContent.Length); //写入到输出流
                    lastLength += 1;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                fsInput?.Flush();
                fsInput?.Close();
                fsOutput?.Flush();
                fsOutput?.Close();
            }
        }

        /// <summary>
        /// AES文件解密
        /// </summary>
        /// <param name="fileIn">输入文件路径</param>
        /// <param name="fileOut">输出文件路径</param>
        /// <param name="key">解密密钥</param>
        public static void AESDecryptFile(string fileIn, string fileOut, string key)
        {
            //SHA1加密密钥
            var sha1Key = GetSha1Hash(key);
            var AESKey1 = sha1Key.Substring(0, 16);
            var AESKey2 = sha1Key.Substring(sha1Key.Length - 16);

            //恢复文件输入流
            FileStream fsInput = new FileStream(fileIn, FileMode.Open, FileAccess.Read, FileShare.None);
            //恢复输出流
            FileStream fsOutput;
            try { fsOutput = new FileStream(fileOut, FileMode.Create); }
            catch { fsInput.Close(); throw; }

            // Reads back exactly the chunk sizes the encryptor wrote. For the 26,214,448-byte
            // example, 26,214,448 % 10,485,776 = 5,242,896 for the last chunk, and the ceiling
            // gives 3 chunks.
            int bufferLength = DECRYPT_BUFFER_LENGTH;
            long lastLength = 1;
            long lastBufferLength = fsInput.Length % DECRYPT_BUFFER_LENGTH; //最后一块的大小
            long maxBlockCount = (long)Math.Ceiling(fsInput.Length / (double)DECRYPT_BUFFER_LENGTH); //总文件块数

            byte[] buffer = new byte[bufferLength];
            byte[] decryptedContent = null;
            bool readToEnd = false;

            try
            {
                //使用AES解密文件------------------------------
                RijndaelManaged myRijndael = new RijndaelManaged();
                myRijndael.Mode = CipherMode.CBC;
                myRijndael.Padding = PaddingMode.PKCS7;
                myRijndael.KeySize = 128;
                myRijndael.BlockSize = 128;
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(AESKey1);
                byte[] key1 = new byte[16];
                int valueLen = bytes.Length;
                if (valueLen > key1.Length)
                    valueLen = key1.Length;
                Array.Copy(bytes, key1, valueLen);
                myRijndael.Key = key1;
                myRijndael.IV = System.Text.Encoding.UTF8.GetBytes(AESKey2);
                ICryptoTransform decryptor = myRijndael.CreateDecryptor();

                while (!readToEnd)
                {
                    if (lastLength == maxBlockCount && lastBufferLength != 0)
                    {
                        bufferLength = (int)lastBufferLength;
                        buffer = new byte[bufferLength];
                    }

                    int readLength = fsInput.Read(buffer, 0, bufferLength);
                    readToEnd = fsInput.Position >= fsInput.Length;
                    // Each chunk must hold a whole padded message. A file that was truncated or
                    // not written by AESEncryptFile makes TransformFinalBlock throw a
                    // CryptographicException, which reaches the caller after both streams are
                    // closed.
                    decryptedContent = DecryptAES(buffer, readLength, decryptor); //解密
                    fsOutput.Write(decryptedContent, 0, decryptedContent.Length); //写入到输出流
                    lastLength += 1;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                fsInput?.Flush();
                fsInput?.Close();
                fsOutput?.Flush();
                fsOutput?.Close();
            }
        }

        /// <summary>
        /// 使用AES算法加密字节数组中的内容,返回一个加密后的字节数组
        /// </summary>
        /// <param name="plainText">待加密的字节数组</param>
        /// <returns></returns>
        private static byte[] EncryptAES(byte[] plainText, int bufferLength, ICryptoTransform transform)
        {
            //加密
            return transform.TransformFinalBlock(plainText, 0, bufferLength);
        }

        /// <summary>
        /// 使用AES算法解密字节数组中的内容
        /// </summary>
        /// <param name="encryptedData"></param>
        /// <returns></returns>
        private static byte[] DecryptAES(byte[] encryptedData, int bufferLength, ICryptoTransform transform)
        {
            //解密
            return transform.TransformFinalBlock(encryptedData, 0, bufferLength);
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the input with SHA-1 and formats the 20-byte digest as 40
        /// uppercase hex characters, two per byte.
        /// </summary>
        private static string GetSha1Hash(string input)
        {
            //转换为字节数组
            byte[] bytes = Encoding.UTF8.GetBytes(input);
            SHA1 sha1 = new SHA1CryptoServiceProvider();
            byte[] calBytes = sha1.ComputeHash(bytes);

            //转换回字符串
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < calBytes.Length; i++)
                sb.Append(calBytes[i].ToString("x2"));

            return sb.ToString().ToUpper();
        }
    }
}
