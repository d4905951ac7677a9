using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;

namespace DM550_NOLCD
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        public MenuStrip menuMain;
        public ToolStripMenuItem mbtnRead, mbtnWrite;
        public ComboBox cboxCom;
        public TextBox txtOld, txtNew;
        public CheckBox chboxChangePW;
        public TabControl tabMain;
        public TabPage tabChannel, tabDTMF, tabFM;
        public Timer timerCom;

        public CheckBox chboxStartPIC, chboxStartBeep, chboxStartupLab, chboxStartPW, chboxAPO, chboxSPTT;
        public NumericUpDown numColor, numStartLine, numStartColume, numHour, numMinute, numSecond, numCHA, numCHB;
        public NumericUpDown numStart1, numEnd1, numStart2, numEnd2, numStart3, numEnd3, numStart4, numEnd4;
        public NumericUpDown numTone, numSQ, numTXMIC, numRXSPK, numVOXTH, numGlitch, numDTMFGain, numDecodeTH;
        public TextBox txtStartPW, txtStart, txtName;
        public ComboBox cboxTProtect, cboxVoicePrompt, cboxKeyBeep, cboxKeyLock, cboxLockTimer, cboxLEDTimer, cboxSaveMode;
        public ComboBox cboxSaveStart, cboxMenuTimer, cboxDW, cboxTalkaround, cboxAlarmType, cboxTXPri, cboxMainPTT, cboxStep;
        public ComboBox cboxMainRange, cboxWorkModeA, cboxDisModeA, cboxWorkModeB, cboxDisModeB;
        public ComboBox cboxLock1, cboxLock2, cboxLock3, cboxLock4, cboxScanDir, cboxScanMode, cboxScanReturn, cboxScanDwell;
        public ComboBox cboxVoiceDet, cboxRSSIDet, cboxFS1S, cboxFS1L, cboxFS2S, cboxFS2L;
        public ComboBox cboxKey0, cboxKey1, cboxKey2, cboxKey3, cboxKey4, cboxKey5, cboxKey6, cboxKey7, cboxKey8, cboxKey9;
        public ComboBox cbox6or8, cboxTXStartBeep, cboxRogerBeep, cboxVOX, cboxVOXDelay, cboxDetectRange, cboxRelayDelay;
        public ComboBox cboxSendDelay, cboxSendDuration, cboxSendInterval, cboxSendMode, cboxSendSelect, cboxDTMFDis;
        public ComboBox cboxRemote, cboxCalTime, cboxFMMode, cboxFMStandby, cboxFMArea, cboxFMCH, cboxFMScan;

        public ListView listChannel, listDTMF, listFM;
        public TextBox txtRxFreq, txtTxFreq, textMuteCode, textCHName, txtDTMFCode, txtFMArea;
        public ComboBox cboxRxSub, cboxTxSub, cboxPower, cboxBand, cboxScan, cboxTXPriority, cboxScramble;
        public ComboBox cboxTailTone, cboxTOT, cboxCTDCSelet, cboxAMFM;
        public NumericUpDown numFM1, numFM2, numFM3, numFM4, numFM5, numFM6, numFM7, numFM8;
        public NumericUpDown numFM9, numFM10, numFM11, numFM12, numFM13, numFM14, numFM15, numFM16;
        public Control[] chEditors;
        public NumericUpDown[] numFMs;

        public PictureBox picStart;
        public Button btnOpenPIC, BtnWritePIC;
        public Label labCntPIC;

        // The settings controls of one tab flow into this panel, a caption beside each control.
        private FlowLayoutPanel flowSet;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            string[] offOn = { "Off", "On" };
            List<string> timerItems = new List<string>(Seq("Off", 5, 10, 5, "{0}"));
            timerItems.AddRange(Seq(null, 15, 600, 15, "{0}"));
            string[] timer = timerItems.ToArray();
            string[] keyFun = { "None", "Monitor", "H/L Power", "Dual Standby", "TX Priority", "Scanning",
                "Backlight On-off", "Roger Beep", "FM Radio", "Talkaround", "Alarm", "Freq Detect", "CTC/DCS Scan",
                "Send Single Tone" };
            string[] lock3 = { "Unlock", "RX Only", "Lock" };

            Text = "DM550 Programming";
            ClientSize = new Size(1100, 720);
            StartPosition = FormStartPosition.CenterScreen;

            menuMain = new MenuStrip();
            mbtnRead = new ToolStripMenuItem("Read");
            mbtnWrite = new ToolStripMenuItem("Write");
            menuMain.Items.AddRange(new ToolStripItem[] { mbtnRead, mbtnWrite });

            FlowLayoutPanel flowTop = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            flowSet = flowTop;
            cboxCom = Cbox("Port", SerialPortNames());
            cboxCom.DropDownStyle = ComboBoxStyle.DropDown;
            cboxCom.Width = 160;
            txtOld = Txt("Password", 12);
            chboxChangePW = Chbox("New password");
            txtNew = new TextBox { MaxLength = 12, Width = 120 };
            flowTop.Controls.Add(txtNew);

            tabMain = new TabControl { Dock = DockStyle.Fill };

            Tab("Settings");
            chboxStartPIC = Chbox("Show boot picture");
            cboxTProtect = Cbox("TX protect", offOn);
            chboxStartBeep = Chbox("Startup beep");
            chboxStartupLab = Chbox("Startup text");
            numColor = Num("Text colour", 0, 65535);
            numStartLine = Num("Text line", 0, 127);
            numStartColume = Num("Text column", 0, 159);
            chboxStartPW = Chbox("Startup password");
            txtStartPW = Txt("Startup password", 16);
            txtStart = Txt("Startup text", 32);
            txtName = Txt("Radio name", 16);
            cboxVoicePrompt = Cbox("Voice prompt", offOn);
            cboxKeyBeep = Cbox("Key beep", offOn);
            cboxKeyLock = Cbox("Key lock", offOn);
            cboxLockTimer = Cbox("Lock timer", timer);
            cboxLEDTimer = Cbox("Backlight timer", timer);
            cboxSaveMode = Cbox("Battery save", "Off", "1:1", "1:2", "1:3");
            cboxSaveStart = Cbox("Save start", Seq(null, 0, 200, 1, "{0}"));
            cboxMenuTimer = Cbox("Menu timer", timer);
            cboxDW = Cbox("Dual watch", offOn);
            cboxTalkaround = Cbox("Talkaround", "Off", "Talkaround", "Reverse Freq");
            cboxAlarmType = Cbox("Alarm type", "Local", "Remote", "Local+Remote");
            chboxAPO = Chbox("Auto power off");
            numHour = Num("Power off hours", 0, 9999);
            numMinute = Num("Power off minutes", 0, 59);
            numSecond = Num("Power off seconds", 0, 59);
            cboxTXPri = Cbox("TX priority", "Edit", "Busy");
            cboxMainPTT = Cbox("Main PTT", "Area A", "Main Area");
            cboxStep = Cbox("Step", "0.01K", "0.02K", "0.03K", "0.05K", "0.10K", "0.25K", "0.50K", "1.25K", "2.50K",
                "5.00K", "6.25K", "8.33K", "10.0K", "12.5K", "20.0K", "25.0K", "50.0K", "100K", "500K", "1M", "5M");
            cboxMainRange = Cbox("Main area", "A", "B");
            cboxWorkModeA = Cbox("Work mode A", "Freq Mode", "CH Mode");
            cboxDisModeA = Cbox("Display A", "Channel", "Freq", "Alias");
            numCHA = Num("Channel A", 1, 1024);
            cboxWorkModeB = Cbox("Work mode B", "Freq Mode", "CH Mode");
            cboxDisModeB = Cbox("Display B", "Channel", "Freq", "Alias");
            numCHB = Num("Channel B", 1, 1024);
            cboxLock1 = Cbox("Range 1", lock3);
            numStart1 = Num("Range 1 from MHz", 0, 1000);
            numEnd1 = Num("Range 1 to MHz", 0, 1000);
            cboxLock2 = Cbox("Range 2", lock3);
            numStart2 = Num("Range 2 from MHz", 0, 1000);
            numEnd2 = Num("Range 2 to MHz", 0, 1000);
            cboxLock3 = Cbox("Range 3", lock3);
            numStart3 = Num("Range 3 from MHz", 0, 1000);
            numEnd3 = Num("Range 3 to MHz", 0, 1000);
            cboxLock4 = Cbox("Range 4", lock3);
            numStart4 = Num("Range 4 from MHz", 0, 1000);
            numEnd4 = Num("Range 4 to MHz", 0, 1000);
            cboxScanDir = Cbox("Scan direction", "Up", "Down");
            cboxScanMode = Cbox("Scan mode", "CO", "TO", "SE");
            cboxScanReturn = Cbox("Scan return", "Original CH", "Current CH");
            cboxScanDwell = Cbox("Scan dwell", Seq(null, 0, 30, 1, "{0}"));
            cboxVoiceDet = Cbox("Voice detect", Seq(null, 0, 30, 1, "{0}"));
            cboxRSSIDet = Cbox("RSSI detect", Seq(null, 0, 30, 1, "{0}"));

            Tab("Keys and audio");
            cboxFS1S = Cbox("FS1 short", keyFun);
            cboxFS1L = Cbox("FS1 long", keyFun);
            cboxFS2S = Cbox("FS2 short", keyFun);
            cboxFS2L = Cbox("FS2 long", keyFun);
            cboxKey0 = Cbox("Key 0", keyFun);
            cboxKey1 = Cbox("Key 1", keyFun);
            cboxKey2 = Cbox("Key 2", keyFun);
            cboxKey3 = Cbox("Key 3", keyFun);
            cboxKey4 = Cbox("Key 4", keyFun);
            cboxKey5 = Cbox("Key 5", keyFun);
            cboxKey6 = Cbox("Key 6", keyFun);
            cboxKey7 = Cbox("Key 7", keyFun);
            cboxKey8 = Cbox("Key 8", keyFun);
            cboxKey9 = Cbox("Key 9", keyFun);
            chboxSPTT = Chbox("Single PTT");
            cbox6or8 = Cbox("Code digits", "6 digits", "8 digits");
            numTone = Num("Tone Hz", 0, 20000);
            numSQ = Num("Squelch", 0, 10);
            numTXMIC = Num("TX mic gain", 0, 31);
            numRXSPK = Num("RX speaker gain", 0, 63);
            cboxTXStartBeep = Cbox("TX start beep", offOn);
            cboxRogerBeep = Cbox("Roger beep", "Off", "Roger 1", "Roger 2", "MDC1200");
            cboxVOX = Cbox("VOX", offOn);
            numVOXTH = Num("VOX threshold", 0, 245);
            cboxVOXDelay = Cbox("VOX delay", "0.5s", "1.0s", "1.5s", "2.0s", "2.5s", "3.0s");
            cboxDetectRange = Cbox("Detect range", "18-64MHz", "64-136MHz", "136-174MHz", "174-240MHz",
                "240-320MHz", "320-400MHz", "400-480MHz", "480-560MHz", "560-620MHz", "840-920MHz", "920-1000MHz");
            cboxRelayDelay = Cbox("Relay delay", Seq("0", 100, 2000, 100, "{0}ms"));
            numGlitch = Num("Glitch", 0, 10);

            tabChannel = Tab("Channels");
            flowSet.Visible = false;
            listChannel = List(tabChannel, "No.", "RX Freq", "RX CTC/DCS", "TX Freq", "TX CTC/DCS", "Power", "Band",
                "Scan", "TX Priority", "Scramble", "Tail Tone", "TOT", "CT/DCS Select", "Mute Code", "Name", "AM/FM");
            string[] tones = Tones();
            txtRxFreq = Editor(tabChannel, new TextBox { MaxLength = 10 });
            cboxRxSub = Editor(tabChannel, Items(tones));
            txtTxFreq = Editor(tabChannel, new TextBox { MaxLength = 10 });
            cboxTxSub = Editor(tabChannel, Items(tones));
            cboxPower = Editor(tabChannel, Items("Low", "High"));
            cboxBand = Editor(tabChannel, Items("Wide", "Narrow"));
            cboxScan = Editor(tabChannel, Items("Del", "Add"));
            cboxTXPriority = Editor(tabChannel, Items("Allow TX", "Channel Free", "CTC/DCS Idle"));
            cboxScramble = Editor(tabChannel, Items(Seq("Off", 1, 8, 1, "{0}")));
            cboxTailTone = Editor(tabChannel, Items("Off", "55Hz No Shift", "120 Shift", "180 Shift", "240 Shift"));
            cboxTOT = Editor(tabChannel, Items(timer));
            cboxCTDCSelet = Editor(tabChannel, Items("Standard", "Encrypt 1", "Encrypt 2", "Encrypt 3", "Mute Code"));
            textMuteCode = Editor(tabChannel, new TextBox { MaxLength = 6 });
            textCHName = Editor(tabChannel, new TextBox { MaxLength = 16 });
            cboxAMFM = Editor(tabChannel, Items("FM", "AM", "SSB"));
            chEditors = new Control[] { txtRxFreq, cboxRxSub, txtTxFreq, cboxTxSub, cboxPower, cboxBand, cboxScan,
                cboxTXPriority, cboxScramble, cboxTailTone, cboxTOT, cboxCTDCSelet, textMuteCode, textCHName, cboxAMFM };

            tabDTMF = Tab("DTMF");
            flowSet.Dock = DockStyle.Top;
            flowSet.Height = 132;
            cboxSendDelay = Cbox("Send delay", Seq("0", 100, 2000, 100, "{0}ms"));
            cboxSendDuration = Cbox("Send duration", Seq(null, 30, 200, 10, "{0}ms"));
            cboxSendInterval = Cbox("Send interval", Seq(null, 30, 200, 10, "{0}ms"));
            cboxSendMode = Cbox("Send mode", "Off", "TX Begin", "TX End", "Begin And End");
            cboxSendSelect = Cbox("Send code", Seq(null, 1, 20, 1, "DTMF-{0}"));
            cboxDTMFDis = Cbox("DTMF display", offOn);
            numDTMFGain = Num("DTMF gain", 0, 127);
            numDecodeTH = Num("Decode threshold", 0, 63);
            cboxRemote = Cbox("Remote control", offOn);
            cboxCalTime = Cbox("Call time", Seq(null, 0, 30, 1, "{0}"));
            listDTMF = List(tabDTMF, "No.", "Name", "Code");
            txtDTMFCode = Editor(tabDTMF, new TextBox { MaxLength = 14 });

            tabFM = Tab("FM");
            flowSet.Dock = DockStyle.Top;
            flowSet.Height = 72;
            cboxFMMode = Cbox("FM mode", "Freq", "CH");
            cboxFMStandby = Cbox("FM standby", offOn);
            cboxFMArea = Cbox("FM area", Seq(null, 1, 16, 1, "{0}"));
            cboxFMCH = Cbox("FM channel", Seq(null, 1, 16, 1, "{0}"));
            cboxFMScan = Cbox("FM scan", offOn);
            List<string> fmCols = new List<string> { "No.", "Area name" };
            fmCols.AddRange(Seq(null, 1, 16, 1, "Freq {0}"));
            listFM = List(tabFM, fmCols.ToArray());
            txtFMArea = Editor(tabFM, new TextBox { MaxLength = 16 });
            numFMs = new NumericUpDown[16];
            for (int i = 0; i < 16; i++)
                numFMs[i] = Editor(tabFM, new NumericUpDown { Maximum = 999.9M, DecimalPlaces = 1, Increment = 0.1M });
            numFM1 = numFMs[0]; numFM2 = numFMs[1]; numFM3 = numFMs[2]; numFM4 = numFMs[3];
            numFM5 = numFMs[4]; numFM6 = numFMs[5]; numFM7 = numFMs[6]; numFM8 = numFMs[7];
            numFM9 = numFMs[8]; numFM10 = numFMs[9]; numFM11 = numFMs[10]; numFM12 = numFMs[11];
            numFM13 = numFMs[12]; numFM14 = numFMs[13]; numFM15 = numFMs[14]; numFM16 = numFMs[15];

            Tab("Boot picture");
            picStart = new PictureBox { Size = new Size(160, 128), BorderStyle = BorderStyle.FixedSingle, BackColor = Color.Black };
            flowSet.Controls.Add(picStart);
            btnOpenPIC = new Button { Text = "Open picture", AutoSize = true };
            BtnWritePIC = new Button { Text = "Write picture", AutoSize = true };
            labCntPIC = new Label { Text = "0", AutoSize = true, Margin = new Padding(3, 8, 3, 3) };
            flowSet.Controls.AddRange(new Control[] { btnOpenPIC, BtnWritePIC, labCntPIC });

            Controls.Add(tabMain);
            Controls.Add(flowTop);
            Controls.Add(menuMain);
            MainMenuStrip = menuMain;

            Comm = new CommPort { BaudRate = 115200, DataBits = 8, Parity = Parity.None, StopBits = StopBits.One };
            components.Add(Comm);
            FormRead = new FormRead();
            FormWrite = new FormWrite();
            timerCom = new Timer(components) { Interval = 10 };
            timerCom.Tick += timerCom_Tick;
            timerCom.Start();
            mbtnRead.Click += mbtnRead_Click;
            mbtnWrite.Click += mbtnWrite_Click;
            FormRead.btnRead.Click += btnRead_Click;
            FormWrite.btnWrite.Click += btnWrite_Click;
            btnOpenPIC.Click += btnOpenPIC_Click;
            BtnWritePIC.Click += BtnWritePIC_Click;
        }

        private static string[] SerialPortNames()
        {
            try { return System.IO.Ports.SerialPort.GetPortNames(); }
            catch { return new string[0]; }
        }

        // The options from, from + step ... to, each in format, after an optional first entry.
        private static string[] Seq(string first, int from, int to, int step, string format)
        {
            List<string> items = new List<string>();
            if (first != null)
                items.Add(first);
            for (int i = from; i <= to; i += step)
                items.Add(string.Format(format, i));
            return items.ToArray();
        }

        // Off, then the 50 CTCSS tones, the 105 DCS codes and the same codes inverted.
        private static string[] Tones()
        {
            string[] dcs = ("023 025 026 031 032 036 043 047 051 053 054 065 071 072 073 074 114 115 116 122 125 131 132 "
                + "134 143 145 152 155 156 162 165 172 174 205 212 223 225 226 243 244 245 246 251 252 255 261 263 265 "
                + "266 271 274 306 311 315 325 331 332 343 346 351 356 364 365 371 411 412 413 423 431 432 445 446 452 "
                + "454 455 462 464 465 466 503 506 516 523 526 532 546 565 606 612 624 627 631 632 654 662 664 703 712 "
                + "723 731 732 734 743 754").Split(' ');
            List<string> items = new List<string> { "Off" };
            items.AddRange(("67.0 69.3 71.9 74.4 77.0 79.7 82.5 85.4 88.5 91.5 94.8 97.4 100.0 103.5 107.2 110.9 114.8 "
                + "118.8 123.0 127.3 131.8 136.5 141.3 146.2 151.4 156.7 159.8 162.2 165.5 167.9 171.3 173.8 177.3 "
                + "179.9 183.5 186.2 189.9 192.8 196.6 199.5 203.5 206.5 210.7 218.1 225.7 229.1 233.6 241.8 250.3 "
                + "254.1").Split(' '));
            foreach (string code in dcs)
                items.Add("D" + code + "N");
            foreach (string code in dcs)
                items.Add("D" + code + "I");
            return items.ToArray();
        }

        private TabPage Tab(string caption)
        {
            TabPage tab = new TabPage(caption);
            flowSet = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
            tab.Controls.Add(flowSet);
            tabMain.TabPages.Add(tab);
            return tab;
        }

        // A caption and its control side by side, kept together when the panel wraps.
        private T Add<T>(string caption, T c) where T : Control
        {
            Panel cell = new Panel { Size = new Size(270, 28), Margin = new Padding(2) };
            Label lab = new Label { Text = caption, Location = new Point(0, 5), Size = new Size(128, 20), TextAlign = ContentAlignment.MiddleRight };
            c.Location = new Point(132, 2);
            if (c.Width > 130 || c is CheckBox)
                c.Width = 130;
            cell.Controls.Add(lab);
            cell.Controls.Add(c);
            flowSet.Controls.Add(cell);
            return c;
        }

        private ComboBox Cbox(string caption, params string[] items)
        {
            return Add(caption, Items(items));
        }

        private static ComboBox Items(params string[] items)
        {
            ComboBox cbox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 130 };
            cbox.Items.AddRange(items);
            if (items.Length > 0)
                cbox.SelectedIndex = 0;
            return cbox;
        }

        private NumericUpDown Num(string caption, int min, int max)
        {
            return Add(caption, new NumericUpDown { Minimum = min, Maximum = max, Width = 130 });
        }

        private CheckBox Chbox(string caption)
        {
            return Add("", new CheckBox { Text = caption });
        }

        private TextBox Txt(string caption, int maxLength)
        {
            return Add(caption, new TextBox { MaxLength = maxLength, Width = 130 });
        }

        // A list that fills its tab below the tab's settings; column 0 is hidden.
        private ListView List(TabPage tab, params string[] headers)
        {
            ListView list = new ListView { View = View.Details, FullRowSelect = true, GridLines = true, Dock = DockStyle.Fill, HideSelection = false };
            list.Columns.Add("", 0);
            foreach (string header in headers)
                list.Columns.Add(header, header == "No." ? 50 : 80);
            list.MouseClick += list_MouseClick;
            tab.Controls.Add(list);
            list.BringToFront();
            return list;
        }

        // A per-cell editor: hidden until a click on its column, done when left or on Enter.
        private T Editor<T>(TabPage tab, T c) where T : Control
        {
            c.Visible = false;
            c.Leave += editor_Leave;
            c.KeyDown += editor_KeyDown;
            tab.Controls.Add(c);
            return c;
        }
    }
}
