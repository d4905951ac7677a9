/*
 * Lets the user pick a picture file, scales it to the 160 x 128 start-up image, and converts it to
 * RGB565 in bufStartPic. A separate button then starts a communication session with flgComState 5
 * and WriteAddr zero.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DM550_NOLCD
{
    public partial class MainForm : Form
    {
        private void btnOpenPIC_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Pictures|*.png;*.bmp;*.jpg;*.jpeg;*.gif|All files|*.*";
            // Cancelling the dialog leaves the preview and bufStartPic as they were.
            if (dlg.ShowDialog(this) == DialogResult.OK)
                LoadPIC(dlg.FileName);
        }

        /// <summary>
        /// Scales a picture file to 160 x 128, shows it and stores it in bufStartPic as RGB565,
        /// low byte first, rows from the top. A file that is not a picture changes nothing.
        /// </summary>
        public void LoadPIC(string fileName)
        {
            Bitmap bmp;
            try
            {
                // The using block disposes the file's image once the 160 x 128 copy exists; the
                // copy is stretched to that size whatever the source's proportions.
                using (Image img = Image.FromFile(fileName))
                    bmp = new Bitmap(img, 160, 128);
            }
            catch
            {
                // Any load or scaling failure lands here before bufStartPic is touched.
                // flgLanguage picks the message text, with values other than 0 and 1 giving
                // English.
                if (flgLanguage == 0)
                    MessageBox.Show("数据异常!");
                else if (flgLanguage == 1)
                    MessageBox.Show("數據異常!");
                else
                    MessageBox.Show("Data Error!");
                return;
            }
            // Pixel (x, y) fills bytes (y*160+x)*2 and the next, so the buffer holds 40960 bytes
            // and pixel (159,127) starts at 40958.
            for (int y = 0; y < 128; y++)
            {
                for (int x = 0; x < 160; x++)
                {
                    Color c = bmp.GetPixel(x, y);
                    // Keeps the top 5, 6 and 5 bits of red, green and blue: pure red gives 31<<11
                    // = 0xF800 (stored 0x00, 0xF8), and (8,4,8) gives 0x0821.
                    int rgb565 = ((c.R >> 3) << 11) | ((c.G >> 2) << 5) | (c.B >> 3);
                    bufStartPic[(y * 160 + x) * 2] = (byte)(rgb565 & 0xff);
                    bufStartPic[(y * 160 + x) * 2 + 1] = (byte)(rgb565 >> 8);
                }
            }
            picStart.Image = bmp;
        }

        private void BtnWritePIC_Click(object sender, EventArgs e)
        {
            BtnWritePIC.Enabled = false;
            flgComState = 5;
            WriteAddr = 0;
            labCntPIC.Text = "0";
            StartSession();
        }
    }
}
