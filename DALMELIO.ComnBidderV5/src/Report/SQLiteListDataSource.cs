/*
 * Presents the rows of a DataTable as an indexed list of SQLiteDataSource row wrappers that share
 * the list's connection, table name and parameters, with the list itself as each wrapper's parent.
 */
using System.Collections.Generic;
using System.Data;

namespace DALMELIO.ComnBidderV5.Report
{
    public class SQLiteListDataSource : IListDataSource
    {
        /// <summary>
        /// 参数
        /// </summary>
        public List<IParameter> Parameters { get; set; }
        /// <summary>
        /// 数据表
        /// </summary>
        public DataTable Table { get; set; }
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 连接字符串
        /// </summary>
        public string Connection { get; set; }

        private List<IDataSource> Items { get; set; }
        /// <summary>
        /// 父级数据源
        /// </summary>
        public IBaseDataSource Parent { get; set; }
        public SQLiteListDataSource(string connection, DataTable table, string tableName, List<IParameter> parameters, IBaseDataSource parent)
        {
            this.Connection = connection;
            this.Table = table;
            this.TableName = tableName;
            this.Items = new List<IDataSource>();
            this.Parameters = parameters;
            this.Parent = parent;
        }
        public IDataSource this[int index]
        {
            get
            {
                IDataSource src = null;
                // Stored items come first; past them, a new wrapper over Table.Rows[index] is
                // built on every read and not kept, and an index beyond the table's rows throws
                // from DataRowCollection.
                if (Items.Count > index)
                {
                    src = Items[index];
                }
                else
                {
                    if (src == null)
                    {
                        src = new SQLiteDataSource(Connection, Table.Rows[index], TableName, Parameters, this);
                    }
                }
                return src;
            }
            // Pads Items with getter-built wrappers up to index, then replaces that slot; setting
            // index 2 on an empty list first adds wrappers for 0, 1 and 2.
            set
            {
                while (Items.Count <= index) Items.Add(this[Items.Count]);
                Items[index] = value;
            }
        }
        /// <summary>
        /// 获取数量
        /// </summary>
        public int Count
        {
            get
            {
                // Counts table rows, not stored items.
                return Table.Rows.Count;
            }
        }
    }
}
