using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace DALMELIO.Tests
{
    /// <summary>Answers the dialogs that the code under test shows, from another thread, as a user would.</summary>
    static class Ui
    {
        /// <summary>Waits for a visible form of type T and runs act on its thread; returns the thread to join.</summary>
        public static Thread Answer<T>(Action<T> act, int timeoutMs = 30000) where T : Form
        {
            var t = new Thread(() =>
            {
                var until = DateTime.Now.AddMilliseconds(timeoutMs);
                while (DateTime.Now < until)
                {
                    T form = null;
                    try { form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.IsHandleCreated); }
                    catch (InvalidOperationException) { }
                    if (form != null)
                    {
                        Thread.Sleep(200);
                        form.Invoke(new Action(() => act(form)));
                        return;
                    }
                    Thread.Sleep(100);
                }
            }) { IsBackground = true };
            t.Start();
            return t;
        }

        /// <summary>Keeps answering every form of type T that shows, until disposed.</summary>
        public static IDisposable Keep<T>(Action<T> act) where T : Form
        {
            var stop = new Stop();
            new Thread(() =>
            {
                var done = new System.Collections.Generic.HashSet<T>();
                while (!stop.Stopped)
                {
                    T form = null;
                    try { form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.IsHandleCreated && !done.Contains(f)); }
                    catch (InvalidOperationException) { }
                    if (form != null)
                    {
                        done.Add(form);
                        Thread.Sleep(200);
                        try { form.Invoke(new Action(() => act(form))); } catch (ObjectDisposedException) { }
                    }
                    Thread.Sleep(100);
                }
            }) { IsBackground = true }.Start();
            return stop;
        }

        class Stop : IDisposable
        {
            public volatile bool Stopped;
            public void Dispose() => Stopped = true;
        }

        /// <summary>Clicks a control as the user would.</summary>
        public static void Click(Control c) => Raise(c, "OnClick", EventArgs.Empty);

        /// <summary>A left click at a point of a control, raised as the window's mouse messages raise it.</summary>
        public static void MouseClick(Control c, System.Drawing.Point at)
        {
            var e = new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0);
            foreach (var name in new[] { "OnMouseDown", "OnMouseClick", "OnMouseUp" })
                Raise(c, name, e);
        }

        static void Raise(Control c, string handler, EventArgs e) =>
            typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(c, new object[] { e });

        /// <summary>Waits until a visible form of type T has been shown.</summary>
        public static bool Seen<T>(int timeoutMs = 30000) where T : Form
        {
            var until = DateTime.Now.AddMilliseconds(timeoutMs);
            while (DateTime.Now < until)
            {
                try { if (Application.OpenForms.OfType<T>().Any(f => f.Visible)) return true; }
                catch (InvalidOperationException) { }
                Thread.Sleep(50);
            }
            return false;
        }
    }
}

namespace DALMELIO.Tests
{
    static class Pin
    {
        /// <summary>Types a PIN into the next PIN form (001's VerifyPIN) and confirms it.</summary>
        public static System.Threading.Thread Enter(string pin) => Ui.Answer<DALMELIO.Security.RalviLin.VerifyPIN>(f =>
        {
            f.Controls.OfType<TextBox>().First().Text = pin;
            f.AcceptButton.PerformClick();
        });
    }
}
