/*
 * Holds the settings of one report: page size, orientation and margins, the header style name, the
 * page-event relay, the top-level items, the parameters and the data connection. ReportController
 * reads the page settings and items, and each ReportBlock builds its DBConnHelper from Connection,
 * Parameters and ConnType.
 */
using iTextSharp.text;
using System.Collections.Generic;
using iTextSharp.text.pdf;

namespace DALMELIO.ComnBidderV5.Report
{
    public class Report : IReport
    {
        string _name;
        string _title;
        string _description;
        string _connection;

        float _marginTop;
        float _marginBottom;
        float _marginLeft;
        float _marginRight;
        Rectangle _pageSize;
        List<IReportItem> _reportItems;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public float MarginTop
        {
            get { return _marginTop; }
            set { _marginTop = value; }
        }
        public float MarginBottom
        {
            get { return _marginBottom; }
            set { _marginBottom = value; }
        }

        public float MarginLeft
        {
            get { return _marginLeft; }
            set { _marginLeft = value; }
        }
        public float MarginRight
        {
            get { return _marginRight; }
            set { _marginRight = value; }
        }
        /// <summary>
        /// Used as is for Orientation "Portrait" and rotated for "Landscape"; any other orientation
        /// leaves the document's default size.
        /// </summary>
        public Rectangle PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }
        /// <summary>
        /// The path of the XML file or the SQLite connection handed to DBConnHelper, depending on
        /// ConnType.
        /// </summary>
        public string Connection
        {
            get { return _connection; }
            set { _connection = value; }
        }

        string _Orientation;
        string _PageEvent = "";
        PageEventsManger _PageEvents;

        public string Orientation
        {
            get { return _Orientation; }
            set { _Orientation = value; }
        }
        /// <summary>
        /// Chooses a header/footer handler by exact name, "TwoColumnHeaderFooter" or
        /// "RecipeHeader"; the empty default adds none.
        /// </summary>
        public string PageEvent
        {
            get { return _PageEvent; }
            set { _PageEvent = value; }
        }

        /// <summary>
        /// ReportController creates one when null and attaches it to the writer; further handlers
        /// go in its Events list.
        /// </summary>
        public PageEventsManger PageEvents
        {
            get { return _PageEvents; }
            set { _PageEvents = value; }
        }
        /// <summary>
        /// Rendered in list order, each with the PDF root outline as its parent bookmark.
        /// </summary>
        public List<IReportItem> ReportItems
        {
            get { return _reportItems; }
            set { _reportItems = value; }
        }
        public BaseFont BaseFont { get; set; }

        public List<IParameter> Parameters
        {
            get;
            set;
        }

        //SQLITE or XML
        public string ConnType { get; set; }
    }
}
