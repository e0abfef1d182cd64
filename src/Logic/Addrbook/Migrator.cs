/*
 * Copies the address-book options and the address-book window settings from the local settings
 * file in the FromProduct data folder into this add-in's local settings, then writes them.
 */
using System;
using System.IO;

using EvriLio.Settings.Addrbook.Local;
using SsOutlook;

namespace EvriLio.Logic.Addrbook
{
  public partial class Migrator
  {
    #region Member Fields
    private const string FromProduct = "BizAddrbook";
    private string FromDataPath;
    #endregion

    #region Constructors and Destructor
    public Migrator(BizLogic logic)
    {
      Logic = logic;
      FromDataPath = AddinLogic.getApplicationDataPath(Logic.AddinCompany, FromProduct);
    }
    #endregion

    #region Methods
    /// <summary>
    /// Returns true when the source folder is missing, since there is nothing to migrate. Returns
    /// false only when migration throws, after logging the error.
    /// </summary>
    public bool Execute()
    {
      bool result = true;

      try
      {
        if (!Directory.Exists(FromDataPath))
          return true;

        MigrateLocalSettings();
      }
      catch (Exception excp)
      {
        Logic.ErrorLog(excp.Message);
        result = false;
      }

      return result;
    }
    private void MigrateLocalSettings()
    {
      try
      {
        // The source file is FromProduct plus the .internal extension inside FromDataPath; a
        // missing file ends the migration without changes.
        string     path = FromDataPath + Path.DirectorySeparatorChar + FromProduct + ".internal";
        if ( !File.Exists(path) )
          return;
        EvriLio.Settings.LocalSettings setting = new EvriLio.Settings.LocalSettings(path);
        Logic.localSettings.Data.AddrbookOption     = new SecAddrbookOption(setting.Data.AddrbookOption);
        Logic.localSettings.Data.AddressbookWindow  = new SecAddressbookWindow(setting.Data.AddressbookWindow);

        Logic.localSettings.Write();
        Logic.TraceLog( string.Format("[{0}] local setting migrate finished", FromProduct));
      }
      catch (Exception excp)
      {
        throw excp;
      }
    }

    #endregion
  }
}
