using System.Drawing;
using System.Windows.Forms;

namespace DM550_NOLCD
{
    /// <summary>
    /// The read dialog: btnRead starts the read, prgRead counts its 53 blocks and labread says
    /// when it is completed.
    /// </summary>
    public class FormRead : Form
    {
        public Button btnRead = new Button { Text = "Read", Location = new Point(20, 20), AutoSize = true };
        public ProgressBar prgRead = new ProgressBar { Location = new Point(20, 60), Size = new Size(300, 20), Maximum = 53 };
        public Label labread = new Label { Text = "Completed", Location = new Point(120, 25), AutoSize = true, Visible = false };

        public FormRead()
        {
            Text = "Read";
            ClientSize = new Size(340, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Controls.AddRange(new Control[] { btnRead, prgRead, labread });
        }
    }
}
