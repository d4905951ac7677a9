/*
 * Drives a request and acknowledge exchange over the serial port, deciding after each received
 * reply what to send next according to flgComState. State 2 reads device blocks into bufCFG,
 * bufAll and bufFM, state 3 writes those buffers back (plus bufStartPic when flagFollow is set),
 * and state 5 repeats FillPIC1 until WriteAddr reaches 40. Data packets are 1028 bytes: a command
 * byte, a two-byte big-endian block address, 1024 data bytes and a check byte at index 1027, while
 * acknowledgements are a single 0x06. The shared fields bufRecv, cntRecv, addrFlash and
 * flgWriteASK carry progress from one reply to the next, and cntRecv is zeroed whenever a reply is
 * consumed. An error or the last step sends bufCmdEnd, shows a message in the language chosen by
 * flgLanguage, detaches Comm_DataReceived and closes the port.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.IO.Ports;
using System.Threading;
using Microsoft.Win32;

namespace DM550_NOLCD
{
    #region    /**** 主窗体部分 ****/
    public partial class MainForm : Form
    {
                /// <summary>
                /// Acts on the reply gathered so far in bufRecv, whose length is cntRecv. When no
                /// branch matches the current byte count, for example a 0x52 reply with only 500 of
                /// its 1028 bytes in, the call does nothing and the next byte triggers another
                /// check.
                /// </summary>
                public void RevDateOperation()
        {
            // Values other than 2, 3 and 5 match no case, so the reply is ignored.
            switch (flgComState)
            {
                case 2:
                    #region 数据校验
                    
                    // A lone byte that is neither 0x06 nor the 0x52 that opens a data reply is
                    // taken as a refusal, and the whole read is abandoned.
                    if (bufRecv[0] != 0x06 && bufRecv[0] != 0x52 && cntRecv == 1)
                    {
                        cntRecv = 0;
                        // The end command goes out while the port is still open, ahead of the
                        // message and of Close.
                        Comm.Write(bufCmdEnd, 0, bufCmdEnd.Length);
                        // Control.Invoke runs the delegate on the form's UI thread and blocks
                        // until it returns, so the handler is only detached after the user
                        // dismisses the modal message box.
                        this.Invoke(new EventHandler(delegate
                        {
                            if (flgLanguage == 0)
                                MessageBox.Show("通信错误！");
                            else if (flgLanguage == 1)
                                MessageBox.Show("通信錯誤！");
                            else
                                MessageBox.Show("Communication Error!");
                        }));
                        // Detaching the handler stops any later bytes from re-entering this state
                        // machine before the port closes.
                        Comm.DataReceived -= new SerialDataReceivedEventHandler(Comm_DataReceived);
                        Comm.Close();
                    }
                    else if (bufRecv[0] == 0x06 && cntRecv == 1)
                    {
                        // The device has acknowledged the start of reading. The first block
                        // requested is 0x0008, whose reply carries the password, and addrFlash is
                        // zeroed here and set to 0x0009 once that block passes.
                        cntRecv = 0;
                        flgWriteASK = false;
                        addrFlash = 0x000;
                        bufSend[0] = 0x52;
                        bufSend[1] = 0x00;
                        bufSend[2] = 0x08;
                        // The trailing byte is written by hand and equals the sum of the three
                        // before it: 0x52 + 0x00 + 0x08 = 0x5A.
                        bufSend[3] = 0x5A;
                        // A data reply is 0x0404 = 1028 bytes: 1 command byte, 2 address bytes,
                        // 1024 data bytes and 1 check byte.
                        ASKLenth = 0x0404;
                        // A threshold of 1 raises DataReceived for every byte, so cntRecv can be
                        // tested as the reply builds up.
                        Comm.ReceivedBytesThreshold = 1;
                        Comm.Write(bufSend, 0, 4);
                        Thread.Sleep(1);
                        // Every four-byte request in this method is followed by setting flagSend
                        // and zeroing TimerSend.
                        flagSend = true;
                        TimerSend = 0;
                    }
                    else if (bufRecv[0] == 0x52 && cntRecv == 0x0404)
                    {
                        // cntProgress rises by one for each complete 1028-byte block received.
                        cntRecv = 0;
                        cntProgress++;
                        {
                            // Byte 1027 must equal ArraySum over bytes 0 to 1026. On a mismatch
                            // the read stops at once, with no retry of the block.
                            if (bufRecv[1027] != ArraySum(bufRecv, 0, 1027))
                            {
                                Comm.Write(bufCmdEnd, 0, bufCmdEnd.Length);
                                this.Invoke(new EventHandler(delegate
                                {
                                    // Re-enabling the read button lets the user start over after
                                    // the failure.
                                    FormRead.btnRead.Enabled = true;
                                    if (flgLanguage == 0)
                                        MessageBox.Show("数据校验出错！");
                                    else if (flgLanguage == 1)
                                        MessageBox.Show("數據校驗出錯！");
                                    else
                                        MessageBox.Show("Data Error!");
                                }));
                                Comm.DataReceived -= new SerialDataReceivedEventHandler(Comm_DataReceived);
                                Comm.Close();
                            }
                            else if (bufRecv[1] == 0x00 && bufRecv[2] == 0x08)
                            {
                                #region  数据解包
                                // Bytes 3 to 14 of block 0x0008 hold the 12-byte password,
                                // compared with bufOld.
                                if (!ArrayCompare(bufOld, 0, bufRecv, 3, 12))
                                {
                                    Comm.Write(bufCmdEnd, 0, bufCmdEnd.Length);
                                    this.Invoke(new EventHandler(delegate
                                    {
                                        FormRead.btnRead.Enabled = true;
                                        if (flgLanguage == 0)
                                            MessageBox.Show("密码错误！");
                                        else if (flgLanguage == 1)
                                            MessageBox.Show("密碼錯誤！");
                                        else
                                            MessageBox.Show("Password Error!");
                                    }));
                                    Comm.DataReceived -= new SerialDataReceivedEventHandler(Comm_DataReceived);
                                    Thread.Sleep(10);
                                    Comm.Close();
                                }
                                else    //把校验提取的数据装进去
                                {
                                    // The password block 0x0008 fills bufCFG[0..1023], and blocks
                                    // 0x0009 to 0x000B are appended after it.
                                    for (int i = 0; i < 1024; i++)
                                    {
                                        bufCFG[i] = bufRecv[3 + i];
                                    }
                                    // From here on the reply's own address bytes are only checked
                                    // for 0x0008. Every other block is filed under addrFlash, the
                                    // block last requested.
                                    addrFlash = 0x0009; //下一包
                                    bufSend[0] = 0x52;
                                    bufSend[1] = (byte)((addrFlash >> 8) & 0xff);
                                    bufSend[2] = (byte)(addrFlash & 0xff);
                                    // The check byte is the ArraySum of command and address, the
                                    // same rule the device's replies follow at index 1027.
                                    bufSend[3] = ArraySum(bufSend, 0, 3);
                                    ASKLenth = 0x0404;
                                    Comm.ReceivedBytesThreshold = 1;
                                    Comm.Write(bufSend, 0, 4);
                                    Thread.Sleep(1);
                                    flagSend = true;
                                    TimerSend = 0;
                                }
                            #endregion
                            }//校验正确，开始...
                            else
                            {
                                #region 读频及数据包解密
                                // Blocks below 0x000C go to bufCFG at (addrFlash - 8) * 1024. For
                                // example, block 0x000A lands at offset 2048, so bufCFG ends up
                                // holding blocks 0x0008 to 0x000B, 4096 bytes.
                                if (addrFlash < 0x000C)
                                {
                                    for (int i = 0; i < 1024; i++)
                                    {
                                        bufCFG[(addrFlash - 0x0008) * 1024 + i] = bufRecv[3 + i];
                                    }
                                }
                                else if (addrFlash < 0x0040)
                                {
                                    // Blocks 0x0010 to 0x003F fill bufAll at (addrFlash - 0x10) *
                                    // 1024. That makes 48 blocks, with block 0x0012 at offset
                                    // 2048.
                                    for (int i = 0; i < 1024; i++)
                                    {
                                        bufAll[(addrFlash - 0x0010) * 1024 + i] = bufRecv[3 + i];
                                    }
                                }
                                else if (addrFlash == 0x0358)    //1
                                {
                                    // Only block 0x0358 reaches bufFM, and it lands at offset 0.
                                    for (int i = 0; i < 1024; i++)
                                    {
                                        bufFM[(addrFlash - 0x0358) * 1024 + i] = bufRecv[3 + i];
                                    }
                                }
                                // After 0x000B the sequence skips 0x000C to 0x000F, and after
                                // 0x003F it jumps straight to 0x0358. A read therefore requests 4
                                // + 48 + 1 = 53 blocks.
                                if (addrFlash == 0x000B)	//下一包
                                {
                                    addrFlash = 0x10;
                                }
                                else if (addrFlash == 0x003F)	//下一包
                                {
                                    addrFlash = 0x0358;
                                }
                                else addrFlash++;
                                // Storing block 0x0358 moves addrFlash to 0x0359, which ends the
                                // read. No request is sent for 0x0359.
                                if (addrFlash >= 0x000359)
                                {
                                    Comm.Write(bufCmdEnd, 0, bufCmdEnd.Length);
                                    // flgCommCompleted is set before the UI work, together with
                                    // the end command.
                                    flgCommCompleted = true;
                                    this.Invoke(new EventHandler(delegate
                                    {
                                        FormRead.labread.Visible = true;
                                        FormRead.prgRead.Value = FormRead.prgRead.Maximum;
                                        // DataToPanel(true) runs on the UI thread after the
                                        // progress bar is filled and before FormRead closes.
                                        DataToPanel(true);
                                        FormRead.Close();
                                    }));
                                    // This message box is shown from the thread running this
                                    // method, after the Invoke block has returned.
                                    if (flgLanguage == 0)
                                        MessageBox.Show("读频完成");
                                    else if (flgLanguage == 1)
                                        MessageBox.Show("讀頻完成");
                                    else
                                        MessageBox.Show("Completed");
                                    Thread.Sleep(10);
                                    Comm.DataReceived -= new SerialDataReceivedEventHandler(Comm_DataReceived);
                                    Comm.Close();
                                }
                                else
                                {
                                    // Otherwise the next block is requested: 0x52, the high and
                                    // low bytes of addrFlash, then ArraySum of those three.
                                    bufSend[0] = 0x52;
                                    bufSend[1] = (byte)((addrFlash >> 8) & 0xff);
                                    bufSend[2] = (byte)(addrFlash & 0xff);
                                    bufSend[3] = ArraySum(bufSend, 0, 3);
                                    ASKLenth = 0x0404;
                                    Comm.ReceivedBytesThreshold = 1;
                                    Comm.Write(bufSend, 0, 4);
                                    Thread.Sleep(1);
                                    flagSend = true;
                                    TimerSend = 0;
                                }
                                #endregion
                            }
                        }
                    }
                    #endregion
                    break;
                // Writing starts with a handshake that reads block 0x0000 and then the password
                // block 0x0008. After that, data packets with commands 0x90, 0x91, 0x99 and 0x9A
                // are sent, each answered by one 0x06.
                case 3:
                    #region 校验
                    // This is the same single-byte rejection test as in reading.
                    if (bufRecv[0] != 0x06 && bufRecv[0] != 0x52 && cntRecv == 1)
                    {
                        cntRecv = 0;
                        Comm.Write(bufCmdEnd, 0, bufCmdEnd.Length);
                        this.Invoke(new EventHandler(delegate
                        {
                            if (flgLanguage == 0)
                                MessageBox.Show("通信错误！");
                            else if (flgLanguage == 1)
                                MessageBox.Show("通信錯誤！");
                            else
                                MessageBox.Show("Communication Error!");
                        }));
                        Comm.DataReceived -= new SerialDataReceivedEventHandler(Comm_DataReceived);
                        Comm.Close();
                    }
                    else if (bufRecv[0] == 0x06 && cntRecv == 1)
                    {
                        cntRecv = 0;
                        // When flgWriteASK is true, this 0x06 answers the opening of the exchange
                        // rather than a data packet, so block 0x0000 is requested next.
                        if (flgWriteASK == true)//回首包：密码
                        {
                            #region 密码
                            addrFlash = 0x000;
                            bufSend[0] = 0x52;
                            bufSend[1] = 0x00;
                            bufSend[2] = 0x00;
                            // The check byte here is 0x52 + 0x00 + 0x00 = 0x52.
                            bufSend[3] = 0x52;
                            ASKLenth = 0x0404;//TX密码
                            // Unlike the other requests, the threshold is 1028, so DataReceived
                            // waits until a whole reply's worth of bytes is buffered.
                            Comm.ReceivedBytesThreshold = 1028;
                            Comm.Write(bufSend, 0, 4);
                            Thread.Sleep(1);
                            flagSend = true;
                            TimerSend = 0;
                            #endregion
                        }//回密码
                        else
                        {
                            #region 下传数据
                            // Each acknowledged data packet moves addrFlash on by one. Packet 0
                            // was sent from the password branch below, so this sequence starts at
                            // 1.
                            addrFlash++;
                            // Packets 1 to 3 send bufCFG blocks 1 to 3 under command 0x90 at
                            // addresses 1 to 3. For example, addrFlash 2 sends bufCFG offset 2048.
                            if (addrFlash < 0x004)
                            {
                                bufSend[0] = 0x90;
                                bufSend[1] = (byte)((addrFlash >> 8) & 0xff);
                                bufSend[2] = (byte)(addrFlash & 0xff);
                                for (int i = 0; i < 1024; i++)
                                {
                                    bufSend[3 + i] = bufCFG[addrFlash * 1024 + i];
                                }
                                bufSend[1027] = ArraySum(bufSend, 0, 1027);
                                ASKLenth = 0x01;
                                Comm.ReceivedBytesThreshold = 1;
                                cntProgress++;
                                // Each data packet is sent whole: 0x404 = 1028 bytes, with the
                                // check byte at index 1027.
                                Comm.Write(bufSend, 0, 0x404);
                            }
                            else if (addrFlash < 0x0034)
                            {
                                // When addrFlash is 0x04 to 0x33, the 48 bufAll blocks go out as
                                // 0x91 with the address rebased to 0 to 47. For example, addrFlash
                                // 0x06 sends bufAll offset 2048 at address 2.
                                bufSend[0] = 0x91;
                                bufSend[1] = (byte)(((addrFlash - 0x04) >> 8) & 0xff);
                                bufSend[2] = (byte)((addrFlash - 0x04) & 0xff);
                                for (int i = 0; i < 1024; i++)
                                {
                                    bufSend[3 + i] = bufAll[(addrFlash - 0x04) * 1024 + i];
                                    
                                }
                                bufSend[1027] = ArraySum(bufSend, 0, 1027);
                                ASKLenth = 0x01;
                                Comm.ReceivedBytesThreshold = 1;
                                cntProgress++;
                                Comm.Write(bufSend, 0, 0x404);
                            }
                            else if (addrFlash < 0x0035)//1
                            {
                                // addrFlash 0x34 sends the single bufFM block as 0x99 at address
                                // 0.
                                bufSend[0] = 0x99;
                                bufSend[1] = (byte)(((addrFlash - 0x34) >> 8) & 0xff);
                                bufSend[2] = (byte)((addrFlash - 0x34) & 0xff);
                                for (int i = 0; i < 1024; i++)
                                {
                                    bufSend[3 + i] = bufFM[(addrFlash - 0x34) * 1024 + i];
                                }
                                bufSend[1027] = ArraySum(bufSend, 0, 1027);
                                ASKLenth = 0x01;
                                Comm.ReceivedBytesThreshold = 1;
                                cntProgress++;
                                Comm.Write(bufSend, 0, 0x404);
                            }
                            else if (flagFollow == true && addrFlash < 0x005D)//跟随开机画面（40）
                            {
                                // With flagFollow set, addrFlash 0x35 to 0x5C sends 40 bufStartPic
                                // blocks as 0x9A at addresses 0 to 39.
                                bufSend[0] = 0x9a;
                                bufSend[1] = (byte)(((addrFlash - 0x35) >> 8) & 0xff);
                                bufSend[2] = (byte)((addrFlash - 0x35) & 0xff);
                                for (int i = 0; i < 1024; i++)
                                {
                                    bufSend[3 + i] = bufStartPic[(addrFlash - 0x35) * 1024 + i];

                                }
                                bufSend[1027] = ArraySum(bufSend, 0, 1027);
                                ASKLenth = 0x01;
                                Comm.ReceivedBytesThreshold = 1;
                                cntProgress++;
                                Comm.Write(bufSend, 0, 0x404);
                            }
                            
                            // The end test runs after the send branches. Without flagFollow, the
                            // ack of the 0x99 packet leaves addrFlash at 0x35 and writing finishes
                            // after 53 packets counting packet 0. With flagFollow, the ack of the
                            // last 0x9A packet brings it to 0x5D, after 93 packets.
                            if ((flagFollow == false && addrFlash >= 0x0035) || (flagFollow == true && addrFlash >= 0x005D))
                            {
                                Comm.DataReceived -= new SerialDataReceivedEventHandler(Comm_DataReceived);
                                Comm.Write(bufCmdEnd, 0, bufCmdEnd.Length);
                                // cntProgress is set straight to maxWriteProgress rather than left
                                // at the number of packets counted.
                                cntProgress = maxWriteProgress;
                                flgCommCompleted = true;
                                Thread.Sleep(10);
                                Comm.DataReceived -= new SerialDataReceivedEventHandler(Comm_DataReceived);
                                Comm.Close();
                                this.Invoke(new EventHandler(delegate
                                {
                                    if (flgLanguage == 0)
                                        MessageBox.Show("写频完成！");
                                    else if (flgLanguage == 1)
                                        MessageBox.Show("寫頻完成！");
                                    else
                                        MessageBox.Show("Completed!");
                                    // FormWrite is closed, and its button re-enabled, only when
                                    // flgCloseWrite is already set. Otherwise the form stays open
                                    // after the message.
                                    if (flgCloseWrite == true)
                                    {
                                        flgCloseWrite = true;
                                        FormWrite.btnWrite.Enabled = true;
                                        FormWrite.Close();
                                    }
                                }));
                            }
                            #endregion
                        }//数据包
                    }
                    else if (bufRecv[0] == 0x52 && cntRecv == 1028)
                    {
                        cntRecv = 0;
                        {
                            // A corrupt reply to either handshake request ends writing before any
                            // data packet has been sent.
                            if (bufRecv[1027] != ArraySum(bufRecv, 0, 1027))//位置按写频的来
                            {
                                Comm.Write(bufCmdEnd, 0, bufCmdEnd.Length);
                                this.Invoke(new EventHandler(delegate
                                {
                                    if (flgLanguage == 0)
                                        MessageBox.Show("数据校验出错！");
                                    else if (flgLanguage == 1)
                                        MessageBox.Show("數據校驗出錯！");
                                    else
                                        MessageBox.Show("Data Error!");
                                }));
                                Comm.DataReceived -= new SerialDataReceivedEventHandler(Comm_DataReceived);
                                Comm.Close();
                            }
                            else if (bufRecv[1] == 0x00 && bufRecv[2] == 0x00)//检验正确三个字节是0
                            {
                                // Block 0x0000 is only checked for its sum and address, and its
                                // data is not kept. Clearing flgWriteASK makes later 0x06 bytes
                                // count as data acknowledgements, and block 0x0008 is then
                                // requested exactly as in reading.
                                flgWriteASK = false;
                                addrFlash = 0x000;
                                bufSend[0] = 0x52;
                                bufSend[1] = 0x00;
                                bufSend[2] = 0x08;
                                bufSend[3] = 0x5A;
                                ASKLenth = 0x0404;
                                Comm.ReceivedBytesThreshold = 1;
                                Comm.Write(bufSend, 0, 4);
                                Thread.Sleep(1);
                                flagSend = true;
                                TimerSend = 0;
                            }
                            else if (bufRecv[1] == 0x00 && bufRecv[2] == 0x08)
                            {
                                #region  密码校验，数据合成
                                // Same password rule as reading: the 12 bytes must match bufOld.
                                if (!ArrayCompare(bufOld, 0, bufRecv, 3, 12))
                                {
                                    // Here the handler is detached before the end command is
                                    // written. As in the read branch, no further reply reaches
                                    // this method.
                                    Comm.DataReceived -= new SerialDataReceivedEventHandler(Comm_DataReceived);
                                    Comm.Write(bufCmdEnd, 0, bufCmdEnd.Length);
                                    this.Invoke(new EventHandler(delegate
                                    {
                                        FormWrite.btnWrite.Enabled = true;
                                        if (flgLanguage == 0)
                                            MessageBox.Show("密码错误！");
                                        else if (flgLanguage == 1)
                                            MessageBox.Show("密碼錯誤！");
                                        else
                                            MessageBox.Show("Password Error!");
                                    }));
                                    Thread.Sleep(10);
                                    Comm.Close();
                                }
                                else
                                {
                                    // Packet 0 is bufCFG block 0, the block that reading fills
                                    // from device block 0x0008. It is sent as 0x90 at address 0,
                                    // with its first 12 bytes set to the password.
                                    addrFlash = 0x000;
                                    bufSend[0] = 0x90;
                                    bufSend[1] = (byte)((addrFlash >> 8) & 0xff);
                                    bufSend[2] = (byte)(addrFlash & 0xff);
                                    for (int i = 0; i < 12; i++)
                                    {
                                        // With flgChangePW set, bufNew becomes the stored
                                        // password. Otherwise the password just read back from the
                                        // device is written again unchanged.
                                        if (flgChangePW == true)
                                            bufCFG[i] = bufNew[i];
                                        else
                                            bufCFG[i] = bufRecv[3 + i];
                                    }
                                    // Bytes 14 and 15 are forced to 0xFF, while bytes 12 and 13
                                    // keep whatever bufCFG already held.
                                    for (int i = 14; i < 16; i++)
                                        bufCFG[i] = 0xff;
                                    for (int i = 0; i < 1024; i++)
                                    {
                                        bufSend[3 + i] = bufCFG[i];
                                    }
                                    bufSend[1027] = ArraySum(bufSend, 0, 1027);
                                    // The answer to a data packet is one byte, which is handled by
                                    // the 0x06 branch above that sends the next packet.
                                    ASKLenth = 0x01;
                                    Comm.ReceivedBytesThreshold = 1;
                                    cntProgress++;
                                    Comm.Write(bufSend, 0, 0x404);
                                }
                                #endregion
                            }
                        }//写频
                    }
                    #endregion
                    break;

                case 5:
                    #region 写三门门区
                    // Only the first byte is examined here, with no length check. Anything other
                    // than 0x06 ends the exchange as a communication error.
                    if (bufRecv[0] == 0x06)
                    {
                        cntRecv = 0;
                        // Each 0x06 calls FillPIC1 and advances WriteAddr while it is below 40.
                        // Once it reaches 40, the next 0x06 finishes instead.
                        if (WriteAddr < 40)
                        {
                            FillPIC1();
                            WriteAddr++;
                            this.Invoke(new EventHandler(delegate
                            {
                                // labCntPIC shows WriteAddr after it has been advanced, updated on
                                // the UI thread.
                                labCntPIC.Text = WriteAddr.ToString();
                            }));
                        }
                        else
                        {
                            Comm.Write(bufCmdEnd, 0, bufCmdEnd.Length);
                            this.Invoke(new EventHandler(delegate
                            {
                                if (flgLanguage == 0)
                                    MessageBox.Show("写入完成！");
                                else if (flgLanguage == 1)
                                    MessageBox.Show("寫入完成！");
                                else
                                    MessageBox.Show("Completed!");
                                // BtnWritePIC is re-enabled both here on completion and in the
                                // error branch below.
                                BtnWritePIC.Enabled = true;
                            }));
                            Comm.DataReceived -= new SerialDataReceivedEventHandler(Comm_DataReceived);
                            Comm.Close();
                        }

                    }
                    else
                    {

                        cntRecv = 0;
                        Comm.Write(bufCmdEnd, 0, bufCmdEnd.Length);
                        this.Invoke(new EventHandler(delegate
                        {
                            if (flgLanguage == 0)
                                MessageBox.Show("通信错误！");
                            else if (flgLanguage == 1)
                                MessageBox.Show("通信錯誤！");
                            else
                                MessageBox.Show("Communication Error!");
                            BtnWritePIC.Enabled = true;
                        }));
                        Comm.DataReceived -= new SerialDataReceivedEventHandler(Comm_DataReceived);
                        Comm.Close();
                    }
                    #endregion
                    break;
            }
        }
        
        
        private void mbtnLanguage_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 释放所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose call, when disposing is true.
            // base.Dispose runs either way.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


    }
    #endregion

}
