// Stand-in for the host platform (DALMELIO.Framework): the host's PDF tools, over iTextSharp.LGPLv2.Core.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.util;

namespace DALMELIO.Framework
{
    /// <summary>Chinese-capable fonts (STSong-Light, UniGB-UCS2-H).</summary>
    public static class PdfChnFont
    {
        public static BaseFont GetiTextPdfBaseFont() => BaseFont.CreateFont("STSong-Light", "UniGB-UCS2-H", BaseFont.NOT_EMBEDDED);

        public static Font GetChnFont() => new Font(GetiTextPdfBaseFont(), 10.5f);

        public static Font GetChnFont(float size, int style, BaseColor color) => new Font(GetiTextPdfBaseFont(), size, style, color);

        /// <summary>Writes lines of text as the paragraphs of a new PDF.</summary>
        internal static void WriteText(string pdf, IEnumerable<string> lines)
        {
            var document = new Document(PageSize.A4);
            using (var stream = new FileStream(pdf, FileMode.Create))
            {
                PdfWriter.GetInstance(document, stream);
                document.Open();
                foreach (var line in lines.DefaultIfEmpty(" ")) document.Add(new Paragraph(line, GetChnFont()));
                document.Close();
            }
        }
    }

    public static partial class GFileHelper
    {
        /// <summary>The largest image a chapter may hold, in KB.</summary>
        public static int MaxImageSize => 2048;

        public static bool IsDocName(string path) => Path.GetExtension(path).Equals(".doc", StringComparison.OrdinalIgnoreCase);

        public static bool IsDocxName(string path) => Path.GetExtension(path).Equals(".docx", StringComparison.OrdinalIgnoreCase);

        public static bool IsPDFName(string path) => Path.GetExtension(path).Equals(".pdf", StringComparison.OrdinalIgnoreCase);

        public static bool IsImageName(string path) => new[] { ".jpg", ".jpeg", ".png", ".bmp", ".gif" }.Contains(Path.GetExtension(path).ToLowerInvariant());

        /// <summary>Throws when an image on a page of the PDF is larger than MaxImageSize.</summary>
        public static void CheckImageSizeInPdf(string pdf)
        {
            var reader = new PdfReader(pdf);
            try
            {
                for (int i = 1; i <= reader.NumberOfPages; i++)
                {
                    var xobjects = reader.GetPageN(i).GetAsDict(PdfName.Resources)?.GetAsDict(PdfName.Xobject);
                    if (xobjects == null) continue;
                    foreach (var key in xobjects.Keys)
                    {
                        var stream = PdfReader.GetPdfObject(xobjects.Get(key)) as PrStream;
                        if (stream != null && PdfName.Image.Equals(stream.GetAsName(PdfName.Subtype)) && stream.Length > MaxImageSize * 1024)
                            throw new Exception(string.Format("第{0}页的图片大小超过{1}M，请压缩后再导入！", i, MaxImageSize / 1024d));
                    }
                }
            }
            finally
            {
                reader.Close();
            }
        }
    }

    public static class PDFHelper
    {
        /// <summary>The file opens as a PDF.</summary>
        public static bool IsPDF(string file)
        {
            try
            {
                new PdfReader(file).Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Breaks a text into lines of at most <paramref name="every"/> characters.</summary>
        public static string InsertNewLines(string text, int every) =>
            string.Join("\n", Enumerable.Range(0, (text.Length + every - 1) / every).Select(i => text.Substring(i * every, Math.Min(every, text.Length - i * every))));
    }

    public class PDFMerger
    {
        /// <summary>
        /// Merges the PDFs of an outline tree, in tree order, into one file with a bookmark for each outline that has pages
        /// (its title, pointing at its first page; nested as the tree is). It is written to tempPdf, then copied to outPdf.
        /// </summary>
        public void MergePdfFilesInsertFileName(string tempPdf, string outPdf, List<Outline> outlines, bool b1, bool b2, bool b3, bool b4, string watermark)
        {
            var readers = new List<PdfReader>();
            var document = new Document();
            using (var stream = new FileStream(tempPdf, FileMode.Create))
            {
                var copy = new PdfCopy(document, stream);
                document.Open();
                int pages = 0;
                copy.Outlines = Add(copy, outlines, readers, ref pages);
                document.Close();
            }
            readers.ForEach(r => r.Close());
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(outPdf)));
            File.Copy(tempPdf, outPdf, true);
            File.Delete(tempPdf);
        }

        static IList<INullValueDictionary<string, object>> Add(PdfCopy copy, List<Outline> outlines, List<PdfReader> readers, ref int pages)
        {
            var marks = new List<INullValueDictionary<string, object>>();
            foreach (var line in outlines)
            {
                line.page = pages + 1;
                if (!string.IsNullOrEmpty(line.target) && File.Exists(line.target))
                {
                    var reader = new PdfReader(line.target);
                    readers.Add(reader);
                    for (int i = 1; i <= reader.NumberOfPages; i++) copy.AddPage(copy.GetImportedPage(reader, i));
                    pages += reader.NumberOfPages;
                }
                var kids = Add(copy, line.items, readers, ref pages);
                if (line.page > pages) continue;
                var mark = new NullValueDictionary<string, object> { ["Title"] = line.title, ["Action"] = "GoTo", ["Page"] = line.page + " Fit" };
                if (kids.Count > 0) mark["Kids"] = kids;
                marks.Add(mark);
            }
            return marks;
        }
    }

    /// <summary>Renders an HTML form to PDF. A plain stand-in for the host's HTML renderer: it writes the page's text and then the form's values.</summary>
    public static class HtmlHelper
    {
        public static void SaveHtmlToPDF(string htmlTemplate, HtmlSignPageModel pageModel, string pdf)
        {
            var html = Regex.Replace(File.ReadAllText(htmlTemplate), @"<(script|style)[^>]*>.*?</\1>|<br\s*/?>|</(p|div|tr|h\d|li)>", "\n", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            var text = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", ""));
            var lines = text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0);
            PdfChnFont.WriteText(pdf, lines.Concat((pageModel?.KVDB ?? new Dictionary<string, string>()).Select(p => p.Key + "：" + p.Value)));
        }
    }

    public static class DocumentHelper
    {
        /// <summary>Closes the host's PDF viewer that holds the file. The host's viewers do not run here, so nothing holds it.</summary>
        public static void ClosePDF(string pdf)
        {
        }
    }
}
