/*
 * Imports settings from an older add-in's data folder into the current one. Execute runs three
 * steps in order: local settings from the .internal file, global settings from the .external file,
 * then the xml files of the ExSettings folder. Each step returns quietly when its source is
 * missing and rethrows any error. A failure therefore stops the later steps, and Execute logs it
 * and returns false.
 */
using SsOutlook;
using System;

namespace EvriLio.Logic.Secure
{
	public partial class Migrator
	{
		private const string FromProduct = "BizSecure";
		private string FromDataPath;

		public Migrator(BizLogic logic)
		{
			this.Logic = logic;
			this.FromDataPath = AddinLogic.getApplicationDataPath(this.Logic.AddinCompany, FromProduct);
		}

		/// <summary>
		/// A missing source data folder counts as success, with nothing migrated.
		/// </summary>
		public bool Execute()
		{
			bool result = true;

			try {
				if(!System.IO.Directory.Exists(this.FromDataPath)) {
					return true;
				}
				this.MigrateLocalSettings();
				this.MigrateGlobalSettings();
				this.MigrateFolderProperties();
			} catch (Exception ex) {
				this.Logic.ErrorLog(ex.Message);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Loads the old local settings file and replaces seven sections of the current local
		/// settings with Sec* objects built from the old ones. Sections not listed keep their
		/// current values. Write runs before the trace entry, so the trace is only logged after
		/// saving succeeds.
		/// </summary>
		private void MigrateLocalSettings()
		{
			try {
				string settingsFile = this.FromDataPath + System.IO.Path.DirectorySeparatorChar + FromProduct + ".internal";
				if(!System.IO.File.Exists(settingsFile)) {
					return;
				}

				EvriLio.Settings.LocalSettings from = new EvriLio.Settings.LocalSettings(settingsFile);
				this.Logic.localSettings.Data.AttacherOption = new EvriLio.Settings.Attacher.Local.SecAttacherOption(from.Data.AttacherOption);
				this.Logic.localSettings.Data.Attachment = new EvriLio.Settings.Attacher.Local.SecAttachment(from.Data.Attachment);
				this.Logic.localSettings.Data.MakingPassword = new EvriLio.Settings.Attacher.Local.SecMakingPassword(from.Data.MakingPassword);
				this.Logic.localSettings.Data.ToSendPassword = new EvriLio.Settings.Attacher.Local.SecToSendPassword(from.Data.ToSendPassword);
				this.Logic.localSettings.Data.SevenZipSharp = new EvriLio.Settings.Attacher.Local.SecSevenZipSharp(from.Data.SevenZipSharp);
				this.Logic.localSettings.Data.CheckerOption = new EvriLio.Settings.Checker.Local.SecCheckerOption(from.Data.CheckerOption);
				this.Logic.localSettings.Data.ConfirmWindow = new EvriLio.Settings.Checker.Local.SecConfirmWindow(from.Data.ConfirmWindow);
				this.Logic.localSettings.Write();
				this.Logic.TraceLog(string.Format("[{0}] local setting migrate finished", FromProduct));
			}
			catch (Exception e) {
				// Rethrown so Execute logs the message and skips the remaining steps.
				throw e;
			}
		}
		/// <summary>
		/// Follows the same pattern for global settings, using the .external file and its seven
		/// sections, then globalSettings.Write.
		/// </summary>
		private void MigrateGlobalSettings()
		{
			try {
				string settingsFile = this.FromDataPath + System.IO.Path.DirectorySeparatorChar + FromProduct + ".external";
				if(!System.IO.File.Exists(settingsFile)) {
					return;
				}

				EvriLio.Settings.GlobalSettings from = new EvriLio.Settings.GlobalSettings(settingsFile);
				this.Logic.globalSettings.Data.AttacherOption = new EvriLio.Settings.Attacher.Global.SecAttacherOption(from.Data.AttacherOption);
				this.Logic.globalSettings.Data.Attachment = new EvriLio.Settings.Attacher.Global.SecAttachment(from.Data.Attachment);
				this.Logic.globalSettings.Data.MakingPassword = new EvriLio.Settings.Attacher.Global.SecMakingPassword(from.Data.MakingPassword);
				this.Logic.globalSettings.Data.ToSendPassword = new EvriLio.Settings.Attacher.Global.SecToSendPassword(from.Data.ToSendPassword);
				this.Logic.globalSettings.Data.CheckerOption = new EvriLio.Settings.Checker.Global.SecCheckerOption(from.Data.CheckerOption);
				this.Logic.globalSettings.Data.ConfirmSending = new EvriLio.Settings.Checker.Global.SecConfirmSending(from.Data.ConfirmSending);
				this.Logic.globalSettings.Data.Inspection = new EvriLio.Settings.Checker.Global.SecInspection(from.Data.Inspection);
				this.Logic.globalSettings.Write();
				this.Logic.TraceLog(string.Format("[{0}] global setting migrate finished", FromProduct));
			}
			catch (Exception e) {
				throw e;
			}
		}

		/// <summary>
		/// Only top-level *.xml files are copied. A same-named file in the target is overwritten
		/// after a trace entry. The target folder is created when missing.
		/// </summary>
		private void MigrateFolderProperties()
		{
			// Source and target both use an ExSettings folder, each under its own data path.
			string ToDirectory = this.Logic.AppDataPath + System.IO.Path.DirectorySeparatorChar + "ExSettings";
			string FromDirectory = this.FromDataPath + System.IO.Path.DirectorySeparatorChar + "ExSettings";
			if (!System.IO.Directory.Exists(FromDirectory)) {
				return;
			}
			try {
				System.IO.Directory.CreateDirectory(ToDirectory);
				var files = System.IO.Directory.GetFiles(FromDirectory, "*.xml", System.IO.SearchOption.TopDirectoryOnly);
				foreach (string oldFile in files) {
					string onlyFileName = System.IO.Path.GetFileName(oldFile);
					string newFile = System.IO.Path.Combine(ToDirectory, onlyFileName);
					if(System.IO.File.Exists(newFile)) {
						this.Logic.TraceLog("File: " + oldFile + " will be overwritten by migrate");
					}
					// Passing true lets the copy replace the existing file announced by the trace
					// entry.
					System.IO.File.Copy(oldFile, newFile, true);
				}
			}
			catch (Exception e) {
				throw e;
			}
		}
	}
}
