using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace autobakup.Tests
{
    /// <summary>
    /// Each test gets an empty registry key, Program's built-in values and a folder of its own. The
    /// registry and the SQL Server stand-in's databases (DB and Other) lie in a temp folder.
    /// </summary>
    public abstract class AppTest
    {
        protected const string Key = "Software\\CYVANO\\AUTOBACKUP";
        protected static readonly string[] Names = { "db_server", "db_user", "db_pass", "db_catalog", "file_path", "device_path", "days" };
        protected static readonly string Root = Path.Combine(Path.GetTempPath(), "autobakup-tests-" + Guid.NewGuid().ToString("N"));
        protected readonly string Dir = Path.Combine(Root, Guid.NewGuid().ToString("N"));

        static AppTest()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
            string data = Path.Combine(Root, "data");
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "DB.mdf"), "data of DB");
            File.WriteAllText(Path.Combine(data, "Other.mdf"), "data of Other");
            new Thread(() => SqlServerStandIn.StandIn.Main(new[] { data, "sa:Secret1" })) { IsBackground = true }.Start();
            for (int i = 0; i < 100; i++, Thread.Sleep(50))
                try { new TcpClient("127.0.0.1", 1433).Close(); break; } catch (SocketException) { }
        }

        protected AppTest()
        {
            Registry.LocalMachine.DeleteSubKeyTree(Key, false);
            typeof(Program).TypeInitializer.Invoke(null, null);
            Directory.CreateDirectory(Dir);
        }

        /// <summary>
        /// Writes the settings as the Config dialog would, to disk, and has Program read them.
        /// </summary>
        protected static void Settings(string server, string user, string pass, string db, string path, string copy, string days)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Key))
            {
                string[] values = { server, user, pass, db, path, copy, days };
                for (int i = 0; i < Names.Length; i++)
                    key.SetValue(Names[i], values[i]);
                key.Flush();
            }
            Program.GetSettings();
        }

        /// <summary>
        /// Runs the form's message loop on its own thread. The script goes one step each tick of a
        /// WinForms timer (yield to wait); Click posts its click, so that a dialog it opens leaves the
        /// script running. Once the script has ended or failed, the other open forms are closed, then
        /// the form itself when no click is still running.
        /// </summary>
        protected static void Run(Func<Form> make, Func<Form, IEnumerable<bool>> script)
        {
            Exception error = null;
            Thread ui = new Thread(() =>
            {
                Form form = make();
                IEnumerator<bool> steps = script(form).GetEnumerator();
                DateTime deadline = DateTime.Now.AddSeconds(90);
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    try
                    {
                        if (error == null && DateTime.Now > deadline)
                            throw new TimeoutException("the script did not end in time");
                        if (error == null && steps.MoveNext())
                            return;
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    Form[] others = Application.OpenForms.Cast<Form>().Where(f => f != form && f.Visible).ToArray();
                    foreach (Form other in others)
                        other.Close();
                    if (m_iClicking > 0 || others.Length > 0)
                        return;
                    timer.Stop();
                    form.Close();
                };
                timer.Start();
                Application.Run(form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            if (error != null)
                throw new Exception("UI script failed", error);
        }

        protected static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        private static int m_iClicking;

        protected static void Click(Form form, string button)
        {
            Button b = Field<Button>(form, button);
            form.BeginInvoke((Action)(() => { m_iClicking++; try { b.PerformClick(); } finally { m_iClicking--; } }));
        }

        protected static T Open<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Clicks the button and waits for the MessageBox that the click shows, which it closes.
        /// </summary>
        protected static IEnumerable<bool> ClickForBox(Form form, string button, Action<string> box)
        {
            Click(form, button);
            string text;
            while ((text = TakeBox()) == null)
                yield return false;
            box(text);
        }

        /// <summary>
        /// The text of the open MessageBox, which this closes; null while none is open.
        /// </summary>
        protected static string TakeBox()
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
            if (box == null)
                return null;
            box.Close();
            return Field<string>(box, "msgbox_text");
        }
    }
}
