/*
 * Builds the data sources that report items read from: an XML file queried by XPath, or SQLite
 * tables queried by SQL. CreateDataSource yields one record and CreateListDataSource a list of
 * records. Both take an optional parent, so nested items query relative to the parent's node or,
 * for SQLite, a child table named "parent/child" linked by the parent's key and ID. Each SQLite
 * call first checks that the table exists through a static cache shared by all instances, and a
 * top-level list query clears that cache. Missing tables, empty single-record results and
 * connection types other than "XML" or "SQLITE" give null.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace DALMELIO.ComnBidderV5.Report
{
    public class DBConnHelper
    {
        /// <summary>
        /// conn is loaded as a file by XmlDocument.Load for "XML" and passed to SQLiteHelper for
        /// "SQLITE"; connType is matched exactly and case-sensitively.
        /// </summary>
        public DBConnHelper(string conn, List<IParameter> parameters, string connType)
        {
            _connection = conn;
            _connType = connType;
            _parameters = parameters;
        }

        /// <summary>
        /// Remembers, for each (connection, table name) pair, whether the SQLite table exists, so
        /// repeated nested queries skip the lookup; being static, it outlives each helper.
        /// </summary>
        private static Dictionary<Tuple<string, string>, bool> TableCache = new Dictionary<Tuple<string, string>, bool>();

        public static bool ExistsSQLiteTable(string conn, string path)
        {
            // Tuple compares its items by value, so a freshly created key finds an entry added
            // earlier for the same two strings.
            if (TableCache.ContainsKey(Tuple.Create<string, string>(conn, path)))
            {
                return TableCache[Tuple.Create<string, string>(conn, path)];
            }

            var exists = SQLiteHelper.ExistsTable(conn, path);
            TableCache.Add(Tuple.Create<string, string>(conn, path), exists);
            return exists;
        }

        static Regex _filter_regex = new Regex(@"(?<=\[).*?(?=\])");

        public IDataSource CreateDataSource(string path, IDataSource parent = null)
        {
            if (_connType.Equals("XML"))
            {
                if (parent == null)
                {
                    // Without a parent the file is read again on every call.
                    var xmlDoc = new XmlDocument();
                    xmlDoc.Load(_connection);
                    // The XPath is evaluated from the document; if nothing matches, the null node
                    // is still wrapped and returned.
                    var node = xmlDoc.SelectSingleNode(path);
                    return new XmlDataSource(node, _parameters, parent);
                }
                else
                {
                    var node = (parent as XmlDataSource).Node.SelectSingleNode(path);
                    return new XmlDataSource(node, _parameters, parent);
                }

            }
            else
            {
                if (_connType.Equals("SQLITE"))
                {
                    string tablename = path;
                    string sql = string.Empty;
                    if (parent == null)
                    {
                        // A top-level single record is just the first row of the table named by
                        // path.
                        sql = string.Format("select * from \"{0}\" LIMIT 1", tablename);
                    }
                    else
                    {
                        var p = parent as SQLiteDataSource;

                        tablename = string.Format("{0}/{1}", p.TableName, tablename);
                        // E.g. parent TableName "Project", Key "ProjectID", ID 7 and path "Unit"
                        // query table "Project/Unit" with "t.ProjectID=7"; only the first matching
                        // row becomes the record.
                        sql = string.Format("select * from \"{0}\" t where t.{1}={2} LIMIT 1", tablename, p.Key, p.ID);
                    }

                    // A missing table or an empty result falls through to the null below.
                    if (ExistsSQLiteTable(_connection, tablename))
                    {
                        var dt = SQLiteHelper.ExecuteQuery(_connection, sql);
                        if (dt.Rows.Count > 0) return new SQLiteDataSource(_connection, dt.Rows[0], tablename, _parameters, parent);
                    }
                }
                return null;
            }
        }

        public IListDataSource CreateListDataSource(string path, IDataSource parent)
        {
            if (_connType.Equals("XML"))
            {
                XmlNodeList nodeList;
                if (parent == null)
                {
                    var xmlDoc = new XmlDocument();
                    xmlDoc.Load(_connection);
                    // With no parent, the whole document is wrapped as the root source, so path is
                    // evaluated from the document node; a given parent is used through its
                    // XmlDataSource Node as the XPath context.
                    parent = new XmlDataSource(xmlDoc, _parameters, parent);
                }
                nodeList = (parent as XmlDataSource).Node.SelectNodes(path);
                return new XmlListDataSource(nodeList, _parameters, parent);
            }
            else
            {
                if (_connType.Equals("SQLITE"))
                {
                    string tablename = path;

                    string filter_value = _filter_regex.Match(path).Value;
                    //过滤器：输入[],取tablename字符串中的内容（如输入“工程量”），即[]中的内容，来过滤表格。但加下面这句过滤掉[]中的内容。
                    if (!string.IsNullOrEmpty(filter_value))
                    {
                        // With path "Items[@Kind=2]" the filter text is removed, leaving
                        // "Items[]"; the trim strips the brackets to "Items", and every '@'
                        // becomes "t.", so the filter reads "t.Kind=2" against the query's alias.
                        tablename = tablename.Replace(filter_value, "");
                        tablename = tablename.TrimEnd(new[] { ' ', '[', ']' });
                        filter_value = filter_value.Replace("@", "t.");
                    }

                    string sql = string.Empty;
                    if (parent == null)
                    {
                        // Each top-level list query resets the existence cache, so table existence
                        // is looked up afresh for every top-level list.
                        TableCache.Clear();
                        // Top-level rows are those with PID -1; a filter is ANDed on without
                        // parentheses.
                        sql = string.Format("select * from \"{0}\" t where PID==-1", tablename);

                        if (!string.IsNullOrEmpty(filter_value))
                        {
                            sql = string.Format("select * from \"{0}\" t where PID==-1 and {1}", tablename, filter_value);
                        }
                    }
                    else
                    {
                        var p = parent as SQLiteDataSource;
                        var tagname = p.Key;
                        var id = -1;
                        // An empty path selects the parent's own table: t.ID must equal the
                        // parent's ID with PID -1, which is the parent row itself when that row is
                        // top-level.
                        if (string.IsNullOrEmpty(tablename))
                        {
                            tablename = p.TableName;
                            id = -1;
                            tagname = "ID";
                        }
                        else if (p.TableName.EndsWith(tablename))//重复不循环引用上层DataSource
                        {
                            // When the parent's table name ends with path, the query stays in the
                            // same table and takes rows whose PID is the parent's ID, so a block
                            // can walk a tree stored in one table; with ID 7 it reads "t.PID=7 and
                            // PID=7".
                            tablename = p.TableName;
                            id = p.ID;
                            tagname = "PID";
                        }
                        else
                        {
                            // Otherwise the child table "parent/path" is searched for its
                            // top-level rows (PID -1) whose parent-key column holds the parent's
                            // ID.
                            tablename = string.Format("{0}/{1}", p.TableName, tablename);
                        }

                        sql = string.Format("select * from \"{0}\" t where t.{1}={2} and PID={3}", tablename, tagname, p.ID, id);

                        if (!string.IsNullOrEmpty(filter_value))
                        {
                            // Here the filter is parenthesised, so an OR inside it stays grouped
                            // apart from the other conditions.
                            sql = string.Format("select * from \"{0}\" t where t.{1}={2} and ({3}) and PID={4}", tablename, tagname, p.ID, filter_value, id);
                        }
                    }

                    // A missing table returns null without querying; an empty result still yields
                    // a list source.
                    if (ExistsSQLiteTable(_connection, tablename))
                    {
                        var dt2 = SQLiteHelper.ExecuteQuery(_connection, sql);
                        return new SQLiteListDataSource(_connection, dt2, tablename, _parameters, parent);
                    }
                }
                return null;
            }
        }

        private string _connection;
        private string _connType;
        private List<IParameter> _parameters;
    }
}
