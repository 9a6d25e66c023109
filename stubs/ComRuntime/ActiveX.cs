// Stand-in for the Windows COM runtime, which Mono lacks: it activates an ActiveX wrapper (an AxHost) with the managed
// stand-in of its control, the class that carries the control's CLSID (looked for, as in a registry, among the
// loaded assemblies and those beside the program), and attaches it
// (AttachInterfaces) as COM does when the container's initialization ends. Mono's AxHost keeps the CLSID and the
// control in its private fields clsid and instance, which are set here; instance is cleared again once the wrapper
// has taken the control, since Mono's AxHost.Dispose hands it to Marshal.ReleaseComObject, which takes COM objects only. No event sink is made: a wrapper's CreateSink
// builds a ConnectionPointCookie, which Mono cannot make and whose finalizer then ends the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ComRuntime
{
    public static class ActiveX
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic;

        static readonly ConditionalWeakTable<AxHost, object> activated = new ConditionalWeakTable<AxHost, object>();

        public static void Activate(AxHost host)
        {
            if (activated.TryGetValue(host, out _)) return;
            var instance = typeof(AxHost).GetField("instance", Fields);
            var clsid = (Guid)typeof(AxHost).GetField("clsid", Fields).GetValue(host);
            var control = Registered(AppDomain.CurrentDomain.GetAssemblies(), clsid)
                ?? Registered(Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll").Select(Load), clsid);
            if (control == null) return;
            instance.SetValue(host, Activator.CreateInstance(control));
            host.GetType().GetMethod("AttachInterfaces", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(host, null);
            instance.SetValue(host, null);
            activated.Add(host, control);
        }

        static Type Registered(IEnumerable<Assembly> assemblies, Guid clsid) => assemblies.Where(a => a != null)
            .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
            .FirstOrDefault(t => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(GuidAttribute), false) && t.GUID == clsid);

        static Assembly Load(string file)
        {
            try { return Assembly.LoadFrom(file); }
            catch (BadImageFormatException) { return null; }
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
