// Stand-in for the add-in framework SsOutlook (InspectorsManager: the wrappers of the open inspectors): plain code.
using System.Collections.Generic;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
    public class InspectorsManager
    {
        private readonly List<InspectorWrapper> items = new List<InspectorWrapper>();

        public IList<InspectorWrapper> Items { get { return items.AsReadOnly(); } }

        /// <summary>The wrapper of this inspector, or null.</summary>
        public InspectorWrapper Find(Outlook.Inspector inspector)
        {
            return items.Find(w => ReferenceEquals(w.Inspector, inspector));
        }

        public void Add(InspectorWrapper wrapper)
        {
            if (wrapper != null && !items.Contains(wrapper))
            {
                items.Add(wrapper);
            }
        }

        public void Remove(InspectorWrapper wrapper)
        {
            items.Remove(wrapper);
        }

        internal void Clear()
        {
            items.Clear();
        }
    }
}
