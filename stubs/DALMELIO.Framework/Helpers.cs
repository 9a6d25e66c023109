// Stand-in for the host platform (DALMELIO.Framework): file, zip, XML, hash, id and JSON helpers of the host.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace DALMELIO.Framework
{
    public static partial class GFileHelper
    {
        static void Retry(int tryCount, Action action)
        {
            for (int i = 1; ; i++)
            {
                try { action(); return; }
                catch (IOException) when (i < tryCount) { Thread.Sleep(100); }
                catch (UnauthorizedAccessException) when (i < tryCount) { Thread.Sleep(100); }
            }
        }

        /// <summary>Copies over an existing file, making the destination folder; retried while the file is busy.</summary>
        public static void FileCopy(string source, string dest, int tryCount = 3) => Retry(tryCount, () =>
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dest)));
            File.Copy(source, dest, true);
        });

        /// <summary>Copies a file that others may hold open, sharing it as given.</summary>
        public static void FileCopy(string source, string dest, ShareType share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dest)));
            var fileShare = share == ShareType.ReadWrite ? FileShare.ReadWrite : share == ShareType.Read ? FileShare.Read : FileShare.None;
            using (var input = new FileStream(source, FileMode.Open, FileAccess.Read, fileShare))
            using (var output = File.Create(dest))
                input.CopyTo(output);
        }

        public static void FileDelete(string file, int tryCount = 3) => Retry(tryCount, () => { if (File.Exists(file)) File.Delete(file); });

        public static void DirectoryDelete(string dir, int tryCount = 3) => Retry(tryCount, () => { if (Directory.Exists(dir)) Directory.Delete(dir, true); });

        public static void DirectoryCreate(string dir, int tryCount = 3) => Retry(tryCount, () => Directory.CreateDirectory(dir));
    }

    public static class ZipHelper
    {
        /// <summary>Extracts every entry of a zip into the folder, over existing files.</summary>
        public static void UnZipFile(string zipFile, string destDir)
        {
            Directory.CreateDirectory(destDir);
            using (var zip = ZipFile.OpenRead(zipFile))
                foreach (var entry in zip.Entries)
                {
                    string path = Path.GetFullPath(Path.Combine(destDir, entry.FullName.Replace('\\', '/')));
                    if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\")) { Directory.CreateDirectory(path); continue; }
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    entry.ExtractToFile(path, true);
                }
        }
    }

    public static class XmlSchemaHelper
    {
        /// <summary>Validates an XML file against a schema; throws with the first error.</summary>
        public static void CheckXmlValidate(string xml, string xsd) => GIssuance.Xsd.Validate(xml, xsd);
    }

    public static class GuidHelper
    {
        public static string GetGuid() => Guid.NewGuid().ToString();
        public static string GetGuidN() => Guid.NewGuid().ToString("N");
    }

    public static class MD5Helper
    {
        /// <summary>Upper-case hex MD5 of a text (UTF-8 unless an encoding is given).</summary>
        public static string GetMD5FromString(string text, Encoding encoding = null)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash((encoding ?? Encoding.UTF8).GetBytes(text ?? ""))).Replace("-", "");
        }
    }

    public static class JsonHelper
    {
        public static string SerializeObject(object value) => JsonConvert.SerializeObject(value);
        public static T DeserializeObject<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
