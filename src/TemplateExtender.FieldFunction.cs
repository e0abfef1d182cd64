using SsOutlook;

namespace EvriLio
{
    public partial class TemplateExtender
    {
        /// <summary>
        /// One field function of a placeholder block: writes the field of card into buffer and
        /// returns the number of characters it added.
        /// </summary>
        delegate int FnReplaceTemplate(MailAddressDetail card, MailAddressDetail prevCard, ref string buffer, int spaces, bool repeat, string separator, bool return_pos, ref int nextColumn);

        partial class ReplaceTemplateParams
        {
            public FnReplaceTemplate Function { get; set; }
        };
    }
}
