// Stand-in for the host platform (DALMELIO.Framework): the host's WPF side. WPF does not exist under Mono, so these
// methods run only where it does; the rest of the host calls them from separate methods so that it loads without it.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Framework
{
    static class WpfViews
    {
        /// <summary>WPF can be loaded here.</summary>
        public static bool Available => Type.GetType("System.Windows.Window, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") != null;

        /// <summary>The view type of a page model by the naming convention: PM_X is X, XPageModel is XPage.</summary>
        static object View(WpfPageModel pageModel)
        {
            var type = pageModel.GetType();
            string name = type.Name.StartsWith("PM_") ? type.Name.Substring(3) : type.Name.EndsWith("PageModel") ? type.Name.Substring(0, type.Name.Length - 5) : type.Name + "View";
            var view = type.Assembly.GetType(type.Namespace + "." + name) ?? throw new Exception(string.Format("页面{0}不存在", name));
            var element = (FrameworkElement)Activator.CreateInstance(view);
            element.DataContext = pageModel;
            return element;
        }

        public static UserControl CreatePage(WpfPageModel pageModel) => (UserControl)View(pageModel);

        public static object CreateWindow(WpfPageModel pageModel) => (Window)View(pageModel);

        public static bool ShowDialog(object window) => ((Window)window).ShowDialog() == true;

        public static object ShowWindow(string typeName, object dataContext)
        {
            var window = (Window)Activator.CreateInstance(Type.GetType(typeName));
            window.DataContext = dataContext;
            window.Show();
            return window;
        }

        public static void CloseWindow(object window) => (window as Window)?.Close();

        public static void Invoke(Action action)
        {
            if (Application.Current == null) action(); else Application.Current.Dispatcher.Invoke(action);
        }
    }

    /// <summary>The host's page container.</summary>
    public class Page : UserControl
    {
    }

    /// <summary>The window of the document viewer.</summary>
    public class ViewerWindow : Window
    {
    }
}
