/*
 * Wraps one Outlook inspector window. When the wrapper is built, it creates a managing accessor
 * for the item if that item's type is one the logic handles. For unsent mail, it may also open a
 * file-drop window tied to that accessor. The window reference is cleared when the form closes by
 * itself, and closed when the inspector closes. Attachment-selection changes are forwarded to
 * BizLogic.
 */
using System;
using System.Windows.Forms;

using Sealed;

using EvriLio.Accessor;
using EvriLio.Forms.Attacher;

namespace EvriLio
{
    public class InspectorWrapper : SsOutlook.InspectorWrapper
    {
        /// <summary>
        /// The field stays null when the item is missing, is not a handled type, or the constructor
        /// failed.
        /// </summary>
        internal ItemInterfaceAccessor? CurrentItemInterface;
        internal FormDropFiles? FormDropFiles;

        public InspectorWrapper(BizLogic logic, Microsoft.Office.Interop.Outlook.Inspector inspector) : base(logic, inspector)
        {
            object? CurrentItem = null;
            try
            {
                CurrentItem = Inspector.CurrentItem;
                if (CurrentItem != null)
                {
                    ItemTypeAccessor itemType = new ItemTypeAccessor(logic, CurrentItem, false);
                    if (logic.IsTargetItemType(itemType.ItemType))
                    {
                        // The as cast gives null if the accessor is not an ItemInterfaceAccessor,
                        // so the drop-window step is then skipped.
                        CurrentItemInterface = logic.CreateManagingAccessor(CurrentItem, false, true, true, true, true) as ItemInterfaceAccessor;
                    }
                }
                if (CurrentItemInterface != null)
                {
                    // The drop window is shown only for mails that have not been sent yet, and
                    // only when the local attacher option turns it on.
                    if (logic.localSettings.Data.AttacherOption.UseDropTargetWindow && CurrentItem is Microsoft.Office.Interop.Outlook.MailItem && !CurrentItemInterface.Sent)
                    {
                        CryptAttachProperty? attachment = CurrentItemInterface.AttachmentProperty;
                        if (attachment != null)
                        {
                            // The window opens only if the attachment setting asks for
                            // confirmation on every send or selects an archive type.
                            if (attachment.ConfirmEverytime || attachment.ArchiveType != EArchiveType.None)
                            {
                                var license = logic.CheckLicense();
                                FormDropFiles = new FormDropFiles(logic, license.RunType, logic.globalSettings.Locked, logic.localSettings.Data.AttacherOption, CurrentItemInterface);
                                FormDropFiles.FormClosed += new FormClosedEventHandler(FormDropFilesClosed);
                                FormDropFiles.Show();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The error is logged and not rethrown, so a wrapper still exists. Its fields may
                // be partly unset.
                logic.ErrorLog("Failed to constract InspectorWrapper :" + e.Message);
            }
        }

        /// <summary>
        /// Clearing the field here keeps AtClose from closing a form that has already gone away.
        /// </summary>
        private void FormDropFilesClosed(object? sender, FormClosedEventArgs e)
        {
            if (FormDropFiles != null)
            {
                FormDropFiles = null;
            }
        }

        protected override void AtClose()
        {
            if (FormDropFiles != null)
            {
                // The form is closed before the base close logic runs.
                FormDropFiles.Close();
                FormDropFiles = null;
            }
            base.AtClose();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();
        }

        protected override void OnAttachmentSelectionChange()
        {
            base.OnAttachmentSelectionChange();

            ((BizLogic)Logic)?.OnInspectorAttachmentSelectionChange(this);
        }
    }
}
