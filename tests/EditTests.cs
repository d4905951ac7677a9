/*
 * Drives MainForm's cell editors as a user would, with a click, a typed value and Enter. It then
 * calls SaveData and checks the bytes that land in bufAll, bufCFG and bufFM.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace DM550_NOLCD.Tests
{
    public class EditTests
    {
        static void Raise(Control control, string method, object args)
        {
            // Invokes the protected On... method by reflection, so the control raises its event
            // and its handlers run as they would for real input.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new[] { args });
        }

        // Clicks a cell as a user would, types the value into the editor that opens, presses Enter.
        static void Edit(MainForm form, ListView list, int row, int col, string value)
        {
            // The list's tab must be showing and the row scrolled into view and laid out;
            // otherwise the cell bounds used for the hit test are not valid.
            form.tabMain.SelectedTab = (TabPage)list.Parent;
            list.EnsureVisible(row);
            Application.DoEvents();
            Rectangle cell = list.Items[row].SubItems[col].Bounds;
            Raise(list, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0));
            Control editor = null;
            // Takes the editor to be the last visible control on the list's page other than the
            // list and any FlowLayoutPanel. This depends on every other editor being hidden.
            foreach (Control c in list.Parent.Controls)
                if (c.Visible && c != list && !(c is FlowLayoutPanel))
                    editor = c;
            // list_MouseClick places the editor at the list's offset plus the cell's position, so
            // the editor must cover exactly the clicked cell.
            Assert.Equal(new Point(list.Left + cell.X, list.Top + cell.Y), editor.Location);
            if (editor is ComboBox)
                ((ComboBox)editor).SelectedItem = value;
            else if (editor is NumericUpDown)
                ((NumericUpDown)editor).Value = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            else
                editor.Text = value;
            Raise(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.False(editor.Visible);
        }

        [Fact]
        public void EditsReachTheBuffers()
        {
            Ui.Run(() =>
            {
                MainForm form = Ui.NewForm();
                // An RX frequency typed into a blank row fills the row: TX in column 4 copies the
                // RX value, and the test expects FM in column 16.
                Edit(form, form.listChannel, 0, 2, "446.00625");
                Assert.Equal("446.00625", form.listChannel.Items[0].SubItems[4].Text);
                Assert.Equal("FM", form.listChannel.Items[0].SubItems[16].Text);
                Edit(form, form.listChannel, 0, 6, "High");
                // TX text that does not parse as a frequency leaves the cell as it was.
                Edit(form, form.listChannel, 0, 4, "4x6");
                Assert.Equal("446.00625", form.listChannel.Items[0].SubItems[4].Text);
                // Entering and then emptying RX on row 1 clears the row again.
                Edit(form, form.listChannel, 1, 2, "145.5");
                Edit(form, form.listChannel, 1, 2, "");
                Assert.Equal("", form.listChannel.Items[1].SubItems[16].Text);
                Edit(form, form.listChannel, 1025, 3, "88.5");
                Edit(form, form.listDTMF, 0, 3, "A1#");
                Edit(form, form.listFM, 0, 3, "87.5");
                // The FM editor is a NumericUpDown, so EndEdit formats 87.5 as "087.5".
                Assert.Equal("087.5", form.listFM.Items[0].SubItems[3].Text);
                form.SaveData();

                // 446.00625 MHz = 44600625 = 0x02A88D31, as RX and TX; power high is bit 6 of byte 2.
                Assert.Equal(new byte[] { 0x31, 0x8D, 0xA8, 0x02, 0x31, 0x8D, 0xA8, 0x02 }, Ui.Part(form.bufAll, 5, 8));
                Assert.Equal(0x40, form.bufAll[2] & 0x40);
                // Row 1 was emptied again, so its 48-byte block at 48..95 stays all 0xFF.
                for (int i = 48; i < 96; i++)
                    Assert.Equal(0xFF, form.bufAll[i]);
                // Row 1025's block sits in bufCFG at 1024 + 48. Its tone 88.5 is stored as 0x1000
                // + 885 = 0x1375, low byte first.
                Assert.Equal(new byte[] { 0x75, 0x13 }, Ui.Part(form.bufCFG, 1024 + 48 + 13, 2));
                // DTMF "A1#" is stored as ASCII padded with 0xFF, and its length, 3, is at byte 15
                // of the 16-byte entry.
                Assert.Equal(new byte[] { (byte)'A', (byte)'1', (byte)'#', 0xFF }, Ui.Part(form.bufCFG, 0x20A, 4));
                Assert.Equal(3, form.bufCFG[0x20A + 15]);
                // 87.5 MHz becomes 875 = 0x036B, low byte first, in the first FM cell at offset 16
                // of the record after the 5-byte start.
                Assert.Equal(new byte[] { 0x6B, 0x03 }, Ui.Part(form.bufFM, 5 + 16, 2));
                form.Close();
            });
        }

    }
}
