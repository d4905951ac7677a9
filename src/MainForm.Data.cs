/*
 * Holds MainForm's memory images, defaults and session state, and moves 48-byte channel records
 * between those images and the rows of listChannel. Record fields are little-endian and are read
 * and written by GetLong and PutLong. RecordToRow decodes a record into cells through the editors'
 * combo-box item lists. RowToRecord encodes a row back by item index and keeps the bits the row
 * does not show. Channel rows 0..1023 map to bufAll at row * 48, and VFO rows 1024 + n map to
 * bufCFG at 1024 + n * 48.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;

namespace DM550_NOLCD
{
    public partial class MainForm : Form
    {
        public byte[] bufCFG = new byte[4096];          // blocks 0x0008..0x000B
        public byte[] bufAll = new byte[49152];         // 1024 channel records of 48 bytes
        public byte[] bufFM = new byte[1024];           // block 0x0358
        /// <summary>
        /// 40960 = 160 * 128 * 2 bytes, which FillPIC1 sends as 40 blocks of 1024 picked by
        /// WriteAddr.
        /// </summary>
        public byte[] bufStartPic = new byte[40960];    // boot picture, 160 x 128 RGB565
        public byte[] bufSend = new byte[1028];
        public byte[] bufRecv = new byte[1028];
        public byte[] bufClear = new byte[48];          // an empty channel record
        public byte[] bufOld = new byte[12];            // the password typed in txtOld
        public byte[] bufNew = new byte[12];            // the new password of txtNew
        public byte[] bufCmdStart = { 0x34, 0x52, 0x05, 0x10, 0x9B };
        public byte[] bufCmdEnd = { 0x34, 0x52, 0x05, 0xEE, 0x79 };
        // Defaults shown at start-up: zero is the first entry or the minimum of every control.
        public byte[] bufCFGInit = new byte[0x34A];
        public byte[] bufFMInit = new byte[773];
        public byte[] bufVFOInit = VFOInit();

        public Encoding gbk = Encoding.GetEncoding("GBK");
        public Encoding utf8 = Encoding.UTF8;

        public CommPort Comm;
        public FormRead FormRead;
        public FormWrite FormWrite;

        public int flgLanguage = 2;     // 0 and 1 are the Chinese messages, 2 English
        public int flgComState;         // 2 read, 3 write, 5 boot picture
        /// <summary>
        /// cntRecv counts the reply bytes gathered so far, and ASKLenth is the reply length that
        /// Comm_DataReceived waits for.
        /// </summary>
        public int cntRecv, ASKLenth, addrFlash, WriteAddr;
        /// <summary>
        /// TimerSend counts 10 ms timer ticks since the last send; past 300 the reply is treated as
        /// late.
        /// </summary>
        public int cntProgress, maxWriteProgress, TimerSend;
        public bool flagSend, flgWriteASK, flgCommCompleted, flgChangePW, flagFollow, flgCloseWrite;

        public MainForm()
        {
            // InitializeComponent must run first, because it makes the lists and the combo boxes
            // whose items RecordToRow and RowToRecord use.
            InitializeComponent();
            // Repainting is held while the rows are added; 1026 covers the 1024 channel rows and
            // the two VFO rows.
            listChannel.BeginUpdate();
            DrawCHList(1026);
            listChannel.EndUpdate();
            DrawDTMFList(20);
            DrawFMList(16);
            DataToPanel(false);
        }

        // VFO-A on 145.00000 MHz and VFO-B on 435.00000 MHz, every other field zero.
        private static byte[] VFOInit()
        {
            byte[] buf = new byte[96];
            // Offset 5 is a record's RX frequency and offset 9 its TX frequency; the second record
            // starts at byte 48.
            PutLong(buf, 5, 4, 14500000);
            PutLong(buf, 9, 4, 14500000);
            PutLong(buf, 48 + 5, 4, 43500000);
            PutLong(buf, 48 + 9, 4, 43500000);
            return buf;
        }

        public byte ArraySum(byte[] buf, int start, int count)
        {
            // Adds count bytes from start and keeps the low 8 bits, e.g. 0xF0 + 0x20 = 0x110 gives
            // 0x10; count 0 gives 0.
            int sum = 0;
            for (int i = start; i < start + count; i++)
                sum += buf[i];
            return (byte)(sum & 0xff);
        }

        public bool ArrayCompare(byte[] a, int aStart, byte[] b, int bStart, int count)
        {
            for (int i = 0; i < count; i++)
            {
                if (a[aStart + i] != b[bStart + i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A copy of count bytes from start in which the 0xFF padding becomes 0, which the
        /// callers strip after decoding.
        /// </summary>
        public byte[] CopyArrayToString(byte[] buf, int start, int count)
        {
            byte[] temp = new byte[count];
            for (int i = 0; i < count; i++)
                temp[i] = buf[start + i] == 0xff ? (byte)0 : buf[start + i];
            return temp;
        }

        // Shows the startup text in an RGB565 colour.
        public void ChangeColor(int rgb565)
        {
            // Each field is scaled to 0..255: 0xF800 gives red 31 * 255 / 31 = 255 with green and
            // blue 0.
            txtStart.ForeColor = Color.FromArgb(((rgb565 >> 11) & 0x1f) * 255 / 31,
                ((rgb565 >> 5) & 0x3f) * 255 / 63, (rgb565 & 0x1f) * 255 / 31);
        }

        // Text and password bytes: the text's GBK bytes, cut or padded with 0xFF to the field.
        public void TextToBytes(string text, byte[] buf, int start, int count)
        {
            // Short text is padded, so "AB" into four bytes gives 41 42 FF FF; longer text is cut
            // at count bytes.
            byte[] temps = gbk.GetBytes(text);
            for (int i = 0; i < count; i++)
                buf[start + i] = i < temps.Length ? temps[i] : (byte)0xff;
        }

        private static int GetLong(byte[] buf, int start, int count)
        {
            int value = 0;
            // Little-endian: the last byte is shifted in first, so A0 40 DD 00 with count 4 gives
            // 0x00DD40A0 = 14500000.
            for (int i = count - 1; i >= 0; i--)
                value = (value << 8) + buf[start + i];
            return value;
        }

        private static void PutLong(byte[] buf, int start, int count, int value)
        {
            // Byte i takes bits 8i..8i+7 of value, the inverse of GetLong; the -1 that TextToFreq
            // returns is written as all 0xFF.
            for (int i = 0; i < count; i++)
                buf[start + i] = (byte)((value >> (8 * i)) & 0xff);
        }

        #region Channel records
        public void SetChInfo(int i)
        {
            RecordToRow(bufAll, i * 48, i);
        }

        public void SetVFOChInfo(int n)
        {
            RecordToRow(bufCFG, 1024 + n * 48, 1024 + n);
        }

        public void ClearSingleCH(int i)
        {
            // Only the record is cleared; the row keeps its cells until SetChInfo redraws it.
            for (int j = 0; j < 48; j++)
                bufAll[i * 48 + j] = bufClear[j];
        }

        public void SaveAllChannel()
        {
            // Covers the channel rows only; SaveVFO saves the VFO rows.
            for (int i = 0; i < 1024; i++)
                RowToRecord(i, bufAll, i * 48);
        }

        public void SaveVFO(int n)
        {
            RowToRecord(1024 + n, bufCFG, 1024 + n * 48);
        }

        private void RecordToRow(byte[] buf, int p, int row)
        {
            bool empty00 = true, emptyFF = true;
            // Bytes 5..12 hold the RX and TX frequencies; all eight 0x00 or all 0xFF marks an
            // empty record and blanks the row.
            for (int j = 5; j < 13; j++)
            {
                empty00 &= buf[p + j] == 0x00;
                emptyFF &= buf[p + j] == 0xff;
            }
            if (empty00 || emptyFF)
            {
                ClearCHRow(row);
                return;
            }
            ListViewItem.ListViewSubItemCollection cells = listChannel.Items[row].SubItems;
            cells[2].Text = FreqToText(GetLong(buf, p + 5, 4));
            cells[3].Text = ToneToText(GetLong(buf, p + 13, 2));
            cells[4].Text = FreqToText(GetLong(buf, p + 9, 4));
            cells[5].Text = ToneToText(GetLong(buf, p + 15, 2));
            // Bit fields are: byte 1 low nibble scramble; byte 2 bit 6 power, bits 0..5 TOT; byte
            // 3 bit 7 scan, bits 3..4 TX priority, bits 0..2 tail tone; byte 4 bits 6..7 band,
            // 4..5 AM/FM, 1..3 CT/DCS select. A value past a list's end shows as an empty cell.
            cells[6].Text = ItemText(cboxPower, (buf[p + 2] >> 6) & 1);
            cells[7].Text = ItemText(cboxBand, buf[p + 4] >> 6);
            cells[8].Text = ItemText(cboxScan, buf[p + 3] >> 7);
            cells[9].Text = ItemText(cboxTXPriority, (buf[p + 3] >> 3) & 3);
            cells[10].Text = ItemText(cboxScramble, buf[p + 1] & 0x0f);
            cells[11].Text = ItemText(cboxTailTone, buf[p + 3] & 7);
            cells[12].Text = ItemText(cboxTOT, buf[p + 2] & 0x3f);
            cells[13].Text = ItemText(cboxCTDCSelet, (buf[p + 4] >> 1) & 7);
            // Bytes 26..28 are the mute code, shown as six hex digits, e.g. 00 AB 12 as 12AB00.
            cells[14].Text = GetLong(buf, p + 26, 3).ToString("X6");
            cells[15].Text = utf8.GetString(Encoding.Convert(gbk, utf8, CopyArrayToString(buf, p + 32, 16))).Replace("\0", "");
            cells[16].Text = ItemText(cboxAMFM, (buf[p + 4] >> 4) & 3);
        }

        // Writes a row into its record; the bytes and bits the row does not show are kept.
        private void RowToRecord(int row, byte[] buf, int p)
        {
            ListViewItem.ListViewSubItemCollection cells = listChannel.Items[row].SubItems;
            // An empty RX frequency cell means an unused channel, so the whole record becomes
            // bufClear.
            if (cells[2].Text == "")
            {
                for (int j = 0; j < 48; j++)
                    buf[p + j] = bufClear[j];
                return;
            }
            PutLong(buf, p + 5, 4, TextToFreq(cells[2].Text));
            PutLong(buf, p + 13, 2, TextToTone(cells[3].Text));
            PutLong(buf, p + 9, 4, TextToFreq(cells[4].Text));
            PutLong(buf, p + 15, 2, TextToTone(cells[5].Text));
            // Each byte keeps the bits outside the row's fields: the high nibble of byte 1, bit 7
            // of byte 2, bits 5..6 of byte 3 and bit 0 of byte 4.
            buf[p + 1] = (byte)((buf[p + 1] & 0xf0) | ItemIndex(cboxScramble, cells[10].Text));
            buf[p + 2] = (byte)((buf[p + 2] & 0x80) | (ItemIndex(cboxPower, cells[6].Text) << 6)
                | ItemIndex(cboxTOT, cells[12].Text));
            buf[p + 3] = (byte)((buf[p + 3] & 0x60) | (ItemIndex(cboxScan, cells[8].Text) << 7)
                | (ItemIndex(cboxTXPriority, cells[9].Text) << 3) | ItemIndex(cboxTailTone, cells[11].Text));
            buf[p + 4] = (byte)((buf[p + 4] & 0x01) | (ItemIndex(cboxBand, cells[7].Text) << 6)
                | (ItemIndex(cboxAMFM, cells[16].Text) << 4) | (ItemIndex(cboxCTDCSelet, cells[13].Text) << 1));
            int code = 0;
            // Each character of the code, left-padded to six, shifts in one 4-bit digit from
            // CheckASCII, so the first character becomes the top digit.
            foreach (char c in cells[14].Text.PadLeft(6, '0'))
                code = (code << 4) + CheckASCII(c);
            PutLong(buf, p + 26, 3, code);
            TextToBytes(cells[15].Text, buf, p + 32, 16);
        }

        private static string ItemText(ComboBox cbox, int index)
        {
            return index < cbox.Items.Count ? cbox.Items[index].ToString() : "";
        }

        private static int ItemIndex(ComboBox cbox, string text)
        {
            // Text not in the list (IndexOf gives -1) maps to index 0, the first item.
            return Math.Max(cbox.Items.IndexOf(text), 0);
        }

        // A frequency in units of 10 Hz shown in MHz, e.g. 43997500 as 439.97500.
        public static string FreqToText(int freq)
        {
            return (freq / 100000) + "." + (freq % 100000).ToString("00000");
        }

        // The units of 10 Hz of a frequency in MHz, or -1 when the text is not a frequency.
        public static int TextToFreq(string text)
        {
            decimal mhz;
            // Only digits and a point are accepted, in the invariant culture so the separator is
            // '.' in every locale; values outside 0 < MHz < 10000 also give -1.
            if (!decimal.TryParse(text, System.Globalization.NumberStyles.AllowDecimalPoint,
                System.Globalization.CultureInfo.InvariantCulture, out mhz) || mhz <= 0 || mhz >= 10000)
                return -1;
            // Extra digits are rounded: 145.000004 gives 14500000.4, stored as 14500000.
            return (int)Math.Round(mhz * 100000);
        }

        // Off (0xFFFF or 0), CTCSS 0x1000 + tenths of Hz, DCS 0x2000 / inverted 0x3000 + the octal code.
        public static string ToneToText(int tone)
        {
            // The low 12 bits hold the value and the top 4 the kind: 0x1375 is CTCSS 885, shown as
            // 88.5, and 0x2013 is DCS 19, octal 23, shown as D023N.
            int code = tone & 0x0fff;
            switch (tone >> 12)
            {
                case 1:
                    return (code / 10) + "." + (code % 10);
                case 2:
                    return "D" + Convert.ToString(code, 8).PadLeft(3, '0') + "N";
                case 3:
                    return "D" + Convert.ToString(code, 8).PadLeft(3, '0') + "I";
                default:
                    return "Off";
            }
        }

        public static int TextToTone(string text)
        {
            // A five-character D code takes its three octal digits, so D023I gives 0x3000 + 19 =
            // 0x3013. Off and empty give 0. Other text loses its point, so 88.5 gives 0x1000 +
            // 885.
            if (text.StartsWith("D") && text.Length == 5)
                return (text.EndsWith("I") ? 0x3000 : 0x2000) + Convert.ToInt32(text.Substring(1, 3), 8);
            if (text == "Off" || text == "")
                return 0;
            return 0x1000 + Convert.ToInt32(text.Replace(".", ""));
        }
        #endregion
    }
}
