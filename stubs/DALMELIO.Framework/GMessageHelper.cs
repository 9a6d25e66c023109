// Stand-in for the host platform (DALMELIO.Framework): the host's dialogs.
using System;
using System.Windows.Forms;

namespace DALMELIO.Framework
{
    public static class GMessageHelper
    {
        /// <summary>Shows a plug-in's form modally over the host window.</summary>
        public static DialogResult ShowDialogWithBg(Form form, IntPtr owner)
        {
            return owner == IntPtr.Zero ? form.ShowDialog() : form.ShowDialog(new HostWindow(owner));
        }

        class HostWindow : IWin32Window
        {
            public HostWindow(IntPtr handle) { Handle = handle; }
            public IntPtr Handle { get; }
        }
    }
}
