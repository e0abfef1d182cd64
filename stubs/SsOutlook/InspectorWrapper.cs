// Stand-in for the add-in framework SsOutlook (InspectorWrapper: one inspector's events): plain code.
using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
    /// <summary>Hooks one inspector's events into protected virtuals.</summary>
    public class InspectorWrapper
    {
        public AddinLogic Logic { get; private set; }
        public Outlook.Inspector Inspector { get; private set; }

        public InspectorWrapper(AddinLogic logic, Outlook.Inspector inspector)
        {
            Logic = logic;
            Inspector = inspector;
            Outlook.InspectorEvents_10_Event events = inspector;
            events.Activate += Inspector_Activate;
            events.Deactivate += Inspector_Deactivate;
            events.Close += Inspector_Close;
            events.AttachmentSelectionChange += Inspector_AttachmentSelectionChange;
        }

        private void Inspector_Activate()
        {
            try { OnActivate(); }
            catch (Exception e) { Logic.ErrorLog(e.Message, "InspectorWrapper.Activate"); }
        }

        private void Inspector_Deactivate()
        {
            try { OnDeactivate(); }
            catch (Exception e) { Logic.ErrorLog(e.Message, "InspectorWrapper.Deactivate"); }
        }

        private void Inspector_Close()
        {
            try { AtClose(); }
            catch (Exception e) { Logic.ErrorLog(e.Message, "InspectorWrapper.Close"); }
        }

        private void Inspector_AttachmentSelectionChange()
        {
            try { OnAttachmentSelectionChange(); }
            catch (Exception e) { Logic.ErrorLog(e.Message, "InspectorWrapper.AttachmentSelectionChange"); }
        }

        protected virtual void OnActivate()
        {
        }

        protected virtual void OnDeactivate()
        {
        }

        protected virtual void OnAttachmentSelectionChange()
        {
        }

        /// <summary>The inspector closed: the wrapper leaves InspectorsManager and unhooks its events.</summary>
        protected virtual void AtClose()
        {
            Logic.InspectorsManager.Remove(this);
            Release();
        }

        /// <summary>Unhooks the events.</summary>
        public void Release()
        {
            if (Inspector == null)
            {
                return;
            }
            Outlook.InspectorEvents_10_Event events = Inspector;
            events.Activate -= Inspector_Activate;
            events.Deactivate -= Inspector_Deactivate;
            events.Close -= Inspector_Close;
            events.AttachmentSelectionChange -= Inspector_AttachmentSelectionChange;
        }
    }
}
