// Stand-in for the host platform (DALMELIO.Framework): the contracts of the PDF seal plug-ins and the host's
// signature service (the region's seal plug-in, Region.签章模块).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace DALMELIO.Framework
{
    /// <summary>A seal plug-in's document calls.</summary>
    public interface ISignDocument
    {
        bool InitService();
        int GetSealCount(string file);
        void Save();
        void Close();
        void QuitService();
    }

    /// <summary>A seal plug-in's window: embedded in a host window, showing one PDF.</summary>
    public interface IProcessDocument
    {
        long BindWindow(long handle, int width, int height);
        void ChangSize(int width, int height);
        void Open(string path, bool sign, bool bookmark);
        void Print();
    }

    /// <summary>A whole seal service: its documents and its window.</summary>
    public interface ISignatrueService : ISignDocument, IProcessDocument
    {
    }

    public static class GSignature
    {
        static ISignatrueService service;

        /// <summary>The region's seal service (the public ISignatrueService of Region.签章模块); one for the whole run.</summary>
        public static ISignatrueService Service
        {
            get
            {
                if (service == null)
                {
                    var assembly = Assembly.LoadFrom(Path.Combine(ServiceManager.ExesRoot, ServiceManager.Region.签章模块));
                    service = (ISignatrueService)Activator.CreateInstance(assembly.GetTypes().First(t => typeof(ISignatrueService).IsAssignableFrom(t) && t.IsPublic && !t.IsAbstract));
                    service.InitService();
                }
                return service;
            }
        }

        /// <summary>Lets the user choose the seal plug-in (the service type's static ShowSelect); false when cancelled.</summary>
        public static bool SelectSignature() => (bool)Service.GetType().GetMethod("ShowSelect", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);

        public static int GetSealCount(string pdf) => Service.GetSealCount(pdf);

        public static void SaveAllDocument() => Service.Save();

        public static void CloseAllDocument() => Service.Close();
    }

    /// <summary>
    /// The host's sealing view: a window that embeds the region's seal plug-in (IProcessDocument.BindWindow) and shows one
    /// PDF in it. The host's view is WPF; this stand-in's window is WinForms so that it runs here too.
    /// </summary>
    public class ProcessDocumentBrowser
    {
        Form host;

        /// <summary>The seal plug-in's window is attached.</summary>
        public bool IsBinded { get; private set; }

        public void OpenDocument(string file, bool sign, bool bookmark)
        {
            if (host == null || host.IsDisposed) host = new Form { Text = Path.GetFileName(file), Width = 1000, Height = 760 };
            host.Show();
            IsBinded = GSignature.Service.BindWindow((long)host.Handle, host.ClientSize.Width, host.ClientSize.Height) != 0;
            GSignature.Service.Open(file, sign, bookmark);
        }

        /// <summary>Saves what was sealed and closes the document and the window.</summary>
        public void CloseDocument()
        {
            GSignature.SaveAllDocument();
            GSignature.CloseAllDocument();
            IsBinded = false;
            host?.Hide();
        }
    }
}
