/*
 * Builds the frame of a modal folder definition dialog that derived forms fill in. The top shows
 * the account and folder and says whether the definition is inherited; below are a Body panel for
 * the derived form's controls and a row of buttons. Derived forms add rows through AddCheck,
 * AddLabeled and AddEnumCombo, and override SaveValues to copy those controls into FolderProperty.
 * OK runs SaveValues and closes only when it returns true. Cancel and Remove close through their
 * own DialogResult without calling SaveValues, so the caller tells them apart as Cancel and Abort.
 */
using System;
using System.Windows.Forms;
using EvriLio.Logic.Attacher;

namespace EvriLio.Forms.Attacher
{
    /// <summary>
    /// The common part of the two folder definition forms: the folder and account shown at the
    /// top, the edited FolderProperty, and OK / Cancel / Remove (Remove answers Abort, and is
    /// offered only when the folder has its own definition).
    /// </summary>
    public class FormFolderProperty : Form
    {
        protected BizLogic Logic;

        /// <summary>
        /// The definition as edited (a copy of the one given; read it after OK).
        /// </summary>
        public FolderProperty FolderProperty { get; private set; }

        /// <summary>
        /// The panel the derived form puts its controls in.
        /// </summary>
        protected FlowLayoutPanel Body;

        protected FormFolderProperty(BizLogic logic, Sealed.ELicenseType run_type, bool locked,
            string folder_path, string account_name, FolderProperty folder_property, bool is_inherited, string title)
        {
            Logic = logic;
            // Edits go to a copy, so Cancel or Remove leave the caller's definition untouched;
            // when none is given, a new one is built from logic.
            FolderProperty = folder_property != null ? new FolderProperty(folder_property) : new FolderProperty(logic);

            SettingRows.SetDialogStyle(Logic, this, title);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            FlowLayoutPanel main = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(8), WrapContents = false };
            main.Controls.Add(new Label { Text = Logic.tr("Account:") + " " + account_name, AutoSize = true });
            main.Controls.Add(new Label { Text = Logic.tr("Folder:") + " " + folder_path, AutoSize = true });
            main.Controls.Add(new Label
            {
                Text = is_inherited ? Logic.tr("This folder has no definition of its own: the values shown are inherited or default.")
                                    : Logic.tr("This folder has its own definition."),
                AutoSize = true,
            });

            // When locked, the whole Body is disabled, so every control a derived form adds is
            // read-only without a check of its own.
            Body = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false, Enabled = !locked };
            main.Controls.Add(Body);

            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Bottom };
            Button buttonCancel = new Button { Text = Logic.tr("Cancel"), DialogResult = DialogResult.Cancel };
            // OK has no DialogResult of its own, so pressing it, or pressing Enter through
            // AcceptButton, does not close the form until SaveValues agrees.
            Button buttonOk = new Button { Text = Logic.tr("OK"), Enabled = !locked };
            buttonOk.Click += (s, e) =>
            {
                if (SaveValues())
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            };
            Button buttonRemove = new Button { Text = Logic.tr("Remove"), DialogResult = DialogResult.Abort, Enabled = !locked && !is_inherited };
            // In a right-to-left flow the first control is rightmost: Cancel on the right, then
            // OK, then Remove.
            buttons.Controls.AddRange(new Control[] { buttonCancel, buttonOk, buttonRemove });
            main.Controls.Add(buttons);

            Controls.Add(main);
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// Writes the controls' values into FolderProperty; false keeps the form open.
        /// </summary>
        protected virtual bool SaveValues()
        {
            return true;
        }

        protected CheckBox AddCheck(string text, bool value)
        {
            CheckBox check = new CheckBox { Text = Logic.tr(text), Checked = value, AutoSize = true };
            Body.Controls.Add(check);
            return check;
        }

        protected T AddLabeled<T>(string text, T control) where T : Control
        {
            FlowLayoutPanel row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            row.Controls.Add(new Label { Text = Logic.tr(text), AutoSize = true, Anchor = AnchorStyles.Left, Margin = new Padding(3, 6, 3, 3) });
            row.Controls.Add(control);
            Body.Controls.Add(row);
            return control;
        }

        /// <summary>
        /// Items are the boxed enum values themselves, so SelectedItem matches value by equality
        /// and the chosen value is read back by casting SelectedItem to E. The list shows each
        /// value's ToString, not a translated name, and a value outside the enum's members leaves
        /// nothing selected.
        /// </summary>
        protected ComboBox AddEnumCombo<E>(string text, E value) where E : struct
        {
            ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
            foreach (E item in Enum.GetValues(typeof(E)))
            {
                combo.Items.Add(item);
            }
            combo.SelectedItem = value;
            return AddLabeled(text, combo);
        }
    }
}
