// Stand-in for the host platform (DALMELIO.Framework): the bid-file issuing toolkit, with the region's CA adapter,
// the XML template engine (GXML) and XSD validation.
//
// GXML: an XML template rendered against a model. "{{path}}" in an attribute or text is replaced by the value of the
// path: dotted members of the current object (a static method of the extensions type taking the object also counts
// as a member), falling back to the model itself; "{{.}}" is the current object. On an element, g:each="path" repeats
// it for every item of the path's collection (the item becoming the current object) and g:if="path" keeps it only
// when the value is true or non-empty. The g prefix is the namespace urn:dalmelio:gxml.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Newtonsoft.Json;

namespace DALMELIO.Framework
{
    public static class GIssuance
    {
        static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>The region's security plug-in (Region.安全模块) as T; one instance for the whole run.</summary>
        public static T SecurityService<T>()
        {
            lock (services)
            {
                if (!services.TryGetValue(typeof(T), out var service))
                {
                    var assembly = Assembly.LoadFrom(Path.Combine(ServiceManager.ExesRoot, ServiceManager.Region.安全模块));
                    var type = assembly.GetTypes().First(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract && t.IsPublic);
                    services[typeof(T)] = service = Activator.CreateInstance(type);
                }
                return (T)service;
            }
        }

        public static class Security
        {
            /// <summary>The company name in the CA key (or phone) of the region's CA adapter.</summary>
            public static string CA锁内企业名称 => SecurityService<ISecurityAutoXml>().GetCAName();
        }

        public static class Xsd
        {
            /// <summary>Validates an XML file against a schema; throws with the first error.</summary>
            public static void Validate(string xml, string xsd)
            {
                var settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
                using (var schema = XmlReader.Create(xsd)) settings.Schemas.Add(null, schema);
                settings.ValidationEventHandler += (s, e) => throw new Exception(string.Format("{0}校验失败：{1}", Path.GetFileName(xml), e.Message));
                using (var reader = XmlReader.Create(xml, settings)) while (reader.Read()) { }
            }
        }

        public static class File
        {
            /// <summary>Deletes a folder and everything in it; nothing happens when it is absent.</summary>
            public static void FolderDelete(string folder) => GFileHelper.DirectoryDelete(folder, 5);

            /// <summary>Copies a file over an existing one, making the destination folder.</summary>
            public static void FileCopy(string source, string dest) => GFileHelper.FileCopy(source, dest, 5);
        }

        /// <summary>
        /// Zips and bid files. A bid file is the zip of the 标书 folder whose zip comment (the end-of-central-directory
        /// comment) holds a ZipComment as UTF-8 JSON; both generated kinds are marked as bid files (文件标识 KB_TB) and the
        /// kind is kept in 文件备注.
        /// </summary>
        public static class Zip
        {
            public static void ZipFolder(string folder, string zipFile)
            {
                GFileHelper.FileDelete(zipFile, 5);
                ZipFile.CreateFromDirectory(folder, zipFile);
            }

            public static void BuildBidFile(string folder, string destFile, BidSort sort)
            {
                var comment = new ZipComment
                {
                    专业标识 = ServiceManager.Region.专业标识,
                    文件标识 = sort == BidSort.ZB ? sort.Name() : BidSort.KB_TB.Name(),
                    工具版本号 = typeof(GIssuance).Assembly.GetName().Version.ToString(),
                    专业名称 = ServiceManager.Region.地区.名称,
                    文件备注 = sort.Name(),
                };
                ZipFolder(folder, destFile);
                var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(comment));
                using (var stream = new FileStream(destFile, FileMode.Open))
                {
                    stream.Seek(-2, SeekOrigin.End);
                    stream.Write(BitConverter.GetBytes((ushort)bytes.Length), 0, 2);
                    stream.Write(bytes, 0, bytes.Length);
                }
            }

