// Stand-in for the host platform (DALMELIO.Framework): the host's dialogs and message boxes (WinForms).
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

        /// <summary>Shows a window modally over the host (a WPF window, or a form where WPF does not run); true when confirmed.</summary>
        public static bool ShowDialogWithBg(object window) =>
            window is Form form ? form.ShowDialog() == DialogResult.OK : WpfViews.ShowDialog(window);

        public static bool Question(string message) => MessageBox.Show(message, "提示", MessageBoxButtons.YesNo) == DialogResult.Yes;

        public static void Success(string message) => MessageBox.Show(message, "提示");

        public static void ShowSuccessInfo(string message) => Success(message);

        public static void ShowWarningInfo(string message) => MessageBox.Show(message, "警告");

        class HostWindow : IWin32Window
        {
            public HostWindow(IntPtr handle) { Handle = handle; }
            public IntPtr Handle { get; }
        }
    }
}
