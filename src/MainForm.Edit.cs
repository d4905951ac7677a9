using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DM550_NOLCD
{
    public partial class MainForm : Form
    {
        private ListViewItem lviEdit;   // the row of the cell being edited, null when none is
        private int cntEditCol;
        private Control ctlEdit;

        /// <summary>
        /// Places the editor of the clicked cell's column over the cell, holding the cell's text.
        /// </summary>
        private void list_MouseClick(object sender, MouseEventArgs e)
        {
            ListView list = (ListView)sender;
            ListViewHitTestInfo hit = list.HitTest(e.Location);
            if (hit.Item == null || hit.SubItem == null)
                return;
            int col = hit.Item.SubItems.IndexOf(hit.SubItem);
            Control editor = null;
            if (list == listChannel && col >= 2 && col <= 16)
                editor = chEditors[col - 2];
            else if (list == listDTMF && col == 3)
                editor = txtDTMFCode;
            else if (list == listFM && col == 2)
                editor = txtFMArea;
            else if (list == listFM && col >= 3 && col <= 18)
                editor = numFMs[col - 3];
            if (editor == null)
                return;
            EndEdit();
            string text = hit.SubItem.Text;
            if (editor is ComboBox)
                ((ComboBox)editor).SelectedIndex = Math.Max(((ComboBox)editor).Items.IndexOf(text), 0);
            else if (editor is NumericUpDown)
                ((NumericUpDown)editor).Value = decimal.Parse(text, CultureInfo.InvariantCulture);
            else
                editor.Text = text;
            Rectangle cell = hit.SubItem.Bounds;
            editor.Bounds = new Rectangle(list.Left + cell.X, list.Top + cell.Y, cell.Width, cell.Height);
            lviEdit = hit.Item;
            cntEditCol = col;
            ctlEdit = editor;
            editor.Visible = true;
            editor.BringToFront();
            editor.Focus();
        }

        private void editor_Leave(object sender, EventArgs e)
        {
            // A hidden editor can still hold the focus and lose it to the next one.
            if (sender == ctlEdit)
                EndEdit();
        }

        private void editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                EndEdit();
        }

        /// <summary>
        /// Writes the open editor's text back to its cell and hides the editors. A channel's
        /// frequency must be one; an RX frequency typed into a blank row fills the row, and an
        /// emptied one clears it.
        /// </summary>
        public void EndEdit()
        {
            if (lviEdit == null)
                return;
            ListViewItem row = lviEdit;
            lviEdit = null;
            string text = ctlEdit.Text;
            if (ctlEdit is NumericUpDown)
                text = ((NumericUpDown)ctlEdit).Value.ToString("000.0", CultureInfo.InvariantCulture);
            if (row.ListView != listChannel)
                row.SubItems[cntEditCol].Text = text;
            else if (ctlEdit == txtRxFreq && text == "")
                ClearCHRow(row.Index);
            else
            {
                int freq = TextToFreq(text);
                if (ctlEdit == txtRxFreq || ctlEdit == txtTxFreq)
                    text = freq < 0 ? null : FreqToText(freq);
                if (text != null && ctlEdit == txtRxFreq && row.SubItems[2].Text == "")
                {
                    for (int i = 0; i < chEditors.Length; i++)
                        row.SubItems[2 + i].Text = chEditors[i] is ComboBox ? ((ComboBox)chEditors[i]).Items[0].ToString() : "";
                    row.SubItems[4].Text = text;
                }
                // Text that is not a frequency, and a cell of a blank row, are not written.
                if (text != null && (row.SubItems[2].Text != "" || ctlEdit == txtRxFreq))
                    row.SubItems[cntEditCol].Text = text;
            }
            HideControl();
        }
    }
}
