/*
 * Stamps page numbers into PDF templates as iTextSharp raises page events for a table report,
 * keeping its counters on the shared TableData. At each page start the current page number is
 * written into CurrentPageTemplate, which is then swapped for a fresh blank template. The total
 * page count is written once, at document close, into the public template so that it can be placed
 * on pages before the total is known.
 */
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;


namespace DALMELIO.ComnBidderV5.Report
{
    public class TableHeaderFooterEvent : PdfPageEventHelper
    {
        /// <summary>
        /// Writer's direct content; every template here is created from it, so it must be set
        /// before any template is made.
        /// </summary>
        private PdfContentByte cb;
        /// <summary>
        /// Total-pages placeholder; it stays empty until OnCloseDocument fills it.
        /// </summary>
        public PdfTemplate template;
        public PdfTemplate CurrentPageTemplate;
        
        private string _Title;

        private string _HeaderLeft;

        private string _HeaderRight;

        private Font _HeaderFont;

        private Font _FooterFont;

        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                _Title = value;
            }
        }

        public string HeaderLeft
        {
            get
            {
                return _HeaderLeft;
            }
            set
            {
                _HeaderLeft = value;
            }
        }

        public string HeaderRight
        {
            get
            {
                return _HeaderRight;
            }
            set
            {
                _HeaderRight = value;
            }
        }

        public Font HeaderFont
        {
            get
            {
                return _HeaderFont;
            }
            set
            {
                _HeaderFont = value;
            }
        }

        public Font FooterFont
        {
            get
            {
                return _FooterFont;
            }
            set
            {
                _FooterFont = value;
            }
        }

        private BaseFont bf = null;

        private TableData table;

        /// <summary>
        /// Needs the manager's PdfWriter already created, since templates are built from its direct
        /// content here.
        /// </summary>
        public TableHeaderFooterEvent(TableData _table, PageEventsManger pageEventsManger)
        {
            table = _table;
            bf = DALMELIO.Framework.PdfChnFont.GetiTextPdfBaseFont();
          
            cb = pageEventsManger.PagePdfWriter.DirectContent;
            template = cb.CreateTemplate(20, 20);
            CurrentPageTemplate = cb.CreateTemplate(20, 20);
           
        }

        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            try
            {
                bf = DALMELIO.Framework.PdfChnFont.GetiTextPdfBaseFont();
                cb = writer.DirectContent;
                // Replaces the 20x20 template from the constructor with a 50x50 one when the
                // document opens.
                template = cb.CreateTemplate(50, 50);

            }
            catch (DocumentException)
            {

            }
            catch (IOException)
            {

            }
        }

        public override void OnStartPage(PdfWriter writer, Document document)
        {
            // Counts every started page; OnCloseDocument writes this value as the total.
            table.TotalTablePageNumber++;
            base.OnStartPage(writer, document);

            CurrentPageTemplate.BeginText();
            CurrentPageTemplate.SetFontAndSize(bf, 8);
            CurrentPageTemplate.SetTextMatrix(0, 0);
            // The number is written before the increment, so if the counter starts at 1 the first
            // page's template shows "1".
            CurrentPageTemplate.ShowText(table.CurrentTablePageNumber.ToSafeString());
            CurrentPageTemplate.EndText();
           
            // A fresh template for the next page, so the filled one keeps its number.
            CurrentPageTemplate = cb.CreateTemplate(20, 20);
            table.CurrentTablePageNumber++;

        }

        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);
        }
        public override void OnCloseDocument(PdfWriter writer, Document document)
        {
        
            base.OnCloseDocument(writer, document);
            // Runs after all pages exist, so the total is final, e.g. "5" after five page starts.
            template.BeginText();
            template.SetFontAndSize(bf, 8);
            template.SetTextMatrix(0, 0);
            template.ShowText(table.TotalTablePageNumber.ToSafeString());
            template.EndText();
        }

    }
}
