/*
 * Gives the paths of the old and new global and local settings files. Old files sit under the
 * roaming ApplicationData folder, in an AddinCompany subfolder and then a fixed folder. New files
 * sit in Logic.AppDataPath and are named after AddinFileNode. Each path is built on its first read
 * and cached, so later changes to the Logic values are not reflected.
 */
using System;
using System.IO;

namespace EvriLio.Logic
{
	public partial class SettingsVersionChecker
	{
        public string OldGlobalSettingsFile { get { return this.getOldGlobalSettingsFile(); } }
        public string OldLocalSettingsFile { get { return this.getOldLocalSettingsFile(); } }
		public string NewGlobalSettingsFile { get { return this.getNewGlobalSettingsFile(); } }
		public string NewLocalSettingsFile { get { return this.getNewLocalSettingsFile(); } }

		public SettingsVersionChecker(SsOutlook.AddinLogic logic)
		{
			this.Logic = logic;
		}

		private string _OldGlobalSettingsFile = null;
		private string _OldLocalSettingsFile = null;
		private string _NewGlobalSettingsFile = null;
		private string _NewLocalSettingsFile = null;
		private string getOldDataPath() {
			return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Path.DirectorySeparatorChar + this.Logic.AddinCompany + Path.DirectorySeparatorChar + "Biz+ for Outlook";
		}
		private string getOldFileNode() {
			return "Biz+ for Outlook";
		}
		private string getOldGlobalSettingsFile() {
			// A null backing field means the path is not built yet. Once stored, every later call
			// returns the same path.
			if(this._OldGlobalSettingsFile == null) {
				string file_name = getOldFileNode() + ".global";
				this._OldGlobalSettingsFile = Path.Combine(this.getOldDataPath(), file_name);
			}
			return this._OldGlobalSettingsFile;
		}
		private string getOldLocalSettingsFile() {
			if(this._OldLocalSettingsFile == null) {
				string file_name = getOldFileNode() + ".local";
				this._OldLocalSettingsFile = Path.Combine(this.getOldDataPath(), file_name);
			}
			return this._OldLocalSettingsFile;
		}
		private string getNewGlobalSettingsFile() {
            if (this._NewGlobalSettingsFile == null) {
                // Global maps to the .external extension and local to .internal; with
                // AddinFileNode "X" the path is AppDataPath\X.external.
                string file_name = this.Logic.AddinFileNode + ".external";
				this._NewGlobalSettingsFile = Path.Combine(this.Logic.AppDataPath, file_name);
			}
			return this._NewGlobalSettingsFile;
		}
		private string getNewLocalSettingsFile() {
			if(this._NewLocalSettingsFile == null) {
				string file_name = this.Logic.AddinFileNode + ".internal";
				this._NewLocalSettingsFile = Path.Combine(this.Logic.AppDataPath, file_name);
			}
			return this._NewLocalSettingsFile;
		}
	}
}
