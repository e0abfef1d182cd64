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

        public AddinFixture()
        {
            DataHome = Path.Combine(Path.GetTempPath(), "evrilio-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataHome);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", DataHome);
            SsOutlook.LicensedAddinLogic.Quiet = true;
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
