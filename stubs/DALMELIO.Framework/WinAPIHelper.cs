// Stand-in for the host platform (DALMELIO.Framework): the window calls the host makes through user32, done here on
// the WinForms windows of this process (there is no user32 under Mono).
using System;
using System.Windows.Forms;

namespace DALMELIO.Framework
{
    public static class WinAPIHelper
    {
        /// <summary>Places the child window inside the parent window; returns the previous parent.</summary>
        public static IntPtr SetParent(IntPtr child, IntPtr parent)
        {
            var c = Control.FromHandle(child);
            if (c == null) return IntPtr.Zero;
            var old = c.Parent?.Handle ?? IntPtr.Zero;
            var p = Control.FromHandle(parent);
            if (c is Form form) form.TopLevel = p == null;
            c.Parent = p;
            return old;
        }

        public static bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint)
        {
            var c = Control.FromHandle(hWnd);
            if (c == null) return false;
            c.SetBounds(x, y, width, height);
            if (repaint) c.Refresh();
            return true;
        }

        public static IntPtr SetActiveWindow(IntPtr hWnd)
        {
            (Control.FromHandle(hWnd) as Form)?.Activate();
            return IntPtr.Zero;
        }
    }
}
