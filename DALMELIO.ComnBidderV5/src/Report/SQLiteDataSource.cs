/*
 * Wraps one row of a SQLite table as a report data source that reads values by evaluating
 * expressions against the row, related tables and the shared parameter list. GetValue substitutes
 * the 1-based @Index and @PIndex positions, then Calucate runs the calculator and resolves each
 * variable: @-prefixed names from Parameters, sum(...), count(...) and slash paths through Expr,
 * and bare names from the row's own columns. Expr turns a table path, optional [ ] filters and an
 * @column into one aggregate SQL query, linking tables by the column named after their shared
 * ancestor table. SetValue writes a column into both the in-memory row and the database, matched
 * by ID.
 */
using DALMELIO.Framework.Data.Sqlite;
using DALMELIO.Framework.Expression;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text.RegularExpressions;

namespace DALMELIO.ComnBidderV5.Report
{

    public class SQLiteDataSource : IDataSource
    {
        /// <summary>
        /// 数据源列
        /// </summary>
        public DataRow Row { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public List<IParameter> Parameters { get; set; }
        /// <summary>
        /// 连接字符串
        /// </summary>
        public string Connection { get; set; }
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 父级对象
        /// </summary>
        public IBaseDataSource Parent { get; set; }
        public SQLiteDataSource(string connection, DataRow row, string tableName, List<IParameter> parameters, IBaseDataSource parent)
        {
            this.Connection = connection;
            this.Row = row;
            this.TableName = tableName;
            this.Parameters = parameters;
            this.Parent = parent;
        }

        public int Index { get; set; }

        public string PIndexFilter { get; set; }

        /// <summary>
        /// 当前节点
        /// </summary>
        public int PIndex
        {
            // Climbs past parents that are not row sources, such as a list wrapper, to the nearest
            // IDataSource ancestor and returns its Index, or 0 when there is none.
            get
            {
                var p = Parent;
                while (p != null && !(p is IDataSource))
                {
                    p = p.Parent;
                }
                if (p != null)
                {
                    return (p as IDataSource).Index;
                }
                return 0;
            }
        }

        /// <summary>
        /// 主键
        /// </summary>
        public int ID
        {
            get
            {
                // ID is also the default key that Expr filters on.
                return Row["ID"].ToSafeInt();
            }
        }

        /// <summary>
        /// Changes the cached row first, then updates that column in TableName for the row whose ID
        /// matches, so later reads from Row and from the database agree.
        /// </summary>
        public void SetValue(string item, string value)
        {
            var helper = new DBConnHelper(this.Connection, this.Parameters, "SQLITE");
            this.Row[item] = value;
            SQLiteHelper.Update(this.Connection, this.TableName, item, value, "ID", this.ID);
        }

        /// <summary>
        /// 关键字
        /// </summary>
        public string Key
        {
            get
            {
                return Row["Key"].ToSafeString();
            }
        }


        /// <summary>
        /// Applies fun (sum, count, or empty for a plain column value) over the rows a path
        /// expression points at; returns a single space when the target table does not exist and an
        /// empty string when the query returns no row.
        /// </summary>
        private string Expr(string expr, string fun)
        {
            // A leading .// makes the aggregate recursive: this row's value for the expression
            // without .// is added, as doubles, to the same .// expression evaluated on each row
            // of the list the helper builds for the last segment of TableName, with this row as
            // parent.
            if (expr.StartsWith(".//"))
            {
                string filter = expr.Replace(".//", "");
                //根据指定的条件以及相关节点
                var helper = new DBConnHelper(this.Connection, this.Parameters, "SQLITE");
                var ext = this.TableName.Substring(this.TableName.LastIndexOf("/") + 1);
                var src = helper.CreateListDataSource(ext, this);
                var main = Expr(filter, fun).ToSafeDouble();
                for (int i = 0; i < src.Count; i++)
                {
                    var dataSource = src[i] as SQLiteDataSource;
                    main += dataSource.Expr(expr, fun).ToSafeDouble();
                }
                return main.ToSafeString();
            }
            var path = TableName;//访问表
            // The target path is relative to this table: TableName A/B with expr C/@Price is
            // joined as A/B/C/@Price before FormatPath is applied.
            var fullExpr = PathHelper.FormatPath(path + "/" + expr, '/');//表达式合并表
            var field = "ID";
            int iid = Row[field].ToSafeInt();
            //分析表达式

            bool isThisTable = false;
            int pid = -1;
            // When the expression names this table's own tail, the query targets this table
            // itself, and the branch near the end matches rows whose PID is this row's ID.
            if (path.EndsWith(expr))
            {
                fullExpr = PathHelper.FormatPath(path, '\\');
                pid = this.ID;
                isThisTable = true;
            }
            string condition = "";
            string at = "";
            string[] pathSplit = fullExpr.Split(new char[] { '/' });
            // A segment may carry a [ ] filter: in Item[@Price>0] the regex captures @Price>0, the
            // segment becomes Item, and the condition gains and (t.Price>0), t being the table
            // alias in the final query.
            for (int i = 0; i < pathSplit.Length; i++)
            {
                string temp = _filter_regex.Match(pathSplit[i]).Value;
                if (!string.IsNullOrEmpty(temp))
                {
                    string containerCondition = pathSplit[i].Replace(temp, "");
                    containerCondition = containerCondition.TrimEnd(new char[] { ' ', '[', ']' });
                    condition += "and (" + temp.Replace("@", "t.") + ")";
                    pathSplit[i] = containerCondition;
                }
            }
            at = string.Join("/", pathSplit);
            var table2 = at.Substring(at.LastIndexOf("/") + 1);
            // A final segment containing @ names the column to aggregate and is dropped from the
            // table path; without one, the function is applied to *, as in count(*).
            if (table2.Contains("@"))
            {
                at = at.Substring(0, at.LastIndexOf("/"));
                table2 = table2.Replace("@", "");
            }
            else
            {
                table2 = "*";
            }

            if (!DBConnHelper.ExistsSQLiteTable(this.Connection, at))
                return " ";
            // When the target is another table, the longest common character prefix of both paths
            // decides the join key.
            if (!path.Equals(at))
            {
                int len = path.Length > at.Length ? at.Length : path.Length;

                string temp = string.Empty;
                for (int i = 0; i < len; i++)
                {
                    if (!path[i].Equals(at[i]))
                    {
                        break;
                    }
                    temp += path[i];
                }
                temp = temp.TrimEnd("/", StringComparison.Ordinal);
                // Sibling branches: the target is filtered on the column named after their common
                // ancestor, using this row's value of that same column.
                if (!temp.Equals(path) && !temp.Equals(at))
                {
                    field = temp.Substring(temp.LastIndexOf("/") + 1);
                    iid = Row[field].ToSafeInt();
                }
                else
                {
                    // Target below this table: its column named after this table is matched
                    // against this row's ID, so for A/B and A/B/C the filter is B equal to this
                    // ID.
                    if (temp.Equals(path))
                    {
                        field = temp.Substring(temp.LastIndexOf("/") + 1);
                    }
                    else if (temp.Equals(at))
                    {
                        // Target above this table: this row's column named after the ancestor
                        // supplies the ID looked up in the ancestor table.
                        field = temp.Substring(temp.LastIndexOf("/") + 1);
                        iid = Row[field].ToSafeInt();
                        field = "ID";
                    }
                }
            }
            else//当访问节点以参数节点为结尾,返回父节点的值
            {
                // Same table reached by its own name: matches child rows whose PID equals this
                // row's ID.
                if (isThisTable)
                {
                    field = "PID";
                }
            }
            // For the A/B example with fun sum this reads select sum(Price) as result from "A/B/C"
            // t where B equals this ID, followed by any filter conditions.
            string sql = string.Format(@"select {0}({1})  as result from ""{2}"" t where {3}={4} {5}",fun, table2, at, field, iid, condition, pid);
            var dt = SQLiteHelper.ExecuteQuery(this.Connection, sql);
            // Only the result column of the first row is read.
            if (dt.Rows.Count == 0)
                return string.Empty;
            return dt.Rows[0]["result"].ToSafeString();
        }

        /// <summary>
        /// Evaluates a calculator expression, resolving each variable through the callback; any
        /// exception thrown during evaluation or lookup yields an empty string.
        /// </summary>
        private string Calucate(string expression)
        {
            try
            {
                var result = CalculatorHelper.Evaluate(expression, (value, args) =>
                {
                    // @Name is matched by exact name in Parameters after every @ is removed.
                    if (value.StartsWith("@"))
                    {
                        value = value.Replace("@", "");
                        var prop = Parameters.FirstOrDefault(p =>
                        {
                            return p.Name.Equals(value);
                        });
                        return prop.Value.ToSafeString();
                    }
                    else
                    {
                        // The sum and count regexes capture everything between the opening
                        // parenthesis and the last closing one, so sum(C/@Price) passes C/@Price
                        // to Expr.
                        var matchSum = _sum_regex.Match(value);
                        if (matchSum.Success)
                        {
                            return Expr(matchSum.Value, "sum");
                        }
                        var matchCount = _count_regex.Match(value);
                        if (matchCount.Success)
                        {
                            return Expr(matchCount.Value, "count");
                        }
                        else
                        {
                            // A slash after the first character marks a table path, read with no
                            // aggregate function; anything else is a column of this row.
                            if (value.IndexOf("/") > 0)
                            {
                                return Expr(value, "");
                            }
                            else
                                return Row[value].ToSafeString();
                        }
                    }

                }, null);
                return result;
            }
            catch
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// 获取数据源的值
        /// </summary>
        /// <param name="pro"></param>
        /// <returns></returns>
        public string GetValue(string pro)
        {
            // Null or empty input returns an empty string before any evaluation.
            string value = pro;
            if (string.IsNullOrEmpty(pro))
            {
                return "";
            }
            // Positions are substituted as 1-based numbers before Calucate sees the text, which
            // would otherwise treat @Index as a parameter name; Index 0 becomes 1.
            if (pro.Contains("@Index"))
            {
                pro = pro.Replace("@Index", (Index + 1).ToSafeString()); ;
            }
            if (pro.Contains("@PIndex"))
            {
                pro = pro.Replace("@PIndex", (PIndex + 1).ToSafeString());;
            }
            value = Calucate(pro).ToSafeString();
            return value;
        }
        /// <summary>
        /// Lazy match: captures the text of the first [ ] pair in a segment, without the brackets.
        /// </summary>
        private static Regex _filter_regex = new Regex(@"(?<=\[).*?(?=\])");
        private static Regex _sum_regex = new Regex(@"(?<=sum\().*(?=\))");
        private static Regex _count_regex = new Regex(@"(?<=count\().*(?=\))");

        public string GetValues(string path, string atr)
        {
            return string.Empty;
        }

        public bool CanRecursive(string item)
        {
            bool flag = false;
            // Compares a count term over item with zero and converts the calculator's string
            // result to a boolean, so a path with at least one matching row allows recursion.
            flag = Calucate("{$count(" + item + ")}>0").ToSafeBoolean();
            return flag;
        }
    }
}
