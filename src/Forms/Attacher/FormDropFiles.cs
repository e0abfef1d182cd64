using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvriLio.Accessor;

namespace EvriLio.Forms.Attacher
{
    /// <summary>
    /// A small modeless window beside a mail being written: files dropped on it are attached to
    /// the mail through attachFileList (archived as the settings say; Ctrl held switches it).
    /// </summary>
    public class FormDropFiles : Form
    {
        private BizLogic Logic;
        private ItemInterfaceAccessor Accessor;
        private Label labelDrop;

        public FormDropFiles(BizLogic logic, Sealed.ELicenseType run_type, bool locked,
            Settings.Attacher.Local.SecAttacherOption option, ItemInterfaceAccessor accessor)
        {
            Logic = logic;
            Accessor = accessor;

            Text = Logic.tr("Drop files to attach");
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - 240, Screen.PrimaryScreen.WorkingArea.Top + 40);
            ClientSize = new Size(200, 120);
            TopMost = true;
            ShowInTaskbar = false;
            AllowDrop = true;

            labelDrop = new Label
            {
                Text = Logic.tr("Drop files here"),
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                BorderStyle = BorderStyle.FixedSingle,
                AllowDrop = true,
            };
            Controls.Add(labelDrop);

            DragEnter += onDragEnter;
            DragDrop += onDragDrop;
            labelDrop.DragEnter += onDragEnter;
            labelDrop.DragDrop += onDragDrop;
        }

        private void onDragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void onDragDrop(object sender, DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files == null || files.Length == 0)
            {
                return;
            }
            // Ctrl held while dropping (KeyState bit 8) selects the alternate archive setting.
            bool ctrl = (e.KeyState & 8) == 8 || (Control.ModifierKeys & Keys.Control) == Keys.Control;
            // The same licence guard as Attach files.
            if (Logic.CheckLicenseGuard(Sealed.ELicenseType.Attache) == null)
            {
                return;
            }
            DropFiles(files.ToList(), ctrl);
        }

        /// <summary>
        /// Attaches the dropped files (folders are skipped); the archive is named after the first
        /// file.
        /// </summary>
        internal void DropFiles(List<string> files, bool ctrl)
        {
            List<string> list = files.Where(File.Exists).ToList();
            if (list.Count == 0)
            {
                return;
            }
            try
            {
                Logic.attachFileList(Accessor, ctrl, Path.GetFileNameWithoutExtension(list[0]), list);
            }
            catch (Exception ex)
            {
                Logic.ErrorLog("Failed to attach dropped files : " + ex.Message);
            }
        }
    }
}
