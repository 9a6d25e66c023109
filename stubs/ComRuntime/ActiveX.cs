// Stand-in for the Windows COM runtime, which Mono lacks: it activates an ActiveX wrapper (an AxHost) with the managed
// stand-in of its control, the class of the wrapper's assemblies that carries the control's CLSID, and attaches it
// (AttachInterfaces) as COM does when the container's initialization ends. Mono's AxHost keeps the CLSID and the
// control in its private fields clsid and instance, which are set here. No event sink is made: a wrapper's CreateSink
// builds a ConnectionPointCookie, which Mono cannot make and whose finalizer then ends the process.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ComRuntime
{
    public static class ActiveX
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic;

        public static void Activate(AxHost host)
        {
            var instance = typeof(AxHost).GetField("instance", Fields);
            if (instance.GetValue(host) != null) return;
            var clsid = (Guid)typeof(AxHost).GetField("clsid", Fields).GetValue(host);
            var assemblies = new[] { host.GetType().Assembly }.Concat(host.GetType().Assembly.GetReferencedAssemblies().Select(Assembly.Load));
            var control = assemblies.SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(GuidAttribute), false) && t.GUID == clsid);
            if (control == null) return;
            instance.SetValue(host, Activator.CreateInstance(control));
            host.GetType().GetMethod("AttachInterfaces", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(host, null);
        }

        /// <summary>Activates every ActiveX wrapper in a window.</summary>
        public static void ActivateAll(Control root)
        {
            foreach (Control c in root.Controls)
            {
                if (c is AxHost host) Activate(host);
                ActivateAll(c);
            }
        }
    }
}
