namespace EvriLio.Forms.Addrbook
{
    /// <summary>
    /// Asks for a name (of a folder or an address group).
    /// </summary>
    public class FormFolderName : Common.FormSingleEdit
    {
        /// <summary>
        /// The name entered, trimmed.
        /// </summary>
        public string EditValue { get { return Word.Trim(); } }

        public FormFolderName(BizLogic logic, Sealed.ELicenseType run_type, string title, string label, string initial)
            : base(logic, title, label, initial, null)
        {
        }
    }
}
