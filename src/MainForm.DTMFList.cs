/*
 * Appends a given number of numbered DTMF rows to listDTMF and shades alternate rows; zero or a
 * negative count adds nothing.
 */
namespace DM550_NOLCD
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        public void DrawDTMFList( int no)
        {
            int i;
            for (i = 0; i < no; i++)
            {
                System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();
                // Each row uses image i and a one-based label, so i = 0 shows 1 and DTMF-1.
                item.ImageIndex = i;
                item.Text = "subitem" + i;
                item.SubItems.Add("" + (i + 1));
                item.SubItems.Add("DTMF-" + (i + 1));
                item.SubItems.Add("");

                listDTMF.Items.Add(item);//add one line data
            }

            for (i = 0; i < no; i++)
            {
                // Shading counts from index 0 of the whole list, so items 0, 2 and 4 get
                // LemonChiffon.
                if (i % 2 == 0)//set back color
                    listDTMF.Items[i].BackColor = System.Drawing.Color.LemonChiffon;
            }
        }
    }
}
