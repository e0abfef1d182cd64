/*
 * Builds a modal dialog in code where the user gathers files into a list and names the archive
 * that will combine them. Files come from the Add button, from drops on the list or from the list
 * passed in, and all three go through addFiles, which filters and de-duplicates them and proposes
 * an archive name from the first file. Remove deletes the selected rows. OK checks the name,
 * copies the list into FileNames and closes with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace EvriLio.Forms.Attacher
{
    /// <summary>
    /// Chooses the files to attach and the name of the archive that combines them.
    /// </summary>
    public class FormAttachFiles : Form
    {
        private BizLogic Logic;
        private ListBox listFiles;
        private TextBox textName;

        /// <summary>
        /// The name of the archive combining the files (without extension).
        /// </summary>
        public string FileName { get { return textName.Text.Trim(); } }

        /// <summary>
        /// Filled only when OK succeeds; after Cancel the caller sees the empty list made in the
        /// constructor.
        /// </summary>
        public List<string> FileNames { get; private set; }

        /// <param name="combine">Whether the archive name can be entered.</param>
        /// <param name="files">Files chosen beforehand, or null.</param>
        public FormAttachFiles(BizLogic logic, Sealed.ELicenseType run_type, bool locked,
            Settings.Attacher.Local.SecAttacherOption option, bool combine, List<string> files)
        {
            Logic = logic;
            FileNames = new List<string>();

            SettingRows.SetDialogStyle(Logic, this, "Attach files");
            ClientSize = new Size(460, 300);

            // MultiExtended lets Remove act on several rows at once, and AllowDrop must be set for
            // the drag handlers below to fire.
            listFiles = new ListBox { Location = new Point(10, 10), Size = new Size(350, 210), IntegralHeight = false, SelectionMode = SelectionMode.MultiExtended, AllowDrop = true };
            // Only file drops get the copy cursor; any other data gets None, so DragDrop is not
            // raised for it.
            listFiles.DragEnter += (s, e) => e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
            listFiles.DragDrop += (s, e) => addFiles(e.Data.GetData(DataFormats.FileDrop) as string[]);
            Button buttonAdd = new Button { Text = Logic.tr("Add..."), Location = new Point(370, 10), Width = 80 };
            buttonAdd.Click += buttonAdd_Click;
            Button buttonRemove = new Button { Text = Logic.tr("Remove"), Location = new Point(370, 40), Width = 80 };
            buttonRemove.Click += buttonRemove_Click;
            Label label = new Label { Text = Logic.tr("Archive name:"), Location = new Point(10, 234), AutoSize = true };
            // When combine is false the name can't be typed, yet addFiles still fills it from the
            // first file, so FileName is not empty once a file is listed.
            textName = new TextBox { Location = new Point(110, 230), Width = 250, Enabled = combine };
            Button buttonOk = new Button { Text = Logic.tr("OK"), Location = new Point(294, 266), Width = 75 };
            buttonOk.Click += buttonOk_Click;
            Button buttonCancel = new Button { Text = Logic.tr("Cancel"), Location = new Point(375, 266), Width = 75, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { listFiles, buttonAdd, buttonRemove, label, textName, buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;

            if (files != null)
            {
                addFiles(files.ToArray());
            }
        }

        private void addFiles(string[] files)
        {
            if (files == null)
            {
                return;
            }
            foreach (string file in files)
            {
                // Paths that are not existing files, such as folders, are skipped, and a path
                // already in the list is not added twice.
                if (File.Exists(file) && !listFiles.Items.Contains(file))
                {
                    listFiles.Items.Add(file);
                }
            }
            // The archive is named after the first file unless the user gave a name.
            if (textName.Text.Length == 0 && listFiles.Items.Count > 0)
            {
                // For a first file C:\docs\report.pdf the proposed name is report; a name already
                // in the box is kept.
                textName.Text = Path.GetFileNameWithoutExtension((string)listFiles.Items[0]);
            }
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Multiselect = true, Title = Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    addFiles(dialog.FileNames);
                }
            }
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            // Runs from the last selected index down because each removal shifts later rows up:
            // with rows 1 and 3 selected, row 3 goes first, so index 1 still points at the right
            // file.
            for (int i = listFiles.SelectedIndices.Count - 1; i >= 0; i--)
            {
                listFiles.Items.RemoveAt(listFiles.SelectedIndices[i]);
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // FileName is trimmed; a name such as a/b or a:b is refused and the dialog stays open.
            if (FileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                MessageBox.Show(Logic.tr("Invalid file name"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Rebuilt from the list at OK, so the result reflects every add and remove made while
            // the dialog was open.
            FileNames = new List<string>();
            foreach (object item in listFiles.Items)
            {
                FileNames.Add((string)item);
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
