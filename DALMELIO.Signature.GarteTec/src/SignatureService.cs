/*
 * Forwards the host's document calls to whichever signing component was chosen last, held in
 * static state shared by every instance. ChangeSignature builds the component for a name, quits
 * the old one and initialises the new one; if the adapter window exists, it re-embeds the new
 * component there and reopens the last file with the same flags. BindWindow needs a chosen
 * component: it parents the adapter form into the host window and the component into the adapter.
 * Open records the path and flags so a later switch can reopen them, and Close forgets the path.
 */
using System;
using System.Windows.Forms;
using DALMELIO.Framework;

namespace DALMELIO.Signature.GarteTec
{
    /// <summary>
    /// 签章适配器：按所选签章方式创建签章组件，组件窗口嵌在frmAdapter中，文档操作转给所选组件
    /// </summary>
    public class SignatureService : ISignatrueService, IRegionService
    {
        public IntPtr ParentHandle { get; set; }

        /// <summary>
        /// 当前签章组件
        /// </summary>
        private static object current;
        /// <summary>
        /// One adapter form shared by all instances; it is recreated when missing or disposed.
        /// </summary>
        private static frmAdapter adapter;
        /// <summary>
        /// The last file opened through Open, cleared by Close; when it is non-null, a component
        /// switch reopens it.
        /// </summary>
        private static string openPath;
        private static bool openSign, openBookmark;

        private static ISignDocument Document
        {
            get
            {
                // Every document call passes through here, so any call made before ChangeSignature
                // throws this message.
                if (current == null) throw new Exception("请先选择签章方式！");
                return (ISignDocument)current;
            }
        }

        private static IProcessDocument Process
        {
            // The component must also implement IProcessDocument, or the window and open calls
            // throw InvalidCastException.
            get { return (IProcessDocument)Document; }
        }

        /// <summary>
        /// 选择签章方式，取消返回false
        /// </summary>
        public static bool ShowSelect()
        {
            // Returns true only on DialogResult.OK; any other way of closing counts as cancel.
            return new frmSelect().ShowDialog() == DialogResult.OK;
        }

        /// <summary>
        /// 按名称切换签章组件；已嵌入窗口时新组件嵌入同一位置并重新打开当前文件
        /// </summary>
        public static void ChangeSignature(string name)
        {
            object service;
            switch (name)
            {
                // Both 瑞术 names use one component type and differ only in the bool passed to its
                // constructor.
                case "瑞术CA":
                    service = new DALMELIO.Signature.MidaDor.SignatureService(true);
                    break;
                case "瑞术移动CA":
                    service = new DALMELIO.Signature.MidaDor.SignatureService(false);
                    break;
                case "广联达移动CA":
                    service = new DALMELIO.Signature.EvtaLin.SignatureService();
                    break;
                // Both E签宝 names map to the same component with no distinction.
                case "E签宝CA":
                case "E签宝移动CA":
                    service = new DALMELIO.Signature.MobileESign.SignatureService();
                    break;
                case "新疆CA":
                    service = new DALMELIO.Signature.RalviLin.SignatureService();
                    break;
                default:
                    // An unknown name throws before anything is torn down, so the current
                    // component stays active.
                    throw new Exception(string.Format("{0}没有签章组件", name));
            }
            // The old component is quit before it is replaced, so only one component is live; the
            // new one's InitService result is not checked.
            if (current != null) Document.QuitService();
            current = service;
            Document.InitService();
            // The adapter exists only after BindWindow; before that, the new component is just
            // initialised and waits for BindWindow.
            if (adapter != null && !adapter.IsDisposed)
            {
                Process.BindWindow((long)adapter.SignHandle, adapter.SignSize.Width, adapter.SignSize.Height);
                // Reopens with the flags from the last Open: a PDF opened with sign and bookmark
                // true comes back the same in the new component.
                if (openPath != null) Process.Open(openPath, openSign, openBookmark);
            }
        }

        /// <summary>
        /// The adapter needs no setup here; components are initialised in ChangeSignature.
        /// </summary>
        public bool InitService()
        {
            return true;
        }

        /// <summary>
        /// 把适配窗口嵌入宿主窗口，再把所选组件的窗口嵌入适配窗口
        /// </summary>
        public long BindWindow(long handle, int width, int height)
        {
            // The form may have been closed since an earlier bind, so a disposed adapter is
            // replaced.
            if (adapter == null || adapter.IsDisposed) adapter = new frmAdapter();
            // Parenting comes before sizing, so MoveWindow's 0, 0 is relative to the host window's
            // client area.
            WinAPIHelper.SetParent(adapter.Handle, new IntPtr(handle));
            WinAPIHelper.MoveWindow(adapter.Handle, 0, 0, width, height, false);
            adapter.Show();
            // The component fills the adapter's sign area, sized by SignSize, not the width and
            // height passed in.
            Process.BindWindow((long)adapter.SignHandle, adapter.SignSize.Width, adapter.SignSize.Height);
            return (long)adapter.Handle;
        }

        public void ChangSize(int width, int height)
        {
            // Requires an earlier BindWindow, because adapter is used here without a check.
            WinAPIHelper.MoveWindow(adapter.Handle, 0, 0, width, height, false);
            Process.ChangSize(adapter.SignSize.Width, adapter.SignSize.Height);
        }

        public void Open(string path, bool sign, bool bookmark)
        {
            // Stored before opening, so even if Open throws, a later switch tries this file again.
            openPath = path;
            openSign = sign;
            openBookmark = bookmark;
            Process.Open(path, sign, bookmark);
        }

        public void Print()
        {
            Process.Print();
        }

        public int GetSealCount(string file)
        {
            return Document.GetSealCount(file);
        }

        public void Save()
        {
            Document.Save();
        }

        public void Close()
        {
            Document.Close();
            // Clearing the path stops ChangeSignature from reopening a closed file.
            openPath = null;
        }

        public void QuitService()
        {
            if (current != null) Document.QuitService();
            // With current cleared, later document calls throw until a component is chosen again.
            current = null;
        }
    }
}
