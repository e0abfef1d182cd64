using System.Windows.Forms;

namespace EvriLio
{
    /// <summary>
    /// The column and direction a list view is sorted by.
    /// </summary>
    public class ListViewColumnSorter
    {
        public int SortColumn { get; set; }

        public SortOrder Order { get; set; }

        public ListViewColumnSorter()
        {
            SortColumn = 0;
            Order = SortOrder.None;
        }
    }
}
