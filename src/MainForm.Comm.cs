using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace DM550_NOLCD
{
    public partial class MainForm : Form
    {
        private bool flgTick;   // the session timer's tick runs, perhaps with a message box open

        private void mbtnRead_Click(object sender, EventArgs e)
        {
            FormRead.labread.Visible = false;
            cntProgress = 0;
            FormRead.ShowDialog(this);
        }

        private void mbtnWrite_Click(object sender, EventArgs e)
        {
            cntProgress = 0;
            FormWrite.ShowDialog(this);
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            FormRead.btnRead.Enabled = false;
            flgComState = 2;
            cntProgress = 0;
            TextToBytes(txtOld.Text, bufOld, 0, 12);
            StartSession();
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            FormWrite.btnWrite.Enabled = false;
            SaveData();
            flgComState = 3;
            flgWriteASK = true;
            flgCloseWrite = true;
            TextToBytes(txtOld.Text, bufOld, 0, 12);
            flgChangePW = chboxChangePW.Checked;
            TextToBytes(txtNew.Text, bufNew, 0, 12);
            flagFollow = chboxStartPIC.Checked;
            maxWriteProgress = flagFollow ? 93 : 53;
            FormWrite.prgWrite.Maximum = maxWriteProgress;
            cntProgress = 0;
            StartSession();
        }

        /// <summary>
        /// Opens the port named in cboxCom and sends the start command; RevDateOperation takes
        /// its one-byte answer.
        /// </summary>
        private void StartSession()
        {
            flgCommCompleted = false;
            try
            {
                Comm.PortName = cboxCom.Text;
                Comm.Open();
            }
            catch
            {
                if (flgLanguage == 0)
                    MessageBox.Show("通信错误！");
                else if (flgLanguage == 1)
                    MessageBox.Show("通信錯誤！");
                else
                    MessageBox.Show("Communication Error!");
                return;
            }
            if (!CommPort.flgMono)
                Comm.DataReceived += new SerialDataReceivedEventHandler(Comm_DataReceived);
            Comm.DiscardInBuffer();
            cntRecv = 0;
            ASKLenth = 1;
            Comm.Write(bufCmdStart, 0, bufCmdStart.Length);
            flagSend = true;
            TimerSend = 0;
        }

        /// <summary>
        /// The session's clock: hands received bytes on under Mono, ends a session whose reply
        /// is 3 s late as the radio's refusal would, and shows the progress.
        /// </summary>
        private void timerCom_Tick(object sender, EventArgs e)
        {
            if (flgTick)
                return;
            flgTick = true;
            try
            {
                if (CommPort.flgMono && Comm.IsOpen && Comm.BytesToRead > 0)
                    Comm_DataReceived(Comm, null);
                if (flagSend && Comm.IsOpen && ++TimerSend > 300)
                {
                    flagSend = false;
                    bufRecv[0] = 0x15;
                    cntRecv = 1;
                    RevDateOperation();
                }
                if (!Comm.IsOpen)
                {
                    FormRead.btnRead.Enabled = true;
                    FormWrite.btnWrite.Enabled = true;
                    BtnWritePIC.Enabled = true;
                }
                if (FormRead.Visible)
                    FormRead.prgRead.Value = Math.Min(cntProgress, FormRead.prgRead.Maximum);
                if (FormWrite.Visible)
                    FormWrite.prgWrite.Value = Math.Min(cntProgress, maxWriteProgress);
            }
            finally
            {
                flgTick = false;
            }
        }

        /// <summary>
        /// Adds what the port holds to bufRecv, up to ASKLenth bytes, and hands a complete reply
        /// to RevDateOperation.
        /// </summary>
        public void Comm_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            int cnt = Math.Min(Comm.BytesToRead, ASKLenth - cntRecv);
            if (cnt > 0)
                cntRecv += Comm.Read(bufRecv, cntRecv, cnt);
            if (cntRecv >= ASKLenth)
            {
                flagSend = false;
                RevDateOperation();
            }
        }

        /// <summary>
        /// Sends block WriteAddr of bufStartPic as a 0x9A frame and awaits its one-byte answer.
        /// </summary>
        public void FillPIC1()
        {
            bufSend[0] = 0x9a;
            bufSend[1] = (byte)((WriteAddr >> 8) & 0xff);
            bufSend[2] = (byte)(WriteAddr & 0xff);
            for (int i = 0; i < 1024; i++)
                bufSend[3 + i] = bufStartPic[WriteAddr * 1024 + i];
            bufSend[1027] = ArraySum(bufSend, 0, 1027);
            ASKLenth = 0x01;
            Comm.ReceivedBytesThreshold = 1;
            Comm.Write(bufSend, 0, 0x404);
            flagSend = true;
            TimerSend = 0;
        }
    }

    /// <summary>
    /// The serial port. Mono's SerialPort throws NotImplementedException on
    /// ReceivedBytesThreshold, which only paces DataReceived, an event Mono never raises: there
    /// the value is kept and not passed on.
    /// </summary>
    public class CommPort : SerialPort
    {
        // Mono never raises DataReceived: there the session timer hands the bytes on.
        public static readonly bool flgMono = Type.GetType("Mono.Runtime") != null;
        private int cntThreshold = 1;

        public new int ReceivedBytesThreshold
        {
            get { return flgMono ? cntThreshold : base.ReceivedBytesThreshold; }
            set
            {
                if (flgMono)
                    cntThreshold = value;
                else
                    base.ReceivedBytesThreshold = value;
            }
        }
    }
}
