/*
 * Wraps XML nodes as report data sources: XmlListDataSource exposes an XmlNodeList by position,
 * handing out an XmlDataSource per node with the list as its Parent. Each XmlDataSource finds its
 * parent's position by walking up the Parent chain to the nearest IDataSource, and substitutes its
 * own and that parent's one-based positions into expressions. Other members run XPath queries
 * against the wrapped node to join values, read a property of the match list, or test for matches.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace DALMELIO.ComnBidderV5.Report
{
    public class XmlDataSource : IDataSource
    {
        public XmlNode Node { get; set; }
        public List<IParameter> Parameters { get; set; }


        public XmlDataSource(XmlNode root, List<IParameter> parameters, IBaseDataSource parent)
        {
            Node = root;
            Parameters = parameters;
            Parent = parent;
        }

        public int Index { get; set; }    //本节点在父节点中的位置

        public IBaseDataSource Parent { get; set; }       //父节点

        public string PIndexFilter { get; set; }    //父节点的解析索引过滤方式

        /// <summary>
        /// Skips ancestors that are not IDataSource, such as the enclosing XmlListDataSource, and
        /// returns 0 when no such ancestor exists.
        /// </summary>
        public int PIndex
        {
            get
            {
                IBaseDataSource parent = this.Parent;
                while (parent != null && !(parent is IDataSource))
                {
                    parent = parent.Parent;
                }
                if (parent != null)
                {
                    // With a filter and an XML parent, the position is read from the parent's node
                    // and shifted to zero-based: a value of "3" gives 2.
                    if (!string.IsNullOrEmpty(PIndexFilter) && parent is XmlDataSource)
                    {
                        return (parent as XmlDataSource).Node.GetValue(PIndexFilter).ToSafeInt() - 1;
                    }
                    else
                        return (parent as IDataSource).Index;
                }
                return 0;
            }
        }

        public string GetValue(string pro)
        {
            if (string.IsNullOrEmpty(pro))
            {
                return "";
            }

            if (pro.Contains("@Index"))
            {
                pro = pro.Replace("@Index", (Index + 1).ToSafeString(""));
            }
            if (pro.Contains("@PIndex"))
            {
                pro = pro.Replace("@PIndex", (PIndex + 1).ToSafeString(""));
            }

            return pro;
        }

        public void SetValue(string item, string value)
        {
        }

        /// <summary>
        /// Concatenates atr from every node that matches path. With a format, each value is
        /// formatted and followed by splitChar before the trailing separator is trimmed; with
        /// format "{0}" and "," the values a and b give "a,b". Without a format, values are joined
        /// with no separator.
        /// </summary>
        public string GetValues(string path, string atr, string formart = "", string splitChar = "")
        {
            var sb = new StringBuilder();
            var fvalue = string.Empty;
            var Nodes = Node.SelectNodes(path);
            foreach (XmlNode node in Node.SelectNodes(path))
            {
                if (!string.IsNullOrEmpty(formart)) fvalue = string.Format(formart, node.GetValue(atr)) + splitChar;
                else fvalue = node.GetValue(atr);
                sb.Append(fvalue);
            }

            return sb.ToSafeString().TrimEnd(splitChar);

        }

        /// <summary>
        /// Reads the named property, such as Count, from the XPath match list by reflection; any
        /// failure, including an unknown property name, yields 0.
        /// </summary>
        public object CalRowSpan(string path, string propertyName)
        {
            object value = 0;
            var nodes = Node.SelectNodes(path);
            try
            {
                value = nodes.GetType().GetProperty(propertyName).GetValue(nodes, null);
            }
            catch (System.Exception)
            {
                value = 0;
            }


            return value;
        }

        /// <summary>
        /// True only when a node is wrapped and the XPath matches at least one node.
        /// </summary>
        public bool CanRecursive(string item)
        {
            bool result = false;
            if (Node != null)
            {
                if (Node.SelectNodes(item).Count > 0)
                {
                    result = true;
                }
            }
            return result;
        }
    }

    public class XmlListDataSource : IListDataSource
    {
        public XmlNodeList Nodes { get; set; }
        private List<IDataSource> Items { get; set; }
        public List<IParameter> Parameters { get; set; }

        public IBaseDataSource Parent { get; set; }

        public XmlListDataSource(XmlNodeList nodes, List<IParameter> parameters, IBaseDataSource parent)
        {
            Nodes = nodes;
            Items = new List<IDataSource>();
            Parameters = parameters;
            Parent = parent;
        }

        /// <summary>
        /// The getter returns a stored entry when one exists; otherwise it creates a new wrapper
        /// for the node on every call without storing it, so only values assigned through the
        /// setter are kept.
        /// </summary>
        public IDataSource this[int index]
        {
            get
            {
                IDataSource ds = null;
                if (Items.Count > index)
                {
                    ds = Items[index];
                }
                else
                {
                    if (ds == null)
                    {
                        ds = new XmlDataSource(Nodes[index], Parameters, this);
                    }
                }
                return ds;
            }
            set
            {
                // Positions before index are stored as the wrappers the getter gives.
                while (Items.Count <= index) Items.Add(this[Items.Count]);
                Items[index] = value;
            }
        }

        /// <summary>
        /// Counts the XML nodes, not the stored entries.
        /// </summary>
        public int Count
        {
            get { return Nodes.Count; }
        }
    }
}
