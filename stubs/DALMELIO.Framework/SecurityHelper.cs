// Stand-in for the host platform (DALMELIO.Framework): hashing, random keys and file encryption.
using System;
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
    }
}
