using DALMELIO.Framework;
using System;
using System.Windows.Forms;
using Win32Helper = DALMELIO.Framework.WinAPIHelper;

namespace DALMELIO.Signature.EvtaLin
{
    public class SignatureService : ISignDocument, IProcessDocument, IRegionService
    {
        public IntPtr ParentHandle { get; set; }
        /// <summary>
        /// Single browser form behind every method of this service; each call forwards to this one
        /// instance.
        /// </summary>
        SignBrowser frm = new SignBrowser();
        public SignatureService()
        {
            // Showing then hiding at zero opacity creates the window handle up front, so
            // BindWindow can reparent it without the form flashing on screen.
            frm.Opacity = 0;
            frm.Show();
            frm.Hide();
        }
        public bool InitService()
        {
            // Does no work; the form is already set up in the constructor.
            return true;
        }
        public long BindWindow(long handle, int width, int height)
        {
            // Embeds the form in the host window and fills it from its top-left corner.
            Win32Helper.SetParent(frm.Handle, new IntPtr(handle));
            Win32Helper.MoveWindow(frm.Handle, 0, 0, width, height, false);
            // Undoes the zero opacity set in the constructor.
            frm.Opacity = 1;
            frm.Show();
            return (long)frm.Handle;
        }
        public void ChangSize(int width, int height)
        {
            // Keeps the origin at 0,0 in the host window; only the size changes.
            Win32Helper.MoveWindow(frm.Handle, 0, 0, width, height, false);
        }
        public void Open(string path, bool sign,bool bookmark)
        {
            frm.OpenFile(path, sign, bookmark);
        }
        public void Print()
        {
            frm.Print();

        }
        public int GetSealCount(string file)
        {
            int count = 0;
            count = frm.GetSealCount(file);
            return count;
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
    }
}
