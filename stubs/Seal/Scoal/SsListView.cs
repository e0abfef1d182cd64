// Stand-in for the Seal control library (Seal.Scoal.SsListView): a double-buffered ListView.
using System.Windows.Forms;

namespace Seal.Scoal
{
    public class SsListView : ListView
    {
        public SsListView()
        {
            DoubleBuffered = true;
        }
    }
}
