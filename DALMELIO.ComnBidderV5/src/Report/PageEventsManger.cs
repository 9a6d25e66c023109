/*
 * A PDF page event handler that relays the open, start-page, end-page and close events to every
 * handler in Events, in list order, after its own handling. On open it also records the writer,
 * the document, a print time, a base font from PdfChnFont and a 50×50 template on the direct
 * content.
 */
using System;
using System.Collections.Generic;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace DALMELIO.ComnBidderV5.Report
{
    public class PageEventsManger : PdfPageEventHelper
    {
        public PdfWriter PagePdfWriter;
        public iTextSharp.text.Document PageDocument;

        private iTextSharp.text.pdf.BaseFont bf = null;
        private DateTime PrintTime = DateTime.Now;
        private PdfContentByte cb;
        private PdfTemplate PrintTimeTpl;

        /// <summary>
        /// The list is read at each event, so a handler added later starts receiving events from
        /// the next one.
        /// </summary>
        public List<PdfPageEventHelper> Events = new List<PdfPageEventHelper>();
        public PageEventsManger()
        {
        }

        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            try
            {
                // Writer and document are kept only if not already assigned, as ReportController
                // assigns them before attaching the manager.
                if (PagePdfWriter == null)
                    PagePdfWriter = writer;
                if (PageDocument == null)
                    PageDocument = document;
                PrintTime = System.DateTime.Now;
                // Font and template creation may raise DocumentException or IOException; both are
                // swallowed, so the relay to Events below still runs.
                bf = Framework.PdfChnFont.GetiTextPdfBaseFont();
                cb = writer.DirectContent;
                PrintTimeTpl = cb.CreateTemplate(50, 50);
            }
            catch (DocumentException)
            {
            }
            catch (System.IO.IOException)
            {
            }
            foreach (var item in Events)
            {
                item.OnOpenDocument(writer,document);
            }
        }
        public override void OnStartPage(PdfWriter writer, Document document)
        {
            base.OnStartPage(writer, document);
            foreach (var item in Events)
            {
                item.OnStartPage(writer, document);
            }
        }
        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);
            foreach (var item in Events)
            {
                item.OnEndPage(writer, document);
            }
        }
        public override void OnCloseDocument(PdfWriter writer, Document document)
        {
            base.OnCloseDocument(writer, document);
            foreach (var item in Events)
            {
                item.OnCloseDocument(writer, document);
            }
        }
    }
}
