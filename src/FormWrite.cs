/*
 * A fixed-size write dialog whose public button and progress bar MainForm drives: btnWrite_Click
 * starts the session and resets prgWrite's Maximum, and the session timer sets its Value.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DM550_NOLCD
{
    /// <summary>
    /// The write dialog: btnWrite starts the write and prgWrite counts its blocks.
    /// </summary>
    public class FormWrite : Form
    {
        public Button btnWrite = new Button { Text = "Write", Location = new Point(20, 20), AutoSize = true };
        /// <summary>
        /// 53 stands only until a write sets it to 53 or 93.
        /// </summary>
        public ProgressBar prgWrite = new ProgressBar { Location = new Point(20, 60), Size = new Size(300, 20), Maximum = 53 };

        public FormWrite()
        {
            Text = "Write";
            ClientSize = new Size(340, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Controls.AddRange(new Control[] { btnWrite, prgWrite });
        }
    }
}
