/*
 * Checks the panels a new MainForm shows by default and a round trip through them. Panel values
 * pass through SaveData into the buffers, and those buffers are copied into a second form whose
 * DataToPanel must show the same values. The last test checks RGB565 conversion of a picture and
 * that an unreadable file leaves the buffer alone.
 */
using System.Windows.Forms;
using Xunit;

namespace DM550_NOLCD.Tests
{
    public class PanelTests
    {
        [Fact]
        public void StartShowsDefaults()
        {
            Ui.Run(() =>
            {
                MainForm form = Ui.NewForm();
                Assert.Empty(Ui.Messages);
                // 1026 channel rows; the last row is labelled VFO-B.
                Assert.Equal(1026, form.listChannel.Items.Count);
                Assert.Equal(20, form.listDTMF.Items.Count);
                Assert.Equal(16, form.listFM.Items.Count);
                Assert.Equal("VFO-B", form.listChannel.Items[1025].SubItems[1].Text);
                Assert.Equal("435.00000", form.listChannel.Items[1025].SubItems[2].Text);
                Assert.Equal("000.0", form.listFM.Items[15].SubItems[18].Text);
                Assert.Equal("6 digits", form.cbox6or8.Text);
                form.Close();
            });
        }

        /// <summary>
        /// Fills cells from column 2 onward, the same range list_MouseClick covers with chEditors.
        /// </summary>
        static void SetRow(ListViewItem row, params string[] cells)
        {
            for (int i = 0; i < cells.Length; i++)
                row.SubItems[2 + i].Text = cells[i];
        }

        [Fact]
        public void PanelRoundTrip()
        {
            Ui.Run(() =>
            {
                MainForm form = Ui.NewForm();
                form.cboxKey9.SelectedIndex = 13;
                form.cbox6or8.SelectedIndex = 1;
                form.numHour.Value = 1;
                form.numMinute.Value = 2;
                form.numSecond.Value = 5;
                form.numCHB.Value = 1024;
                form.txtName.Text = "中文AB";
                string[] full = { "439.97500", "D023I", "145.12345", "67.0", "High", "Narrow", "Add", "CTC/DCS Idle",
                    "8", "240 Shift", "600", "Mute Code", "1A2B3C", "Repeater 1", "SSB" };
                SetRow(form.listChannel.Items[0], full);
                SetRow(form.listChannel.Items[1], full);
                // Row 1 is filled and then cleared, so every byte of its block must come out
                // erased.
                form.ClearCHRow(1);
                SetRow(form.listChannel.Items[1024], "27.12500", "D754N", "27.12500", "Off");
                form.listDTMF.Items[19].SubItems[3].Text = "*123#";
                form.listFM.Items[15].SubItems[2].Text = "Area";
                form.listFM.Items[15].SubItems[18].Text = "999.9";
                form.SaveData();

                Assert.Equal(13, form.bufCFG[0x0B9]);
                Assert.Equal(1, form.bufCFG[0x0EA]);
                // 1 h 2 min 5 s = 3725 s = 0x0E8D, stored low byte first in four bytes.
                Assert.Equal(new byte[] { 0x8D, 0x0E, 0, 0 }, Ui.Part(form.bufCFG, 0x06A, 4));
                // numCHB 1024 is stored as 1023 = 0x03FF, one less than the shown value.
                Assert.Equal(new byte[] { 0xFF, 0x03 }, Ui.Part(form.bufCFG, 0x08C, 2));
                // The two non-ASCII characters take the first four bytes; 'A' and 'B' follow, then
                // 0xFF padding.
                Assert.Equal(new byte[] { 0xD6, 0xD0, 0xCE, 0xC4, 0x41, 0x42, 0xFF }, Ui.Part(form.bufCFG, 0x04C, 7));
                // RX 439.975 MHz = 43997500 = 0x029F593C; D023I = 0x3000 + 0o23; 67.0 Hz = 0x1000 + 670.
                Assert.Equal(new byte[] { 0x3C, 0x59, 0x9F, 0x02 }, Ui.Part(form.bufAll, 5, 4));
                // Bytes 13..16 hold the two tone cells in column order: D023I gives 0x3013, and
                // 67.0 gives 0x129E.
                Assert.Equal(new byte[] { 0x13, 0x30, 0x9E, 0x12 }, Ui.Part(form.bufAll, 13, 4));
                Assert.Equal(0x08, form.bufAll[1] & 0x0F);
                Assert.Equal(0x40 | 42, form.bufAll[2] & 0x7F);
                Assert.Equal(0x80 | 0x10 | 4, form.bufAll[3] & 0x9F);
                Assert.Equal(0x40 | 0x20 | 0x08, form.bufAll[4] & 0xFE);
                // The DTMF-like text "1A2B3C" is split into pairs and stored last pair first.
                Assert.Equal(new byte[] { 0x3C, 0x2B, 0x1A }, Ui.Part(form.bufAll, 26, 3));
                // The first character of "Repeater 1", from column 15, is at byte 32 of the
                // channel block.
                Assert.Equal((byte)'R', form.bufAll[32]);
                Assert.Equal(0xFF, form.bufAll[47]);
                // Invert flips each byte, so all-0xFF bytes compare equal to a zero array.
                Assert.Equal(new byte[48], Invert(Ui.Part(form.bufAll, 48, 48)));
                // Row 1024's block starts at bufCFG 1024. Its tone D754N gives 0x2000 + 0o754 =
                // 0x21EC.
                Assert.Equal(new byte[] { 0xEC, 0x21 }, Ui.Part(form.bufCFG, 1024 + 13, 2));
                // Entry 19 starts at 0x20A + 16*19, and its byte 15 holds the length of "*123#",
                // which is 5.
                Assert.Equal(5, form.bufCFG[0x20A + 16 * 19 + 15]);
                // FM row 15 starts at 5 + 48*15. Column 18 is the 16th cell, at 16 + 2*15 = 46,
                // and 999.9 gives 9999 = 0x270F.
                Assert.Equal(new byte[] { 0x0F, 0x27 }, Ui.Part(form.bufFM, 5 + 48 * 15 + 16 + 30, 2));
                Assert.Equal("", form.listChannel.Items[1].SubItems[16].Text);

                // A second form receives copies of the saved buffers and rebuilds its panels from
                // them. This proves that SaveData and DataToPanel agree.
                MainForm shown = Ui.NewForm();
                form.bufCFG.CopyTo(shown.bufCFG, 0);
                form.bufAll.CopyTo(shown.bufAll, 0);
                form.bufFM.CopyTo(shown.bufFM, 0);
                shown.DataToPanel(true);
                Assert.Empty(Ui.Messages);
                Assert.Equal("Send Single Tone", shown.cboxKey9.Text);
                Assert.Equal("8 digits", shown.cbox6or8.Text);
                Assert.Equal(2, shown.numMinute.Value);
                Assert.Equal(1024, shown.numCHB.Value);
                Assert.Equal("中文AB", shown.txtName.Text);
                for (int i = 0; i < 15; i++)
                    Assert.Equal(full[i], shown.listChannel.Items[0].SubItems[2 + i].Text);
                Assert.Equal("", shown.listChannel.Items[1].SubItems[2].Text);
                Assert.Equal("D754N", shown.listChannel.Items[1024].SubItems[3].Text);
                Assert.Equal("Off", shown.listChannel.Items[1024].SubItems[5].Text);
                Assert.Equal("*123#", shown.listDTMF.Items[19].SubItems[3].Text);
                Assert.Equal("Area", shown.listFM.Items[15].SubItems[2].Text);
                Assert.Equal("999.9", shown.listFM.Items[15].SubItems[18].Text);
                shown.Close();
                form.Close();
            });
        }


