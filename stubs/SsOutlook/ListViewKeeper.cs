// Stand-in for the add-in framework SsOutlook (ListViewKeeper: the column widths of list views, kept while running): plain code.
using System.Collections.Generic;
using System.Windows.Forms;

namespace SsOutlook
{
    /// <summary>Keeps the column widths of each list view (by its Name) in memory.</summary>
    public class ListViewKeeper
    {
        private readonly Dictionary<string, int[]> widths = new Dictionary<string, int[]>();

        /// <summary>Remembers the list view's column widths.</summary>
        public void Regist(ListView list)
        {
            if (list == null)
            {
                return;
            }
            int[] w = new int[list.Columns.Count];
            for (int i = 0; i < w.Length; i++)
            {
                w[i] = list.Columns[i].Width;
            }
            widths[list.Name ?? ""] = w;
        }

        /// <summary>Gives the list view the column widths remembered for its name.</summary>
        public void Restore(ListView list)
        {
            int[] w;
            if (list == null || !widths.TryGetValue(list.Name ?? "", out w))
            {
                return;
            }
            for (int i = 0; i < w.Length && i < list.Columns.Count; i++)
            {
                list.Columns[i].Width = w[i];
            }
        }
    }
}