            /// <summary>The comment of a bid file; throws when the file has none.</summary>
            public static ZipComment ReadComment(string file)
            {
                var bytes = System.IO.File.ReadAllBytes(file);
                for (int i = bytes.Length - 22; i >= 0; i--)
                {
                    if (BitConverter.ToUInt32(bytes, i) == 0x06054b50 && i + 22 + BitConverter.ToUInt16(bytes, i + 20) == bytes.Length)
                    {
                        var length = BitConverter.ToUInt16(bytes, i + 20);
                        if (length == 0) break;
                        return JsonConvert.DeserializeObject<ZipComment>(Encoding.UTF8.GetString(bytes, i + 22, length));
                    }
                }
                throw new Exception(string.Format("文件[{0}]没有文件说明", Path.GetFileName(file)));
            }
        }

        public static class Xml
        {
            static readonly XNamespace G = "urn:dalmelio:gxml";
            static readonly Regex Placeholder = new Regex(@"\{\{\s*([^}]+?)\s*\}\}");

            public static void RunCompile(string template, string destXml, object model, Type extensions)
            {
                var doc = XDocument.Load(template);
                Fill(doc.Root, model, model, extensions);
                doc.Root.Attributes().Where(a => a.IsNamespaceDeclaration && a.Value == G.NamespaceName).Remove();
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destXml)));
                doc.Save(destXml);
            }

            public static void RunCompileAndValidate(string template, string destXml, string xsd, object model, Type extensions)
            {
                RunCompile(template, destXml, model, extensions);
                Xsd.Validate(destXml, xsd);
            }

            static void Fill(XElement e, object current, object model, Type ext)
            {
                foreach (var a in e.Attributes().Where(a => !a.IsNamespaceDeclaration)) a.Value = Replace(a.Value, current, model, ext);
                foreach (var t in e.Nodes().OfType<XText>()) t.Value = Replace(t.Value, current, model, ext);
                foreach (var child in e.Elements().ToList())
                {
                    var test = child.Attribute(G + "if");
                    if (test != null)
                    {
                        test.Remove();
                        if (!True(Eval(test.Value, current, model, ext))) { child.Remove(); continue; }
                    }
                    var each = child.Attribute(G + "each");
                    if (each == null) { Fill(child, current, model, ext); continue; }
                    each.Remove();
                    foreach (var item in (Eval(each.Value, current, model, ext) as IEnumerable) ?? new object[0])
                    {
                        var copy = new XElement(child);
                        child.AddBeforeSelf(copy);
                        Fill(copy, item, model, ext);
                    }
                    child.Remove();
                }
            }

            static string Replace(string text, object current, object model, Type ext) =>
                Placeholder.Replace(text, m => Format(Eval(m.Groups[1].Value, current, model, ext)));

            static bool True(object v) => v is bool b ? b : v is string s ? s.Length > 0 : v is IEnumerable list ? list.Cast<object>().Any() : v != null;

            static string Format(object v)
            {
                switch (v)
                {
                    case null: return "";
                    case bool b: return b ? "true" : "false";
                    case DateTime d: return d.ToString("yyyy-MM-dd HH:mm:ss");
                    case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                    default: return v.ToString();
                }
            }

            static object Eval(string path, object current, object model, Type ext)
            {
                if (path == ".") return current;
                var names = path.Split('.');
                if (!TryMember(current, names[0], ext, out var value) && !TryMember(model, names[0], ext, out value))
                    throw new Exception(string.Format("模板表达式无法求值：{0}", path));
                foreach (var name in names.Skip(1))
                {
                    if (value == null) return null;
                    if (!TryMember(value, name, ext, out value)) throw new Exception(string.Format("模板表达式无法求值：{0}", path));
                }
                return value;
            }

            static bool TryMember(object o, string name, Type ext, out object value)
            {
                value = null;
                if (o == null) return false;
                var type = o.GetType();
                var p = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (p != null && p.GetIndexParameters().Length == 0) { value = p.GetValue(o); return true; }
                var f = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
                if (f != null) { value = f.GetValue(o); return true; }
                var m = ext?.GetMethods(BindingFlags.Public | BindingFlags.Static)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(o));
                if (m == null) return false;
                value = m.Invoke(null, new[] { o });
                return true;
            }
        }
    }

    /// <summary>The comment of a bid file: whose region and what kind of file it is, and what made it.</summary>
    public class ZipComment
    {
        public string 专业标识 { get; set; }
        public string 文件标识 { get; set; }
        public string 工具版本号 { get; set; }
        public string 专业名称 { get; set; }
        public string 文件备注 { get; set; }
    }
}
