// Stand-in for the add-in framework SsOutlook (AddinLogic: the base of an add-in's logic): plain code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
    /// <summary>
    /// The base of an add-in's logic: the Outlook objects, paths, logs, text translation, the
    /// wrappers of explorers and inspectors, and the ribbon XML.
    /// </summary>
    public abstract class AddinLogic : Microsoft.Office.Core.IRibbonExtensibility
    {
        /// <summary>The ribbon version the host supports (Office 2013 and later).</summary>
        public static int SupportVSTOVersion = 15;

        public Outlook.Application OutlookApplication { get; private set; }
        public Outlook.NameSpace OutlookSession { get; private set; }
        public string AddinCompany { get; private set; }
        public string AddinFileNode { get; private set; }
        public string Title { get; private set; }
        public string AppDataPath { get; private set; }
        public string AppWorkPath { get; private set; }
        public string AddinFileName { get; private set; }
        public string AddinVersion { get; private set; }

        public ExplorersManager ExplorersManager { get; private set; }
        public InspectorsManager InspectorsManager { get; private set; }
        public RibbonTranslator RibbonTranslator { get; private set; }
        public ListViewKeeper ListViewKeeper { get; private set; }

        private InspectorsWrapper inspectorsWrapper;
        private Outlook.Explorers explorers;
        private ExplorerWrapper currentExplorer;
        private AccountList accountList;
        private readonly List<Form> openForms = new List<Form>();
        private readonly object logLock = new object();

        /// <param name="application">The Outlook application.</param>
        /// <param name="company">The maker's name: the folder under ApplicationData.</param>
        /// <param name="product">The product's name: the folder under the company's one, and the title.</param>
        /// <param name="addin_file_node">The base name of the add-in's files (settings, log).</param>
        protected AddinLogic(Outlook.Application application, string company, string product, string addin_file_node)
        {
            OutlookApplication = application;
            OutlookSession = application?.Session;
            AddinCompany = company;
            Title = product;
            AddinFileNode = addin_file_node;
            AppDataPath = getApplicationDataPath(company, product);
            AppWorkPath = Path.Combine(Path.GetTempPath(), addin_file_node + "." + Environment.UserName + ".work");
            try
            {
                Directory.CreateDirectory(AppDataPath);
                Directory.CreateDirectory(AppWorkPath);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[" + addin_file_node + "] cannot create the data folders: " + e.Message);
            }
            Assembly asm = GetType().Assembly;
            AddinFileName = Path.GetFileName(asm.Location);
            AddinVersion = asm.GetName().Version.ToString();
            ExplorersManager = new ExplorersManager();
            InspectorsManager = new InspectorsManager();
            RibbonTranslator = new RibbonTranslator(this);
            ListViewKeeper = new ListViewKeeper(Path.Combine(AppDataPath, "layout.xml"));
        }

        /// <summary>ApplicationData\company\product.</summary>
        public static string getApplicationDataPath(string company, string product)
        {
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), company), product);
        }

        #region Logs
        private string LogFile { get { return Path.Combine(AppDataPath, AddinFileNode + ".log"); } }

        private void WriteLog(string level, string message, string where, bool console)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] "
                + (string.IsNullOrEmpty(where) ? "" : where + ": ") + message;
            if (console)
            {
                Console.Error.WriteLine("[" + AddinFileNode + "] " + line);
            }
            try
            {
                lock (logLock)
                {
                    File.AppendAllText(LogFile, line + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }

        public void DebugLog(string message, string where = null) { WriteLog("DEBUG", message, where, false); }
        public void TraceLog(string message, string where = null) { WriteLog("TRACE", message, where, false); }
        public void WarningLog(string message, string where = null) { WriteLog("WARN", message, where, true); }
        public void ErrorLog(string message, string where = null) { WriteLog("ERROR", message, where, true); }
        #endregion

        /// <summary>Translates a text. No translation tables exist: the text comes back as is.</summary>
        public string tr(string text)
        {
            return text;
        }

        /// <summary>Releases a COM object; any other object (such as the stand-in's) is left alone.</summary>
        public void ReleaseComObject(object o, bool finalize_mode = false)
        {
            if (o != null && Marshal.IsComObject(o))
            {
                if (finalize_mode)
                {
                    Marshal.FinalReleaseComObject(o);
                }
                else
                {
                    Marshal.ReleaseComObject(o);
                }
            }
        }

        #region Factories
        public ItemEventAccessor CreateManagingAccessor(object item)
        {
            return CreateManagingAccessor(item, false, false, false, true, true);
        }

        public virtual ItemEventAccessor CreateManagingAccessor(object item, bool is_inline, bool release_on_close,
            bool inspector_child, bool manage_reply, bool manage_attachments)
        {
            return new ItemEventAccessor(this, item, is_inline, release_on_close, inspector_child, manage_reply, manage_attachments);
        }

        public virtual ExplorerWrapper CreateExplorerWrapper(Outlook.Explorer explorer)
        {
            return new ExplorerWrapper(this, explorer);
        }

        public virtual InspectorsWrapper CreateInspectorsWrapper(Outlook.Inspectors inspectors)
        {
            return new InspectorsWrapper(this, inspectors);
        }

        public virtual InspectorWrapper CreateInspectorWrapper(Outlook.Inspector inspector)
        {
            return new InspectorWrapper(this, inspector);
        }
        #endregion

        #region Wrappers
        /// <summary>
        /// Wraps every open explorer (and each new one) through CreateExplorerWrapper, and the
        /// inspectors collection through CreateInspectorsWrapper.
        /// </summary>
        protected void StartWrappers()
        {
            explorers = OutlookApplication.Explorers;
            for (int i = 1; i <= explorers.Count; i++)
            {
                AddExplorer(explorers[i]);
            }
            explorers.NewExplorer += Explorers_NewExplorer;
            inspectorsWrapper = CreateInspectorsWrapper(OutlookApplication.Inspectors);
        }

        /// <summary>Unhooks and forgets every wrapper that StartWrappers made.</summary>
        protected void StopWrappers()
        {
            if (explorers != null)
            {
                explorers.NewExplorer -= Explorers_NewExplorer;
                explorers = null;
            }
            foreach (ExplorerWrapper ew in ExplorersManager.Items)
            {
                ew.Release();
            }
            ExplorersManager.Clear();
            currentExplorer = null;
            foreach (InspectorWrapper iw in InspectorsManager.Items)
            {
                iw.Release();
            }
            InspectorsManager.Clear();
            if (inspectorsWrapper != null)
            {
                inspectorsWrapper.Release();
                inspectorsWrapper = null;
            }
        }

        private void Explorers_NewExplorer(Outlook.Explorer explorer)
        {
            try
            {
                AddExplorer(explorer);
            }
            catch (Exception e)
            {
                ErrorLog(e.Message, "NewExplorer");
            }
        }

        private void AddExplorer(Outlook.Explorer explorer)
        {
            if (explorer == null || ExplorersManager.Find(explorer) != null)
            {
                return;
            }
            ExplorerWrapper ew = CreateExplorerWrapper(explorer);
            if (ew != null)
            {
                ExplorersManager.Add(ew);
            }
        }

        /// <summary>The wrapper of the explorer activated last, else of the active explorer.</summary>
        public ExplorerWrapper CurrentExplorer
        {
            get
            {
                if (currentExplorer != null && ExplorersManager.Items.Contains(currentExplorer))
                {
                    return currentExplorer;
                }
                Outlook.Explorer explorer = OutlookApplication?.ActiveExplorer();
                return explorer == null ? null : ExplorersManager.Find(explorer);
            }
            internal set { currentExplorer = value; }
        }
        #endregion

        /// <summary>The mail accounts of the session, read once.</summary>
        public AccountList AccountList
        {
            get
            {
                if (accountList == null && OutlookSession != null)
                {
                    accountList = new AccountList(this);
                }
                return accountList;
            }
        }

        #region Forms
        public void OnFormLoad(Form form, bool modeless)
        {
            if (form != null && !openForms.Contains(form))
            {
                openForms.Add(form);
                int[] size = ListViewKeeper.Get("form", form.GetType().Name);
                if (size != null)
                {
                    form.Size = new System.Drawing.Size(size[0], size[1]);
                }
            }
        }

        /// <summary>Forgets the form and keeps its size (in the ListViewKeeper's file) for OnFormLoad.</summary>
        public void OnFormClosed(Form form, bool modeless)
        {
            openForms.Remove(form);
            if (form != null && form.WindowState == FormWindowState.Normal)
            {
                ListViewKeeper.Set("form", form.GetType().Name, new[] { form.Width, form.Height });
            }
        }

        /// <summary>Closes every add-in form still open (at shutdown).</summary>
        public void CloseAllForms()
        {
            foreach (Form form in openForms.ToArray())
            {
                try
                {
                    form.Close();
                }
                catch (Exception e)
                {
                    ErrorLog(e.Message, "CloseAllForms");
                }
            }
            openForms.Clear();
        }
        #endregion

        #region Ribbon
        /// <summary>The ribbon XML: the text of the resource GetRibbonResourceName names.</summary>
        public virtual string GetCustomUI(string RibbonID)
        {
            string name = GetRibbonResourceName(RibbonID);
            if (name == null)
            {
                return null;
            }
            using (Stream stream = GetType().Assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                {
                    ErrorLog("No ribbon resource " + name, "GetCustomUI");
                    return null;
                }
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>The name of the manifest resource holding the ribbon XML of ribbonID (null: none).</summary>
        protected virtual string GetRibbonResourceName(string ribbonID)
        {
            return null;
        }
        #endregion
    }
}
