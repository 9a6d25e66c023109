using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Xml.Linq;

namespace DALMELIO.ComnBidderV5.Report
{
    /// <summary>
    /// Represents an item to be printed in the report
    /// </summary>
    public interface IReportItem
    {
        /// <summary>
        /// 报表控制器对象
        /// </summary>
        IReport Report { get; set; }

        /// <summary>
        /// 节点标签的名称（必须由派生类指定）
        /// </summary>
        string TagName { get; set; }

        /// <summary>
        /// 元素名称
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 节点配置信息（包含此节点结构信息）
        /// </summary>
        XElement XMLConfig { get; set; }

        /// <summary>
        /// 节点在文档中的显示
        /// </summary>
        void GetPDFElement(iTextSharp.text.Document document);

        /// <summary>
        /// 数据源
        /// </summary>
        string DataSourceStr { get; set; }
        /// <summary>
        /// 数据解析对象
        /// </summary>
        IDataSource ParentDataSource { get; set; }
        /// <summary>
        /// 大纲内容信息
        /// </summary>
        string Outline { get; set; }
        /// <summary>
        /// 父大纲
        /// </summary>
        PdfOutline ParentOutline { get; set; }

        /// <summary>
        /// 单元格是否可见
        /// </summary>
        string Visible { get; set; }
    }
}
