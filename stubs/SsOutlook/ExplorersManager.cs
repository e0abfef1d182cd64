// Stand-in for the add-in framework SsOutlook (ExplorersManager: the wrappers of the open explorers): plain code.
using System.Collections.Generic;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
    public class ExplorersManager
    {
        private readonly List<ExplorerWrapper> items = new List<ExplorerWrapper>();

        public IList<ExplorerWrapper> Items { get { return items.AsReadOnly(); } }

        /// <summary>The wrapper of this explorer, or null.</summary>
        public ExplorerWrapper Find(Outlook.Explorer explorer)
        {
            return items.Find(w => ReferenceEquals(w.Explorer, explorer));
        }

        public void Add(ExplorerWrapper wrapper)
        {
            if (wrapper != null && !items.Contains(wrapper))
            {
                items.Add(wrapper);
            }
        }

        public void Remove(ExplorerWrapper wrapper)
        {
            items.Remove(wrapper);
        }

        internal void Clear()
        {
            items.Clear();
        }
    }
}
