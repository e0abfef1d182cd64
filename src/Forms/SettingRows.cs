/*
 * Builds a settings dialog on a caller's form from members of settings section objects, which are
 * chosen by name and read and written through reflection. The constructor styles the form and lays
 * out a two-column table above OK and Cancel. Each Add call then appends one row, with a control
 * suited to the member's type, and records a commit action. Nothing is written while the dialog is
 * open: OK runs the commits in the order the rows were added, then asks Validate, and only then
 * sets the OK result. Cancel writes nothing, so the section keeps its values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using EvriLio.Settings;


namespace EvriLio.Forms
{
    /// <summary>
    /// 設定ダイアログの本体：設定セクションのメンバーごとにラベル付きのコントロールを並べ、
    /// OK で値をセクション（呼び出し側が渡したコピー）に書き戻す。
    /// </summary>
    internal class SettingRows
    {
        /// <summary>
        /// One entry of an enum combo box: the value with its translated name.
        /// </summary>
        private class EnumItem
        {
            public object Value;
            public string Text;
            public override string ToString() { return Text; }
        }

        private readonly BizLogic Logic;
        private readonly Form Owner;
        private readonly TableLayoutPanel Table;
        /// <summary>
        /// One write-back per editable row, filled by Add and run by Accept.
        /// </summary>
        private readonly List<Action> Commits = new List<Action>();

        /// <summary>
        /// Called on OK after the values are written back; returning false keeps the dialog open.
        /// </summary>
        public Func<bool> Validate { get; set; }

        /// <summary>
        /// The window style every add-in dialog has: a fixed dialog titled title, centred on its owner.
        /// </summary>
        internal static void SetDialogStyle(BizLogic logic, Form form, string title)
        {
            form.Text = logic.tr(title);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Lays out the form: the rows on top, OK and Cancel below.
        /// </summary>
        public SettingRows(BizLogic logic, Form owner, string title)
        {
            this.Logic = logic;
            this.Owner = owner;

            SetDialogStyle(logic, owner, title);
            // The form sizes itself to the table and buttons, so rows added later make it wider or
            // longer.
            owner.AutoSize = true;
            owner.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            owner.Padding = new Padding(8);

            this.Table = new TableLayoutPanel
            {
                ColumnCount = 2,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
            };
            this.Table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.Table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            var buttons = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.RightToLeft,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Anchor = AnchorStyles.Right,
            };
            var cancel = new Button { Text = logic.tr("Cancel"), DialogResult = DialogResult.Cancel, Name = "buttonCancel" };
            var ok = new Button { Text = logic.tr("OK"), Name = "buttonOK" };
            // Unlike Cancel, OK carries no DialogResult, so clicking it does not close the dialog
            // by itself; Accept decides.
            ok.Click += (s, e) => Accept();
            // In the right-to-left flow Cancel, added first, sits rightmost, with OK to its left.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);

            // The rows above the buttons, the whole sized to its contents.
            var body = new TableLayoutPanel
            {
                ColumnCount = 1,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Location = new Point(8, 8),
            };
            body.Controls.Add(this.Table);
            body.Controls.Add(buttons);
            owner.Controls.Add(body);
            owner.AcceptButton = ok;
            owner.CancelButton = cancel;
        }

        /// <summary>
        /// Writes every control back into its section, then closes with OK unless Validate refuses.
        /// </summary>
        private void Accept()
        {
            // Validate runs after the writes, so it sees the new values; when it refuses, the
            // section keeps them anyway.
            foreach (var commit in this.Commits)
            {
                commit();
            }
            if (this.Validate == null || this.Validate())
            {
                this.Owner.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// A bold caption over the rows that follow.
        /// </summary>
        public void AddHeader(string text)
        {
            var label = new Label
            {
                Text = this.Logic.tr(text),
                AutoSize = true,
                Font = new Font(this.Owner.Font, FontStyle.Bold),
                Margin = new Padding(3, 8, 3, 3),
            };
            this.Table.Controls.Add(label);
            // Spanning both columns gives the caption a row of its own, so the next label still
            // lands in the first column.
            this.Table.SetColumnSpan(label, 2);
        }

        /// <summary>
        /// Adds one labelled control for a member of a section. SsType values are edited through
        /// their Value and written back as a new SsType. The control is disabled when read_only.
        /// The control is named after the member, so it can be found with Controls.Find. Byte
        /// arrays (UTF-8 text) get a multi-line box unless multiline is false.
        /// </summary>
        public void Add(object section, string member, string text, bool read_only = false, bool multiline = true)
        {
            // member must name a public instance property of the section's type; otherwise prop is
            // null and the next line throws.
            PropertyInfo prop = section.GetType().GetProperty(member);
            Type type = prop.PropertyType;
            // A generic type whose definition name begins with SsType is treated as a wrapper: its
            // first type argument picks the control, and its Value property gives the value shown.
            bool wrapped = type.IsGenericType && type.GetGenericTypeDefinition().Name.StartsWith("SsType");
            Type valueType = wrapped ? type.GetGenericArguments()[0] : type;

            object value = prop.GetValue(section);
            if (wrapped)
            {
                value = (value == null) ? null : type.GetProperty("Value").GetValue(value);
            }

            // A wrapped member is replaced by a new wrapper built from the edited value, which
            // needs a constructor taking that value; a plain member is set directly.
            Action<object> write = (v) =>
            {
                prop.SetValue(section, wrapped ? Activator.CreateInstance(type, v) : v);
            };

            string caption = this.Logic.tr(text);
            Control control;
            Func<object> read;

            if (valueType == typeof(bool))
            {
                var c = new CheckBox { Text = caption, AutoSize = true, Checked = (value as bool?) ?? false };
                control = c;
                read = () => c.Checked;
            }
            else if (valueType == typeof(int) || valueType == typeof(float))
            {
                bool integer = valueType == typeof(int);
                var c = new NumericUpDown
                {
                    Minimum = 0,
                    Maximum = 100000,
                    DecimalPlaces = integer ? 0 : 1,
                    Width = 80,
                };
                // The stored value is clamped to the box's range, and OK writes the clamped value
                // back: a stored 150000 shows and is saved as 100000, a negative value as 0, and
                // null as 0.
                c.Value = Math.Max(c.Minimum, Math.Min(c.Maximum, Convert.ToDecimal(value ?? 0)));
                control = c;
                // The box's decimal goes back to the member's own type, int or float.
                read = () => Convert.ChangeType(c.Value, valueType);
            }
            else if (valueType.IsEnum)
            {
                var c = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
                foreach (var v in Enum.GetValues(valueType))
                {
                    var item = new EnumItem { Value = v, Text = this.Logic.tr(v.ToString()) };
                    c.Items.Add(item);
                    if (v.Equals(value))
                    {
                        c.SelectedItem = item;
                    }
                }
                // A value matching no entry, such as null, shows the first entry, and OK then
                // writes that entry back.
                if (c.SelectedIndex < 0 && 0 < c.Items.Count)
                {
                    c.SelectedIndex = 0;
                }
                control = c;
                read = () => ((EnumItem)c.SelectedItem).Value;
            }
            else if (valueType == typeof(byte[]))
            {
                // UTF-8 text kept as bytes.
                var bytes = value as byte[];
                var c = new TextBox
                {
                    Multiline = multiline,
                    AcceptsReturn = multiline,
                    ScrollBars = multiline ? ScrollBars.Vertical : ScrollBars.None,
                    Width = 300,
                    Text = (bytes == null) ? "" : Encoding.UTF8.GetString(bytes),
                };
                if (multiline)
                {
                    c.Height = 60;
                }
                control = c;
                // An empty box writes an empty array, so a stored null comes back as zero bytes
                // after OK.
                read = () => Encoding.UTF8.GetBytes(c.Text);
            }
            else if (valueType == typeof(string))
            {
                // A null string is shown, and written back, as an empty string.
                var c = new TextBox { Width = 300, Text = (value as string) ?? "" };
                control = c;
                read = () => c.Text;
            }
            else if (valueType == typeof(SsSettings.SerializableColor))
            {
                var color = (value as SsSettings.SerializableColor)?.Value ?? Color.Empty;
                var c = new Button { Width = 80, BackColor = color, FlatStyle = FlatStyle.Flat };
                c.Click += (s, e) =>
                {
                    // The dialog opens on the button's current colour; cancelling it leaves the
                    // colour as it was.
                    using (var dlg = new ColorDialog { Color = c.BackColor })
                    {
                        if (dlg.ShowDialog(this.Owner) == DialogResult.OK)
                        {
                            c.BackColor = dlg.Color;
                        }
                    }
                };
                control = c;
                // The button's background colour is the value; it is read at OK time into a new
                // SerializableColor.
                read = () => new SsSettings.SerializableColor(c.BackColor);
            }
            else if (valueType == typeof(List<ColumnLayout>))
            {
                // Columns are shown in their order; the check mark is the column's Enabled flag.
                var columns = value as List<ColumnLayout> ?? new List<ColumnLayout>();
                var c = new CheckedListBox { Width = 300, Height = 120, CheckOnClick = true };
                foreach (var column in columns)
                {
                    c.Items.Add(column, column.Enabled);
                }
                control = c;
                read = () =>
                {
                    // Item i is columns[i], because the items were added in list order and the box
                    // is not sorted. The flags are set on the same ColumnLayout objects and the
                    // same list is returned, so a list taken from the section is changed in place.
                    for (int i = 0; i < columns.Count; i++)
                    {
                        columns[i].Enabled = c.GetItemChecked(i);
                    }
                    return columns;
                };
            }
            else
            {
                // Any other value type has no editor, and the member's name goes into the
                // exception.
                throw new NotSupportedException(member);
            }

            control.Name = member;
            control.Enabled = !read_only;
            // A check box carries its own caption, so it spans both columns instead of taking a
            // label.
            if (control is CheckBox)
            {
                this.Table.Controls.Add(control);
                this.Table.SetColumnSpan(control, 2);
                // Mono's auto-sized table leaves spanning controls out of its width.
                this.Table.MinimumSize = new Size(Math.Max(this.Table.MinimumSize.Width, control.PreferredSize.Width + control.Margin.Horizontal), 0);
            }
            else
            {
                // Other controls fill one table row: the caption label in the first column and the
                // control in the second, as the table places its controls left to right.
                this.Table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
                this.Table.Controls.Add(control);
            }

            // A read-only row gets no commit, so its member is never written, not even with the
            // value shown.
            if (!read_only)
            {
                this.Commits.Add(() => write(read()));
            }
        }
    }
}
