/*
 * Data-source contracts for reports: each source holds parameters and a parent link, single-item
 * sources expose values and positions, and list sources expose an indexed collection of
 * single-item sources.
 */
using System.Collections.Generic;

namespace DALMELIO.ComnBidderV5.Report
{
    public interface IBaseDataSource
    {
        /// <summary>
        /// 参数集合
        /// </summary>
        List<IParameter> Parameters { get; set; }
        /// <summary>
        /// 父节点
        /// </summary>
        IBaseDataSource Parent { get; set; }
    }
    public interface IDataSource : IBaseDataSource
    {
        string GetValue(string item);
        void SetValue(string item, string value);
        int Index { get; set; }
        /// <summary>
        /// Zero-based position of the parent item, as computed by each implementation.
        /// </summary>
        int PIndex { get; }
        bool CanRecursive(string item);
        string PIndexFilter { get; set; }
    }
    public interface IListDataSource : IBaseDataSource
    {
        int Count { get; }
        IDataSource this[int index] { get; set; }
    }
}
