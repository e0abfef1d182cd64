using System.Windows.Forms;

namespace EvriLio.Extensions
{
    public static class ListViewExtensions
    {
        private const string ASCENDING_MARK = " \u25B2";
        private const string DESCENDING_MARK = " \u25BC";

        /// <summary>
        /// Shows the sort direction in a column header as an arrow after its text. A column
        /// outside the list's columns is ignored.
        /// </summary>
        public static void SetSortIcon(this ListView listView, int column, SortOrder order)
        {
            if (listView == null || column < 0 || listView.Columns.Count <= column)
            {
                return;
            }
            ColumnHeader header = listView.Columns[column];
            string text = header.Text ?? "";
            if (text.EndsWith(ASCENDING_MARK) || text.EndsWith(DESCENDING_MARK))
            {
                text = text.Substring(0, text.Length - ASCENDING_MARK.Length);
            }
            if (order == SortOrder.Ascending)
            {
                text += ASCENDING_MARK;
            }
            else if (order == SortOrder.Descending)
            {
                text += DESCENDING_MARK;
            }
            if (header.Text != text)
            {
                header.Text = text;
            }
        }
    }
}
