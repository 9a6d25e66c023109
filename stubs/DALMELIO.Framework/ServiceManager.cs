// Stand-in for the host platform (DALMELIO.Framework): the service locator and its logging.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALMELIO.Framework
{
    public static class ServiceManager
    {
        public static GLogger LoggerFacade { get; } = new GLogger();

        static GRegion region;

        /// <summary>The region's settings (Region.json beside the host program).</summary>
        public static GRegion Region => region ?? (region = GRegion.Load());

        /// <summary>The folder of the host's programs and plug-ins.</summary>
        public static string ExesRoot => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>The folder of the host's data.</summary>
        public static string AppRoot => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>Folders the host deletes when it quits.</summary>
        public static ICollection<string> TempDirsClearOnQuit { get; } = new List<string>();

        /// <summary>The running module.</summary>
        public static object RModule { get; set; }

        public static WorkBenchService WorkBenchService { get; } = new WorkBenchService();

        public static SolutionService SlnService { get; } = new SolutionService();

        /// <summary>Re-evaluates the workbench's flows and tools.</summary>
        public static void UpdateWorkBench()
        {
            foreach (var pad in WorkBenchService.FlowPads.Cast<NavPad>().Concat(WorkBenchService.ToolPads)) pad.RaisePropertyChanged("Enabled");
        }

        /// <summary>Logs a user action with its details.</summary>
        public static void LogAction(FnSort sort, Dictionary<string, string> details) =>
            LoggerFacade.Write("ACTION", sort + " " + string.Join(", ", details.Select(d => d.Key + "=" + d.Value)));

        public static void GuxLogFrameworkAction(FnSort sort, Dictionary<string, string> details) => LogAction(sort, details);

        /// <summary>The view of a page model (PM_X shows as X, XPageModel as XPage).</summary>
        public static System.Windows.Controls.UserControl CreatePage(WpfPageModel pageModel) => WpfViews.CreatePage(pageModel);

        /// <summary>The window of a page model: its WPF window (PM_X as X) where WPF runs, else a WinForms form over the model.</summary>
        public static object CreateWindow(WpfPageModel pageModel) => WpfViews.Available ? WpfViews.CreateWindow(pageModel) : new PageModelForm(pageModel);

        /// <summary>Debug mode of the host: plug-ins log their requests.</summary>
        public static bool IsDebug { get; set; }

        public static void LogError(Exception ex) => LoggerFacade.Error(ex);
        public static void LogError(string message, Exception ex) => LoggerFacade.Error(message, ex);
        public static void LogDebug(string message) => LoggerFacade.Write("DEBUG", message);

        /// <summary>Logs the error and shows it to the user (the message, when given, before the error's own).</summary>
        public static void LogAndShow(Exception ex, string message = "")
        {
            LogError(message, ex);
            System.Windows.Forms.MessageBox.Show(string.IsNullOrEmpty(message) ? ex.Message : message + Environment.NewLine + ex.Message, "提示");
        }

        public static void LogAndShow(string caption, Exception ex)
        {
            LogError(caption, ex);
            System.Windows.Forms.MessageBox.Show(ex.Message, caption);
        }
    }

    /// <summary>The network is not reachable.</summary>
    public class NetworkException : Exception
    {
        public NetworkException(string message) : base(message) { }
    }

    /// <summary>The host's log: one line per entry in logs/host.log beside the host program.</summary>
    public class GLogger
    {
        static readonly object Gate = new object();

        public void Error(Exception ex) => Write("ERROR", ex?.ToString());
        public void Error(string message, Exception ex) => Write("ERROR", message + (ex == null ? "" : Environment.NewLine + ex));

        internal void Write(string level, string text)
        {
            lock (Gate)
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, "host.log"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {text}{Environment.NewLine}");
            }
        }
    }
}
