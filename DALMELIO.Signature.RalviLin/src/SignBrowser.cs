/*
 * Hosts a PDF viewer OCX in a borderless form and drives it with late-bound calls by method name,
 * such as load, save, showMenu, setUIProperties and getSealNumsOfDocument. The path and sign flag
 * of the open document sit in fields: OpenFile sets them, and Save, CloseFile and GetSealCount
 * read them. The viewer's menus and toolbar are set up once, on form load, from a JSON settings
 * object. To count seals in a file that is not open, GetSealCount closes the current document,
 * loads the other one and then reopens the first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using eSealsPdfLib;
using Newtonsoft.Json;
using System.Reflection;
using DALMELIO.Framework;
using System.IO;

namespace DALMELIO.Signature.RalviLin
{
    public partial class SignBrowser : Form
    {
        /// <summary>
        /// Path of the open document, or empty when none is open; File.Exists on an empty path is
        /// false, so Save and CloseFile then do nothing.
        /// </summary>
        string _CurrentFile = string.Empty;
        /// <summary>
        /// GetSealCount overwrites this with each successful read; when a read fails it returns 0
        /// but leaves the old value here.
        /// </summary>
        int _sealCount = 0;
        /// <summary>
        /// Sign flag from the last OpenFile call; GetSealCount passes it on when it reopens files,
        /// so menus stay shown or hidden as before.
        /// </summary>
        bool _sign = false;
        public SignBrowser()
        {
            InitializeComponent();
        }

        private void SignBrowser_Load(object sender, EventArgs e)
        {
            try
            {
                // Errors while setting up the viewer UI are logged instead of thrown, so the form
                // still finishes loading.
                HideButtons();

            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
            }
        }

        #region private method
        /// <summary>
        /// Overload for viewer methods that take no arguments.
        /// </summary>
        private object InvokeMethod(string fnName)
        {
            return InvokeMethod(fnName, null);
        }

        /// <summary>
        /// Returns the OCX method's result, which can be null; errors from the call are not caught
        /// here and reach the caller.
        /// </summary>
        private object InvokeMethod(string fnName, object[] objParams)
        {
            // Invokes through reflection on the live OCX instance, using its own type, so methods are
            // reached late-bound by name.
            Type ctrl = axCPdfViewClass1.GetOcx().GetType();
            return ctrl.InvokeMember(fnName,
                   BindingFlags.InvokeMethod | BindingFlags.NonPublic |
                   BindingFlags.Instance, null,
                   axCPdfViewClass1.GetOcx(), objParams);
        }
        #endregion

        #region SignServer Method

        /// <summary>
        /// The bookmark argument is not used; the menu is shown only for signing, and the path and
        /// flag are stored before the viewer loads the file.
        /// </summary>
        public void OpenFile(string filePath, bool sign, bool bookmark)
        {
            _CurrentFile = filePath;
            _sign = sign;
            if (sign)
            {
                ShowMenu();
            }
            else
            {
                HideMenu();
            }
            InvokeMethod("load", new object[] { filePath });

        }

        private void HideMenu()
        {
            InvokeMethod("hideMenu");
            
        }

        private void ShowMenu()
        {
            InvokeMethod("showMenu");
        }

        /// <summary>
        /// Saves to the same path and then clears it; if the file is gone from disk, the path stays
        /// set and nothing is saved. Errors are logged and not rethrown.
        /// </summary>
        public void CloseFile()
        {
            try
            {               
                if (File.Exists(_CurrentFile))
                {
                    Save();

                    _CurrentFile = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
            }

        }

        /// <summary>
        /// Nothing catches errors here, so a failing viewer save reaches the caller, unlike in
        /// CloseFile.
        /// </summary>
        public void Save()
        {
                if (File.Exists(_CurrentFile))
                {
                    InvokeMethod("save", new object[] { _CurrentFile });
                }
        }

        public void Print()
        {
           
        }

        /// <summary>
        /// Any exception gives 0, for example a null file on Equals or a viewer result that
        /// int.Parse cannot read, so 0 does not always mean no seals.
        /// </summary>
        public int GetSealCount(string file)
        {
            try
            {
                // Any file other than the current one is opened, counted and then closed again,
                // which also saves it. The current document is saved first and opened again after.
                if (!file.Equals(_CurrentFile))
                {
                    string current = _CurrentFile;
                    CloseFile();
                    OpenFile(file, _sign, false);
                    object obj = InvokeMethod("getSealNumsOfDocument");
                    _sealCount = int.Parse(obj.ToString());
                    CloseFile();
                    // After CloseFile the field is empty; if the earlier path was empty or is
                    // gone, nothing is reopened and the counted file stays loaded in the viewer.
                    if (File.Exists(current)) OpenFile(current, _sign, false);
                }
                else
                {
                    object obj = InvokeMethod("getSealNumsOfDocument");
                    _sealCount = int.Parse(obj.ToString());
                }
                return _sealCount;
            }
            catch (Exception)
            {
                return 0;
            }            
        }
       
        #endregion
        /// <summary>
        /// Only toolbar Save is enabled; it serializes to a JSON object such as
        /// {"enableFileMenu":false,…,"enableToolBarSave":true,…}.
        /// </summary>
        private void HideButtons()
        {
            Dictionary<string, bool> config = new Dictionary<string, bool>();
            config.Add("enableFileMenu", false);
            config.Add("enableEditMenu", false);
            config.Add("enableSealMenu", false);
            config.Add("enableHelpMenu", false);
            config.Add("enableToolBarSave", true);
            config.Add("enableToolBarSaveAs", false);
            config.Add("enableToolBarPrint", false);
            config.Add("enableToolBarHandSign", false);
            config.Add("enableToolBarKeyWord", false);
            config.Add("enableToolBarRidingSign", false);
            config.Add("enableMainPage", false);

            string strConfig = JsonConvert.SerializeObject(config);
            InvokeMethod("setUIProperties", new object[] { strConfig });
        }

        /// <summary>
        /// Disposes only the hosted viewer and not the form.
        /// </summary>
        public void Quit()
        {
            this.axCPdfViewClass1.Dispose();
        }
    }
}
