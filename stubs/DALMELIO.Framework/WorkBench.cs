// Stand-in for the host platform (DALMELIO.Framework): the workbench the module fills (flows, tools, menus), the
// current solution, and the page models of the host's own pages. Plain classes: the host's views are WPF.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace DALMELIO.Framework
{
    public delegate void ToolCommand(NavPad sender);

    /// <summary>A button of the workbench.</summary>
    public class NavPad : NotifyModel
    {
        public NavPad(string header) { Header = header; }

        public string Header { get; }
        public WpfPageModel PageModel { get; set; }
        public ToolCommand Command { get; set; }
        public Func<bool> Enabled { get; set; } = () => true;
        public Func<bool> Visible { get; set; } = () => true;
        public string IcoImage { get; set; }
    }

    /// <summary>A step of the work (编制, 签章, 生成); its page is opened when clicked unless it has a command.</summary>
    public class NavFlow : NavPad
    {
        public NavFlow(string header, WpfPageModel pageModel) : base(header) { PageModel = pageModel; }

        public int SumErrorCount() => PageModel?.SumErrorCount() ?? 0;
    }

    /// <summary>A tool button.</summary>
    public class NavTool : NavPad
    {
        public NavTool(string header) : base(header) { }
    }

    /// <summary>An entry of a page tree.</summary>
    public class NavMenu
    {
        public NavMenu(string header, WpfPageModel pageModel, string tip = "")
        {
            Header = header;
            PageModel = pageModel;
            Tip = tip;
        }

        public string Header { get; }
        public WpfPageModel PageModel { get; }
        public string Tip { get; }
        public Func<bool> Visible { get; set; } = () => true;
    }

    /// <summary>A page of a menu tree on the left and the selected menu's page on the right.</summary>
    public class NavTreeMainPageModel : WpfPageModel
    {
        NavMenu selected;

        public NavTreeMainPageModel(ObservableCollection<NavMenu> menus)
        {
            Menus = menus;
            SelectMenu = menus.FirstOrDefault(m => m.Visible());
        }

        public ObservableCollection<NavMenu> Menus { get; }
        public NavMenu SelectMenu { get => selected; set { selected = value; RaisePropertyChanged("SelectMenu"); } }

        public override int SumErrorCount() => Menus.Where(m => m.Visible()).Sum(m => m.PageModel?.SumErrorCount() ?? 0);
    }

    /// <summary>The page that generates the bid file: asks for the file name and calls issue with it.</summary>
    public class IssuancePageModel : WpfPageModel
    {
        public IssuancePageModel(Action<string> issue) { Issue = issue; }
        public Action<string> Issue { get; }
        public override int SumErrorCount() => 0;
    }

    /// <summary>A read-only PDF view.</summary>
    public class LookDocumentPageModel : WpfPageModel
    {
        public LookDocumentPageModel(string file, bool readOnly)
        {
            File = file;
            ReadOnly = readOnly;
        }

        public string File { get; }
        public bool ReadOnly { get; }
        public override int SumErrorCount() => 0;
    }

    /// <summary>The model of the document viewer window.</summary>
    public class ViewerPageModel : WpfPageModel
    {
        public ViewerPageModel(ObservableCollection<NavMenu> items, string title)
        {
            Items = items;
            Title = title;
        }

        public ObservableCollection<NavMenu> Items { get; }
        public string Title { get; }
        public override int SumErrorCount() => 0;
    }

    /// <summary>The host's document viewer window (a plain class: its WPF window is made when shown).</summary>
    public class Viewer
    {
        object window;
        public object DataContext { get; set; }
        public void Show() => window = WpfViews.ShowWindow("DALMELIO.Framework.ViewerWindow", DataContext);
        public void Close() => WpfViews.CloseWindow(window);
    }

    /// <summary>The workbench: flows, tools and the page open on the right.</summary>
    public class WorkBenchService
    {
        public ObservableCollection<NavFlow> FlowPads { get; } = new ObservableCollection<NavFlow>();
        public ObservableCollection<NavTool> ToolPads { get; } = new ObservableCollection<NavTool>();
        public ObservableCollection<NavTool> DebugTools { get; } = new ObservableCollection<NavTool>();
        public NavPad CurrentPad { get; private set; }

        public void OpenPage(NavPad pad)
        {
            if (pad == null) return;
            CurrentPad = pad;
            PageOpened?.Invoke(pad, EventArgs.Empty);
        }

        public event EventHandler PageOpened;
    }

    /// <summary>A bid solution: its work folder and name.</summary>
    public class Solution
    {
        public string WorkDir { get; set; }
        public string SlnName { get; set; }
        public string SlnFile => Path.Combine(WorkDir, SlnName + ".gsln");
    }

    public class SolutionService
    {
        public Solution CurrentSln { get; private set; }

        /// <summary>Starts a solution in a work folder, into which the modules' work-folder templates (the WorkDir folder
        /// beside the host's programs) are copied.</summary>
        public Solution CreateSln(string workDir, string slnName)
        {
            Directory.CreateDirectory(workDir);
            var templates = Path.Combine(ServiceManager.ExesRoot, "WorkDir");
            if (Directory.Exists(templates))
                foreach (var file in Directory.GetFiles(templates, "*", SearchOption.AllDirectories))
                    GFileHelper.FileCopy(file, Path.Combine(workDir, file.Substring(templates.Length + 1)));
            return CurrentSln = new Solution { WorkDir = Path.GetFullPath(workDir), SlnName = slnName };
        }

        /// <summary>Saves the current data model into the solution file (XML).</summary>
        public void SaveSln()
        {
            var model = GCache.Model;
            lock (this)
                using (var fs = File.Create(CurrentSln.SlnFile))
                    new XmlSerializer(model.GetType()).Serialize(fs, model);
        }
    }
}
