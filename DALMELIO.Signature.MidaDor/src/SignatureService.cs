/*
 * Wraps one hidden SignBrowser form and forwards each document call (open, print, seal count,
 * save, close, quit) to it. The constructor makes the form invisible, and BindWindow embeds it in
 * a host window and reveals it.
 */
using DALMELIO.Framework;
using System;
using System.Windows.Forms;
using Win32Helper = DALMELIO.Framework.WinAPIHelper;

namespace DALMELIO.Signature.MidaDor
{
    public class SignatureService : ISignDocument, IProcessDocument, IRegionService
    {
        public IntPtr ParentHandle { get; set; }
        DALMELIO.Signature.MidaDor.SignBrowser frm = new SignBrowser();
        #region 构造函数

        public SignatureService(bool isCA)
        {
            frm.IsCA = isCA;
            // With opacity zero, showing and then hiding the form creates its window handle
            // without a visible flash, so frm.Handle is usable before BindWindow.
            frm.Opacity = 0;
            frm.Show();
            frm.Hide();
        }

        #endregion

        #region ISignDocument 成员

        public bool InitService()
        {
            return true;
        }

        public long BindWindow(long handle, int width, int height)
        {
            
            // The host's window handle arrives as a long and becomes the form's parent; the form
            // then fills the given size from the parent's top-left corner without repainting.
            Win32Helper.SetParent(frm.Handle, new IntPtr(handle));
            Win32Helper.MoveWindow(frm.Handle, 0, 0, width, height, false);
            frm.Opacity = 1;
            frm.Show();
            return frm.Handle.ToInt64();
        }

        public void ChangSize(int width, int height)
        {
            // The form is always kept at 0,0, so only its size changes.
            Win32Helper.MoveWindow(frm.Handle, 0, 0, width, height, false);
        }

        public void Open(string path, bool sign, bool bookmark)
        {
            frm.OpenFile(path, sign, bookmark);
        }

        public void Print()
        {
            frm.Print();
        }

        public int GetSealCount(string file)
        {
            return frm.GetSealCount(file);
        }


        public void Save()
        {
            frm.Save();
        }

        public void Close()
        {
            frm.CloseFile();
        }


        public void QuitService()
        {
            frm.Quit();
        }

        #endregion


    }
}
