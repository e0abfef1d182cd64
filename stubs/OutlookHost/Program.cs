// Stand-in for Outlook itself: the host program. It loads the store, starts the add-in through its start
// class and shows the explorer window; closing it shuts the add-in down.
using System;
using System.IO;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    static class Program
    {
        /// <summary>OutlookHost.exe [store.xml]: without an argument, store.xml beside the program.</summary>
        [STAThread]
        static int Main(string[] args)
        {
            string path = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "store.xml");
            if (!File.Exists(path))
            {
                Console.Error.WriteLine("Store file not found: " + path);
                return 1;
            }

            Application.EnableVisualStyles();
            Application.ThreadException += (s, e) =>
                MessageBox.Show(e.Exception.ToString(), "Outlook", MessageBoxButtons.OK, MessageBoxIcon.Error);

            Outlook.Application app = new Outlook.Application(path);
            Outlook.Explorer explorer = app.Explorers.Add(app.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox));
            explorer.Display();

            EvriLio.ThisAddIn addin = new EvriLio.ThisAddIn();
            addin.Startup(app);

            Host host = new Host(app, addin.RibbonExtensibility);
            ExplorerForm form = new ExplorerForm(host, explorer);
            form.FormClosed += (s, e) =>
            {
                host.CloseInspectors();
                explorer.Close();
                addin.Shutdown();
            };
            Application.Run(form);
            return 0;
        }
    }
}
