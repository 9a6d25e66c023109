// Stand-in for the host platform (DALMELIO.Framework): the module contracts (bid maker and bid viewer), the module
// loading, the data cache and the small services the module calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Expr = System.Linq.Expressions.Expression;
using System.Reflection;
using System.Threading;

namespace DALMELIO.Framework
{
    /// <summary>The bid-maker module of a region.</summary>
    public abstract class GTBSolutionBase
    {
        public abstract string Version { get; }
        public GRegion Region => ServiceManager.Region;
        public abstract bool AcceptAndVerifyZBFile(string zbfile);
        /// <summary>Checks a tender file; true when this module takes it.</summary>
        public abstract bool AcceptAndVerifyZBFileForComn(string file);
        public abstract void CreateModel();
        /// <summary>Imports the tender file into the model.</summary>
        public abstract void SyncZBData(string zbfile);
        public abstract void InitWorkBench();
    }

    /// <summary>The bid-viewer module of a region.</summary>
    public abstract class GEBViewerBase
    {
        public abstract string Version { get; }
        public GRegion Region => ServiceManager.Region;
        public abstract bool AcceptFile(string file);
        public abstract bool AcceptFileForComn(string file);
        public abstract void CreateModel();
        public abstract void InitWorkBench();
        /// <summary>The page that shows the file.</summary>
        public abstract WpfPageModel AcceptAndOpen(string filepath);
    }

    /// <summary>A file that does not match the module.</summary>
    public class GMatchException : Exception
    {
        public GMatchException(string message) : base(message) { }
    }

    public static partial class GModulesManager
    {
        static readonly Dictionary<string, string> acceptDomain = new Dictionary<string, string>();

        /// <summary>Keeps a value found while accepting a file for the module's later work on it.</summary>
        public static void CacheValueToModuleAcceptDomain(string key, string value) { lock (acceptDomain) acceptDomain[key] = value; }

        public static string ReadValueFromModuleAcceptDomain(string key) { lock (acceptDomain) return acceptDomain.TryGetValue(key, out var v) ? v : null; }

        /// <summary>The region's module (Region.模块) of kind T, most derived, made the running module.</summary>
        public static T CreateModule<T>() where T : class
        {
            var assembly = Assembly.LoadFrom(Path.Combine(ServiceManager.ExesRoot, ServiceManager.Region.模块));
            var candidates = Modules<T>(assembly);
            if (candidates.Count == 0) candidates = assembly.GetReferencedAssemblies().Select(Assembly.Load).SelectMany(Modules<T>).ToList();
            var type = candidates.First(t => !candidates.Any(o => o != t && t.IsAssignableFrom(o)));
            var module = (T)Activator.CreateInstance(type);
            ServiceManager.RModule = module;
            return module;
        }
    }

    public static partial class GModulesManager
    {
        /// <summary>The assembly's public module classes of kind T; types that can't be loaded here (WPF views under Mono) are passed over.</summary>
        static List<Type> Modules<T>(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            return types.Where(t =>
            {
                try { return t.IsPublic && !t.IsAbstract && typeof(T).IsAssignableFrom(t); }
                catch (TypeLoadException) { return false; }
            }).ToList();
        }
    }

    public static class GCache
    {
        /// <summary>The UI texts of the module.</summary>
        public static Dictionary<string, string> Resources { get; } = new Dictionary<string, string>();

        /// <summary>The current data model.</summary>
        public static object Model { get; private set; }

        public static event EventHandler FileChanged;

        /// <summary>The host's enterprise library (企业库), whose picker fills a chapter with chosen material.</summary>
        public static EnterpriseLibrary QYK { get; } = new EnterpriseLibrary();

        /// <summary>Makes a new data model the current one.</summary>
        public static void Init<T>() where T : DataModel<T>, new()
        {
            var model = new T();
            DataModel<T>.Current = model;
            Model = model;
        }

        internal static void Load<T>(T model) where T : DataModel<T>, new()
        {
            DataModel<T>.Current = model;
            Model = model;
        }

