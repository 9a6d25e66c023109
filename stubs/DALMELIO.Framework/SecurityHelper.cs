// Stand-in for the host platform (DALMELIO.Framework): hashing, random keys and file encryption.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DALMELIO.Framework
{
    public static class SecurityHelper
    {
        const string Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>A random key of the given length, drawn from letters and digits.</summary>
        public static string GetRandom(int length)
        {
            var bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
            var sb = new StringBuilder(length);
            foreach (var b in bytes) sb.Append(Chars[b % Chars.Length]);
            return sb.ToString();
        }

        /// <summary>Upper-case hex MD5 of a file.</summary>
        public static string MD5FileHash(string file) => Hex(MD5FileHashBytes(file));

        public static byte[] MD5FileHashBytes(string file)
        {
            using (var md5 = MD5.Create())
            using (var fs = File.OpenRead(file))
                return md5.ComputeHash(fs);
        }

        /// <summary>Upper-case hex MD5 of a text's UTF-8 bytes.</summary>
        public static string MD5StringHash(string text)
        {
            using (var md5 = MD5.Create())
                return Hex(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")));
        }

        public static byte[] HexToBytes(string hex)
        {
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++) bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            return bytes;
        }

        static string Hex(byte[] bytes) => BitConverter.ToString(bytes).Replace("-", "");

        const int Frame = 10 * 1024 * 1024;

        /// <summary>
        /// Encrypts a file with a password: SHA1 of its UTF-8 bytes as upper-case hex, AES-128-CBC with PKCS7,
        /// the first 16 hex characters as key and the last 16 as IV; each 10 MiB frame is encrypted on its own.
        /// </summary>
        public static void AESEncryptFile(string source, string dest, string key)
        {
            string hash;
            using (var sha1 = SHA1.Create()) hash = Hex(sha1.ComputeHash(Encoding.UTF8.GetBytes(key)));
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = Encoding.UTF8.GetBytes(hash.Substring(0, 16));
                aes.IV = Encoding.UTF8.GetBytes(hash.Substring(hash.Length - 16));
                using (var input = File.OpenRead(source))
                using (var output = File.Create(dest))
                {
                    var buffer = new byte[Frame];
                    int n;
                    while ((n = Read(input, buffer)) > 0)
                    {
                        using (var enc = aes.CreateEncryptor())
                        {
                            var block = enc.TransformFinalBlock(buffer, 0, n);
                            output.Write(block, 0, block.Length);
                        }
                    }
                }
            }
        }

        static int Read(Stream s, byte[] buffer)
        {
            int total = 0, n;
            while (total < buffer.Length && (n = s.Read(buffer, total, buffer.Length - total)) > 0) total += n;
            return total;
        }
    }
}
