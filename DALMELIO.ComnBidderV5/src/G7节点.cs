/*
 * Models an XML-serializable tree of nodes, each holding an ordered 下级节点 collection, plus
 * extension methods that locate a node anywhere in the tree and insert, remove or reorder it in
 * place. Subclasses supply CalcSignMark; SynSignMark stores its result in SignMark across a
 * subtree, and ChangedCount later counts nodes whose stored value no longer matches, so both calls
 * need the same mark. SumErrorCount rolls counts up from the leaves and skips hidden subtrees.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using DALMELIO.Framework;
using static DALMELIO.Framework.GFileHelper;
using System.IO;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Xml.Serialization;

namespace DALMELIO.ComnBidderV5
{
    /// <summary>
    /// Lets XmlSerializer write and read back the concrete subclasses held in the G7节点-typed 下级节点
    /// collection.
    /// </summary>
    [XmlInclude(typeof(文件组))]
    [XmlInclude(typeof(PDF节点))]
    [XmlInclude(typeof(HTML节点))]
    [XmlInclude(typeof(标题节点))]
    [XmlInclude(typeof(清单节点))]
    public abstract class G7节点 : DALMELIO.Framework.WpfPageModel
    {
        public G7节点()
        {
            // Each node gets a fresh GuidHelper.GetGuidN value. It goes into the file name, so
            // nodes with equal names stay apart. Deserialization can overwrite it through the
            // setter.
            this.唯一标识 = DALMELIO.Framework.GuidHelper.GetGuidN();
        }

        public string 唯一标识 { get { return this._唯一标识; } set { if (string.Equals(this._唯一标识, value, StringComparison.Ordinal)) return; this._唯一标识 = value; this.RaisePropertyChanged("唯一标识"); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _唯一标识;

        public string 节点序号 { get { return this._节点序号; } set { if (string.Equals(this._节点序号, value, StringComparison.Ordinal)) return; this._节点序号 = value; this.RaisePropertyChanged("节点序号"); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _节点序号;

        public string 节点名称 { get { return this._节点名称; } set { if (string.Equals(this._节点名称, value, StringComparison.Ordinal)) return; this._节点名称 = value; this.RaisePropertyChanged("节点名称"); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _节点名称;

        public int 文件类型 { get { return this._文件类型; } set { if (this._文件类型 == value) return; this._文件类型 = value; this.RaisePropertyChanged("文件类型"); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _文件类型;

        /// <summary>
        /// XmlAttribute makes XmlSerializer write this flag, and the ones below, as attributes of
        /// the node element rather than as child elements.
        /// </summary>
        [XmlAttribute]
        public bool IsVisible { get { return this._IsVisible; } set { if (this._IsVisible == value) return; this._IsVisible = value; this.RaisePropertyChanged("IsVisible"); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _IsVisible = true;

        [XmlAttribute]
        public bool IsAB { get { return this._IsAB; } set { if (this._IsAB == value) return; this._IsAB = value; this.RaisePropertyChanged("IsAB"); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _IsAB;

        [XmlAttribute]
        public bool MustSignature { get { return _MustSignature; } set { if (_MustSignature == value) return; _MustSignature = value; this.RaisePropertyChanged("MustSignature"); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _MustSignature;

        [XmlAttribute]
        public bool Insert { get { return _Insert; } set { if (_Insert == value) return; _Insert = value; this.RaisePropertyChanged("Insert"); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _Insert;

        [XmlAttribute]
        public bool InsertChild { get { return _InsertChild; } set { if (_InsertChild == value) return; _InsertChild = value; this.RaisePropertyChanged("InsertChild"); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _InsertChild;

        [XmlAttribute]
        public bool ReName { get { return _ReName; } set { if (_ReName == value) return; _ReName = value; this.RaisePropertyChanged("ReName"); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _ReName;

        [XmlAttribute]
        public bool Delete { get { return _Delete; } set { if (_Delete == value) return; _Delete = value; this.RaisePropertyChanged("Delete"); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _Delete;

        [XmlAttribute]
        public bool Move { get { return _Move; } set { if (_Move == value) return; _Move = value; this.RaisePropertyChanged("Move"); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _Move;

        [XmlAttribute]
        public string Message { get { return this._Message; } set { if (string.Equals(this._Message, value, StringComparison.Ordinal)) return; this._Message = value; this.RaisePropertyChanged("Message"); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Message;

        public ObservableCollection<G7节点> 下级节点 { get { return this._下级节点; } set { if (object.Equals(this._下级节点, value)) return; this._下级节点 = value; this.RaisePropertyChanged("下级节点"); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObservableCollection<G7节点> _下级节点 = new ObservableCollection<G7节点>();

        public string SignMark { get { return this._SignMark; } set { if (string.Equals(this._SignMark, value, StringComparison.Ordinal)) return; this._SignMark = value; this.RaisePropertyChanged("SignMark"); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _SignMark;
        public string SignedMark { get { return this._SignedMark; } set { if (string.Equals(this._SignedMark, value, StringComparison.Ordinal)) return; this._SignedMark = value; this.RaisePropertyChanged("SignedMark"); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _SignedMark;

        public abstract bool IsContent { get; }


        /// <summary>
        /// Counts this node and every descendant whose SignMark differs from CalcSignMark(mark).
        /// Example: with subclasses that put 节点名称 into the mark, take a root with two children
        /// where one child was renamed after SynSignMark; the count is 0 + 1 + 0 = 1.
        /// </summary>
        public int ChangedCount(string mark)
        {
            int count = 0;
            if (下级节点 != null)
                count += 下级节点.Sum(p => p.ChangedCount(mark));
            if (SignMark != CalcSignMark(mark)) count++;
            return count;
        }

        /// <summary>
        /// Stores CalcSignMark(mark) in SignMark on this node and then, depth first, on each
        /// descendant.
        /// </summary>
        public void SynSignMark(string mark)
        {
            SignMark = CalcSignMark(mark);
            foreach(var child in 下级节点)
            {
                child.SynSignMark(mark);
            }
        }
        public abstract string CalcSignMark(string mark);

        public virtual string NodeFileNameWithoutExtension()
        {
            // The name goes through ToSafeFileName(' ') and CutTo(20), then 唯一标识 follows an
            // underscore, so two nodes with the same 节点名称 still get different names.
            return $"{节点名称.ToSafeFileName(' ').CutTo(20)}_{唯一标识}.pdf";
        }

        public virtual string OutputFilePath()
        {
            // DirectoryCreate is called for the 输出文件 folder under the current solution's WorkDir
            // before the path into that folder is returned.
            GFileHelper.DirectoryCreate(Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "输出文件"), 5);
            return Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "输出文件", $"{NodeFileNameWithoutExtension()}.pdf");
        }

        /// <summary>
        /// A visible node stores the sum of its children's counts in ErrorCount and returns it. A
        /// hidden node returns 0 at once and leaves its own ErrorCount and its subtree untouched. A
        /// visible node with no children gets 0 unless a subclass overrides this.
        /// </summary>
        public override int SumErrorCount()
        {
            if (!IsVisible) return 0;
            var cnt = 0;
            foreach (var child in 下级节点) { cnt += child.SumErrorCount(); }
            this.ErrorCount = cnt;
            return cnt;
        }
    }

    /// <summary>
    /// Each method acts on the collection that directly holds the target and otherwise recurses
    /// into every element's 下级节点. The source == null guard ends the recursion at nodes with a null
    /// 下级节点, since an extension method can run on a null receiver.
    /// </summary>
    public static class G7节点扩展方法
    {
        /// <summary>
        /// Places item right after pos in the collection whose IndexOf finds pos; if pos is nowhere
        /// in the tree, nothing is inserted. The recursion only changes child collections, never
        /// the one being enumerated.
        /// </summary>
        public static void InsertNode(this ObservableCollection<G7节点> source, G7节点 pos, G7节点 item)
        {
            if (source == null)
                return;
            var index = source.IndexOf(pos);
            if (index >= 0)
            {
                source.Insert(index + 1, item);
            }
            else
            {
                foreach (var p in source)
                {
                    p.下级节点.InsertNode(pos, item);
                }
            }
        }
        /// <summary>
        /// Here pos is the parent: item is appended at the end of its 下级节点. The match is by
        /// _page_model_id rather than IndexOf.
        /// </summary>
        public static void InsertChildNode(this ObservableCollection<G7节点> source, G7节点 pos, G7节点 item)
        {
            if (source == null)
                return;
            var posParent = source.FirstOrDefault(p => p._page_model_id == pos._page_model_id);
            if (posParent != null) posParent.下级节点.Add(item);
            else
            {
                foreach (var p in source)
                {
                    p.下级节点.InsertChildNode(pos, item);
                }
            }
        }

        public static void RemoveNode(this ObservableCollection<G7节点> source, G7节点 node)
        {
            if (source == null)
                return;
            // Stops at the first level where Remove(predicate) returns true for a matching
            // _page_model_id; deeper levels are searched only when this level has no match.
            if (source.Remove(p => p._page_model_id == node._page_model_id)) return;
            foreach (var p in source)
            {
                p.下级节点.RemoveNode(node);
            }
        }

        /// <summary>
        /// Swaps node with its previous sibling. Example: in [A, B, C], moving C finds pos 2;
        /// removing gives [A, B], and inserting at 1 gives [A, C, B]. A node that is already first
        /// throws, and the exception passes out through every recursive call.
        /// </summary>
        public static void MoveUp(this ObservableCollection<G7节点> source, G7节点 node)
        {
            if (source == null)
                return;
            var pos = source.IndexOf(node);
            if (pos == 0) throw new Exception("已经是第一个节点");
            if (pos > 0)
            {
                source.Remove(node);
                source.Insert(pos - 1, node);
            }
            else
            {
                foreach (var p in source)
                {
                    p.下级节点.MoveUp(node);
                }
            }
        }

        /// <summary>
        /// Example: in [A, B, C], moving A finds pos 0; removing gives [B, C], and inserting at 1
        /// gives [B, A, C].
        /// </summary>
        public static void MoveDown(this ObservableCollection<G7节点> source, G7节点 node)
        {
            if (source == null)
                return;
            var pos = source.IndexOf(node);
            // For a source list that does not contain node, pos is -1, and the search goes on below.
            if (pos >= 0 && pos == source.Count - 1) throw new Exception("已经是最后一个节点");
            if (pos >= 0)
            {
                source.Remove(node);
                source.Insert(pos + 1, node);
            }
            else
            {
                foreach (var p in source)
                {
                    p.下级节点.MoveDown(node);
                }
            }
        }
    }
}
