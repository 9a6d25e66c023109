/*
 * These are iTextSharp page events that draw a header each time a page ends. TwoColumnHeaderFooter
 * writes HeaderLeft, Title and HeaderRight on one baseline and strokes a rule under them.
 * RecipeHeader overrides it to draw only the centred Title. The title always uses
 * PdfChnFont.GetChnFont(), while the side texts use HeaderFont.
 */
using DALMELIO.Framework;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace DALMELIO.ComnBidderV5.Report
{
    /// <summary>
    /// Page header of two columns: HeaderLeft and HeaderRight above a rule, the Title between them.
    /// </summary>
    public class TwoColumnHeaderFooter : PdfPageEventHelper
    {
        public string Title { get; set; }
        public string HeaderLeft { get; set; }
        public string HeaderRight { get; set; }
        public Font HeaderFont { get; set; }

        public override void OnEndPage(PdfWriter writer, Document document)
        {
            var cb = writer.DirectContent;
            // The baseline sits halfway into the top margin. For example, on A4 (842 points high)
            // with a 36-point margin, y = 842 - 18 = 824.
            var y = document.PageSize.Height - document.TopMargin / 2;
            // A null text is printed as an empty string.
            ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase(HeaderLeft ?? "", HeaderFont), document.LeftMargin, y, 0);
            ColumnText.ShowTextAligned(cb, Element.ALIGN_CENTER, new Phrase(Title ?? "", PdfChnFont.GetChnFont()), document.PageSize.Width / 2, y, 0);
            ColumnText.ShowTextAligned(cb, Element.ALIGN_RIGHT, new Phrase(HeaderRight ?? "", HeaderFont), document.PageSize.Width - document.RightMargin, y, 0);
            // The rule runs 4 points below the baseline, from the left margin to the right margin.
            cb.MoveTo(document.LeftMargin, y - 4);
            cb.LineTo(document.PageSize.Width - document.RightMargin, y - 4);
            cb.Stroke();
        }
    }

    /// <summary>
    /// Page header of one line: the Title centred above the page's content.
    /// </summary>
    public class RecipeHeader : TwoColumnHeaderFooter
    {
        public override void OnEndPage(PdfWriter writer, Document document)
        {
            ColumnText.ShowTextAligned(writer.DirectContent, Element.ALIGN_CENTER, new Phrase(Title ?? "", PdfChnFont.GetChnFont()),
                document.PageSize.Width / 2, document.PageSize.Height - document.TopMargin / 2, 0);
        }
    }
}
