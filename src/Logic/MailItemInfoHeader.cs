/*
 * Keeps five per-mail flags in the custom header X-BizPlusInfo as one comma-separated line.
 * Booleans are written as 1 or 0 and Warnings as a number, so IgnoreItemSend true, Warnings 3 and
 * the rest false gives "1,3,0,0,0".
 */
using System;

namespace EvriLio.Logic
{
	public partial class MailItemInfoHeader {
		public bool IgnoreItemSend { get; set; }
		public uint Warnings { get; set; }
		public bool AddedBcc { get; set; }
		public bool AttachedOnce { get; set; }
        public bool PassMail { get; set; }

        public MailItemInfoHeader(BizLogic logic) {
			this.Logic = logic;
			this.IgnoreItemSend = false;
			this.Warnings = 0;
			this.AddedBcc = false;
			this.AttachedOnce = false;
            this.PassMail = false;
        }

		public override string ToString() {
			return string.Format("{0},{1},{2},{3},{4}",
				this.IgnoreItemSend ? "1" : "0",
				this.Warnings,
				this.AddedBcc ? "1" : "0",
				this.AttachedOnce ? "1" : "0",
				this.PassMail ? "1" : "0"
				);
		}

		public void FromString(string str) {
			// Resetting first means a null, short or malformed value leaves the defaults rather
			// than earlier values.
			this.IgnoreItemSend = false;
			this.Warnings = 0;
			this.AddedBcc = false;
			this.AttachedOnce = false;
            this.PassMail = false;

            if (str != null) {
				// A line with fewer than five parts throws when it runs out. The catch keeps what
				// was read, so "1,2" sets IgnoreItemSend and Warnings and leaves the rest false.
				try {
					string[] parts = str.Split(',');
					uint tmp = 0;
					// TryParse leaves tmp at 0 when a part is not an unsigned number, so that part
					// reads as false or zero.
					uint.TryParse(parts[0], out tmp);
					this.IgnoreItemSend = (tmp != 0);
					uint.TryParse(parts[1], out tmp);
					this.Warnings = tmp;
					uint.TryParse(parts[2], out tmp);
					this.AddedBcc = (tmp != 0);
					uint.TryParse(parts[3], out tmp);
					this.AttachedOnce = (tmp != 0);
                    uint.TryParse(parts[4], out tmp);
                    this.PassMail = (tmp != 0);
                }
                catch (Exception) {
				}
			}
		}

		public const string Header = "X-BizPlusInfo";
		public void Load(SsOutlook.ItemInterface item) {
			string str = item?.LoadExtraHeader(Header);
			this.FromString(str);
		}

		public void Save(SsOutlook.ItemInterface item) {
			string str = this.ToString();
			item.SaveExtraHeader(Header, str);
		}
	}
}
