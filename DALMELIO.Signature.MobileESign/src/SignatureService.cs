/*
 * Exposes a SignBrowser form through the four service interfaces it implements, marshalling most
 * calls onto the form's UI thread with a synchronous Invoke. The constructor briefly shows the
 * form fully transparent and then hides it, which creates its window handle so that later Invoke
 * calls can run. BindWindow then reparents the form into the host window, sizes it and makes it
 * visible.
 */
using DALMELIO.Framework;
using DALMELIO.Signature.ZenvaRo;
using System;
using System.Windows.Forms;

namespace DALMELIO.Signature.MobileESign
{
    public class SignatureService : ISignatrueService, ISignDocument, IProcessDocument, IRegionService
    {
        public IntPtr ParentHandle { get; set; }

        private SignBrowser frm = new SignBrowser();

        public SignatureService()
        {
            frm.Opacity = 0;
            frm.Show();
            frm.Hide();
        }

        public bool InitService()
        {
            return true;
        }

        public long BindWindow(long handle, int width, int height)
        {
            frm.Invoke(new MethodInvoker(() =>
            {
                WinAPIHelper.SetParent(frm.Handle, new IntPtr(handle));
                WinAPIHelper.MoveWindow(frm.Handle, 0, 0, width, height, false);

                frm.Opacity = 1;
                frm.Show();
            }));
            // The handle is read outside Invoke and returned to the host as the identifier of the
            // embedded window.
            return (long)frm.Handle;
        }

        /// <summary>
        /// Runs on the caller's thread, unlike the methods wrapped in Invoke.
        /// </summary>
        public void ChangSize(int width, int height)
        {
            WinAPIHelper.MoveWindow(frm.Handle, 0, 0, width, height, false);
        }
     

        public void Open(string path, bool sign, bool bookmark)
        {
            frm.Invoke(new MethodInvoker(() =>
            {
                frm.OpenFile(path, sign);
            }));
        }


        public void Print()
        {
            frm.Invoke(new MethodInvoker(() =>
            {

                frm.Print();
            }));
        }

        public int GetSealCount(string file)
        {
            int ret = 0;

            frm.Invoke(new MethodInvoker(() =>
            {
                // Invoke blocks until this delegate has run, so ret already holds the form's count
                // when the method returns.
                ret = frm.GetSealCount(file);
            }));
            return ret;

        }

        public void Save()
        {
            frm.Invoke(new MethodInvoker(() =>
            {

                frm.Save();
            }));
        }

        public void Close()
        {
            frm.Invoke(new MethodInvoker(() =>
            {

                frm.CloseFile();
            }));
        }

      

        public void QuitService()
        {
            frm.Quit();
        }
    }
}
