// Stand-in for the add-in framework SsOutlook (ListViewKeeper: the column widths of list views, and the window sizes, kept in a file): plain code.
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace SsOutlook
{
    /// <summary>Keeps the column widths of each list view (by its Name) and the window sizes in one XML file.</summary>
    public class ListViewKeeper
    {
        private readonly string file;
        private readonly XElement data;

        public ListViewKeeper(string file)
        {
            this.file = file;
            try
            {
                data = XElement.Load(file);
            }
            catch (Exception)
            {
                data = new XElement("layout");
            }
        }

        /// <summary>The numbers kept as kind (list, form) under name; null when none.</summary>
        internal int[] Get(string kind, string name)
        {
            XElement e = data.Elements(kind).FirstOrDefault(x => (string)x.Attribute("name") == name);
            return e == null ? null : e.Value.Split(',').Select(int.Parse).ToArray();
        }

        internal void Set(string kind, string name, int[] values)
        {
            data.Elements(kind).Where(x => (string)x.Attribute("name") == name).Remove();
            data.Add(new XElement(kind, new XAttribute("name", name), string.Join(",", values)));
            try
            {
                data.Save(file);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("ListViewKeeper: " + e.Message);
            }
        }

        /// <summary>Remembers the list view's column widths.</summary>
        public void Regist(ListView list)
        {
            if (list != null)
            {
                Set("list", list.Name ?? "", list.Columns.Cast<ColumnHeader>().Select(c => c.Width).ToArray());
            }
        }

        /// <summary>Gives the list view the column widths remembered for its name.</summary>
        public void Restore(ListView list)
        {
            int[] w = list == null ? null : Get("list", list.Name ?? "");
            for (int i = 0; w != null && i < w.Length && i < list.Columns.Count; i++)
            {
                list.Columns[i].Width = w[i];
            }
        }
    }
}
