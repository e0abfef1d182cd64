/*
 * Dialog that shows the picture given to it, zoomed to fit, with a text box for its file name. OK
 * checks the trimmed name and closes with DialogResult.OK, and the caller reads Filename
 * afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace EvriLio.Forms.Attacher
{
    /// <summary>
    /// Previews the clipboard picture and asks for its file name (without extension).
    /// </summary>
    public class FormPreviewPicture : Form
    {
        private BizLogic Logic;
        private TextBox textFilename;

        public string Filename { get { return textFilename.Text.Trim(); } }

        public FormPreviewPicture(BizLogic logic, Image img)
        {
            Logic = logic;

            Text = Logic.tr("Paste picture");
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            ClientSize = new Size(480, 400);

            // Zoom keeps the aspect ratio, and the four anchors make the picture grow with the
            // window while the controls below stay pinned to the bottom.
            PictureBox picture = new PictureBox
            {
                Image = img,
                SizeMode = PictureBoxSizeMode.Zoom,
                Location = new Point(10, 10),
                Size = new Size(460, 310),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                BorderStyle = BorderStyle.FixedSingle,
            };
            Label label = new Label { Text = Logic.tr("File name:"), Location = new Point(10, 334), AutoSize = true, Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            textFilename = new TextBox
            {
                Text = "picture_" + DateTime.Now.ToString("yyyyMMdd_HHmmss"),
                Location = new Point(90, 330),
                Width = 380,
                Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
            };
            Button buttonOk = new Button { Text = Logic.tr("OK"), Location = new Point(314, 364), Width = 75, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            buttonOk.Click += buttonOk_Click;
            Button buttonCancel = new Button { Text = Logic.tr("Cancel"), Location = new Point(395, 364), Width = 75, DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Controls.AddRange(new Control[] { picture, label, textFilename, buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Filename is trimmed, so a name of only spaces counts as empty; both that and a name
            // with characters such as / or : are refused and the dialog stays open.
            if (Filename.Length == 0 || Filename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                MessageBox.Show(Logic.tr("Invalid file name"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
