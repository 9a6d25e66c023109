// Stand-in for the host platform (DALMELIO.Framework): extension methods of the host.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;

namespace DALMELIO.Framework
{
    public static class GExtensions
    {
        public static string Name(this Enum value) => value.ToString();

        public static string Join(this IEnumerable<string> values, string separator) => string.Join(separator, values);

        /// <summary>The attribute's value ("" when the node lacks it, null without a node).</summary>
        public static string ReadNodeAttribute(this XmlNode node, string attribute) => node == null ? null : node.Attributes?[attribute]?.Value ?? "";

        public static string ReadXPathNodeAttribute(this XmlDocument doc, string xpath, string attribute) => doc.SelectSingleNode(xpath).ReadNodeAttribute(attribute);

        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items.ToList()) collection.Add(item);
        }

        /// <summary>Numbers the rows 1..n.</summary>
        public static void UpdateRowNum<T>(this ObservableCollection<T> rows, string unused = "") where T : NotifyDataRow
        {
            for (int i = 0; i < rows.Count; i++) rows[i].RowNum = i + 1;
        }

        public static V TryGetValue<K, V>(this IDictionary<K, V> dictionary, K key, V defaultValue) =>
            key != null && dictionary.TryGetValue(key, out var v) ? v : defaultValue;

        public static bool Contains<T>(this IEnumerable<T> items, Func<T, bool> predicate) => items.Any(predicate);

        /// <summary>Removes the matching items; true when one was removed.</summary>
        public static bool Remove<T>(this ICollection<T> items, Func<T, bool> predicate)
        {
            var matches = items.Where(predicate).ToList();
            foreach (var m in matches) items.Remove(m);
            return matches.Count > 0;
        }

        /// <summary>A file name shortened to max characters, keeping its extension.</summary>
        public static string CutFileNameTo(this string path, int max)
        {
            string name = System.IO.Path.GetFileNameWithoutExtension(path), ext = System.IO.Path.GetExtension(path);
            return name.Length + ext.Length <= max ? name + ext : name.CutTo(Math.Max(1, max - ext.Length - 3)) + "..." + ext;
        }

        public static string CutTo(this string text, int max) => text == null || text.Length <= max ? text : text.Substring(0, max);

        public static Task StartNow(this Task task)
        {
            task.Start();
            return task;
        }
    }
}
