/*
 * Checks how Program.GetSettings turns the registry values into its static fields and connection
 * strings, and how Formconfig's Test button refuses bad days or reports the connection result.
 * Registry values go in through AppTest.Settings, and dialogs are driven through Run and
 * ClickForBox.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace autobakup.Tests
{
    public class SettingsTests : AppTest
    {
        [Fact]
        public void StartReadsTheKeyAndPicksTheLogin()
        {
            // Traced: " localhost " is trimmed to localhost, giving ";data source=localhost;". The
            // non-empty user sa picks a SQL login with Secret1 and a 300-second timeout.
            Settings(" localhost ", "sa", "Secret1", "DB", "/save", "/copy", "2");

            Assert.Equal("localhost", Program.m_sServer);
            Assert.Equal(";data source=localhost;", Program.m_sDataSource);
            Assert.Equal("User id=sa;Password=Secret1;Integrated Security=false;Connect Timeout=300", Program.m_sSecurityString);
            Assert.Equal(new[] { "DB", "/save", "/copy", "2" }, new[] { Program.m_sCompanyName, Program.m_sPath, Program.m_sCopyPath, Program.m_sDays });

            // A blank user switches to Integrated Security=SSPI, and the password "ignored" does
            // not appear anywhere.
            Settings("svr", "", "ignored", "DB", "/save", "/copy", "2");
            Assert.Equal("Integrated Security=SSPI;", Program.m_sSecurityString);
            Assert.Equal(";data source=svr;", Program.m_sDataSource);
        }

        [Fact]
        public void StartWithoutTheKeyCreatesItAndKeepsTheDefaults()
        {
            // AppTest's constructor has deleted the key, so this call creates it and leaves
            // Program's built-in values in place.
            Program.GetSettings();

            Assert.NotNull(Registry.LocalMachine.OpenSubKey(Key));
            Assert.Equal("localhost", Program.m_sServer);
            Assert.Equal("Integrated Security=SSPI;", Program.m_sSecurityString);
            Assert.Equal("3", Program.m_sDays);
            Assert.Equal("cyvano", Program.m_sCompanyName);
        }

        [Fact]
        public void DaysAboveSixOrNotANumberAreRefusedAndNothingIsSaved()
        {
            // Both "7" and "x" must give the same message, with the box reset to "6".
            foreach (string days in new[] { "7", "x" })
            {
                string box = null;
                Formconfig config = null;
                Run(() => config = new Formconfig(), form => Refuse(form, days, b => box = b));

                Assert.Equal("Err: Max Days Is 6", box);
                Assert.Equal("6", Field<TextBox>(config, "txtdays").Text);
                // The key is still absent because the test button writes nothing when it refuses.
                Assert.Null(Registry.LocalMachine.OpenSubKey(Key));
            }
        }

        private static IEnumerable<bool> Refuse(Form form, string days, Action<string> box)
        {
            Field<TextBox>(form, "txtdays").Text = days;
            foreach (bool step in ClickForBox(form, "btntest", box))
                yield return step;
        }

        [Fact]
        public void TestButtonReportsTheConnection()
        {
            var boxes = new List<string>();
            foreach (string pass in new[] { "Secret1", "wrong" })
                Run(() => new Formconfig(), form => Test(form, pass, boxes.Add));

            Assert.Equal("Connection Success", boxes[0]);
            Assert.StartsWith("Error connectiong to SQL Server, ", boxes[1]);
        }

        private static IEnumerable<bool> Test(Form form, string pass, Action<string> box)
        {
            Field<TextBox>(form, "txtsvr").Text = "localhost";
            Field<TextBox>(form, "txtuser").Text = "sa";
            Field<TextBox>(form, "txtpass").Text = pass;
            Field<TextBox>(form, "txtcompany").Text = "DB";
            foreach (bool step in ClickForBox(form, "btntest", box))
                yield return step;
        }
    }
}
