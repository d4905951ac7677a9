using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DM550_NOLCD;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DM550_NOLCD.Tests
{
    /// <summary>
    /// Runs a test on a UI thread with the main window shown, and answers the program's message
    /// boxes: a timer closes every other open form that is not one of the program's dialogs and
    /// keeps the text of each message box it closed.
    /// </summary>
    static class Ui
    {
        public static List<string> Messages = new List<string>();

        public static void Run(Action body)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 50 };
                closer.Tick += (s, e) => CloseMessages();
                closer.Start();
                try { body(); }
                catch (Exception ex) { error = ex; }
                closer.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                throw new Exception(error.Message, error);
        }

        public static MainForm NewForm()
        {
            Messages.Clear();
            MainForm form = new MainForm();
            form.Show();
            Application.DoEvents();
            return form;
        }

        static void CloseMessages()
        {
            foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
            {
                if (open is MainForm || open is FormRead || open is FormWrite)
                    continue;
                FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Messages.Add(text == null ? open.Text : (string)text.GetValue(open));
                open.Close();
            }
        }

        public static byte[] Part(byte[] buf, int start, int count)
        {
            byte[] part = new byte[count];
            Array.Copy(buf, start, part, 0, count);
            return part;
        }

        /// <summary>Lets the program's timers and events run until done() or the deadline.</summary>
        public static bool Until(Func<bool> done, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return done();
        }
    }
}
