/*
 * Extension methods over System.Xml nodes that read item values, reach a node's "Extension" child,
 * and compute an XPath that finds a node again. GetValue is the common lookup that the typed
 * getters and GetExtensionValue build on. GetXPath indexes same-named siblings through GetRank or
 * uses a non-empty GUID attribute, and CopyvalueToItem uses that XPath to copy an attribute's
 * value from the same place in another document.
 */
using System;
using System.Linq;
using System.Xml;

namespace DALMELIO.ComnBidderV5.Report
{
    public static class Extensions
    {
        /// <summary>
        /// Returns null for a null node or one without an "Extension" child, which the Extension
        /// getters turn into an empty string or null.
        /// </summary>
        private static XmlNode ExtensionData(this XmlNode node)
        {
            if (node != null)
            {
                return node.SelectSingleNode("Extension");
            }
            return null;
        }
        public static bool HasExtensionData(this XmlNode node)
        {
            return node.SelectSingleNode("Extension") != null;
        }

        public static XmlNodeList Properties(this XmlNode node)
        {
            return node.ChildNodes;
        }

        public static string GetValue(this XmlNode node, string item)
        {
            if (node == null)
            {
                return string.Empty;
            }
            if (node.Attributes[item] != null)
            {
                return node.Attributes[item].Value.ToString();
            }
            XmlElement elem = node.SelectSingleNode(item) as XmlElement;
            if (elem != null)
            {
                return elem.GetAttribute("Value");
            }
            if (node.SelectSingleNode(item) is XmlAttribute)
            {
                return node.SelectSingleNode(item).Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// The typed getters convert whatever GetValue returns, so a missing item reaches the
        /// converter as an empty string.
        /// </summary>
        public static bool GetValueAsBoolean(this XmlNode node, string item)
        {
            var value = GetValue(node, item);
            return value.ToSafeBoolean(false);
        }

        public static double GetValueAsDouble(this XmlNode node, string item)
        {
            var value = GetValue(node, item);
            return value.ToSafeDouble();
        }

        public static int GetValueAsInt(this XmlNode node, string item)
        {
            var value = GetValue(node, item);
            return value.ToSafeInt(0);
        }

        /// <summary>
        /// Without an "Extension" child the result is an empty string, not null.
        /// </summary>
        public static string GetExtensionValue(this XmlNode node, string item)
        {
            var extension = ExtensionData(node);
            if (extension != null)
            {
                return GetValue(extension, item);
            }
            return string.Empty;
        }
        /// <summary>
        /// Unlike GetExtensionValue, this and GetExtensionNode return null when there is no
        /// "Extension" child.
        /// </summary>
        public static XmlNodeList GetExtensionNodes(this XmlNode node, string item)
        {
            var extension = ExtensionData(node);
            if (extension != null)
            {
                return extension.SelectNodes(item);
            }
            return null;
        }
        public static XmlNode GetExtensionNode(this XmlNode node, string item)
        {
            var extension = ExtensionData(node);
            if (extension != null)
            {
                return extension.SelectSingleNode(item);
            }
            return null;
        }
        /// <summary>
        /// Returns the node's 1-based position among same-named siblings, or 0 when it has none, so
        /// GetXPath can drop the index. Walking the parent's children, rank counts same-named
        /// siblings before the node. E.g. for children A, B, A with the node as the second A, rank
        /// reaches 2 and is returned at the node. As the first of two A's, searchMatch is set and
        /// the next A returns 1. Non-elements and any exception give 0.
        /// </summary>
        public static int GetRank(this XmlNode node)
        {
            try
            {
                if (node is XmlElement)
                {
                    int rank = 1;
                    bool matched = true;
                    bool searchMatch = false;

                    foreach (XmlNode n in node.ParentNode.ChildNodes)
                    {
                        if (n.Name == node.Name)
                        {
                            if (n.Equals(node))
                            {
                                if (!matched)
                                    return rank;
                                searchMatch = true;
                            }
                            else
                            {
                                if (searchMatch)
                                    return rank;
                                matched = false;
                                rank++;
                            }
                        }
                    }
                }
            }
            catch { }
            return 0;
        }

        public static string GetXPath(this XmlNode node)
        {
            try
            {
                if (node == null)
                {
                    return "";
                }
                else if (node is XmlAttribute)
                {
                    return string.Format("{0}/@{1}", GetXPath((node as XmlAttribute).OwnerElement), node.Name);
                }
                else if (node is XmlText || node is XmlCDataSection)
                {
                    return GetXPath(node.ParentNode);
                }
                else if (node.ParentNode == null)
                {
                    return "";
                }
                else if (node is XmlElement)
                {
                    // Elements with a non-empty GUID attribute are addressed by it,
                    // e.g. ".../ITEM[@GUID='...']".
                    if ((node as XmlElement).HasAttribute("GUID"))
                    {
                        string guid = (node as XmlElement).GetAttribute("GUID");
                        if (!string.IsNullOrEmpty(guid))
                        {
                            return string.Format("{0}/{1}[@GUID='{2}']", GetXPath(node.ParentNode), node.Name, guid);
                        }
                    }
                }

                int rank = GetRank(node);
                if (rank == 0)
                {
                    return string.Format("{0}/{1}", GetXPath(node.ParentNode), node.Name);
                }
                return string.Format("{0}/{1}[{2}]", GetXPath(node.ParentNode), node.Name, rank);
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Sets dest's AttributeName attribute from the node at the same XPath in src. Nothing
        /// changes if dest is not an element, lies under the literal path, lacks the attribute, or
        /// src has no match. The XPath comes from dest's tree, so src needs the same structure,
        /// GUIDs and sibling positions.
        /// </summary>
        public static void CopyvalueToItem(XmlNode dest, XmlNode src, string AttributeName)
        {
            if (dest is XmlElement)
            {
                if (GetXPath(dest).Contains("/DALMELIO/设置"))
                    return;
                var Attr = dest.Attributes[AttributeName];
                if (Attr != null)
                {
                    string path = GetXPath(Attr);
                    XmlNode node3 = src.SelectSingleNode(path);
                    if (node3 != null)
                    {
                        Attr.Value = node3.Value.ToSafeString("");
                    }
                }
            }
        }

    }
}
