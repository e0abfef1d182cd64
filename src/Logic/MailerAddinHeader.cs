/*
 * Save puts this add-in's name and version at the front of the X-Mailer-Addin header. First it
 * cuts out any text in the old value from the header's name up to the next comma. With no old
 * value the header becomes just "name version", and "Other 1" becomes "name version,Other 1".
 */
using System;

namespace EvriLio.Logic
{
	public partial class MailerAddinHeader {
		public const string Header = "X-Mailer-Addin";
		public MailerAddinHeader(BizLogic logic) {
			this.Logic = logic;
		}

		public void Save(SsOutlook.ItemInterface item) {
			string orig_mailer = item.LoadExtraHeader(Header);
			string added_mailer = this.make_addin_header(orig_mailer);
			item.SaveExtraHeader(Header, added_mailer);
		}
		private string make_addin_header(string value) {
			if (value == null) {
				value = "";
			} else {
				if (!string.IsNullOrEmpty(value)) {
					int index = value.IndexOf(Header, StringComparison.OrdinalIgnoreCase);
					if (0 <= index) {
						int comma_index = value.IndexOf(',', index);
						// IndexOf returns -1 when no comma follows, so this falls back to cutting
						// to the end.
						if (index < comma_index) {
							value = value.Remove(index, comma_index - index);
						} else {
							value = value.Remove(index);
						}
					}
				}
			}

			string new_header = "";
			try {
                string this_value = $"{this.Logic.AddinFileNode} {this.Logic.AddinVersion}";
                string[] both_values = { this_value, value };
				new_header = string.IsNullOrEmpty(value) ? this_value : string.Join(",", both_values);
            } catch (Exception ex) {
				this.Logic.ErrorLog(ex.Message);
			}
			return new_header;
		}
	}
}
