/*
 * Encrypts and decrypts files with 128-bit AES in CBC mode and PKCS7 padding, taking both the key
 * and the IV from the SHA-1 hex digest of a passphrase. Files are handled in segments, and each
 * segment goes through TransformFinalBlock on its own. Encryption therefore writes one padded
 * chunk per 10 MiB of plaintext, and decryption reads the file back in pieces of 10 MiB plus 16
 * bytes. Both methods open the input without sharing, create or overwrite the output, and close
 * both streams at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DALMELIO.Security.MobileESign
{
    public class SecurityHelper_AES
    {

        //加密的最大长度
        private const int ENCRYPT_BUFFER_LENGTH = 10 * 1024 * 1024;  //10M 缓冲区

        /// <summary>
        /// A 10 MiB plaintext segment is a multiple of the 16-byte block size, so PKCS7 adds one
        /// whole extra block. Decryption must read exactly this many bytes per segment to stay
        /// aligned with the encrypted chunks.
        /// </summary>
        private const int DECRYPT_BUFFER_LENGTH = ENCRYPT_BUFFER_LENGTH + 16;   //多出16字节(PKCS7填充)

        public static void AESEncryptFile(string fileIn, string fileOut, string key)
        {
            // The digest is 40 upper-case hex characters. Characters 0-15 become the key and
            // characters 24-39 become the IV.
            string secretKey = GetSha1Hash(key);
            // 从SHA-1散列值的前16位作为AES算法必须的128位密钥
            string aesKey = secretKey.Substring(0, 16);
            //SHA-1 随机密钥后16位 作为 AES  128位 IV 向量
            string aesIV = secretKey.Substring(secretKey.Length - 16);



            // If creating the output fails, the input is closed before the exception is rethrown,
            // because the finally block below does not cover this point yet.
            FileStream inFs = new FileStream(fileIn, FileMode.Open, FileAccess.Read, FileShare.None);
            FileStream outFs;
            try { outFs = new FileStream(fileOut, FileMode.Create); }
            catch { inFs.Close(); throw; }

            int bufferLen = ENCRYPT_BUFFER_LENGTH;
            Int64 seg_Num = 1;
            // block is the number of segments and seg_Pos is the size of the last partial one. For
            // a 25 MiB file, block is 3 and seg_Pos is 5 MiB, so the third pass uses a 5 MiB
            // buffer. For an exact multiple, seg_Pos is 0 and every pass reads a full buffer.
            Int64 seg_Pos = inFs.Length % ENCRYPT_BUFFER_LENGTH;
            Int64 block = (Int64)Math.Ceiling(inFs.Length / (double)ENCRYPT_BUFFER_LENGTH);
            byte[] buffer =new byte[bufferLen];
            byte[] buffer2 = null;

            bool readFinished = false;
            try
            {

                RijndaelManaged ai = new RijndaelManaged();
                ai.Mode = CipherMode.CBC;
                ai.Padding = PaddingMode.PKCS7;
                ai.KeySize = 128;
                ai.BlockSize = 128;

                byte[] tmp = Encoding.UTF8.GetBytes(aesKey);

                // The key bytes are copied into a fixed 16-byte array and anything longer is cut
                // off. Sixteen ASCII hex characters always fill it exactly.
                byte[] d = new byte[16];
                int len = tmp.Length;

                if (len > d.Length) len = d.Length;
                Array.Copy(tmp, d, len);
                ai.Key = d;

                // The block size is 128 bits, so the IV must be 16 bytes, which the 16 hex
                // characters give.
                ai.IV = Encoding.UTF8.GetBytes(aesIV);

                ICryptoTransform enTransform = ai.CreateEncryptor();

                while (!readFinished)
                {
                    if (seg_Num == block && seg_Pos != 0)
                    {
                        bufferLen = (int)seg_Pos;
                        buffer = new byte[bufferLen];
                    }

                    // The loop ends once the position reaches the file length. An empty file still
                    // makes one pass with zero bytes, which encrypts to a single 16-byte padding
                    // block.
                    int actualCount = inFs.Read(buffer, 0, bufferLen);
                    readFinished = inFs.Position >= inFs.Length;
                        
                     // Each segment is finished on its own, so every output chunk has its own
                     // padding and starts again from the same key and IV.
                     buffer2 =EncryptAES(buffer, actualCount, enTransform);
                    
                    outFs.Write(buffer2, 0, buffer2.Length);

                    seg_Num++;
                    
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                (inFs)?.Flush();
                (inFs)?.Close();
                (outFs)?.Flush();
                (outFs)?.Close();
            }
        }

        public static void AESDecryptFile(string fileIn, string fileOut, string key)
        {
            string secretKey = GetSha1Hash(key);
            // 从SHA-1散列值的前16位作为AES算法必须的128位密钥
            string aesKey = secretKey.Substring(0, 16);
            //SHA-1 随机密钥后16位 作为 AES  128位 IV 向量
            string aesIV = secretKey.Substring(secretKey.Length - 16);

            FileStream inFs = new FileStream(fileIn, FileMode.Open, FileAccess.Read, FileShare.None);
            FileStream outFs;
            try { outFs = new FileStream(fileOut, FileMode.Create); }
            catch { inFs.Close(); throw; }




            // The sizes match the encrypted layout. A 25 MiB plaintext encrypts to two chunks of
            // 10 MiB + 16 bytes and one of 5 MiB + 16 bytes. Here block is then 3 and seg_Pos is 5
            // MiB + 16, so the file is read back in those three pieces.
            int bufferLen = DECRYPT_BUFFER_LENGTH;
            Int64 seg_Num = 1;
            Int64 seg_Pos = inFs.Length % DECRYPT_BUFFER_LENGTH;
            Int64 block = (Int64)Math.Ceiling(inFs.Length / (double)DECRYPT_BUFFER_LENGTH);
            byte[] buffer =new byte[bufferLen];
            byte[] buffer2 = null;

            bool readFinished = false;
            try
            {

                RijndaelManaged ai = new RijndaelManaged();
                ai.Mode = CipherMode.CBC;
                ai.Padding = PaddingMode.PKCS7;
                ai.KeySize = 128;
                ai.BlockSize = 128;

                byte[] tmp = Encoding.UTF8.GetBytes(aesKey);

                byte[] d = new byte[16];
                int len = tmp.Length;

                if (len > d.Length) len = d.Length;
                Array.Copy(tmp, d, len);
                ai.Key = d;

                ai.IV = Encoding.UTF8.GetBytes(aesIV);

                ICryptoTransform deTransform = ai.CreateDecryptor();

                while (!readFinished)
                {

                    if (seg_Num == block && seg_Pos != 0)
                    {
                        bufferLen = (int)seg_Pos;
                        buffer = new byte[bufferLen];
                    }

                    int actualCount = inFs.Read(buffer, 0, bufferLen);
                    readFinished = inFs.Position >= inFs.Length;

                    // Each chunk is decrypted and its padding removed separately, then the
                    // plaintext is written straight to the output.
                    buffer2 = DecryptAES(buffer, actualCount, deTransform);

                    outFs.Write(buffer2, 0, buffer2.Length);

                    seg_Num++;
                    
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                (inFs)?.Flush();
                (inFs)?.Close();
                (outFs)?.Flush();
                (outFs)?.Close();
            }

        }

        private static byte[] EncryptAES(byte[] plainText, int bufferLength, ICryptoTransform transform)
        {
            return transform.TransformFinalBlock(plainText, 0, bufferLength);
        }

        private static byte[] DecryptAES(byte[] encryptedData, int bufferLength, ICryptoTransform transform)
        {
            return transform.TransformFinalBlock(encryptedData, 0, bufferLength);
        }

        /// <summary>
        /// Returns 40 upper-case hex characters, two per hash byte.
        /// </summary>
        private static string GetSha1Hash(string input)
        {
            byte[] bytes = UTF8Encoding.UTF8.GetBytes(input);
            SHA1 sha = new SHA1CryptoServiceProvider();
            byte[] hash = sha.ComputeHash(bytes);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString().ToUpper();
        }

    }
}
