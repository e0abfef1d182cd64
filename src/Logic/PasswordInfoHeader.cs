/*
 * Keeps per-mail password data in an extra mail header as one encrypted string. ToString
 * Base64-encodes eight fields, joins them with commas and encrypts the result with a key built
 * from an activation code and AddinCompany. FromString reverses this and tries several candidate
 * keys, so headers written under other activation codes can still be read. Load and Save move that
 * string through an ItemInterface under the Header name.
 */
using System;
using System.Collections.Generic;

namespace EvriLio.Logic
{
	public partial class PasswordInfoHeader {
		public const string Header = "X-SolnoraSecureSender";
		public string AddinName { get; set; }
		public string Version { get; set; }
		public string FullPassword { get; set; }
		public string From { get; set; }
		public string Extension { get; set; }
		public string PictureFileName { get; set; }
		public string Domain { get; set; }
		public string NotifyPassword { get; set; }
		/// <summary>
		/// When set, it is used in place of the license activation code in buildKey.
		/// </summary>
		private string AttacherAc = null;

		public PasswordInfoHeader(BizLogic logic, string attacher_ac=null) {
			this.Logic = logic;
			this.AddinName = this.Logic.AddinFileName;
			this.Version = this.Logic.AddinVersion;
			this.FullPassword = "";
			this.From = "";
			this.Extension = "";
			this.PictureFileName = "";
			this.Domain = "";
			this.NotifyPassword = "";
			this.AttacherAc = attacher_ac;
		}

		/// <summary>
		/// Builds the key for writing: the activation code (or AttacherAc), a space, then
		/// AddinCompany. Returns null when the license is disabled, the code is empty, or Logic or
		/// its LicenseInspector is missing, and ToString then returns null.
		/// </summary>
		private string buildKey() {
			string key = null;
			if (this.Logic != null && this.Logic.LicenseInspector != null) {
				var li = this.Logic.CheckLicense();
				if (!li.Enabled) {
					return null;
				}
				key = string.IsNullOrEmpty(this.AttacherAc) ? li.ActivationCode : this.AttacherAc;
				if (string.IsNullOrEmpty(key)) {
					return null;
				}
				key += " ";
				key += this.Logic.AddinCompany;
			}
			return key;
		}
		/// <summary>
		/// Builds candidate keys for reading, in order: the license activation code, then the two
		/// upgrade activation codes when present, each followed by a space and AddinCompany.
		/// AttacherAc plays no part here.
		/// </summary>
		private string[] buildKeys() {
			List<string> tryKeys = new List<string>();
			string key = null;
			if (this.Logic != null && this.Logic.LicenseInspector != null) {
				var li = this.Logic.CheckLicense();
				if (!li.Enabled) {
					return null;
				}
				key = li.ActivationCode;
				if (string.IsNullOrEmpty(key)) {
					return null;
				}
				key += " ";
				key += this.Logic.AddinCompany;
				tryKeys.Add(key);

				key = this.Logic.localSettings.Data.UpgradeInfo.BizAttacherActivationCode;
				if (!string.IsNullOrEmpty(key)) {
					tryKeys.Add(key + " " + this.Logic.AddinCompany);
				}
				key = this.Logic.localSettings.Data.UpgradeInfo.BizSecureActivationCode;
				if (!string.IsNullOrEmpty(key)) {
					tryKeys.Add(key + " " + this.Logic.AddinCompany);
				}
			}
			return (0 < tryKeys.Count) ? tryKeys.ToArray() : null;
		}

		private string toBase64(string input) {
			if (string.IsNullOrEmpty(input)) {
				input = "";
			}
			var bytes = System.Text.Encoding.UTF8.GetBytes(input);
			return System.Convert.ToBase64String(bytes);
		}
		private string fromBase64(string input) {
			var bytes = System.Convert.FromBase64String(input);
			return System.Text.Encoding.UTF8.GetString(bytes);
		}
		public override string ToString() {
			string aname = this.toBase64(this.AddinName);
			string ver = this.toBase64(this.Version);
			string pwd = this.toBase64(this.FullPassword);
			string from = this.toBase64(this.From);
			string ext = this.toBase64(this.Extension);
			string pict = this.toBase64(this.PictureFileName);
			string domain = this.toBase64(this.Domain);
			string notify = this.toBase64(this.NotifyPassword);

			// Base64 output never contains a comma, so FromString can split on the separators
			// without ambiguity.
			string plain_value = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}", aname, ver, pwd, from, ext, pict, domain, notify);
			string key = this.buildKey();
			string encrypt_value = null;
			if (!string.IsNullOrEmpty(key)) {
				encrypt_value = Seal.General.Common.EncryptString(plain_value, key);
			}
			return encrypt_value;
		}

		/// <summary>
		/// A null string, such as a missing header, leaves every field unchanged.
		/// </summary>
		public void FromString(string str) {
			if (str != null) {
				this.AddinName = "";
				this.Version = "";
				this.FullPassword = "";
				this.From = "";
				this.Extension = "";
				this.PictureFileName = "";
				this.Domain = "";
				this.NotifyPassword = "";

				try {
					bool succeeded = false;
					string[] keys = this.buildKeys();
					// The first key whose decryption yields at least six comma-separated values is
					// used.
					foreach (var key in keys) {
						string plain_value = Seal.General.Common.DecryptString(str, key);
						if(!string.IsNullOrEmpty(plain_value)) {
							string[] tmp_values = plain_value.Split(',');
							if (6 <= tmp_values.Length) {
								this.AddinName = this.fromBase64(tmp_values[0]);
								this.Version = this.fromBase64(tmp_values[1]);
								this.FullPassword = this.fromBase64(tmp_values[2]);
								this.From = this.fromBase64(tmp_values[3]);
								this.Extension = this.fromBase64(tmp_values[4]);
								this.PictureFileName = this.fromBase64(tmp_values[5]);
								this.Domain = 6 < tmp_values.Length ? this.fromBase64(tmp_values[6]) : "";
								// Compares the first character of Version as a char. For example,
								// "3.0" or "4.1" read the eighth value, while "2.5" copies
								// FullPassword into NotifyPassword.
								if ('3' <= this.Version[0]) {
									this.NotifyPassword = this.fromBase64(tmp_values[7]);
								} else {
									this.NotifyPassword = this.FullPassword;
								}
								succeeded = true;
								break;
							}
						}
					}
					// Any failure, including no usable key or a missing eighth value, clears every
					// field except AddinName and Version. Those two keep whatever was decoded
					// before the failure.
					if (!succeeded) {
						throw new Exception("Invalid header!");
					}
				}
				catch (Exception) {
					this.FullPassword = "";
					this.From = "";
					this.Extension = "";
					this.PictureFileName = "";
					this.Domain = "";
					this.NotifyPassword = "";
				}
			}
		}

		public void Load(SsOutlook.ItemInterface item_interface) {
			string str = item_interface?.LoadExtraHeader(Header);
			this.FromString(str);
		}

		/// <summary>
		/// Nothing is written when ToString returns null, so any existing header stays as it is.
		/// </summary>
		public void Save(SsOutlook.ItemInterface item_interface) {
			string str = this.ToString();
			if (str != null) {
				item_interface?.SaveExtraHeader(Header, str);
			}
		}
	}
}
