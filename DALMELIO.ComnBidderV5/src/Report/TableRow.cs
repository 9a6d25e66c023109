/*
 * Builds a table-row description from an XML element, reading optional attributes, collecting Cell
 * children into TableCell objects, and recursing into nested Row children, so one constructor call
 * creates the whole row subtree.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace DALMELIO.ComnBidderV5.Report
{
    internal class TableRow : ITableRow
    {
        /// <summary>
        /// Recursive is set to false before parsing, so it is false unless the element carries a
        /// Recursive attribute.
        /// </summary>
        public TableRow(XElement row)
        {
            Recursive = false;
            FillfromXML(row);
        }

        private void FillfromXML(XElement row)
        {
            // Child Cell and Row elements are matched in the row element's own namespace, so
            // templates with a default namespace still resolve.
            var xmlns = row.Name.Namespace;
            // Attributes that are absent leave their property at its default: null for strings and
            // false for flags.
            if (row.Attribute("DataSource") != null)
            {
                DataSource = row.Attribute("DataSource").Value;
            }
            if (row.Attribute("Recursive") != null)
            {
                Recursive = row.Attribute("Recursive").Value.ToSafeBoolean();
            }
            if (row.Attribute("ContinueIndex") != null)
            {
                ContinueIndex = row.Attribute("ContinueIndex").Value.ToSafeBoolean();
            }
            if(row.Attribute("Visible")!=null)
            {
                Visible = row.Attribute("Visible").Value;
            }
            if(row.Attribute("PIndexFilter")!=null)
            {
                PIndexFilter = row.Attribute("PIndexFilter").Value;
            }
            var cells = new List<ITableCell>();
            foreach (XElement cell in row.Elements(xmlns + "Cell"))
            {
                ITableCell c = new TableCell(cell);
                cells.Add(c);
            }
            RowCells = cells;
            
            // Rows can be added to here because _Rows is created by its field initializer, which
            // runs before the constructor body calls this method.
            foreach (XElement r in row.Elements(xmlns + "Row"))
            {
                ITableRow temp = new TableRow(r);
                Rows.Add(temp);
            }
        }

        public string DataSource { get; set; }

        public List<ITableCell> RowCells
        {
            get { return _RowCells; }
            set { _RowCells = value; }
        }

        public List<ITableRow> Rows
        {
            get { return _Rows; }
            set { _Rows = value; }
        }
        private List<ITableCell> _RowCells;

        public bool Recursive { get; set; }
        public bool ContinueIndex { get; set; }
        public string Visible { get; set; }
        public int RowDataMaxIndex { get; set; }
        public string PIndexFilter { get; set; }

        private List<ITableRow> _Rows = new List<ITableRow>();
    }
}
