/*
 * Runs one SignBrowser form for the service and passes each document call to the form's thread
 * with Invoke. BindWindow places the form in an outside window given by its handle, sizes it and
 * shows it. ChangSize resizes it later. Win32Helper declares user32 imports for setting a parent,
 * showing and moving windows.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DALMELIO.Framework;

namespace DALMELIO.Signature.RalviLin
{
    public class SignatureService : ISignatrueService, ISignDocument, IProcessDocument,IRegionService
    {
        public IntPtr ParentHandle { get; set; }
        private SignBrowser frm = new SignBrowser();
        public SignatureService()
        {
            // 先创建窗口句柄，BindWindow等通过Invoke调用窗口
            _ = frm.Handle;
        }

        /// <summary>
        /// No setup is done; always returns true.
        /// </summary>
        public bool InitService()
        {
            return true;
        }

        /// <summary>
        /// The handle becomes the form's parent, the form is placed at 0,0 in it with the given
        /// size, and the form's own handle is returned.
        /// </summary>
        public long BindWindow(long handle,int width, int height)
        {
             frm.Invoke(new MethodInvoker(() =>
            {
                WinAPIHelper.SetParent(frm.Handle, new IntPtr(handle));
                WinAPIHelper.MoveWindow(frm.Handle, 0, 0, width,height, false);
                frm.Opacity = 1;
                frm.Show();
            }));
            return (long)frm.Handle;
        }

        public void ChangSize(int width,int height)
        {
            frm.Invoke(new MethodInvoker(() =>
            {
                WinAPIHelper.MoveWindow(frm.Handle, 0, 0, width, height, false);
            }));
        }

        public void Open(string path,bool sign,bool bookmark)
		{
			frm.Invoke(new MethodInvoker(() =>
			{
                frm.OpenFile(path, sign, bookmark);
			}));
		}

		public void Print()
		{
		    frm.Invoke(new MethodInvoker(() =>
			{
				frm.Print();
			}));
		}

		/// <summary>
		/// Invoke waits for the delegate to finish, so ret holds the count read on the form's
		/// thread before it is returned.
		/// </summary>
		public int GetSealCount(string file)
		{
            int ret = 0;
            frm.Invoke(new MethodInvoker(() =>
            {
                ret=frm.GetSealCount(file);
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

        /// <summary>
        /// Runs on the calling thread, not through Invoke like the other members.
        /// </summary>
        public void QuitService()
        {
            frm.Quit();
        }
    }

    public class Win32Helper
    {
        [DllImport("User32.dll ", EntryPoint = "SetParent")]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll ", EntryPoint = "ShowWindow")]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);

        [DllImport("user32.dll", EntryPoint = "MoveWindow", CharSet = CharSet.Ansi)]        
        public static extern int MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool BRePaint);
    }
}
