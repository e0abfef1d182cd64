using System.Collections.Generic;
using System.Linq;
using SsOutlook;

namespace EvriLio.Forms.Addrbook
{
    /// <summary>
    /// Picks one of a mail's addresses to make a contact from; SelectedIndex is in the given list.
    /// </summary>
    public class FormSelectMail : Attacher.FormOpenAttachments
    {
        public FormSelectMail(BizLogic logic, List<ContactDetail> list)
            : base(logic, list.Select(d => string.IsNullOrEmpty(d.Name) || d.Name == d.Mail ? d.Mail : d.Name + " <" + d.Mail + ">").ToList())
        {
            Text = logic.tr("Select mail address");
        }
    }
}
