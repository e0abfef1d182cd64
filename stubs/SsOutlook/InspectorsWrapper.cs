// Stand-in for the add-in framework SsOutlook (InspectorsWrapper: the inspectors collection's NewInspector event): plain code.
using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
    /// <summary>Wraps each new inspector through Logic.CreateInspectorWrapper and registers it.</summary>
    public class InspectorsWrapper
    {
        public AddinLogic Logic { get; private set; }
        private Outlook.Inspectors inspectors;

        public InspectorsWrapper(AddinLogic logic, Outlook.Inspectors inspectors)
        {
            Logic = logic;
            this.inspectors = inspectors;
            inspectors.NewInspector += Inspectors_NewInspector;
        }

        private void Inspectors_NewInspector(Outlook.Inspector Inspector)
        {
            try
            {
                InspectorWrapper wrapper = Logic.CreateInspectorWrapper(Inspector);
                if (wrapper != null)
                {
                    Logic.InspectorsManager.Add(wrapper);
                    InspectorsNewInspector(wrapper);
                }
            }
            catch (Exception e)
            {
                Logic.ErrorLog(e.Message, "InspectorsWrapper.NewInspector");
            }
        }

        /// <summary>A new inspector was wrapped and registered in InspectorsManager.</summary>
        protected virtual void InspectorsNewInspector(InspectorWrapper inspector_wrapper)
        {
        }

        /// <summary>Unhooks the event.</summary>
        public void Release()
        {
            if (inspectors != null)
            {
                inspectors.NewInspector -= Inspectors_NewInspector;
                inspectors = null;
            }
        }
    }
}