        /// <summary>Tells that a chapter file changed.</summary>
        public static void RaiseFileChanged() => FileChanged?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>The host's enterprise library. Its picker is a host window that does not run here: a plain stand-in that says so.</summary>
    public class EnterpriseLibrary
    {
        public void Execute(string selectFunc) => throw new NotSupportedException(string.Format("企业库不可用（{0}）", selectFunc));
    }

    public static class GNotifyManager
    {
        /// <summary>
        /// Runs onChanged whenever the watched value changes: a property of the objects on its path, the collection it
        /// is, or a property of its items. runNow runs it once at once.
        /// </summary>
        public static void RegistListener<T>(Expression<Func<T>> watched, Action onChanged, bool runNow = true)
        {
            var listener = new Listener { Owners = Owners(watched.Body).ToList(), Value = watched.Compile(), OnChanged = onChanged };
            listener.Subscribe();
            if (runNow) onChanged();
        }

        /// <summary>The objects on the path and the member names read from each.</summary>
        static IEnumerable<(Func<object> owner, string member)> Owners(Expr e)
        {
            while (e is MemberExpression m && m.Expression != null)
            {
                var owner = Expr.Lambda<Func<object>>(Expr.Convert(m.Expression, typeof(object))).Compile();
                yield return (owner, m.Member.Name);
                e = m.Expression;
            }
        }

        class Listener
        {
            public List<(Func<object> owner, string member)> Owners;
            public Delegate Value;
            public Action OnChanged;
            readonly List<Action> unsubscribe = new List<Action>();

            public void Subscribe()
            {
                foreach (var (owner, member) in Owners)
                {
                    if (!(Try(owner) is INotifyPropertyChanged n)) continue;
                    PropertyChangedEventHandler h = (s, e) => { if (e.PropertyName == member) Changed(); };
                    n.PropertyChanged += h;
                    unsubscribe.Add(() => n.PropertyChanged -= h);
                }
                var value = Try(() => Value.DynamicInvoke());
                if (value is INotifyCollectionChanged c)
                {
                    NotifyCollectionChangedEventHandler h = (s, e) => Changed();
                    c.CollectionChanged += h;
                    unsubscribe.Add(() => c.CollectionChanged -= h);
                }
                if (value is IEnumerable items && !(value is string))
                    foreach (var item in items.OfType<INotifyPropertyChanged>())
                    {
                        PropertyChangedEventHandler h = (s, e) => Changed();
                        item.PropertyChanged += h;
                        unsubscribe.Add(() => item.PropertyChanged -= h);
                    }
            }

            static object Try(Func<object> f)
            {
                try { return f(); } catch (Exception) { return null; }
            }

            void Changed()
            {
                unsubscribe.ForEach(u => u());
                unsubscribe.Clear();
                Subscribe();
                OnChanged();
            }
        }
    }

    public static class GTasker
    {
        /// <summary>Runs the action on a thread of its own; longRunning marks a loop that lives with the program.</summary>
        public static Thread Run(Action action, bool longRunning)
        {
            var t = new Thread(() =>
            {
                try { action(); }
                catch (Exception ex) { ServiceManager.LogError(ex); }
            }) { IsBackground = longRunning };
            t.Start();
            return t;
        }
    }

    /// <summary>A long task with its progress; the stand-in shows no progress window and runs the task in the background.</summary>
    public class ProgressBarTasker
    {
        public ProgressBarTasker(string title, int consumingTime)
        {
            Title = title;
            ConsumingTime = consumingTime;
        }

        public string Title { get; }
        public int ConsumingTime { get; set; }
        public string WorkName { get; set; }
        public int Percent { get; set; }

        /// <summary>The running task, for a host that waits for it.</summary>
        public Thread Task { get; private set; }

        public void StartAsync(Action work, bool closeWhenDone)
        {
            Task = GTasker.Run(work, false);
        }
    }
}
