/*
 * Helpers that give tests a unique temp folder, files of seeded random bytes, a tender CaInfo.xml
 * holding a doubly Base64-encoded password, and PDFs with one page per given text.
 */
using System;
using System.IO;
using System.Text;

namespace DALMELIO.Tests
{
    /// <summary>Work folders and files the tests make.</summary>
    static class TestFiles
    {
        public static string NewDir()
        {
            // The GUID in "N" format has 32 hex digits without dashes, so every call makes a
            // separate folder.
            string dir = Path.Combine(Path.GetTempPath(), "dalmelio-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string WriteBytes(string path, int length, int seed = 1)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var data = new byte[length];
            // A fixed seed gives the same bytes on every run, so two calls with equal length and
            // seed write identical files.
            new Random(seed).NextBytes(data);
            File.WriteAllBytes(path, data);
            return path;
        }

        /// <summary>Writes work/招标书/lot/CaInfo.xml with the agent's password, encoded as the tender carries it; returns the encoded text.</summary>
        public static string WriteTenderCaInfo(string work, string password, int mode = 1)
        {
            // The password is Base64-encoded, and that text is encoded again, both times through
            // the default code page; for example "ab" gives "YWI=", then "WVdJPQ==".
            string once = Convert.ToBase64String(Encoding.Default.GetBytes(password));
            string twice = Convert.ToBase64String(Encoding.Default.GetBytes(once));
            // The folder is always lot1, however many lots the tender has.
            string dir = Path.Combine(work, "招标书", "lot1");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "CaInfo.xml"),
                $"<CA信息><数字签名 签名方式=\"1\" 解密方式=\"{mode}\" 密码=\"{twice}\" /></CA信息>", Encoding.UTF8);
            return twice;
        }
    }
}

namespace DALMELIO.Tests
{
    static class TestPdf
    {
        /// <summary>Writes a PDF with one page per text.</summary>
        public static string Write(string path, params string[] pages)
        {
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            using (var fs = System.IO.File.Create(path))
            {
                var doc = new iTextSharp.text.Document();
                iTextSharp.text.pdf.PdfWriter.GetInstance(doc, fs);
                doc.Open();
                foreach (var text in pages)
                {
                    doc.Add(new iTextSharp.text.Paragraph(text));
                    // Starting a new page after each text puts every text on a page of its own.
                    doc.NewPage();
                }
                doc.Close();
            }
            return path;
        }
    }
}
