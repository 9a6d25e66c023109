/*
 * Writes PDF files with iTextSharp. CreatePDF lays out an IReport: it sets page size and margins,
 * picks an optional header/footer handler, opens the document, attaches the report's page-event
 * relay and lets each top-level item add its content. ConvertToPDF writes a DataTable as a single
 * titled table. Both create or overwrite the output file and return true on success.
 */
using DALMELIO.Framework;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Data;
using System.Linq;


namespace DALMELIO.ComnBidderV5.Report
{
    public class ReportController : IReportController
    {
        /// <summary>
        /// 打印报表
        /// </summary>
        public bool CreatePDF(IReport report, string outputPdf)
        {
            Document document = new Document();
            System.IO.FileStream pdfFile = null;
            try
            {
                pdfFile = new System.IO.FileStream(outputPdf, System.IO.FileMode.Create);
                
                // Only the exact strings "Portrait" and "Landscape" change the page size;
                // otherwise the Document default (A4) stays.
                if (report.Orientation == "Portrait")
                {
                    document.SetPageSize(report.PageSize);
                }
                if (report.Orientation == "Landscape")
                {
                    document.SetPageSize(report.PageSize.Rotate());
                }
                // Page size and margins are set before Open so that they apply to the first page.
                document.SetMargins(report.MarginLeft, report.MarginRight, report.MarginTop, report.MarginBottom);

                // The writer is bound before Open so it receives all content; PageModeUseOutlines
                // opens the viewer with the bookmark panel shown.
                PdfWriter writer = PdfWriter.GetInstance(document, pdfFile);
                writer.ViewerPreferences = PdfWriter.PageModeUseOutlines;
                if (report.PageEvent == "TwoColumnHeaderFooter")
                {
                    TwoColumnHeaderFooter headerFooter = new TwoColumnHeaderFooter();
                    headerFooter.Title = report.Title;
                    headerFooter.HeaderFont = FontFactory.GetFont("Courier-Bold", 10f, Font.BOLD);
                    headerFooter.HeaderLeft = report.Name;
                    headerFooter.HeaderRight = report.Description;
                    // The header handler is attached before Open so it also receives the open
                    // event.
                    writer.PageEvent = headerFooter;
                }
                if (report.PageEvent == "RecipeHeader")
                {
                    RecipeHeader headerFooter = new RecipeHeader();
                    headerFooter.Title = report.Title;
                    headerFooter.HeaderFont = FontFactory.GetFont("Courier-Bold", 10f, Font.BOLD);
                    headerFooter.HeaderLeft = report.Name;
                    headerFooter.HeaderRight = report.Description;
                    writer.PageEvent = headerFooter;
                }

                document.Open();
                PdfContentByte cb = writer.DirectContent;
                PdfOutline outline = cb.RootOutline;
                if (report.PageEvents == null)
                {
                    report.PageEvents = new PageEventsManger();
                }
                report.PageEvents.PagePdfWriter = writer;
                report.PageEvents.PageDocument = document;
                // In iTextSharp, assigning PageEvent while a handler is already set keeps both
                // through a forwarder, so a header handler chosen above stays active alongside the
                // relay.
                writer.PageEvent = report.PageEvents;

            
                foreach (IReportItem reportItem in report.ReportItems)
                {
                    // Every top-level item gets the root outline, so its bookmarks sit at the top
                    // level.
                    reportItem.ParentOutline = outline;
                    reportItem.GetPDFElement(document);
                }

                document.Close();
            }
            catch (System.Exception)
            {
                // Any exception yields false; the file written so far is closed in finally but not
                // deleted.
                return false;
            }
            finally
            {
                document.Close();
                if (pdfFile != null) pdfFile.Close();
            }
            return true;
        }

        /// <summary>
        /// 表格转PDF文件
        /// </summary>
        public bool ConvertToPDF(string filePath, DataTable datatable)
        {
            Document document = new Document();
            System.IO.FileStream pdfFile = null;
            try
            {
                pdfFile = new System.IO.FileStream(filePath, System.IO.FileMode.Create);

                PdfWriter.GetInstance(document, pdfFile);
                document.Open();
                Font boldFont = PdfChnFont.GetChnFont();
                PdfPTable pdfTable = new PdfPTable(datatable.Columns.Count);
                // These are relative widths: the first column weighs 1 and each other column 2,
                // e.g. three columns give 1:2:2, i.e. 20%, 40% and 40%.
                float[] widths = Enumerable.Range(0, datatable.Columns.Count).Select(i => i == 0 ? 1f : 2f).ToArray();
                pdfTable.SetWidths(widths);
                // A borderless title row spanning all columns shows TableName; HorizontalAlignment
                // 1 centres it.
                PdfPCell pdfCell = new PdfPCell(new Phrase(datatable.TableName, PdfChnFont.GetChnFont(15f, Font.BOLD, BaseColor.Black)))
                {
                    Colspan = datatable.Columns.Count,
                    Padding = 10f,
                    HorizontalAlignment = 1,
                    Border=0,
                    VerticalAlignment = 1,
                };
                pdfTable.AddCell(pdfCell);
                for (int i = 0; i < datatable.Columns.Count; i++)
                {
                    pdfCell = new PdfPCell(new Phrase(datatable.Columns[i].ToString(), boldFont))
                    {
                        Padding = 5f,
                        HorizontalAlignment = 1,
                        VerticalAlignment = 1,
                        BackgroundColor = BaseColor.LightGray
                    };

                    pdfTable.AddCell(pdfCell);
                }

                for (int j = 0; j < datatable.Rows.Count; j++)
                {
                    for (int k = 0; k < datatable.Columns.Count; k++)
                    {
                        // Cells are added row by row; PdfPTable starts a new row after each
                        // Columns.Count cells.
                        pdfTable.AddCell(new Phrase(datatable.Rows[j][k].ToString(), boldFont));
                    }
                }

                document.Add(pdfTable);
            }
            catch (DocumentException)
            {
                // Only DocumentException maps to false; other exceptions propagate after finally
                // closes the document and the file.
                return false;
            }
            finally
            {
                document.Close();
                if (pdfFile != null) pdfFile.Close();
            }
            return true;
        }
    }
}
