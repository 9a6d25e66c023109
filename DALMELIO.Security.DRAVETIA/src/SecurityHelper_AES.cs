/*
 * Encrypts and decrypts whole files with AES-128 in CBC mode with PKCS7 padding, using a key and
 * IV derived from the SHA-1 hex digest of a passphrase. The input is processed in 10 MiB frames,
 * and each frame is finished with TransformFinalBlock, so every frame carries its own padding.
 * Decryption reads frames 16 bytes longer so that it lines up with the encrypted frames.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO;
namespace DALMELIO.Security.DRAVETIA
{
    public class SecurityHelper_AES
    {
        private const int ENCRYPT_BUFFER_LENGTH = 1024 * 1024 * 10;
        /// <summary>
        /// A full 10485760-byte plaintext frame is a multiple of 16, so PKCS7 adds a whole 16-byte
        /// block and it encrypts to 10485776 bytes; decryption must read exactly that many per
        /// frame.
        /// </summary>
        private const int DECRYPT_BUFFER_LENGTH = 1024 * 1024 * 10 + 16;

        public static void AESEncryptFile(string fileIn, string fileOut, string key)
        {
            // SHA-1 gives 20 bytes, which is 40 uppercase hex characters; the key is the first 16
            // characters and the IV is the last 16 (characters 24 to 39).
            string HashKey = GetSha1Hash(key);
            string realKey = HashKey.Substring(0, 16);
            string realIV = HashKey.Substring(HashKey.Length - 16);

            // FileShare.None keeps other openers off the input file until it is closed; if the
            // output cannot be created, the input is closed before rethrowing.
            FileStream fsIn = new FileStream(fileIn, FileMode.Open, FileAccess.Read, FileShare.None);
            FileStream fsOut;
            try { fsOut = new FileStream(fileOut, FileMode.Create); }
            catch { fsIn.Close(); throw; }

            int frameLength = ENCRYPT_BUFFER_LENGTH;
            long currentFrame = 1;

            // Example: a 25 MiB file gives frameCount 3 and lastFrameSize 5 MiB. An exact multiple
            // gives lastFrameSize 0, so every frame stays full size. An empty file gives
            // frameCount 0, but the loop still runs once and writes one 16-byte padding block.
            long lastFrameSize = fsIn.Length % ENCRYPT_BUFFER_LENGTH;
            long frameCount = (long)Math.Ceiling(fsIn.Length / (ENCRYPT_BUFFER_LENGTH * 1.0));

            byte[] buffer = new byte[frameLength];
            byte[] encryptedData = null;
            bool isEOF = false;

            try
            {
                RijndaelManaged rijndaelCipher = new RijndaelManaged();
                rijndaelCipher.Mode = CipherMode.CBC;
                rijndaelCipher.Padding = PaddingMode.PKCS7;
                rijndaelCipher.KeySize = 128;
                rijndaelCipher.BlockSize = 128;

                // The key is the UTF-8 bytes of hex characters, not the raw hash bytes; 16 ASCII
                // characters give exactly 16 bytes, so the truncation check never cuts anything.
                byte[] pwdBytes = Encoding.UTF8.GetBytes(realKey);
                byte[] keyBytes = new byte[16];
                int len = pwdBytes.Length;
                if (len > keyBytes.Length)
                    len = keyBytes.Length;
                System.Array.Copy(pwdBytes, keyBytes, len);
                rijndaelCipher.Key = keyBytes;
                rijndaelCipher.IV = Encoding.UTF8.GetBytes(realIV);
                ICryptoTransform transform = rijndaelCipher.CreateEncryptor();

                while (!isEOF)
                {
                    // Only the final frame is shrunk to the remainder, so Read fills the buffer
                    // exactly and no stale bytes from a previous frame remain.
                    if (currentFrame == frameCount && lastFrameSize != 0)
                    {
                        frameLength = (int)lastFrameSize;
                        buffer = new byte[frameLength];
                    }
                    int bytesRead = fsIn.Read(buffer, 0, frameLength);
                    // End of input is judged by the stream position rather than by bytesRead,
                    // which also ends the loop after the single pass over an empty file.
                    isEOF = (fsIn.Position >= fsIn.Length);
                    // The same transform is reused for every frame; TransformFinalBlock pads and
                    // completes each frame on its own.
                    encryptedData = EncryptAES(buffer, bytesRead, transform);
                    fsOut.Write(encryptedData, 0, encryptedData.Length);
                    currentFrame++;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                fsIn?.Flush();
                fsIn?.Close();

                fsOut?.Flush();
                fsOut?.Close();
            }
        }

        public static void AESDecryptFile(string fileIn, string fileOut, string key)
        {
            string HashKey = GetSha1Hash(key);
            string realKey = HashKey.Substring(0, 16);
            string realIV = HashKey.Substring(HashKey.Length - 16);
            FileStream fsIn = new FileStream(fileIn, FileMode.Open, FileAccess.Read, FileShare.None);
            FileStream fsOut;
            try { fsOut = new FileStream(fileOut, FileMode.Create); }
            catch { fsIn.Close(); throw; }

            int frameLength = DECRYPT_BUFFER_LENGTH;
            long currentFrame = 1;

            // The frame arithmetic mirrors encryption at the larger size. A file written by
            // AESEncryptFile has a remainder equal to its last encrypted frame, so the frame
            // boundaries line up.
            long lastFrameSize = fsIn.Length % DECRYPT_BUFFER_LENGTH;
            long frameCount = (long)Math.Ceiling(fsIn.Length / (DECRYPT_BUFFER_LENGTH * 1.0));

            byte[] buffer = new byte[frameLength];
            byte[] plainData = null;
            bool isEOF = false;

            try
            {
                RijndaelManaged rijndaelCipher = new RijndaelManaged();
                rijndaelCipher.Mode = CipherMode.CBC;
                rijndaelCipher.Padding = PaddingMode.PKCS7;
                rijndaelCipher.KeySize = 128;
                rijndaelCipher.BlockSize = 128;

                byte[] pwdBytes = Encoding.UTF8.GetBytes(realKey);
                byte[] keyBytes = new byte[16];
                int len = pwdBytes.Length;
                if (len > keyBytes.Length)
                    len = keyBytes.Length;
                System.Array.Copy(pwdBytes, keyBytes, len);
                rijndaelCipher.Key = keyBytes;
                rijndaelCipher.IV = Encoding.UTF8.GetBytes(realIV);
                ICryptoTransform transform = rijndaelCipher.CreateDecryptor();

                while (!isEOF)
                {
                    if (currentFrame == frameCount && lastFrameSize != 0)
                    {
                        frameLength = (int)lastFrameSize;
                        buffer = new byte[frameLength];
                    }
                    int bytesRead = fsIn.Read(buffer, 0, frameLength);
                    isEOF = (fsIn.Position >= fsIn.Length);
                    // Each frame is unpadded separately; the input must hold complete encrypted
                    // frames cut at the same boundaries, or the padding check fails.
                    plainData = DecryptAES(buffer, bytesRead, transform);
                    fsOut.Write(plainData, 0, plainData.Length);
                    currentFrame++;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                fsIn?.Flush();
                fsIn?.Close();

                fsOut?.Flush();
                fsOut?.Close();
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

        private static string GetSha1Hash(string input)
        {
            byte[] inputBytes = Encoding.UTF8.GetBytes(input);
            SHA1 sha1 = new SHA1CryptoServiceProvider();
            byte[] hash = sha1.ComputeHash(inputBytes);
            StringBuilder buffer = new StringBuilder();
            for (int i = 0; i < hash.Length; ++i)
            {
                // Each byte becomes two lowercase hex digits, and the whole string is uppercased
                // on return, so the derived key and IV characters are 0-9 and A-F.
                buffer.Append(hash[i].ToString("x2"));
            }
            return buffer.ToString().ToUpper();
        }

    }
}
