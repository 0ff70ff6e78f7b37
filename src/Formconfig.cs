/*
 * Edits the backup settings. The load handler copies Program's current values into the text boxes.
 * Save or Test writes all seven values to the registry and has Program reload them, so the main
 * form's next Backup click uses them. Test first checks the days field, then tries to open a
 * connection with the entered server, database and credentials.
 */
using System;
using System.Windows.Forms;

namespace autobakup
{
    public partial class Formconfig : Form
    {
        public Formconfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Because fields start from Program's values, saving without edits writes the same values
        /// back.
        /// </summary>
        private void Formconfig_Load(object sender, EventArgs e)
        {
            txtsvr.Text = Program.m_sServer;
            txtuser.Text = Program.m_sUser;
            txtpass.Text = Program.m_sPass;
            txtpath.Text = Program.m_sPath;
            txtdays.Text = Program.m_sDays;
            txtcompany.Text = Program.m_sCompanyName;
            txtcopy.Text = Program.m_sCopyPath;
            txtsvr.Focus();
        }

        private void btntest_Click(object sender, EventArgs e)
        {
            // An empty days field becomes 1 before parsing.
            if (txtdays.Text == "")
                txtdays.Text = "1";

            // Days above 6, or text that is not a whole number, are refused and the field is reset
            // to 6. Nothing is saved and no connection is tried.
            int iDays;
            if (!int.TryParse(txtdays.Text, out iDays) || iDays > 6)
            {
                MessageBox.Show("Err: Max Days Is 6");
                txtdays.Text = "6";
                return;
            }

            // Settings are written before the connection is tried, so a failed test still leaves
            // the entered values saved.
            SaveSettings();

            string svr = txtsvr.Text;
            string user = txtuser.Text;
            string pass = txtpass.Text;
            string catalog = txtcompany.Text;
            // A user name selects a SQL Server login; an empty user ignores the password and uses
            // Windows authentication instead.
            string security = @"User id=" + user + @";Password=" + pass + @";Integrated Security=false;";

            if (user == "")
                security = @"Integrated Security=SSPI;";

            // Example: server S\SQL, database Sales and an empty user give Initial
            // Catalog=Sales;data source=S\SQL;Integrated Security=SSPI;.
            this.myConnection = new System.Data.SqlClient.SqlConnection(@"Initial Catalog=" + catalog + @";data source=" + svr + @";" + security);

            btntest.Enabled = false;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                myConnection.Open();
                MessageBox.Show(@"Connection Success", "Database connected");

            }
            catch
            {
                MessageBox.Show("Error connectiong to SQL Server, please check your settings and try again.\r\n", "Database Error");
                btntest.Enabled = true;
                Cursor.Current = Cursors.Default;
                return;

            }
            finally
            {

                // Close runs on both paths, including the early return from the catch.
                myConnection.Close();
            }
            Cursor.Current = Cursors.Default;
            btnsave.Enabled = true;
            btntest.Enabled = true;
        }

        /// <summary>
        /// Writes each field as a string value under one HKEY_LOCAL_MACHINE key, which needs rights
        /// to write there. It then calls Program.GetSettings so the static settings match what was
        /// stored. Returns true whenever it completes; a failed write throws to the caller.
        /// </summary>
        private bool SaveSettings()
        {
            Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\CYVANO\\AUTOBACKUP\\", "db_server", txtsvr.Text);
            Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\CYVANO\\AUTOBACKUP\\", "db_user", txtuser.Text);
            Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\CYVANO\\AUTOBACKUP\\", "db_pass", txtpass.Text);
            Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\CYVANO\\AUTOBACKUP\\", "db_catalog", txtcompany.Text);
            Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\CYVANO\\AUTOBACKUP\\", "file_path", txtpath.Text);
            Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\CYVANO\\AUTOBACKUP\\", "device_path", txtcopy.Text);
            Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\CYVANO\\AUTOBACKUP\\", "days", txtdays.Text);

            Program.GetSettings();
            return true;
        }

        /// <summary>
        /// Save writes the days field without the limit that Test checks.
        /// </summary>
        private void btnsave_Click(object sender, EventArgs e)
        {
            SaveSettings();
            MessageBox.Show("Settings are saved", "Good News");
        }

        private void btnclose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

    }
}
