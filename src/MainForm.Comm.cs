using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace DM550_NOLCD
{
    public partial class MainForm : Form
    {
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
}
