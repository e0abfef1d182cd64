// Stand-in for the add-in framework SsOutlook (ExplorerWrapper: one explorer's events and item accessors): plain code.
using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
    /// <summary>
    /// Hooks one explorer's events into protected virtuals, and keeps the accessors of its
    /// selected item and of its inline response.
    /// </summary>
    public class ExplorerWrapper
    {
        public AddinLogic Logic { get; private set; }
        public Outlook.Explorer Explorer { get; private set; }

        /// <summary>The accessor of the inline response being edited, or null.</summary>
        public ItemEventAccessor ActiveInlineAccessor { get; private set; }

        private object currentItem;
        private ItemEventAccessor currentAccessor;

        public ExplorerWrapper(AddinLogic logic, Outlook.Explorer explorer)
        {
            Logic = logic;
            Explorer = explorer;
            Outlook.ExplorerEvents_10_Event events = explorer;
            events.Activate += Explorer_Activate;
            events.SelectionChange += Explorer_SelectionChange;
            events.FolderSwitch += Explorer_FolderSwitch;
            events.AttachmentSelectionChange += Explorer_AttachmentSelectionChange;
            events.InlineResponse += Explorer_InlineResponse;
            events.InlineResponseClose += Explorer_InlineResponseClose;
            events.Close += Explorer_Close;
        }

        public Outlook.MAPIFolder CurrentFolder
        {
            get { return Explorer?.CurrentFolder; }
        }

        /// <summary>
        /// The accessor of the item being worked on: the inline response when there is one, else
        /// the first selected item (made once per item through Logic.CreateManagingAccessor).
        /// </summary>
        public ItemEventAccessor GetCurrentAccessor()
        {
            if (ActiveInlineAccessor != null)
            {
                return ActiveInlineAccessor;
            }
            if (Explorer == null)
            {
                return null;
            }
            Outlook.Selection selection = Explorer.Selection;
            if (selection == null || selection.Count < 1)
            {
                return null;
            }
            object item = selection[1];
            if (item == null)
            {
                return null;
            }
            if (currentAccessor != null && ReferenceEquals(currentItem, item))
            {
                return currentAccessor;
            }
            CloseCurrentAccessor();
            try
            {
                currentAccessor = Logic.CreateManagingAccessor(item, false, false, false, true, true);
                currentItem = item;
            }
            catch (Exception e)
            {
                Logic.ErrorLog(e.Message, "ExplorerWrapper.GetCurrentAccessor");
                currentAccessor = null;
                currentItem = null;
            }
            return currentAccessor;
        }

        private void CloseCurrentAccessor()
        {
            if (currentAccessor != null)
            {
                currentAccessor.Close();
            }
            currentAccessor = null;
            currentItem = null;
        }

        #region Events
        private void Explorer_Activate()
        {
            try { OnExplorerActivate(); }
            catch (Exception e) { Logic.ErrorLog(e.Message, "ExplorerWrapper.Activate"); }
        }

        private void Explorer_SelectionChange()
        {
            try { ExplorerSelectionChange(); }
            catch (Exception e) { Logic.ErrorLog(e.Message, "ExplorerWrapper.SelectionChange"); }
        }

        private void Explorer_FolderSwitch()
        {
            try { ExplorerCurrentFolderChange(Explorer?.CurrentFolder); }
            catch (Exception e) { Logic.ErrorLog(e.Message, "ExplorerWrapper.FolderSwitch"); }
        }

        private void Explorer_AttachmentSelectionChange()
        {
            try { ExplorerAttachmentSelectionChange(); }
            catch (Exception e) { Logic.ErrorLog(e.Message, "ExplorerWrapper.AttachmentSelectionChange"); }
        }

        private void Explorer_InlineResponse(object Item)
        {
            try
            {
                if (ActiveInlineAccessor != null)
                {
                    ActiveInlineAccessor.Close();
                    ActiveInlineAccessor = null;
                }
                ActiveInlineAccessor = Logic.CreateManagingAccessor(Item, true, true, false, true, true);
                ExplorerInlineResponse(ActiveInlineAccessor);
            }
            catch (Exception e) { Logic.ErrorLog(e.Message, "ExplorerWrapper.InlineResponse"); }
        }

        private void Explorer_InlineResponseClose()
        {
            try { ExplorerInlineResponseClose(); }
            catch (Exception e) { Logic.ErrorLog(e.Message, "ExplorerWrapper.InlineResponseClose"); }
        }

        private void Explorer_Close()
        {
            try
            {
                Logic.ExplorersManager.Remove(this);
                if (ReferenceEquals(Logic.CurrentExplorer, this))
                {
                    Logic.CurrentExplorer = null;
                }
                Release();
            }
            catch (Exception e) { Logic.ErrorLog(e.Message, "ExplorerWrapper.Close"); }
        }
        #endregion

        #region Overridables
        /// <summary>The explorer became active: it becomes the logic's CurrentExplorer.</summary>
        protected virtual void OnExplorerActivate()
        {
            Logic.CurrentExplorer = this;
        }

        /// <summary>The selection changed: the previous selected item's accessor is closed, and the selected item
        /// gets its managing accessor, so its item events reach the add-in.</summary>
        protected virtual void ExplorerSelectionChange()
        {
            CloseCurrentAccessor();
            GetCurrentAccessor();
        }

        protected virtual void ExplorerCurrentFolderChange(Outlook.MAPIFolder folder)
        {
        }

        protected virtual void ExplorerAttachmentSelectionChange()
        {
        }

        /// <summary>An inline response began; accessor is its managing accessor (ActiveInlineAccessor).</summary>
        protected virtual void ExplorerInlineResponse(ItemEventAccessor accessor)
        {
        }

        /// <summary>The inline response ended: its accessor is closed.</summary>
        protected virtual void ExplorerInlineResponseClose()
        {
            if (ActiveInlineAccessor != null)
            {
                ActiveInlineAccessor.Close();
                ActiveInlineAccessor = null;
            }
        }
        #endregion

        /// <summary>Unhooks the events and closes the accessors.</summary>
        public void Release()
        {
            if (Explorer == null)
            {
                return;
            }
            Outlook.ExplorerEvents_10_Event events = Explorer;
            events.Activate -= Explorer_Activate;
            events.SelectionChange -= Explorer_SelectionChange;
            events.FolderSwitch -= Explorer_FolderSwitch;
            events.AttachmentSelectionChange -= Explorer_AttachmentSelectionChange;
            events.InlineResponse -= Explorer_InlineResponse;
            events.InlineResponseClose -= Explorer_InlineResponseClose;
            events.Close -= Explorer_Close;
            CloseCurrentAccessor();
            if (ActiveInlineAccessor != null)
            {
                ActiveInlineAccessor.Close();
                ActiveInlineAccessor = null;
            }
            Explorer = null;
        }
    }
}
