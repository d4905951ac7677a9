/*
 * Moves radio settings between raw byte buffers and the form's controls. DataToPanel copies either
 * the loaded bufCFG and bufFM or the init buffers into working arrays, refreshes the channel and
 * VFO rows, and then decodes fixed byte offsets into check boxes, combo boxes, numeric boxes and
 * list cells. SaveData encodes the same controls back into bufCFG and bufFM at the same offsets,
 * then calls SaveAllChannel and SaveVFO. Multi-byte numbers are little-endian, and text fields are
 * fixed-size and converted between the gbk and utf8 encodings. The Draw list methods build the
 * ListView rows whose sub-item positions the other methods index, so those rows must exist before
 * DataToPanel, SaveData or ClearCHRow use them.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;

namespace DM550_NOLCD
{
	public partial class MainForm : Form
    {
        /// <summary>
        /// Hides every inline editor control and puts it back in a blank state: text boxes get
        /// empty text and combo boxes return to their first entry, so none of them keeps a value
        /// from an earlier edit once hidden.
        /// </summary>
        public void HideControl()
        {
            txtRxFreq.Visible = false;
            txtRxFreq.Text = "";
            cboxRxSub.Visible = false;
            cboxRxSub.SelectedIndex = 0;
            txtTxFreq.Visible = false;
            txtTxFreq.Text = "";
            cboxTxSub.Visible = false;
            cboxTxSub.SelectedIndex = 0;
            cboxPower.Visible = false;
            cboxPower.SelectedIndex = 0;
            cboxBand.Visible = false;
            cboxBand.SelectedIndex = 0;
            cboxScan.Visible = false;
            cboxScan.SelectedIndex = 0;
            cboxTXPriority.Visible = false;
            cboxTXPriority.SelectedIndex = 0;
            cboxScramble.Visible = false;
            cboxScramble.SelectedIndex = 0;
            cboxTailTone.Visible = false;
            cboxTailTone.SelectedIndex = 0;
            cboxTOT.Visible = false;
            cboxTOT.SelectedIndex = 0;
            cboxCTDCSelet.Visible = false;
            cboxCTDCSelet.SelectedIndex = 0;
            textMuteCode.Visible = false;
            textMuteCode.Text = "";
            textCHName.Visible = false;
            textCHName.Text = "";
            cboxAMFM.Visible = false;
            cboxAMFM.SelectedIndex = 0;
            txtDTMFCode.Visible = false;
            txtDTMFCode.Text = "";
            txtFMArea.Visible = false;
            txtFMArea.Text = "";

            // The sixteen numFM controls are only hidden; unlike the controls above, their Value
            // is left unchanged.
            numFM1.Visible = false;
            numFM2.Visible = false;
            numFM3.Visible = false;
            numFM4.Visible = false;
            numFM5.Visible = false;
            numFM6.Visible = false;
            numFM7.Visible = false;
            numFM8.Visible = false;
            numFM9.Visible = false;
            numFM10.Visible = false;
            numFM11.Visible = false;
            numFM12.Visible = false;
            numFM13.Visible = false;
            numFM14.Visible = false;
            numFM15.Visible = false;
            numFM16.Visible = false;
        }
        //clear list
        public void ClearCHRow(int channo)
        {
            // Blanks sub-items 2 to 16 of one channel row. The row's Text and sub-item 1 (the
            // number or VFO label set by DrawCHList) stay in place. Index 16 is the last one
            // because DrawCHList adds 16 sub-items after the Text. channo must be an existing row
            // index, or the Items indexer throws.
            for (int i = 2; i < 17; i++)
                listChannel.Items[channo].SubItems[i].Text = "";
        }
        /// <summary>
        /// With flag true, shows the data already held in bufCFG and bufFM and refreshes all
        /// channel rows through SetChInfo. With flag false, loads the init defaults and clears all
        /// channel rows. Both paths then call SetVFOChInfo for 0 and 1 and decode the working
        /// copies into the settings controls, the DTMF list and the FM list.
        /// </summary>
        public void DataToPanel(bool flag)
        {
            // Working copies sized to the full config block (4096 bytes) and FM block (1024
            // bytes). The decode below reads only these copies, so the clamps applied further down
            // never change bufCFG or bufFM.
            byte[] cfgTmp = new byte[4096];
            byte[] fmTmp = new byte[1024];

            int tempLong = 0;
            int i;

            if (flag)
            {
                for (i = 0; i < 4096; i++)
                    cfgTmp[i] = bufCFG[i];
                // Only the first 773 bytes of bufFM are used: 5 setting bytes plus 16 FM groups of
                // 48 bytes (5 + 16 * 48 = 773). The rest of fmTmp stays zero.
                for (i = 0; i < 773; i++)
                    fmTmp[i] = bufFM[i];
                // Refreshes every channel row, 0 to 1023, before any settings are decoded.
                for (i = 0; i < 1024; i++)
                    SetChInfo(i);
            }
            else
            {
                // bufClear is set to all 0xff before the ClearSingleCH calls below run.
                for (i = 0; i < bufClear.Length; i++)
                    bufClear[i] = 0xff;
                // Writes the 96 default VFO bytes into bufCFG at offset 1024 (0x400). This goes
                // into the live buffer, not the working copy, and happens before SetVFOChInfo is
                // called for both VFOs.
                for (i = 0; i < 96; i++)
                    bufCFG[1024 + i] = bufVFOInit[i];
                // Defaults come from bufCFGInit and bufFMInit. Each must fit its working copy
                // (4096 and 1024 bytes), because these copies run outside the try block.
                for (i = 0; i < bufCFGInit.Length; i++)
                    cfgTmp[i] = bufCFGInit[i];
                for (i = 0; i < bufFMInit.Length; i++)
                    fmTmp[i] = bufFMInit[i];
                // For all 1024 channels, the list row is blanked and the channel is also passed to
                // ClearSingleCH.
                for (i = 0; i < 1024; i++)
                {
                    ClearCHRow(i);
                    ClearSingleCH(i);
                }
            }
            SetVFOChInfo(0);
            SetVFOChInfo(1);
            #region AddressOFFSET 0x1010500 Setting
            // Any exception while decoding stops the decode at that point and shows one error
            // message. Examples are a stored byte larger than a combo box's item count, which
            // makes SelectedIndex throw, or a value outside a NumericUpDown's range. Controls set
            // before the failure keep their new values.
            try
            {
                // Flag bytes: zero means unchecked and any other value means checked. SaveData
                // writes them back as exactly 0 or 1.
                if (cfgTmp[0x010] == 0)
                    chboxStartPIC.CheckState = CheckState.Unchecked;
                else
                    chboxStartPIC.CheckState = CheckState.Checked;
                cboxTProtect.SelectedIndex = cfgTmp[0x011];
                if (cfgTmp[0x013] == 0)
                    chboxStartBeep.CheckState = CheckState.Unchecked;
                else
                    chboxStartBeep.CheckState = CheckState.Checked;
                if (cfgTmp[0x014] == 0)
                    chboxStartupLab.CheckState = CheckState.Unchecked;
                else
                    chboxStartupLab.CheckState = CheckState.Checked;
                // Two-byte values are little-endian, with the higher offset holding the high byte.
                // For example, 0x015 = 0x34 and 0x016 = 0x12 give (0x12 << 8) + 0x34 = 0x1234 =
                // 4660.
                tempLong = cfgTmp[0x016];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x015];//Color
                numColor.Value = tempLong;
                // The decoded colour value is passed to ChangeColor after numColor has been set.
                ChangeColor(tempLong);

                tempLong = cfgTmp[0x018];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x017];
                numStartLine.Value = tempLong;
                tempLong = cfgTmp[0x01A];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x019];
                numStartColume.Value = tempLong;
                if (cfgTmp[0x01B] == 0)
                    chboxStartPW.CheckState = CheckState.Unchecked;
                else
                    chboxStartPW.CheckState = CheckState.Checked;
                // Text fields have fixed sizes: 16 bytes at 0x01C, 32 at 0x02C and 16 at 0x04C.
                // The bytes are converted from the gbk encoding to utf8, decoded to a string, and
                // stripped of NUL characters.
                byte[] DataLinebytes = CopyArrayToString(cfgTmp, 0x01C, 16);
                DataLinebytes = System.Text.Encoding.Convert(gbk, utf8, DataLinebytes);
                string dataTemp = utf8.GetString(DataLinebytes);
                dataTemp = dataTemp.Replace("\0", "");
                txtStartPW.Text = dataTemp;
                byte[] DataPWdbytes = CopyArrayToString(cfgTmp, 0x02C, 32);
                DataPWdbytes = System.Text.Encoding.Convert(gbk, utf8, DataPWdbytes);
                dataTemp = utf8.GetString(DataPWdbytes);
                dataTemp = dataTemp.Replace("\0", "");
                txtStart.Text = dataTemp;
                byte[] DataNamebytes = CopyArrayToString(cfgTmp, 0x04C, 16);
                DataNamebytes = System.Text.Encoding.Convert(gbk, utf8, DataNamebytes);
                dataTemp = utf8.GetString(DataNamebytes);
                dataTemp = dataTemp.Replace("\0", "");
                txtName.Text = dataTemp;

                // Combo boxes take the stored byte directly as SelectedIndex, so the item order in
                // each box must match the stored values.
                cboxVoicePrompt.SelectedIndex = cfgTmp[0x05C];
                cboxKeyBeep.SelectedIndex = cfgTmp[0x05D];
                cboxKeyLock.SelectedIndex = cfgTmp[0x05E];
                cboxLockTimer.SelectedIndex = cfgTmp[0x05F];

                cboxLEDTimer.SelectedIndex = cfgTmp[0x062];
                cboxSaveMode.SelectedIndex = cfgTmp[0x063];
                cboxSaveStart.SelectedIndex = cfgTmp[0x064];
                cboxMenuTimer.SelectedIndex = cfgTmp[0x065];
                cboxDW.SelectedIndex = cfgTmp[0x066];
                cboxTalkaround.SelectedIndex = cfgTmp[0x067];
                cboxAlarmType.SelectedIndex = cfgTmp[0x068];
                if (cfgTmp[0x069] == 0)
                    chboxAPO.CheckState = CheckState.Unchecked;
                else
                    chboxAPO.CheckState = CheckState.Checked;
                // Bytes 0x06A to 0x06D form a four-byte little-endian count of seconds, which is
                // split into hours, minutes and seconds. For example, 3725 gives 3725 / 3600 = 1
                // h, 125 / 60 = 2 min and 5 s.
                tempLong = cfgTmp[0x06D];
                tempLong <<= 8;
                tempLong += cfgTmp[0x06C];
                tempLong <<= 8;
                tempLong += cfgTmp[0x06B];
                tempLong <<= 8;
                tempLong += cfgTmp[0x06A];
                numHour.Value = tempLong / 3600;
                numMinute.Value = (tempLong % 3600) / 60;
                numSecond.Value = tempLong % 60;

                cboxTXPri.SelectedIndex = cfgTmp[0x07E];
                cboxMainPTT.SelectedIndex = cfgTmp[0x07F];
                cboxStep.SelectedIndex = cfgTmp[0x080];
                cboxMainRange.SelectedIndex = cfgTmp[0x083];
                cboxWorkModeA.SelectedIndex = cfgTmp[0x084];
                cboxDisModeA.SelectedIndex = cfgTmp[0x085];

                tempLong = cfgTmp[0x088];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x087];
                // The channel number is stored zero-based and shown one-based: a stored 0x0000
                // shows as 1. SaveData subtracts the 1 again.
                numCHA.Value = tempLong + 1;

                cboxWorkModeB.SelectedIndex = cfgTmp[0x089];
                cboxDisModeB.SelectedIndex = cfgTmp[0x08A];

                tempLong = cfgTmp[0x08D];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x08C];
                numCHB.Value = tempLong + 1;

                cboxLock1.SelectedIndex = cfgTmp[0x08E];

                // The four lock ranges share one layout: a selection byte, then a two-byte start
                // and a two-byte end. That is five bytes per range, running from 0x08E to 0x0A1.
                tempLong = cfgTmp[0x090];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x08F];
                numStart1.Value = tempLong;

                tempLong = cfgTmp[0x092];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x091];
                numEnd1.Value = tempLong;

                cboxLock2.SelectedIndex = cfgTmp[0x093];

                tempLong = cfgTmp[0x095];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x094];
                numStart2.Value = tempLong;

                tempLong = cfgTmp[0x097];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x096];
                numEnd2.Value = tempLong;

                cboxLock3.SelectedIndex = cfgTmp[0x098];

                tempLong = cfgTmp[0x09A];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x099];
                numStart3.Value = tempLong;

                tempLong = cfgTmp[0x09C];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x09B];
                numEnd3.Value = tempLong;

                cboxLock4.SelectedIndex = cfgTmp[0x09D];

                tempLong = cfgTmp[0x09F];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x09E];
                numStart4.Value = tempLong;

                tempLong = cfgTmp[0x0A1];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x0A0];
                numEnd4.Value = tempLong;

                cboxScanDir.SelectedIndex = cfgTmp[0x0A2];
                cboxScanMode.SelectedIndex = cfgTmp[0x0A3];
                cboxScanReturn.SelectedIndex = cfgTmp[0x0A4];
                cboxScanDwell.SelectedIndex = cfgTmp[0x0A5];
                // These two selections are stored as two-byte values, so each combo box index is
                // built from a low and a high byte.
                tempLong = cfgTmp[0x0A7];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x0A6];
                cboxVoiceDet.SelectedIndex = tempLong;
                tempLong = cfgTmp[0x0A9];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x0A8];
                cboxRSSIDet.SelectedIndex = tempLong;

                cboxFS1S.SelectedIndex = cfgTmp[0x0AA];
                cboxFS1L.SelectedIndex = cfgTmp[0x0AB];
                cboxFS2S.SelectedIndex = cfgTmp[0x0AC];
                cboxFS2L.SelectedIndex = cfgTmp[0x0AD];

                cboxKey0.SelectedIndex = cfgTmp[0x0B0];
                cboxKey1.SelectedIndex = cfgTmp[0x0B1];
                cboxKey2.SelectedIndex = cfgTmp[0x0B2];
                cboxKey3.SelectedIndex = cfgTmp[0x0B3];
                cboxKey4.SelectedIndex = cfgTmp[0x0B4];
                cboxKey5.SelectedIndex = cfgTmp[0x0B5];
                cboxKey6.SelectedIndex = cfgTmp[0x0B6];
                cboxKey7.SelectedIndex = cfgTmp[0x0B7];
                cboxKey8.SelectedIndex = cfgTmp[0x0B8];
                cboxKey9.SelectedIndex = cfgTmp[0x0B9];

                if (cfgTmp[0x0E8] == 0)
                    chboxSPTT.CheckState = CheckState.Unchecked;
                else
                    chboxSPTT.CheckState = CheckState.Checked;
                // Values above 1 at 0x0EA are replaced by 0 in the working copy, so a byte such as
                // 0xff selects index 0 instead of being used as an index.
                if (cfgTmp[0x0EA] > 1)
                    cfgTmp[0x0EA] = 0;
                cbox6or8.SelectedIndex = cfgTmp[0x0EA];
                if (cfgTmp[0x0EB] > 1)
                    cfgTmp[0x0EB] = 0;

                tempLong = cfgTmp[0x101];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x100];
                numTone.Value = tempLong;
                numSQ.Value = cfgTmp[0x102];
                numTXMIC.Value = cfgTmp[0x105];
                numRXSPK.Value = cfgTmp[0x106];
                cboxTXStartBeep.SelectedIndex = cfgTmp[0x10B];
                cboxRogerBeep.SelectedIndex = cfgTmp[0x10C];
                cboxVOX.SelectedIndex = cfgTmp[0x10D];
                numVOXTH.Value = cfgTmp[0x10E];
                cboxVOXDelay.SelectedIndex = cfgTmp[0x10F];
                cboxDetectRange.SelectedIndex = cfgTmp[0x110];

                tempLong = cfgTmp[0x112];
                tempLong = tempLong << 8;
                tempLong = tempLong + cfgTmp[0x111];
                cboxRelayDelay.SelectedIndex = tempLong;

                // Glitch values above 10 are shown as 0.
                if (cfgTmp[0x114] > 10)
                    cfgTmp[0x114] = 0;
                numGlitch.Value = cfgTmp[0x114];
                #endregion

                #region AddressOFFSET 0x010E500 Setting
                cboxSendDelay.SelectedIndex = cfgTmp[0x200];
                cboxSendDuration.SelectedIndex = cfgTmp[0x201];
                cboxSendInterval.SelectedIndex = cfgTmp[0x202];
                cboxSendMode.SelectedIndex = cfgTmp[0x203];
                cboxSendSelect.SelectedIndex = cfgTmp[0x204];
                cboxDTMFDis.SelectedIndex = cfgTmp[0x205];
                numDTMFGain.Value = cfgTmp[0x206];
                numDecodeTH.Value = cfgTmp[0x207];
                cboxRemote.SelectedIndex = cfgTmp[0x208];
                cboxCalTime.SelectedIndex = cfgTmp[0x209];
                // Twenty DTMF entries of 16 bytes each start at 0x20A, and byte 15 of each entry
                // holds the code length. Entry 2, for example, starts at 0x20A + 32 = 0x22A, with
                // its length at 0x239. A length above 14, such as 0xff, leaves the cell blank;
                // otherwise exactly that many bytes are decoded.
                for (i = 0; i < 20; i++)
                {
                    tempLong = cfgTmp[0x20A + 16 * i + 15];
                    if (tempLong > 14)
                    {
                        listDTMF.Items[i].SubItems[3].Text = "";
                    }
                    else
                    {
                        byte[] DataTemp = CopyArrayToString(cfgTmp, 0x20A + 16 * i, tempLong);
                        DataTemp = System.Text.Encoding.Convert(gbk, utf8, DataTemp);
                        dataTemp = utf8.GetString(DataTemp);
                        dataTemp = dataTemp.Replace("\0", "");
                        listDTMF.Items[i].SubItems[3].Text = dataTemp;
                    }
                }
                #endregion

                #region FM设置
                // FM block layout: bytes 0 to 4 are settings, then 16 groups of 48 bytes start at
                // offset 5. Each group is a 16-byte name followed by 16 two-byte little-endian
                // frequencies.
                cboxFMMode.SelectedIndex = fmTmp[0];
                cboxFMStandby.SelectedIndex = fmTmp[1];
                cboxFMArea.SelectedIndex = fmTmp[2];
                cboxFMCH.SelectedIndex = fmTmp[3];
                cboxFMScan.SelectedIndex = fmTmp[4];
                for (int p = 0; p < 16; p++)
                {
                    byte[] DataTemp = CopyArrayToString(fmTmp, 5 + 48 * p, 16);
                    DataTemp = System.Text.Encoding.Convert(gbk, utf8, DataTemp);
                    dataTemp = utf8.GetString(DataTemp);
                    dataTemp = dataTemp.Replace("\0", "");
                    listFM.Items[p].SubItems[2].Text = dataTemp;

                    for (i = 0; i < 16; i++)
                    {
                        // Frequency i of group p sits at 5 + 48p + 16 + 2i, low byte first. For
                        // group 1, frequency 0 is at bytes 69 and 70.
                        tempLong = fmTmp[5 + 48 * p + 16 + i * 2 + 1];
                        tempLong <<= 8;
                        tempLong += fmTmp[5 + 48 * p + 16 + i * 2];
                        // The value is padded to four digits, and a point is inserted before the
                        // last digit: 1015 becomes "101.5" and 875 becomes "087.5". SaveData
                        // depends on this five-character form when it parses the cells back.
                        dataTemp = tempLong.ToString("0000");
                        listFM.Items[p].SubItems[3 + i].Text = dataTemp.Substring(0, 3) + '.'
                        + dataTemp.Substring(3, 1);
                    }
                }
                #endregion
            }
            catch
            {
                // flgLanguage 0 and 1 select the simplified and traditional Chinese messages; any
                // other value shows the English one.
                if (flgLanguage == 0)
                    MessageBox.Show("数据异常!");
                else if (flgLanguage == 1)
                    MessageBox.Show("數據異常!");
                else
                    MessageBox.Show("Data Error!");
            }
        }
        /// <summary>
        /// Converts one hexadecimal digit character to its value 0 to 15 and accepts both letter
        /// cases. For example, 'b' gives 0x62 - 0x61 + 0x0a = 11. Any other character returns 0x0F,
        /// the same as 'F', so the result alone cannot tell an invalid character from a real F.
        /// </summary>
        public byte CheckASCII(char asc)
        {
            if ((asc >= '0') && (asc <= '9'))
                return (byte)(asc - 0x30);
            else if ((asc >= 'A') && (asc <= 'F'))
                return (byte)(asc - 0x41 + 0x0a);
            else if ((asc >= 'a') && (asc <= 'f'))
                return (byte)(asc - 0x61 + 0x0a);
            else
                return 0x0f;
        }
        /// <summary>
        /// Encodes the form back into the live bufCFG and bufFM at the offsets DataToPanel reads,
        /// and also writes fixed constants into several reserved bytes. Offsets not written here
        /// keep whatever they already held. Unlike DataToPanel, there is no try block, so a bad
        /// list cell throws to the caller.
        /// </summary>
        public void SaveData()
        {
            int tempLong = 0;
            bufCFG[12] = 0xCD; bufCFG[13] = 0xAB;//芯片识别
            #region AddressOFFSET 0x1010500 Setting
            // Check boxes are written as exactly 0x01 or 0x00.
            if (chboxStartPIC.CheckState == CheckState.Checked)
                bufCFG[0x010] = 0x01;
            else
                bufCFG[0x010] = 0x00;
            bufCFG[0x011] = (byte)cboxTProtect.SelectedIndex;
            if (chboxStartBeep.CheckState == CheckState.Checked)
                bufCFG[0x013] = 0x01;
            else
                bufCFG[0x013] = 0x00;
            if (chboxStartupLab.CheckState == CheckState.Checked)
                bufCFG[0x014] = 0x01;
            else
                bufCFG[0x014] = 0x00;

            // Two-byte fields are split low byte first, mirroring the decode. For example, 4660
            // (0x1234) writes 0x34 to 0x015 and 0x12 to 0x016. Bits above 0xFFFF are dropped by
            // the masks.
            tempLong = (int)numColor.Value;
            bufCFG[0x015] = (byte)(tempLong & 0xff);
            bufCFG[0x016] = (byte)((tempLong >> 8) & 0xff);
            tempLong = (int)numStartLine.Value;
            bufCFG[0x017] = (byte)(tempLong & 0xff);
            bufCFG[0x018] = (byte)((tempLong >> 8) & 0xff);
            tempLong = (int)numStartColume.Value;
            bufCFG[0x019] = (byte)(tempLong & 0xff);
            bufCFG[0x01A] = (byte)((tempLong >> 8) & 0xff);
            if (chboxStartPW.CheckState == CheckState.Checked)
                bufCFG[0x01B] = 0x01;
            else
                bufCFG[0x01B] = 0x00;
            // Text is converted from utf8 to gbk before storing. A shorter result is padded with
            // 0xff to the 16-byte field, and a longer one is cut to its first 16 bytes. For
            // example, a 5-byte text fills 0x01C to 0x020 and 0xff fills 0x021 to 0x02B; empty
            // text gives all 0xff.
            byte[] temps = utf8.GetBytes(txtStartPW.Text);
            temps = System.Text.Encoding.Convert(utf8, gbk, temps);
            if (temps.Length <= 16)
            {
                for (int i = 0; i < temps.Length; i++)
                    bufCFG[0x01C + i] = temps[i];
                for (int i = temps.Length; i < 16; i++)
                    bufCFG[0x01C + i] = 0xff;
            }
            else
            {
                for (int i = 0; i < 16; i++)
                    bufCFG[0x01C + i] = temps[i];
            }
            // The same pad-or-cut rule applies, but to the 32-byte field at 0x02C.
            temps = utf8.GetBytes(txtStart.Text);
            temps = System.Text.Encoding.Convert(utf8, gbk, temps);
            if (temps.Length <= 32)
            {
                for (int i = 0; i < temps.Length; i++)
                    bufCFG[0x02C + i] = temps[i];
                for (int i = temps.Length; i < 32; i++)
                    bufCFG[0x02C + i] = 0xff;
            }
            else
            {
                for (int i = 0; i < 32; i++)
                    bufCFG[0x02C + i] = temps[i];
            }
            temps = utf8.GetBytes(txtName.Text);
            temps = System.Text.Encoding.Convert(utf8, gbk, temps);
            if (temps.Length <= 16)
            {
                for (int i = 0; i < temps.Length; i++)
                    bufCFG[0x04C + i] = temps[i];
                for (int i = temps.Length; i < 16; i++)
                    bufCFG[0x04C + i] = 0xff;
            }
            else
            {
                for (int i = 0; i < 16; i++)
                    bufCFG[0x04C + i] = temps[i];
            }

            bufCFG[0x05C] = (byte)cboxVoicePrompt.SelectedIndex;
            bufCFG[0x05D] = (byte)cboxKeyBeep.SelectedIndex;
            bufCFG[0x05E] = (byte)cboxKeyLock.SelectedIndex;
            bufCFG[0x05F] = (byte)cboxLockTimer.SelectedIndex;

            bufCFG[0x060] = 0x01;//默认为1
            bufCFG[0x061] = 0x04;//默认为4

            bufCFG[0x062] = (byte)cboxLEDTimer.SelectedIndex;
            bufCFG[0x063] = (byte)cboxSaveMode.SelectedIndex;
            bufCFG[0x064] = (byte)cboxSaveStart.SelectedIndex;
            bufCFG[0x065] = (byte)cboxMenuTimer.SelectedIndex;
            bufCFG[0x066] = (byte)cboxDW.SelectedIndex;
            bufCFG[0x067] = (byte)cboxTalkaround.SelectedIndex;
            bufCFG[0x068] = (byte)cboxAlarmType.SelectedIndex;

            if (chboxAPO.CheckState == CheckState.Checked)
                bufCFG[0x069] = 0x01;
            else
                bufCFG[0x069] = 0x00;
            // Hours, minutes and seconds are folded back into seconds as (h * 60 + m) * 60 + s and
            // written as four little-endian bytes. For example, 1 h 2 min 5 s gives 3725 =
            // 0x00000E8D, stored as 0x8D, 0x0E, 0x00, 0x00.
            tempLong = (int)numHour.Value;
            tempLong *= 60;
            tempLong += (int)numMinute.Value;
            tempLong *= 60;
            tempLong += (int)numSecond.Value;
            bufCFG[0x06A] = (byte)(tempLong & 0xff);
            bufCFG[0x06B] = (byte)((tempLong >> 8) & 0xff);
            bufCFG[0x06C] = (byte)((tempLong >> 16) & 0xff);
            bufCFG[0x06D] = (byte)((tempLong >> 24) & 0xff);
            // The twelve bytes after the timer, 0x06E to 0x079, are always written as zero. The
            // same holds further down for 0x086, 0x08B, 0x0AE to 0x0AF, 0x0BA to 0x0C0 and 0x113.
            bufCFG[0x06E] = 0;
            bufCFG[0x06F] = 0;
            bufCFG[0x070] = 0;
            bufCFG[0x071] = 0;
            bufCFG[0x072] = 0;
            bufCFG[0x073] = 0;
            bufCFG[0x074] = 0;
            bufCFG[0x075] = 0;
            bufCFG[0x076] = 0;
            bufCFG[0x077] = 0;
            bufCFG[0x078] = 0;
            bufCFG[0x079] = 0;

            bufCFG[0x07E] = (byte)cboxTXPri.SelectedIndex;
            bufCFG[0x07F] = (byte)cboxMainPTT.SelectedIndex;
            bufCFG[0x080] = (byte)cboxStep.SelectedIndex;
            bufCFG[0x083] = (byte)cboxMainRange.SelectedIndex;
            bufCFG[0x084] = (byte)cboxWorkModeA.SelectedIndex;
            bufCFG[0x085] = (byte)cboxDisModeA.SelectedIndex;
            bufCFG[0x086] = 0;

            // Turns the one-based channel shown back into a zero-based value: channel 1 writes
            // 0x00 and 0x00. The high byte comes from a plain cast of the shifted value.
            tempLong = (int)(numCHA.Value - 1);
            bufCFG[0x087] = (byte)(tempLong & 0xff);
            bufCFG[0x088] = (byte)(tempLong >> 8);

            bufCFG[0x089] = (byte)cboxWorkModeB.SelectedIndex;
            bufCFG[0x08A] = (byte)cboxDisModeB.SelectedIndex;

            bufCFG[0x08B] = 0;

            tempLong = (int)(numCHB.Value - 1);
            bufCFG[0x08C] = (byte)(tempLong & 0xff);
            bufCFG[0x08D] = (byte)(tempLong >> 8);

            bufCFG[0x08E] = (byte)cboxLock1.SelectedIndex;
            tempLong = (int)numStart1.Value;
            bufCFG[0x08F] = (byte)(tempLong & 0xff);
            bufCFG[0x090] = (byte)(tempLong >> 8);
            tempLong = (int)numEnd1.Value;
            bufCFG[0x091] = (byte)(tempLong & 0xff);
            bufCFG[0x092] = (byte)(tempLong >> 8);

            bufCFG[0x093] = (byte)cboxLock2.SelectedIndex;
            tempLong = (int)numStart2.Value;
            bufCFG[0x094] = (byte)(tempLong & 0xff);
            bufCFG[0x095] = (byte)(tempLong >> 8);
            tempLong = (int)numEnd2.Value;
            bufCFG[0x096] = (byte)(tempLong & 0xff);
            bufCFG[0x097] = (byte)(tempLong >> 8);

            bufCFG[0x098] = (byte)cboxLock3.SelectedIndex;
            tempLong = (int)numStart3.Value;
            bufCFG[0x099] = (byte)(tempLong & 0xff);
            bufCFG[0x09A] = (byte)(tempLong >> 8);
            tempLong = (int)numEnd3.Value;
            bufCFG[0x09B] = (byte)(tempLong & 0xff);
            bufCFG[0x09C] = (byte)(tempLong >> 8);

            bufCFG[0x09D] = (byte)cboxLock4.SelectedIndex;
            tempLong = (int)numStart4.Value;
            bufCFG[0x09E] = (byte)(tempLong & 0xff);
            bufCFG[0x09F] = (byte)(tempLong >> 8);
            tempLong = (int)numEnd4.Value;
            bufCFG[0x0A0] = (byte)(tempLong & 0xff);
            bufCFG[0x0A1] = (byte)(tempLong >> 8);

            bufCFG[0x0A2] = (byte)cboxScanDir.SelectedIndex;
            bufCFG[0x0A3] = (byte)cboxScanMode.SelectedIndex;
            bufCFG[0x0A4] = (byte)cboxScanReturn.SelectedIndex;
            bufCFG[0x0A5] = (byte)cboxScanDwell.SelectedIndex;

            tempLong = cboxVoiceDet.SelectedIndex;
            bufCFG[0x0A6] = (byte)(tempLong & 0xff);
            bufCFG[0x0A7] = (byte)(tempLong >> 8);
            tempLong = cboxRSSIDet.SelectedIndex;
            bufCFG[0x0A8] = (byte)(tempLong & 0xff);
            bufCFG[0x0A9] = (byte)(tempLong >> 8);

            bufCFG[0x0AA] = (byte)cboxFS1S.SelectedIndex;
            bufCFG[0x0AB] = (byte)cboxFS1L.SelectedIndex;
            bufCFG[0x0AC] = (byte)cboxFS2S.SelectedIndex;
            bufCFG[0x0AD] = (byte)cboxFS2L.SelectedIndex;
            bufCFG[0x0AE] = 0;
            bufCFG[0x0AF] = 0;

            bufCFG[0x0B0] = (byte)cboxKey0.SelectedIndex;
            bufCFG[0x0B1] = (byte)cboxKey1.SelectedIndex;
            bufCFG[0x0B2] = (byte)cboxKey2.SelectedIndex;
            bufCFG[0x0B3] = (byte)cboxKey3.SelectedIndex;
            bufCFG[0x0B4] = (byte)cboxKey4.SelectedIndex;
            bufCFG[0x0B5] = (byte)cboxKey5.SelectedIndex;
            bufCFG[0x0B6] = (byte)cboxKey6.SelectedIndex;
            bufCFG[0x0B7] = (byte)cboxKey7.SelectedIndex;
            bufCFG[0x0B8] = (byte)cboxKey8.SelectedIndex;
            bufCFG[0x0B9] = (byte)cboxKey9.SelectedIndex;

            bufCFG[0x0BA] = 0;
            bufCFG[0x0BB] = 0;
            bufCFG[0x0BC] = 0;
            bufCFG[0x0BD] = 0;
            bufCFG[0x0BE] = 0;
            bufCFG[0x0BF] = 0;
            bufCFG[0x0C0] = 0;

            if (chboxSPTT.CheckState == CheckState.Checked)
                bufCFG[0x0E8] = 0x01;
            else
                bufCFG[0x0E8] = 0x00;
            // cbox6or8 is written without a clamp; the clamp in DataToPanel applies only when
            // reading.
            bufCFG[0x0EA] = (byte)cbox6or8.SelectedIndex;

            tempLong = (int)numTone.Value;
            bufCFG[0x100] = (byte)(tempLong & 0xff);
            bufCFG[0x101] = (byte)(tempLong >> 8);
            bufCFG[0x102] = (byte)numSQ.Value;
            bufCFG[0x105] = (byte)numTXMIC.Value;
            bufCFG[0x106] = (byte)numRXSPK.Value;
            bufCFG[0x10B] = (byte)cboxTXStartBeep.SelectedIndex;
            bufCFG[0x10C] = (byte)cboxRogerBeep.SelectedIndex;
            bufCFG[0x10D] = (byte)cboxVOX.SelectedIndex;
            bufCFG[0x10E] = (byte)numVOXTH.Value;
            bufCFG[0x10F] = (byte)cboxVOXDelay.SelectedIndex;
            bufCFG[0x110] = (byte)cboxDetectRange.SelectedIndex;
            tempLong = cboxRelayDelay.SelectedIndex;
            bufCFG[0x111] = (byte)(tempLong & 0xff);
            bufCFG[0x112] = (byte)(tempLong >> 8);
            bufCFG[0x113] = 0;
            bufCFG[0x114] = (byte)numGlitch.Value;

            // Bytes 0x180 to 0x194 listed here get fixed values that do not depend on any control.
            bufCFG[0x180] = 0;
            bufCFG[0x181] = 0;
            bufCFG[0x182] = 0;
            bufCFG[0x183] = 0;
            bufCFG[0x184] = 0;
            bufCFG[0x187] = 12; //0xC
            bufCFG[0x188] = 14; //0x0E
            bufCFG[0x18D] = 0;
            bufCFG[0x18E] = 0;
            bufCFG[0x18F] = 0;
            bufCFG[0x190] = 0;
            bufCFG[0x191] = 0;
            bufCFG[0x192] = 0;
            bufCFG[0x193] = 4;
            bufCFG[0x194] = 0;

            #endregion

            #region AddressOFFSET 0x10E500 Setting
            bufCFG[0x200] = (byte)cboxSendDelay.SelectedIndex;//DTMF
            bufCFG[0x201] = (byte)cboxSendDuration.SelectedIndex;
            bufCFG[0x202] = (byte)cboxSendInterval.SelectedIndex;
            bufCFG[0x203] = (byte)cboxSendMode.SelectedIndex;
            bufCFG[0x204] = (byte)cboxSendSelect.SelectedIndex;
            bufCFG[0x205] = (byte)cboxDTMFDis.SelectedIndex;
            bufCFG[0x206] = (byte)numDTMFGain.Value;
            bufCFG[0x207] = (byte)numDecodeTH.Value;
            bufCFG[0x208] = (byte)cboxRemote.SelectedIndex;
            bufCFG[0x209] = (byte)cboxCalTime.SelectedIndex;

            byte[] temp;
            int j;
            // Each DTMF code goes into its 16-byte slot, with its length in byte 15. Up to 14 gbk
            // bytes are copied and 0xff fills the rest before byte 15 is overwritten with the
            // length. For example, "123" writes 3 bytes, 0xff into bytes 3 to 14, and 3 into byte
            // 15. Longer codes are cut to 14 bytes and their length set to 14.
            for (int i = 0; i < 20; i++)
            {
                temp = utf8.GetBytes(listDTMF.Items[i].SubItems[3].Text);
                temp = System.Text.Encoding.Convert(utf8, gbk, temp);
                if (temp.Length <= 14)
                {
                    for (j = 0; j < temp.Length; j++)
                        bufCFG[0x20A + 16 * i + j] = temp[j];
                    for (j = temp.Length; j < 16; j++)
                        bufCFG[0x20A + 16 * i + j] = 0xff;
                    bufCFG[0x20A + 16 * i + 15] = (byte)temp.Length;
                }
                else
                {
                    for (j = 0; j < 14; j++)
                        bufCFG[0x20A + 16 * i + j] = temp[j];
                    bufCFG[0x20A + 16 * i + 15] = 14;
                }
            }
            #endregion

            #region FM设置
            bufFM[0] = (byte)cboxFMMode.SelectedIndex;
            bufFM[1] = (byte)cboxFMStandby.SelectedIndex;
            bufFM[2] = (byte)cboxFMArea.SelectedIndex;
            bufFM[3] = (byte)cboxFMCH.SelectedIndex;
            bufFM[4] = (byte)cboxFMScan.SelectedIndex;
            // FM names follow the same rule as the other text fields: converted from utf8 to gbk,
            // padded with 0xff or cut to 16 bytes, and stored at 5 + 48j.
            for (j = 0; j < 16; j++)
            {
                byte[] DataTemp = utf8.GetBytes(listFM.Items[j].SubItems[2].Text);
                DataTemp = System.Text.Encoding.Convert(utf8, gbk, DataTemp);
                if (DataTemp.Length <= 16)
                {
                    for (int i = 0; i < DataTemp.Length; i++)
                        bufFM[5 + 48 * j + i] = DataTemp[i];
                    for (int i = DataTemp.Length; i < 16; i++)
                        bufFM[5 + 48 * j + i] = 0xff;
                }
                else
                {
                    for (int i = 0; i < 16; i++)
                        bufFM[5 + 48 * j + i] = DataTemp[i];
                }
                for (int i = 0; i < 16; i++)
                {
                    // Rebuilds the integer from "ddd.d" by dropping the point: "101.5" becomes
                    // "1015", and 1015 is written low byte first. The cell must have at least five
                    // characters with digits at positions 0 to 2 and 4. Otherwise Substring or
                    // Convert.ToInt32 throws.
                    string dataTemp = listFM.Items[j].SubItems[3 + i].Text.Substring(0, 3)
                    + listFM.Items[j].SubItems[3 + i].Text.Substring(4, 1);
                    tempLong = Convert.ToInt32(dataTemp);
                    bufFM[5 + 48 * j + 16 + i * 2] = (byte)(tempLong & 0xff);
                    bufFM[5 + 48 * j + 16 + i * 2 + 1] = (byte)(tempLong >> 8);
                }
            }
            #endregion

            // Channel and VFO data are saved only after all the settings bytes above have been
            // written.
            SaveAllChannel();
            SaveVFO(0);
            SaveVFO(1);
        }

        /// <summary>
        /// Appends no rows to listChannel: first no - 2 numbered channels, then two rows labelled
        /// VFO-A and VFO-B. Each row has Text plus 16 sub-items, matching ClearCHRow's indices 2 to
        /// 16. With no = 1026, rows 0 to 1023 are channels 1 to 1024, and rows 1024 and 1025 are
        /// the VFOs.
        /// </summary>
        public void DrawCHList(int no)
        {
            int i = 0;
            for (; i < (no - 2); i++)
            {
                ListViewItem lvi = new ListViewItem();
                lvi.ImageIndex = i; //通过与imageList绑定，显示imageList中具定索引的图片     
                lvi.Text = "subitem" + i;

                // Sub-item 1 holds the one-based channel number; sub-items 2 to 16 start empty.
                lvi.SubItems.Add((i + 1).ToString());
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");

                listChannel.Items.Add(lvi);
            }
            i = 0;
            for (; i < 2; i++)
            {
                ListViewItem lvi = new ListViewItem();
                lvi.ImageIndex = i; //通过与imageList绑定，显示imageList中具定索引的图片     
                lvi.Text = "subitem" + i;

                // 'A' + i is cast to char, giving "VFO-A" for i = 0 and "VFO-B" for i = 1.
                lvi.SubItems.Add("VFO-" + (char)('A' + i));
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");

                listChannel.Items.Add(lvi);
            }
            // Even rows (0, 2, 4, ...) get a LemonChiffon background. The indices count from the
            // top of the list, so the shading matches the new rows only when the list started
            // empty.
            for (i = 0; i < no; i++)
            {
                if (i % 2 == 0)
                    listChannel.Items[i].BackColor = Color.LemonChiffon;
            }
        }
        /// <summary>
        /// Appends no numbered rows to the given list. Each row has Text plus 12 sub-items: the
        /// number at index 1 and blanks at 2 to 12. Even rows are then shaded, counting from the
        /// top of the list.
        /// </summary>
        public void DrawAnalogList(int no, ListView list)
        {
            int i = 0;
            for (; i < no; i++)
            {
                ListViewItem lvi = new ListViewItem();
                lvi.ImageIndex = i; //通过与imageList绑定，显示imageList中具定索引的图片     
                lvi.Text = "subitem" + i;

                lvi.SubItems.Add((i + 1).ToString());
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");

                list.Items.Add(lvi);
            }
            for (i = 0; i < no; i++)
            {
                if (i % 2 == 0)
                    list.Items[i].BackColor = Color.LemonChiffon;
            }
        }

        /// <summary>
        /// Works like DrawAnalogList, but each row has Text plus 11 sub-items, so indices run only
        /// up to 11.
        /// </summary>
        public void DrawDigitalList(int no, ListView list)
        {
            int i = 0;
            for (; i < no; i++)
            {
                ListViewItem lvi = new ListViewItem();
                lvi.ImageIndex = i; //通过与imageList绑定，显示imageList中具定索引的图片     
                lvi.Text = "subitem" + i;

                lvi.SubItems.Add((i + 1).ToString());
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");

                list.Items.Add(lvi);
            }
            for (i = 0; i < no; i++)
            {
                if (i % 2 == 0)
                    list.Items[i].BackColor = Color.LemonChiffon;
            }
        }

        /// <summary>
        /// Appends no rows to listFM, each with Text plus 18 sub-items: 1 holds the number, 2 the
        /// name, and 3 to 18 the 16 frequencies that DataToPanel and SaveData address as SubItems[3
        /// + i]. Both methods read rows 0 to 15, so at least 16 rows must exist.
        /// </summary>
        public void DrawFMList(int no)
        {
            int i = 0;
            for (; i < no; i++)
            {
                ListViewItem lvi = new ListViewItem();
                lvi.ImageIndex = i; //通过与imageList绑定，显示imageList中具定索引的图片     
                lvi.Text = "subitem" + i;


                lvi.SubItems.Add((i + 1).ToString());
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");
                lvi.SubItems.Add("");//18
                lvi.SubItems.Add("");//19

                listFM.Items.Add(lvi);
            }
            for (i = 0; i < no; i++)
            {
                if (i % 2 == 0)
                    listFM.Items[i].BackColor = Color.LemonChiffon;
            }
        }
    }
}