        /// <summary>
        /// Flips the bytes in place and returns the same array.
        /// </summary>
        static byte[] Invert(byte[] buf)
        {
            for (int i = 0; i < buf.Length; i++)
                buf[i] ^= 0xFF;
            return buf;
        }

        [Fact]
        public void PictureLoadsAsRgb565()
        {
            string png = System.IO.Path.GetTempFileName() + ".png";
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(160, 128))
            {
                // Pure red and pure green sit at both top corners, (8,4,8) is the smallest step in
                // each channel, and white is the last pixel.
                bmp.SetPixel(0, 0, System.Drawing.Color.FromArgb(255, 0, 0));
                bmp.SetPixel(159, 0, System.Drawing.Color.FromArgb(0, 255, 0));
                bmp.SetPixel(5, 3, System.Drawing.Color.FromArgb(8, 4, 8));
                bmp.SetPixel(159, 127, System.Drawing.Color.FromArgb(255, 255, 255));
                bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            }
            Ui.Run(() =>
            {
                MainForm form = Ui.NewForm();
                form.LoadPIC(png);
                Assert.Equal(new byte[] { 0x00, 0xF8 }, Ui.Part(form.bufStartPic, 0, 2));
                Assert.Equal(new byte[] { 0xE0, 0x07 }, Ui.Part(form.bufStartPic, 159 * 2, 2));
                Assert.Equal(new byte[] { 0x21, 0x08 }, Ui.Part(form.bufStartPic, (3 * 160 + 5) * 2, 2));
                // Byte 40958 is pixel (159,127), so white gives 0xFFFF.
                Assert.Equal(new byte[] { 0xFF, 0xFF }, Ui.Part(form.bufStartPic, 40958, 2));
                byte[] before = (byte[])form.bufStartPic.Clone();
                // The test assembly is not a picture, so the load fails with a message and
                // bufStartPic must equal its copy taken beforehand.
                form.LoadPIC(typeof(PanelTests).Assembly.Location);
                Assert.Equal(new[] { "Data Error!" }, Ui.Messages);
                Assert.Equal(before, form.bufStartPic);
                form.Close();
            });
            System.IO.File.Delete(png);
        }
    }
}
