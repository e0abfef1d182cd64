using System;
using System.IO;
using Microsoft.Office.Interop.Outlook;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvriLio.Tests
{
    /// <summary>
    /// Starts the add-in through its start class on the sample store, with its settings under a
    /// fresh ApplicationData folder.
    /// </summary>
    public sealed class AddinFixture : IDisposable
    {
        public string DataHome { get; }
        public Application Application { get; }
        public ThisAddIn AddIn { get; }
        internal BizLogic Logic => AddIn.Logic;

        /// <param name="dataHome">An earlier run's DataHome to start on again; null for a new one.</param>
        /// <param name="beforeStart">Run after ApplicationData points at DataHome, before the start.</param>
        public AddinFixture(string dataHome = null, Action beforeStart = null)
        {
            DataHome = dataHome ?? Path.Combine(Path.GetTempPath(), "evrilio-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataHome);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", DataHome);
            beforeStart?.Invoke();
            SsOutlook.LicensedAddinLogic.Quiet = true;
            BizLogic.license_initialized = false; // as in a new process: the start applies the licence
            Application = new Application();
            Application.Explorers.Add(Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox));
            AddIn = new ThisAddIn();
            AddIn.Startup(Application);
        }

        public void Dispose()
        {
            AddIn.Shutdown();
        }
    }
}
