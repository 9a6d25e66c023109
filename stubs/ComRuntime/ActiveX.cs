// Stand-in for the Windows COM runtime, which Mono lacks: it activates an ActiveX wrapper (an AxHost) with the managed
// stand-in of its control, the class (not a ComImport one) that carries the control's CLSID, looked for as in a
// registry among the loaded assemblies and those beside the program, and attaches it (AttachInterfaces) as COM does
// when the container's initialization ends. Mono's AxHost keeps the CLSID and the control in its private fields clsid
// and instance, which are set here; instance is cleared again once the wrapper has taken the control, since Mono's
// AxHost.Dispose hands it to Marshal.ReleaseComObject, which takes COM objects only. A wrapper's CreateSink is not run:
// it builds a ConnectionPointCookie, which Mono cannot make and whose finalizer then ends the process. The connection
// point is made here instead: when the control names a source interface (ComSourceInterfaces), the wrapper's sink of
// that interface is made and each of its methods is added to the control's event of the same name.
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
            var created = instance.GetValue(host);
            instance.SetValue(host, null);
            activated.Add(host, control);
            Advise(host, created);
        }

        static void Advise(AxHost host, object control)
        {
            var source = control.GetType().GetCustomAttribute<ComSourceInterfacesAttribute>();
            if (source == null) return;
            string name = source.Value.Split('\0')[0];
            var field = host.GetType().GetFields(Fields).FirstOrDefault(f => f.FieldType.GetInterfaces().Any(i => i.FullName == name));
            if (field == null) return;
            var sink = field.GetValue(host) ?? Activator.CreateInstance(field.FieldType, host);
            field.SetValue(host, sink);
            foreach (var method in field.FieldType.GetInterfaces().First(i => i.FullName == name).GetMethods())
            {
                var e = control.GetType().GetEvent(method.Name);
                e?.AddEventHandler(control, Delegate.CreateDelegate(e.EventHandlerType, sink, method.Name));
            }
        }

        static Type Registered(IEnumerable<Assembly> assemblies, Guid clsid) => assemblies.Where(a => a != null)
            .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
            .FirstOrDefault(t => t.IsClass && !t.IsAbstract && !t.IsImport && t.IsDefined(typeof(GuidAttribute), false) && t.GUID == clsid);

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
