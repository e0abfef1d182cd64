/*
 * Each time Outlook opens a new inspector, runs the base wrapper's handling and then asks BizLogic
 * to check whether the add-in is enabled.
 */
namespace EvriLio
{
    public class InspectorsWrapper : SsOutlook.InspectorsWrapper
    {
        public InspectorsWrapper(SsOutlook.AddinLogic logic, Microsoft.Office.Interop.Outlook.Inspectors inspectors) : base(logic, inspectors)
        {
        }

        protected override void InspectorsNewInspector(SsOutlook.InspectorWrapper inspector_wrapper)
        {
            base.InspectorsNewInspector(inspector_wrapper);
            BizLogic logic = (BizLogic)Logic;
            logic.CheckAddinEnabled();
        }
    }
}
