/*
 * Starts a Windows Forms backup tool. Main turns on unattended mode from the first argument, loads
 * database and backup settings from the registry, then runs Form1. The public static fields hold
 * defaults that GetSettings overwrites when the registry key exists. ExecuteCommand runs a shell
 * command through cmd.exe and waits a bounded time for it.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using Microsoft.Win32;

namespace autobakup
{
    static class Program
    {
        private static DataSet ds = new DataSet();

        public static string m_sServer = "localhost";
        public static string m_sUser = "";
        public static string m_sPass = "";
        /// <summary>
        /// Static initializers run in textual order, so this picks up the "localhost" default; it
        /// must be rebuilt whenever m_sServer changes, as GetSettings does.
        /// </summary>
        public static string m_sDataSource = ";data source=" + m_sServer + ";";
        public static string m_sSecurityString = "Integrated Security=SSPI;";
        public static string m_sCompanyName = "cyvano";
        public static string m_sPath = @"C:\Program Files\Microsoft SQL Server\MSSQL.1\MSSQL\Backup";
        public static string m_sDays = "3";
        public static string m_sCopyPath = "";

        public static bool m_bAuto = false;

        private static SqlConnection myConnection;
        private static SqlDataAdapter myAdapter;
        private static SqlCommand myCommand;

        [STAThread]
        static void Main(string[] args)
        {
            if(args.Length > 0)
            {
                // Any argument holding "auto", "auto" and "/auto" alike, turns on unattended mode.
                if(args[0].IndexOf("auto") >= 0)
                {
                    Program.m_bAuto = true;
                }
            }
            // Settings load before Form1 is constructed, so the form starts with registry values
            // rather than the defaults.
            GetSettings();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }

        #region utility functions

        /// <summary>
        /// get registry settings
        /// </summary>
        public static void GetSettings()
        {
            RegistryKey oKey = Registry.LocalMachine.OpenSubKey("Software\\CYVANO\\AUTOBACKUP", false);
            if (oKey != null)
            {
                oKey.Close();
                // Once the key exists, a missing value comes back as the "" default, so every
                // default is replaced, e.g. an absent "days" leaves m_sDays as "" instead of "3".
                Program.m_sServer = Convert.ToString(Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\CYVANO\\AUTOBACKUP\\", "db_server", ""));
                Program.m_sUser = Convert.ToString(Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\CYVANO\\AUTOBACKUP\\", "db_user", ""));
                Program.m_sPass = Convert.ToString(Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\CYVANO\\AUTOBACKUP\\", "db_pass", ""));
                // An empty user name selects Windows authentication; otherwise a SQL login is
                // used, with a 300-second connect timeout.
                if (m_sUser == "")
                {
                    Program.m_sSecurityString = "Integrated Security=SSPI;";
                }
                else
                {
                    Program.m_sSecurityString = "User id=" + Program.m_sUser + ";Password=" + Program.m_sPass + ";Integrated Security=false;Connect Timeout=300";
                }
                Program.m_sCompanyName = Convert.ToString(Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\CYVANO\\AUTOBACKUP\\", "db_catalog", ""));
                Program.m_sPath = Convert.ToString(Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\CYVANO\\AUTOBACKUP\\", "file_path", ""));
                Program.m_sCopyPath = Convert.ToString(Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\CYVANO\\AUTOBACKUP\\", "device_path", ""));
                Program.m_sDays = Convert.ToString(Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\CYVANO\\AUTOBACKUP\\", "days", ""));

                Program.m_sServer = Program.m_sServer.Trim();
                // Rebuilt after trimming so a value such as " srv " yields ";data source=srv;".
                Program.m_sDataSource = ";data source=" + Program.m_sServer + ";";
            }
            else
            {
                // On first run the empty key is created and the compiled-in defaults stay in
                // effect.
                Registry.LocalMachine.CreateSubKey("Software\\CYVANO\\AUTOBACKUP").Close();
            }
        }

        public static void ExecuteCommand(string command, int timeout)
        {
            // /C makes cmd.exe run the command and then exit.
            var procStartInfo = new ProcessStartInfo("cmd.exe", "/C " + command);
            procStartInfo.CreateNoWindow = true;
            procStartInfo.UseShellExecute = false;
            procStartInfo.WorkingDirectory = @"C:\";
            
            // The timeout is in milliseconds; the method returns when the command exits or the
            // timeout elapses, whichever comes first.
            using (var proc = System.Diagnostics.Process.Start(procStartInfo))
                proc.WaitForExit(timeout);
        }

        #endregion
    }
}
