// Stand-in for the iWebPDF seal control: the open document and its seals. A seal is a stamp annotation (marked
// /KGSeal) with a red round appearance, written into the PDF for real; seals are counted from the file's bytes alone.
using System;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace iStylePDF
{
    internal class SealedPdf
    {
        static readonly PdfName Marker = new PdfName("KGSeal");

        public string Path;
        public byte[] Data;
        public int CurPage = 1;

        /// <summary>Reads a PDF; throws when the file is not one.</summary>
        public static SealedPdf Open(string path)
        {
            var data = File.ReadAllBytes(path);
            new PdfReader(data).Close();
            return new SealedPdf { Path = path, Data = data };
        }

        public int Pages
        {
            get
            {
                var reader = new PdfReader(Data);
                try { return reader.NumberOfPages; } finally { reader.Close(); }
            }
        }

        public static int CountSeals(byte[] data)
        {
            var reader = new PdfReader(data);
            try
            {
                int count = 0;
                for (int p = 1; p <= reader.NumberOfPages; p++)
                {
                    var annots = reader.GetPageN(p).GetAsArray(PdfName.Annots);
                    if (annots == null) continue;
                    for (int i = 0; i < annots.Size; i++)
                        if (annots.GetAsDict(i)?.Get(Marker) != null) count++;
                }
                return count;
            }
            finally { reader.Close(); }
        }

        /// <summary>Stamps a seal on the current page, beside the seals already there.</summary>
        public void AddSeal(string name)
        {
            int existing = CountSeals(Data);
            var reader = new PdfReader(Data);
            using (var ms = new MemoryStream())
            {
                var stamper = new PdfStamper(reader, ms);
                int page = Math.Max(1, Math.Min(CurPage, reader.NumberOfPages));
                var box = reader.GetPageSize(page);
                float size = 120, x = box.Right - 160 - (existing % 3) * 130, y = box.Bottom + 60 + (existing / 3) * 130;
                var rect = new Rectangle(x, y, x + size, y + size);
                var writer = stamper.Writer;
                var look = PdfAppearance.CreateAppearance(writer, size, size);
                look.SetColorStroke(BaseColor.Red);
                look.SetColorFill(BaseColor.Red);
                look.SetLineWidth(4);
                look.Circle(size / 2, size / 2, size / 2 - 4);
                look.Stroke();
                look.BeginText();
                look.SetFontAndSize(BaseFont.CreateFont("STSong-Light", "UniGB-UCS2-H", BaseFont.NOT_EMBEDDED), 18);
                look.ShowTextAligned(Element.ALIGN_CENTER, name, size / 2, size / 2 - 6, 0);
                look.EndText();
                var seal = PdfAnnotation.CreateStamp(writer, rect, name, "Approved");
                seal.SetAppearance(PdfName.N, look);
                seal.Put(Marker, new PdfBoolean(true));
                seal.Put(PdfName.Nm, new PdfString("KGSeal-" + Guid.NewGuid().ToString("N")));
                seal.Flags = PdfAnnotation.FLAGS_PRINT;
                stamper.AddAnnotation(seal, page);
                stamper.Close();
                Data = ms.ToArray();
            }
        }

        public void SaveTo(string path) => File.WriteAllBytes(path, Data);
    }
}
