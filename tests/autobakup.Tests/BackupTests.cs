using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace autobakup.Tests
{
    public class BackupTests : AppTest
    {
        /// <summary>
        /// Only the shape of a backup's name is checked: DB_, six numeric groups (the third one of
        /// four digits), then .bak.
        /// </summary>
        private const string Name = @"^DB_\d\d_\d\d_\d{4}_\d\d_\d\d_\d\d\.bak$";

        [Fact]
        public void BackupButtonClearsBacksUpAndCopies()
        {
            string save = Path.Combine(Dir, "save"), copy = Path.Combine(Dir, "copy");
            Directory.CreateDirectory(save);
            // With days set to "3" below, the asserts expect 5.bak to be deleted and 3.bak to
            // stay.
            foreach (int age in new[] { 5, 3 })
            {
                File.WriteAllText(Path.Combine(save, age + ".bak"), "old");
                // Mono on Linux gives a file's last write time as its creation time.
                File.SetLastWriteTime(Path.Combine(save, age + ".bak"), DateTime.Now.AddDays(-age));
            }
            // A named instance on this machine, at a fixed port.
            Settings(@"localhost\SQLEXPRESS,1433", "sa", "Secret1", "DB", save, copy, "3");
            // text receives the first run's output; ticking receives timer1's Enabled state after
            // the second run.
            string text = null;
            bool ticking = true;

            // The second click, once the first job has ended, runs the job again.
            Run(() => new Form1(), form => Backup(form, t => text = t).Concat(Backup(form, t => ticking = Field<Timer>(form, "timer1").Enabled)));

            // Checks the order of the log: delete of 5.bak, cleanup, backup, then copy, each
            // followed by Done.
            Assert.Matches(@"Delete File .*5\.bak\.+ Done\s+Cleanup old backup, Please Wait \.+ Done\s+Start Backup: .*\.+ Done\s+Start Copy File To .*\.+ Done", text);
            Assert.False(ticking, "the timer goes on after the job");
            // The ordinal sort puts 3.bak ahead of the DB_ names, so kept is the one old file plus
            // one backup per click: 1 + 2 = 3. The two runs must therefore produce different
            // names.
            string[] kept = Directory.GetFiles(save).Select(Path.GetFileName).OrderBy(f => f).ToArray();
            Assert.Equal("3.bak", kept[0]);
            Assert.Equal(3, kept.Length);
            foreach (string backup in kept.Skip(1))
            {
                Assert.Matches(Name, backup);
                Assert.Equal("data of DB", File.ReadAllText(Path.Combine(save, backup)));
                Assert.Equal("data of DB", File.ReadAllText(Path.Combine(copy, backup)));
            }
        }

        [Fact]
        public void SettingSaveThenBackupUsesTheSavedSettings()
        {
            // These starting values are what the dialog should show before the script overwrites
            // them.
            Settings("nohost", "", "", "Other", Path.Combine(Dir, "old"), "", "1");
            string save = Path.Combine(Dir, "save"), copy = Path.Combine(Dir, "copy");
            var shown = new List<string>();
            var boxes = new List<string>();

            Run(() => new Form1(), form => SettingThenBackup(form, shown, boxes.Add, save, copy));

            // The order follows the fields list in SettingThenBackup (server, user, pass, path,
            // days, company, copy), not the registry order in Names.
            Assert.Equal(new[] { "nohost", "", "", Path.Combine(Dir, "old"), "1", "Other", "" }, shown);
            Assert.Equal(new[] { "Settings are saved" }, boxes);
            RegistryKey key = Registry.LocalMachine.OpenSubKey(Key);
            Assert.Equal(new[] { "localhost", "sa", "Secret1", "DB", save, copy, "2" }, Names.Select(n => key.GetValue(n)));
            string backup = Directory.GetFiles(save).Single();
            Assert.Matches(Name, Path.GetFileName(backup));
            Assert.Equal("data of DB", File.ReadAllText(backup));
            Assert.Equal("data of DB", File.ReadAllText(Path.Combine(copy, Path.GetFileName(backup))));
        }

        private static IEnumerable<bool> SettingThenBackup(Form form, List<string> shown, Action<string> box, string save, string copy)
        {
            Click(form, "btnsetting");
            Formconfig config;
            while ((config = Open<Formconfig>()) == null)
                yield return false;
            yield return false;
            string[] fields = { "txtsvr", "txtuser", "txtpass", "txtpath", "txtdays", "txtcompany", "txtcopy" };
            string[] values = { "localhost", "sa", "Secret1", save, "2", "DB", copy };
            for (int i = 0; i < fields.Length; i++)
            {
                shown.Add(Field<TextBox>(config, fields[i]).Text);
                Field<TextBox>(config, fields[i]).Text = values[i];
            }
            foreach (bool step in ClickForBox(config, "btnsave", box))
                yield return step;
            // Backup starts only after Formconfig has closed, so the job reads the settings that
            // were just saved.
            Click(config, "btnclose");
            while (Open<Formconfig>() != null)
                yield return false;
            foreach (bool step in Backup(form, t => { }))
                yield return step;
        }

        [Fact]
        public void BackupOfAMissingDatabaseFails()
        {
            Settings("localhost", "sa", "Secret1", "Missing", Path.Combine(Dir, "save"), "", "3");
            string text = null, box = null;

            Run(() => new Form1(), form => Backup(form, t => text = t, b => box = b));

            // The job's MessageBox begins with DEBUG:, and the password must not appear in it.
            Assert.StartsWith("DEBUG:", box);
            Assert.DoesNotContain("Secret1", box);
            Assert.EndsWith("Backup Failed", text.TrimEnd());
            Assert.Empty(Directory.GetFiles(Path.Combine(Dir, "save")));
        }

        /// <summary>
        /// Clicks Backup and waits until the copy step is done or the backup has failed, closing
        /// the MessageBox the job shows.
        /// </summary>
        private static IEnumerable<bool> Backup(Form form, Action<string> text, Action<string> box = null)
        {
            Click(form, "btnbk");
            yield return false;
            RichTextBox output = Field<RichTextBox>(form, "rchtxt");
            // An iCopyTimer above 25, or Backup Failed in the output, counts as the end of the
            // job. TakeBox closes any box the job shows on each tick so that the job is not left
            // waiting.
            while (Field<int>(form, "iCopyTimer") <= 25 && !output.Text.Contains("Backup Failed"))
            {
                string shown = TakeBox();
                if (shown != null && box != null)
                    box(shown);
                yield return false;
            }
            text(output.Text);
        }

        [Fact]
        public void UnattendedRunBacksUpAndCloses()
        {
            string save = Path.Combine(Dir, "save"), copy = Path.Combine(Dir, "copy");
            Settings("localhost", "sa", "Secret1", "DB", save, copy, "3");

            Process app = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "autobakup.exe") + "\" auto") { UseShellExecute = false });

            bool closed = app.WaitForExit(90000);
            // The process is killed after 90 seconds so that a hung run does not outlive the test.
            if (!closed)
                app.Kill();
            Assert.True(closed, "the unattended run did not close itself");
            string backup = Directory.GetFiles(save).Single();
            Assert.Matches(Name, Path.GetFileName(backup));
            Assert.Equal("data of DB", File.ReadAllText(Path.Combine(copy, Path.GetFileName(backup))));
        }
    }
}
