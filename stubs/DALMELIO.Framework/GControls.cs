// Stand-in for the host platform (DALMELIO.Framework): the host's document controls and converters
// (namespace DALMELIO.Framework.GControls).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace DALMELIO.Framework.GControls
{
    /// <summary>The host's PDF viewer control (WPF). A plain stand-in: it shows the file's name.</summary>
    public class PdfBrowser : System.Windows.Controls.UserControl
    {
        public void LoadFile(string pdf, bool showTool = true) => Content = new System.Windows.Controls.TextBlock { Text = pdf };

        public void Close() => Content = null;
    }

    /// <summary>The host's HTML form control (WPF). A plain stand-in: it shows the template's name and its page model.</summary>
    public class HtmlBrowser : System.Windows.Controls.UserControl
    {
        public void LoadFile(string htmlFile, HtmlSignPageModel pageModel)
        {
            DataContext = pageModel;
            Content = new System.Windows.Controls.TextBlock { Text = htmlFile };
        }
    }

    public static class DispatcherHelper
    {
        /// <summary>Runs the action on the WPF UI thread, or here where there is no WPF.</summary>
        public static void Invoke(Action action)
        {
            if (WpfViews.Available) WpfViews.Invoke(action); else action();
        }
    }

    /// <summary>Word documents. Word is a host program that does not run here: a plain stand-in that checks the file's
    /// format and writes a .docx's paragraphs (a .doc's name) into the PDF.</summary>
    public static class WordHelper
    {
        public static bool IsDoc(string file) => Header(file, 8).SequenceEqual(new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 });

        public static bool IsDocx(string file)
        {
            try
            {
                using (var zip = ZipFile.OpenRead(file)) return zip.GetEntry("word/document.xml") != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void WordSaveToPDF(string src, string pdf, bool close)
        {
            var lines = new[] { Path.GetFileName(src) }.AsEnumerable();
            if (IsDocx(src))
            {
                using (var zip = ZipFile.OpenRead(src))
                using (var stream = zip.GetEntry("word/document.xml").Open())
                {
                    XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
                    lines = XDocument.Load(stream).Descendants(w + "p").Select(p => string.Concat(p.Descendants(w + "t").Select(t => t.Value)));
                }
            }
            PdfChnFont.WriteText(pdf, lines);
        }

        static byte[] Header(string file, int count)
        {
            var bytes = new byte[count];
            try
            {
                using (var stream = File.OpenRead(file)) stream.Read(bytes, 0, count);
            }
            catch (IOException)
            {
            }
            return bytes;
        }
    }

    public static class PDFHelperOfIText7
    {
        /// <summary>Makes a one-page PDF of an image, the page the size of the image.</summary>
        public static void InsertImgToPdf(string image, string pdf)
        {
            var img = Image.GetInstance(image);
            var document = new Document(new Rectangle(img.Width, img.Height), 0, 0, 0, 0);
            using (var stream = new FileStream(pdf, FileMode.Create))
            {
                PdfWriter.GetInstance(document, stream);
                document.Open();
                img.SetAbsolutePosition(0, 0);
                document.Add(img);
                document.Close();
            }
        }
    }
}
