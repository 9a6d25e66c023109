/*
 * A container report item built from a "Block" XML element. It parses its child elements into
 * items and, when rendered, runs those children once per record of its DataSource, passing each
 * record down as their parent data. Because blocks nest, data flows down as parent/child queries
 * through DBConnHelper. Optional attributes hide the block for a record, add a bookmark per
 * record, or render a tree held in one table by re-creating the block at each level.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;


namespace DALMELIO.ComnBidderV5.Report
{
    class ReportBlock : IReportBlock
    {
        public IReport Report { get; set;}
        public bool Recursive { get; set; }

        public ReportBlock(XElement reportItem, IReport report)
        {
            // Recursive starts false, so it stays off when the attribute is absent.
            Recursive = false;
            // Report is set before FillfromXML because the child constructors called from there
            // receive Report.
            this.Report = report;
            _XMLConfig = reportItem;
            FillfromXML(reportItem);
        }

        public string Outline { set; get; }
        public PdfOutline ParentOutline {set;get;}
        public string TagName { get; set; }

        string _name = "Report Block";
        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }

        public string Visible { get; set; }

        XElement _XMLConfig;
        public XElement XMLConfig
        {
            get { return _XMLConfig; }
            set { _XMLConfig = value; }
        }

        public string DataSourceStr { get; set; }
        public IDataSource ParentDataSource { get; set; }

        List<IReportItem> _reportItems = new List<IReportItem>();
        public List<IReportItem> ReportItems
        {
            get { return _reportItems; }
            set { _reportItems = value; }
        }

        /// <summary>
        /// Absent attributes leave the matching property as it was; children are parsed last,
        /// recursively for nested blocks.
        /// </summary>
        public void FillfromXML(XElement reportItem)
        {
            if (reportItem.Attribute("DataSource") != null)
            {
                DataSourceStr = reportItem.Attribute("DataSource").Value;
            }
            if (reportItem.Attribute("Outline") != null)
            {
                Outline = reportItem.Attribute("Outline").Value;
            }
            if (reportItem.Attribute("Recursive") != null)
            {
                Recursive = reportItem.Attribute("Recursive").Value.ToSafeBoolean(false);
            }

            if (reportItem.Attribute("Visible") != null)
            {
                Visible = reportItem.Attribute("Visible").Value;
            }

            AddReportItems(reportItem);
        }

        void GetBlockPDFElement(iTextSharp.text.Document document, IDataSource data)
        {
            if (!string.IsNullOrEmpty(Visible))
            {
                // Visible names a value read from the record; a value that does not convert to
                // true hides the whole block for this record.
                var visible = data.GetValue(Visible).ToSafeBoolean(false);
                if (!visible) return;
            }

            PdfOutline outline = null;
            if (!string.IsNullOrEmpty(Outline))
            {
                // A fresh GUID names a local destination on a one-space chunk, so the bookmark
                // titled by the record's Outline value jumps to where this record starts. Children
                // get this bookmark as their parent and nest under it; without Outline they attach
                // to the block's own parent bookmark.
                var Action = System.Guid.NewGuid().ToSafeString("");
                document.Add(new Chunk(" ").SetLocalDestination(Action));
                outline = new PdfOutline(ParentOutline, PdfAction.GotoLocalPage(Action, false), data.GetValue(Outline));
            }
            else
            {
                outline = ParentOutline;
            }

            if (Recursive)
            {
                // While CanRecursive is true, the non-block children render for this record, and
                // then a new block built from the same XML queries DataSourceStr under it. With
                // SQLite and a path that the parent table ends with, that selects rows whose PID
                // is this record's ID, so each tree level renders below its parent. When it is
                // false, only nested blocks render.
                if (data.CanRecursive(DataSourceStr))
                {
                    foreach (IReportItem reportItem in ReportItems)
                    {
                        // The type comparison is exact, so only ReportBlock children are skipped
                        // here; they render in the other branch.
                        if (reportItem.GetType().Equals(this.GetType()))
                        {
                            
                        }
                        else
                        {
                            // The same child objects serve every record, so their parent data and
                            // outline are reassigned before each call.
                            reportItem.ParentDataSource = data;
                            reportItem.ParentOutline = outline;
                            reportItem.GetPDFElement(document);
                        }
                    }
                    var recuritemreport = new ReportBlock(XMLConfig,Report);
                    recuritemreport.ParentDataSource = data;
                    recuritemreport.ParentOutline = outline;
                    recuritemreport.GetPDFElement(document);
                }
                else
                {
                    foreach (IReportItem reportItem in ReportItems)
                    {
                        if (!reportItem.GetType().Equals(this.GetType()))
                        {
                            continue;
                        }
                        reportItem.ParentDataSource = data;
                        reportItem.ParentOutline = outline;
                        reportItem.GetPDFElement(document);
                    }
                }
            }
            else
            {
                foreach (IReportItem reportItem in ReportItems)
                {
                    reportItem.ParentDataSource = data;
                    reportItem.ParentOutline = outline;
                    reportItem.GetPDFElement(document);
                }
            }
        }

        public void GetPDFElement(iTextSharp.text.Document document)
        {
            IListDataSource listData = null;
            DBConnHelper helper = new DBConnHelper(Report.Connection,Report.Parameters,Report.ConnType);
            // Without DataSourceStr the block renders once against its parent's data. Otherwise it
            // renders once per record of the list built from DataSourceStr; a null parent means a
            // top-level query, and a null list, such as for a missing table, renders nothing.
            if (string.IsNullOrEmpty(DataSourceStr))
            {
                GetBlockPDFElement(document, ParentDataSource);
            }
            else
            {
                if (ParentDataSource == null)
                {
                    listData = helper.CreateListDataSource(DataSourceStr, null);
                }
                else
                {
                    listData = helper.CreateListDataSource(DataSourceStr, ParentDataSource);
                }
                if (listData != null)
                {
                    for (int n = 0; n < listData.Count; n++)
                    {
                        GetBlockPDFElement(document, listData[n]);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the item list from the element's children by local name; unknown names are
        /// ignored.
        /// </summary>
        private void AddReportItems(XElement body)
        {
            ReportItems = new List<IReportItem>();

            foreach (XElement item in body.Elements())
            {
                IReportItem ReportItem;
                switch (item.Name.LocalName)
                {
                    case "DataTable":
                        ReportItem = new TableData(item, Report);
                        ReportItems.Add(ReportItem);
                        break;
                    case "Text":
                        ReportItem = new TextSimple(item, Report);
                        ReportItems.Add(ReportItem);
                        break;
                    case "Image":
                        ReportItem = new ReportImage(item, Report);
                        ReportItems.Add(ReportItem);
                        break;
                    case "Block":
                        ReportItem = new ReportBlock(item, Report);
                        ReportItems.Add(ReportItem);
                        break;
                    case "PageBreak":
                        ReportItem = new PageBreak(item, Report);
                        ReportItems.Add(ReportItem);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
