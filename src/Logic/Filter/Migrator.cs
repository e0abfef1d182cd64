/*
 * Moves data from an older add-in's application data folder and runs a one-pass filter over one
 * account's mail. Migrator.Execute copies the old "Filters" directory into the current
 * AppDataPath. AccountRuleInformation groups an account's store, folders and item collections, and
 * finds mail items again by entry ID. CrossFilter takes entry IDs in its constructor. As a
 * MessageWorker it then handles the inbox IDs one per step, then the outbox IDs, and passes each
 * found item to BizLogic.doFilter with the matching target folder. ProcessedVolume against
 * TotalVolume reports progress.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic.FileIO;
using SsOutlook;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace EvriLio.Logic.Filter
{
	public partial class Migrator
	{
		private const string FromProduct = "BizFilter";
		/// <summary>
		/// The source product's data folder under the same company, resolved once in the
		/// constructor.
		/// </summary>
		private string FromDataPath;

		public Migrator(BizLogic logic) {
			this.Logic = logic;
			this.FromDataPath = AddinLogic.getApplicationDataPath(this.Logic.AddinCompany, FromProduct);
		}

		/// <summary>
		/// Returns true both when the source folder is absent, meaning there is nothing to do, and
		/// after a successful copy. Any exception is logged by its message and turns the result
		/// into false instead of propagating.
		/// </summary>
		public bool Execute() {
			bool result = true;

			try {
				if(!System.IO.Directory.Exists(this.FromDataPath)) {
					return true;
				}
				this.MigrateFilterSettings();
			} catch (Exception ex) {
				this.Logic.ErrorLog(ex.Message);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Copies the whole Filters tree, subfolders included, into the current data folder. A
		/// missing source Filters folder returns without doing anything, and exceptions are
		/// rethrown so Execute logs them.
		/// </summary>
		private void MigrateFilterSettings() {
			string FromDirectory = this.FromDataPath + System.IO.Path.DirectorySeparatorChar + "Filters";
			if(!System.IO.Directory.Exists(FromDirectory)) {
				return;
			}
			try {
				string ToDirectory = this.Logic.AppDataPath + System.IO.Path.DirectorySeparatorChar + "Filters";
				if(System.IO.Directory.Exists(ToDirectory)) {
					// An existing target is not removed first; the copy writes into it, and the
					// trace entry records that its contents may be replaced.
					this.Logic.TraceLog("Directory: " + ToDirectory + " will be overwritten by migrate");
				}
				// With UICancelOption.DoNothing, cancelling from a dialog shown by the copy does
				// not raise an exception.
				Microsoft.VisualBasic.FileIO.FileSystem.CopyDirectory(FromDirectory, ToDirectory, UIOption.OnlyErrorDialogs, UICancelOption.DoNothing);
			}
			catch (Exception e) {
				throw e;
			}
		}
	}

	public class AccountRuleInformation
	{
		public string DisplayName { get; set; } = null;
		public Outlook.Store Store { get; set; } = null;
		public Outlook.MAPIFolder Inbox { get; set; } = null;
		public Outlook.MAPIFolder Outbox { get; set; } = null;
		public Outlook.Items InboxItems { get; set; } = null;
		public Outlook.Items SendboxItems { get; set; } = null;
		public SsOutlook.BizFilter._AccountRule AccountRule { get; set; } = null;

        /// <summary>
        /// Compares EntryID values to map the folder descriptor to this account's Inbox, then its
        /// Outbox; both must be set. If neither matches, trigger stays null and the other overload
        /// returns null.
        /// </summary>
        public Outlook.MailItem findMailItem(BizLogic logic, _FolderInfo trigger_folder, string item_entry_id)
		{
			Outlook.MAPIFolder trigger = null;

            if (this.Inbox.EntryID == trigger_folder.EntryID) {
                trigger = this.Inbox;
            }
			else if(this.Outbox.EntryID == trigger_folder.EntryID) {
                trigger = this.Outbox;
            }

            return this.findMailItem(logic, trigger, item_entry_id);
		}

        /// <summary>
        /// Resolves the item through the session using the folder's StoreID. Returns null when the
        /// folder or logic is null, when nothing is found, or when the lookup throws, in which case
        /// the message goes to FELog.
        /// </summary>
        public Outlook.MailItem findMailItem(BizLogic logic, Outlook.MAPIFolder trigger, string item_entry_id)
		{
            if (trigger != null && logic != null) {
				try {
					string storeId = trigger.StoreID;
					Outlook.MailItem item = logic.OutlookSession.GetItemFromID(item_entry_id, storeId);
					if (item != null) {
						return item;
					}
				}
				catch (Exception e) {
                    logic.FELog(e.Message);
                }
			}
			return null;
		}
	}

	public class AccountRuleManager
	{
		private Outlook.Accounts Accounts;

		public List<AccountRuleInformation> AccountList { get; set; }
	}

	public partial class CrossFilter : Seal.DesignPattern.MessageWorker
	{
		private int TotalVolume = 0;
		private int ProcessedVolume = 0;

		private AccountRuleInformation AccountItem;
		/// <summary>
		/// Position in whichever ID list the current step reads. WorkStart sets it to 0, and
		/// doInboxFilter resets it before handing over to the outbox step.
		/// </summary>
		private int ItemIndex;
		/// <summary>
		/// Entry IDs captured at construction. The steps reopen each item by its ID instead of
		/// holding on to the enumerated COM objects.
		/// </summary>
		private List<string> SelectedInboxIdList;
		private List<string> SelectedOutboxIdList;

        /// <summary>
        /// Takes at most BizLogic.MAX_SAMETIME_MAILS mail items from each collection. Items that
        /// are not a MailItem are skipped and not counted. Each enumerated object is released in
        /// finally, including the one that triggers the break. Example: 3 inbox mails and 2 sent
        /// mails under a larger limit give TotalVolume 5.
        /// </summary>
        public CrossFilter(BizLogic logic, AccountRuleInformation accountItem, SsOutlook.BizFilter._TargetFolder inboxTarget, SsOutlook.BizFilter._TargetFolder outboxTarget)
		{
			this.Logic = logic;
			this.AccountItem = accountItem;
			this.InboxTarget = inboxTarget;
			this.OutboxTarget = outboxTarget;

			int count = 0;
			this.SelectedInboxIdList = new List<string>();
			if (this.AccountItem.InboxItems != null) {
				foreach (var it in this.AccountItem.InboxItems) {
					Outlook.MailItem mailitem = null;
					try {
						mailitem = it as Outlook.MailItem;
						if (mailitem != null) {
							this.SelectedInboxIdList.Add(mailitem.EntryID);
							if (BizLogic.MAX_SAMETIME_MAILS <= ++count) {
								break;
							}
						}
					}
					finally {
						System.Runtime.InteropServices.Marshal.ReleaseComObject(it);
					}
				}
			}

            count = 0;
			this.SelectedOutboxIdList = new List<string>();
			if (this.AccountItem.SendboxItems != null) {
                foreach (var it in this.AccountItem.SendboxItems)
                {
					Outlook.MailItem mailitem = null;
					try {
						mailitem = it as Outlook.MailItem;
						if (mailitem != null) {
                        	this.SelectedOutboxIdList.Add(mailitem.EntryID);
							if(BizLogic.MAX_SAMETIME_MAILS <= ++count) {
								break;
							}
						}
					}
					finally {
						System.Runtime.InteropServices.Marshal.ReleaseComObject(it);
					}
                }
			}

			this.TotalVolume = this.SelectedInboxIdList.Count + this.SelectedOutboxIdList.Count;
			this.ProcessedVolume = 0;
			this.Terminated = false;
		}

		public override int getTotalVolume() {
			return this.TotalVolume;
		}
		public override int getProcessedVolume() {
			return this.ProcessedVolume;
		}

		protected override void PreviousStart() { }
		protected override void PreviousExecute() { }
		protected override void PreviousExit() { }
		protected override void WorkStart() {
			this.WorkerResult = EWorkerResult.Successful;
			this.ItemIndex = 0;
		}
		protected override void WorkExecute() {
			this.setNextStep(this.doInboxFilter);
		}
		protected override void WorkExit() { }
		protected override void ExitStart() { }
		protected override void ExitExecute() { }
		protected override void ExitExit() {
			// A cancel overrides only a successful result, so Failed stays Failed.
			if (this.WorkerResult == EWorkerResult.Successful && this.Canceled) {
				this.WorkerResult = EWorkerResult.Canceled;
			}
		}

        /// <summary>
        /// Handles one inbox ID per call. An ID whose item is not found is skipped but still
        /// counted in ProcessedVolume. An exception sets the result to Failed and sets Terminated,
        /// so the next call ends the chain with setNextStep(null).
        /// </summary>
        private void doInboxFilter()
		{
			if(this.Terminated) {
                this.setNextStep(null);
				return;
			}

			if (this.ItemIndex < this.SelectedInboxIdList.Count)
            {
				Outlook.MailItem item = null;
				try {
					var it = this.SelectedInboxIdList[this.ItemIndex];
					item = this.AccountItem.findMailItem(this.Logic, this.AccountItem.Inbox, it);
					if(item != null) {
                        var accessor = this.Logic.CreateManagingAccessor(item);
                        this.Logic.doFilter(this.AccountItem, this.InboxTarget, accessor);
                    }
				}
				catch(Exception e) {
					string text = this.Logic.tr("Cannot execute cross filter reason by")+": {0}";
					this.Logic.FELog(text, new object[] { e.Message });
					this.WorkerResult = EWorkerResult.Failed;
					this.Terminated = true;
				}
				finally {
					if(item != null) {
						System.Runtime.InteropServices.Marshal.ReleaseComObject(item);
					}
				}
                ++this.ItemIndex;
                ++this.ProcessedVolume;
            }
            else
            {
                this.ItemIndex = 0;
                this.setNextStep(this.doOutboxFilter);
            }
		}
		/// <summary>
		/// Same per-ID handling as doInboxFilter, applied to the Outbox and OutboxTarget. After the
		/// last ID it ends the chain.
		/// </summary>
		private void doOutboxFilter()
		{
			if (this.Terminated)
			{
				this.setNextStep(null);
				return;
			}

			if (this.ItemIndex < this.SelectedOutboxIdList.Count)
			{
				Outlook.MailItem item = null;
				try {
					var it = this.SelectedOutboxIdList[this.ItemIndex];
					item = this.AccountItem.findMailItem(this.Logic, this.AccountItem.Outbox, it);
					if (item != null)
					{
						var accessor = this.Logic.CreateManagingAccessor(item);
						this.Logic.doFilter(this.AccountItem, this.OutboxTarget, accessor);
					}
				}
				catch (Exception e)
				{
					string text = this.Logic.tr("Cannot execute cross filter reason by")+": {0}";
					this.Logic.FELog(text, new object[] { e.Message });
					this.WorkerResult = EWorkerResult.Failed;
					this.Terminated = true;
				}
				finally
				{
					if (item != null)
					{
						System.Runtime.InteropServices.Marshal.ReleaseComObject(item);
					}
				}
				++this.ItemIndex;
				++this.ProcessedVolume;
			}
			else
			{
				this.setNextStep(null);
			}
		}
	}
}
