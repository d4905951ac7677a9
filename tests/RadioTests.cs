/*
 * Runs real read and write sessions against a Python script that serves a pseudo-terminal at a
 * temporary path. A timer drives the Read and Write dialogs, and the script's memory dump is
 * checked against the form's buffers. The dump holds bufCFG, bufAll and bufFM back to back, and
 * the start-up picture follows them. Each test builds forms on a UI thread through Ui.Run and ends
 * the script in Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DM550_NOLCD.Tests
{
    /// <summary>Sessions with the stand-in radio (stubs/radio.py) on a pseudo-terminal.</summary>
    public class RadioTests : IDisposable
    {
        static readonly string root = FindRoot();
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own port path and dump
        /// file.
        /// </summary>
        readonly string port = Path.Combine(Path.GetTempPath(), "dm550-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// GetTempFileName creates the file, so StartRadio deletes it; the dump then appears only
        /// when the script writes it.
        /// </summary>
        readonly string dump = Path.GetTempFileName();
        Process radio;

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up one directory at a time from the test binaries until stubs/radio.py is
            // found.
            while (!File.Exists(Path.Combine(dir, "stubs", "radio.py")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }

        void StartRadio(string script, string args)
        {
            File.Delete(dump);
            // The script receives the port path first, then the test's options.
            radio = Process.Start(new ProcessStartInfo("python3", script + " " + port + " " + args) { UseShellExecute = false });
            // The session cannot open the port until the script has created it, so the test waits
            // up to 10 s.
            Assert.True(Ui.Until(() => File.Exists(port), 10));
        }

        public void Dispose()
        {
            // Kills the script if the test left it running, so the next test starts with a new
            // one.
            if (radio != null && !radio.HasExited)
                radio.Kill();
            File.Delete(dump);
        }

        // Opens the dialog from its menu item, clicks its button as a user would and closes the
        // dialog once the session has ended with a message.
        static void Session(MainForm form, ToolStripMenuItem menu, Form dialog, Button button)
        {
            // Clearing first lets each session's messages be checked on their own.
            Ui.Messages.Clear();
            DateTime end = DateTime.Now.AddSeconds(60);
            bool clicked = false;
            Timer robot = new Timer { Interval = 20 };
            // The robot clicks the button once the dialog is visible. It closes the dialog when a
            // message has arrived and the port is closed, or after 60 s, because && binds tighter
            // than ||.
            robot.Tick += (s, e) =>
            {
                if (!clicked && dialog.Visible)
                {
                    clicked = true;
                    button.PerformClick();
                }
                else if (dialog.Visible && (Ui.Messages.Count > 0 && !form.Comm.IsOpen || DateTime.Now > end))
                    dialog.Close();
            };
            robot.Start();
            menu.PerformClick();
            // The robot is disposed only after the menu click returns, that is, after the dialog
            // has closed.
            robot.Dispose();
        }

        static void Read(MainForm form)
        {
            Session(form, form.mbtnRead, form.FormRead, form.FormRead.btnRead);
        }

        static void Write(MainForm form)
        {
            Session(form, form.mbtnWrite, form.FormWrite, form.FormWrite.btnWrite);
        }

        /// <summary>
        /// Sets the port name and the current password before any session.
        /// </summary>
        static MainForm Form(string port, string password)
        {
            MainForm form = Ui.NewForm();
            form.cboxCom.Text = port;
            form.txtOld.Text = password;
            return form;
        }

        [Fact]
        public void WriteThenReadBack()
        {
            StartRadio(Path.Combine(root, "stubs", "radio.py"), "--dump " + dump);
            Ui.Run(() =>
            {
                MainForm form = Form(port, "");
                form.cboxScanMode.SelectedIndex = 2;
                form.txtStart.Text = "Hello";
                form.listChannel.Items[1023].SubItems[2].Text = "145.50000";
                form.listChannel.Items[1023].SubItems[4].Text = "145.50000";
                form.listDTMF.Items[4].SubItems[3].Text = "505";
                form.listFM.Items[2].SubItems[5].Text = "101.7";
                Write(form);
                // A write reports "Completed!" and a read reports "Completed", so each test
                // matches its session's text exactly.
                Assert.Equal(new[] { "Completed!" }, Ui.Messages);
                Assert.True(Ui.Until(() => File.Exists(dump), 5));
                byte[] memory = File.ReadAllBytes(dump);
                // Layout: bufCFG in 4096 bytes, then bufAll in 49152 = 1024 × 48 bytes, then bufFM
                // in 1024 bytes.
                Assert.Equal(form.bufCFG, Ui.Part(memory, 0, 4096));
                Assert.Equal(form.bufAll, Ui.Part(memory, 4096, 49152));
                Assert.Equal(form.bufFM, Ui.Part(memory, 4096 + 49152, 1024));
                form.Close();

                MainForm back = Form(port, "");
                Read(back);
                Assert.Equal(new[] { "Completed" }, Ui.Messages);
                Assert.Equal("SE", back.cboxScanMode.Text);
                Assert.Equal("Hello", back.txtStart.Text);
                Assert.Equal("145.50000", back.listChannel.Items[1023].SubItems[4].Text);
                Assert.Equal("505", back.listDTMF.Items[4].SubItems[3].Text);
                Assert.Equal("101.7", back.listFM.Items[2].SubItems[5].Text);
                back.Close();
            });
        }

        [Fact]
        public void PasswordGuardsTheRadio()
        {
            StartRadio(Path.Combine(root, "stubs", "radio.py"), "--password 1234");
            Ui.Run(() =>
            {
                MainForm form = Form(port, "1234");
                form.chboxChangePW.Checked = true;
                // Writing with the old password 1234 and the change box checked sets 99 as the new
                // password.
                form.txtNew.Text = "99";
                Write(form);
                Assert.Equal(new[] { "Completed!" }, Ui.Messages);
                form.cboxTalkaround.SelectedIndex = 2;
                Read(form);
                // The failed read must leave the panel's changed value in place and enable the
                // button again.
                Assert.Equal(new[] { "Password Error!" }, Ui.Messages);
                Assert.Equal(2, form.cboxTalkaround.SelectedIndex);
                Assert.True(form.FormRead.btnRead.Enabled);
                form.txtOld.Text = "707070";
                Read(form);
                Assert.Equal(new[] { "Password Error!" }, Ui.Messages);
                // A write with the wrong password fails in the same way.
                Write(form);
                Assert.Equal(new[] { "Password Error!" }, Ui.Messages);
                form.txtOld.Text = "99";
                Read(form);
                Assert.Equal(new[] { "Completed" }, Ui.Messages);
                // A read with the new password succeeds and overwrites the talkaround index that
                // was set before.
                Assert.Equal(0, form.cboxTalkaround.SelectedIndex);
                form.Close();
            });
        }

        [Fact]
        public void NoRadioIsACommunicationError()
        {
            // A terminal that nobody answers: the session times out.
            string silent = Path.Combine(Path.GetTempPath(), "dm550-silent.py");
            // Opens a pseudo-terminal, links its slave name to the given path, sleeps 60 s and
            // then removes the link.
            File.WriteAllText(silent, "import os, pty, sys, time\nm, s = pty.openpty()\nos.symlink(os.ttyname(s), sys.argv[1])\n"
                + "try:\n    time.sleep(60)\nfinally:\n    os.remove(sys.argv[1])\n");
            StartRadio(silent, "");
            Ui.Run(() =>
            {
                // A port path that does not exist fails to open. The real but silent port then
                // times out, and both must end in the same message with the port closed.
                MainForm form = Form(port + "-none", "");
                Read(form);
                Assert.Equal(new[] { "Communication Error!" }, Ui.Messages);
                form.cboxCom.Text = port;
                Read(form);
                Assert.Equal(new[] { "Communication Error!" }, Ui.Messages);
                Assert.False(form.Comm.IsOpen);
                Assert.True(form.FormRead.btnRead.Enabled);
                form.Close();
            });
        }

        [Fact]
        public void PictureOnlyWrite()
        {
            StartRadio(Path.Combine(root, "stubs", "radio.py"), "--dump " + dump);
            Ui.Run(() =>
            {
                MainForm form = Form(port, "");
                for (int i = 0; i < form.bufStartPic.Length; i++)
                    form.bufStartPic[i] = (byte)(i * 7 + i / 1024);
                // The button lies two levels below its tab page, which must be selected before the
                // click.
                form.tabMain.SelectedTab = (TabPage)form.BtnWritePIC.Parent.Parent;
                form.BtnWritePIC.PerformClick();
                // Waits up to 30 s for a message and a closed port.
                Assert.True(Ui.Until(() => Ui.Messages.Count > 0 && !form.Comm.IsOpen, 30));
                Assert.Equal(new[] { "Completed!" }, Ui.Messages);
                // The counter ends at 40, and 40 × 1024 = 40960, the size of the picture.
                Assert.Equal("40", form.labCntPIC.Text);
                Assert.True(Ui.Until(() => File.Exists(dump), 5));
                // The picture starts at 53 × 1024 = 4096 + 49152 + 1024, right after the FM bytes.
                Assert.Equal(form.bufStartPic, Ui.Part(File.ReadAllBytes(dump), 53 * 1024, 40960));
                form.Close();
            });
        }
    }
}
