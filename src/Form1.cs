/*
 * Runs a full SQL Server backup as a staged job driven by a WinForms timer, so control returns to
 * the message loop between steps. A Backup click, or the load handler in automatic mode, fixes the
 * file paths and starts timer1. Each tick then advances iTimer, iBackupTimer and iCopyTimer in
 * turn, and these counters pick the step: clean out old files, back up the database, then
 * optionally copy the file to a local folder. Progress text builds up in m_sResponse and is pushed
 * into the rich text box. In automatic mode the form closes itself about ten seconds after the
 * backup and copy steps end.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Timers;

namespace autobakup
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            
        }

        private void btnclose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The backup file name is fixed by each Backup click that starts a job.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            this.Text = " PRINOZO Ltd - ADB - SQL 2005 && 2008 ";
            // With no database name configured, an automatic run does not start.
            if (Program.m_sCompanyName == "")
                return;

            // In automatic mode the job starts as soon as the form loads, as if Backup were
            // clicked; btnbk_Click does not read its sender or arguments, so passing null is
            // harmless.
            if (Program.m_bAuto)
                btnbk_Click(null, null);
        }

        /// <summary>
        /// Deletes old files from the Save In folder and logs each deletion to m_sResponse. Returns
        /// true when the folder is missing or every file was checked. Returns false at the first
        /// file that fails, including when the days setting does not parse as an integer, and files
        /// after that one are left alone.
        /// </summary>
        private bool DoDeleteFiles()
        {
            string sPath = Program.m_sPath;
            // For a remote server the drive path becomes an admin share on its machine. Example:
            // D:\bak on server S or S\INSTANCE becomes \\S\D$\bak.
            string sServer = Program.m_sServer.Split('\\')[0];
            if (sServer != "" && sServer.ToLower() != "localhost")
            {
                sPath = sPath.Replace(":", @"$");
                sPath = @"\\" + sServer + @"\" + sPath;
            }

            try
            {
                if (!Directory.Exists(sPath))
                {

                    return true;

                }
                string[] sFileList = Directory.GetFiles(sPath);
                int i;
                for (i = 0; i < sFileList.Length; i++)
                {
                    try
                    {
                        DateTime dt = Directory.GetCreationTime(sFileList[i]);
                        // Every file in the folder is considered, whatever its name. Example: with
                        // days set to 2, a file created 3 days ago (TotalDays 3.0 >= 3) is
                        // deleted, and one created 2.5 days ago is kept.
                        if ((DateTime.Now.Subtract(dt).TotalDays) >= int.Parse(Program.m_sDays) + 1)
                        {
                            m_sResponse += " Delete File " + sFileList[i];
                            File.Delete(sFileList[i]);
                            int j;
                            // The two 10 ms sleeps only append two dots to the log, adding at
                            // least 20 ms per deleted file.
                            for (j = 0; j < 2; j++)
                            {
                                System.Threading.Thread.Sleep(10);
                                m_sResponse += ".";
                            }
                            m_sResponse += " Done \r\n ";
                        
                        }
                        rchtxt.Text = m_sResponse;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            rchtxt.Text = m_sResponse;

            return true;
        }

        private void btnsetting_Click(object sender, EventArgs e)
        {
            Formconfig oForm = new Formconfig();
            oForm.ShowDialog();
        }

        /// <summary>
        /// Starting the timer runs the whole job, one step per tick. Nothing waits here. The job
        /// takes the settings as they are now, so a change saved in the Config dialog is used.
        /// </summary>
        private void btnbk_Click(object sender, EventArgs e)
        {
            m_sPath = Program.m_sPath;
            m_sCopyPath = Program.m_sCopyPath;
            m_sFileName = Program.m_sCompanyName;
            // A click while no job runs starts a new job, with its own timestamp, from its first
            // step.
            if (!timer1.Enabled)
            {
                m_sBackupTime = DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss");
                this.iTimer = this.iBackupTimer = this.iCopyTimer = 0;
                m_bCopyOk = true;
            }
            // When a job is already running, the counters and timestamp are kept, so a second
            // click only rebuilds both paths from the current settings. Example: Save In D:\bak
            // and database Sales give D:\bak\Sales_dd_MM_yyyy_HH_mm_ss.bak, with the job's
            // timestamp filled in.
            this.sBackupPath = m_sPath + @"\" + m_sFileName + @"_" + m_sBackupTime + @".bak";
            // The copy gets the same file name in the Copy To folder; when Copy To is empty,
            // DoCopyFile returns before this path is read.
            this.sCopyPath = m_sCopyPath + @"\" + m_sFileName + @"_" + m_sBackupTime + ".bak";
            timer1.Start();

        }

        /// <summary>
        /// Backs up the configured database to sBackupPath and returns true on success. sBackupPath
        /// is a path on the server's own disk, which SQL Server writes to, so the folder is only
        /// checked from this machine when the server is local.
        /// </summary>
        private bool DoBackUp()
        {
            string sPath = Program.m_sPath;
            string sServer = Program.m_sServer.Split('\\')[0];
            if (sServer != "" && sServer.ToLower() != "localhost")
            {
                sPath = sPath.Replace(":", @"$");
                sPath = @"\\" + sServer + @"\" + sPath;
            }
            else
            {
                // For a local server the Save In folder is created when missing; if creation
                // fails, the timer stops and the job ends.
                try
                {
                    if (!Directory.Exists(sPath))
                    {
                        m_sResponse += " Save In Folder (" + sPath + ") does not exist, trying to create ...";
                        Directory.CreateDirectory(sPath);
                        m_sResponse += " Done \r\n ";

                    }
                }
                catch (Exception ex)
                {
                    m_sResponse += " Unable to create Save In Folder \r\n" + ex.ToString();
                    timer1.Stop();
                    return false;
                }
            }
            // The catalog name is followed directly by Program's data source and security parts,
            // so the data source part has to begin with its own separator for the string to parse.
            myConn = new System.Data.SqlClient.SqlConnection(@"Initial Catalog=" + Program.m_sCompanyName + Program.m_sDataSource + Program.m_sSecurityString);
            try
            {
                this.doShrinkDB();
                // The database name and file path go in as parameters, which BACKUP DATABASE
                // accepts in place of literal names. WITH FORMAT writes a new media header, so any
                // existing content of the target file is overwritten.
                string sc = " BACKUP DATABASE @dbname";

                sc = sc + " TO DISK = @diskpath ";
                sc += " WITH FORMAT, NAME = 'full backup' ";
                sc += ", MEDIANAME = 'sql backup' ";

                try{
                myCommand = new System.Data.SqlClient.SqlCommand(sc);
                myCommand.Parameters.AddWithValue("@dbname", Program.m_sCompanyName);
                myCommand.Parameters.AddWithValue("@diskpath", sBackupPath);
                myCommand.Connection = myConn;
                // 7200 seconds gives the backup up to two hours; ExecuteNonQuery blocks the UI
                // thread for that whole time, so the window does not respond during this tick.
                myCommand.CommandTimeout = 7200;
                myCommand.Connection.Open();
                myCommand.ExecuteNonQuery();
                myCommand.Connection.Close();
                }catch (Exception ex)
                {
                    // Stopping the timer ends the job; the calling tick still appends the Backup
                    // Failed line.
                    timer1.Stop();
                    // The connection string is shown without its password.
                    System.Data.SqlClient.SqlConnectionStringBuilder conn = new System.Data.SqlClient.SqlConnectionStringBuilder(myConn.ConnectionString);
                    conn.Remove("Password");
                    MessageBox.Show("DEBUG:\r\nsc=" + sc + "\r\nconn=" + conn.ConnectionString);
                    m_sResponse += ex.ToString();
                    myConn.Close();

                    return false;
               
                }
                
            }

            catch (Exception ex)
            {
                // An exception escaping doShrinkDB, whose connection is created outside its own
                // try, is caught here.
                timer1.Stop();
                MessageBox.Show( ex.ToString());
                return false;
            }


 
            return true;
        }

        /// <summary>
        /// Builds a log-truncation batch with the database name inserted as text, sets it on a
        /// command, and opens and closes a connection. A failure there stops the timer, appends the
        /// error to the text box and returns false.
        /// </summary>
        private bool doShrinkDB()
        {
            myConn = new System.Data.SqlClient.SqlConnection(@"Initial Catalog=" + Program.m_sCompanyName + Program.m_sDataSource + Program.m_sSecurityString);

            string sBackupLog = " BACKUP LOG " + Program.m_sCompanyName + " WITH NO_LOG";
            sBackupLog = sBackupLog + " DBCC SHRINKFILE ('" + Program.m_sCompanyName + "_log', 10, TRUNCATEONLY)";
            try
            {
                myCommand = new System.Data.SqlClient.SqlCommand(sBackupLog);

                myCommand.Connection = myConn;
                myCommand.CommandTimeout = 7200;

                myCommand.Connection.Open();

                myCommand.Connection.Close();


            }

            catch (Exception ex)
            {
                timer1.Stop();
                rchtxt.Text += ex.ToString();
                myConn.Close();
                return false;
            }

            return true;

        }

        /// <summary>
        /// Returns true when no copy path is set or the copy is made, false when the copy fails.
        /// </summary>
        private bool DoCopyFile()
        {
            if (Program.m_sCopyPath == "")
                return true;

            // The Copy To folder is on this machine, so it is created here when missing; failing
            // to create it stops the timer.
            if (!Directory.Exists(Program.m_sCopyPath))
            {
                try
                {
                    Directory.CreateDirectory(Program.m_sCopyPath);
                }
                catch (Exception)
                {
                    m_sResponse += " Unable to create Copy to Folder on local \r\n";
                    timer1.Stop();
                    return false;
                }
            }


            string sSource = this.sBackupPath;
            string sServer = Program.m_sServer.Split('\\')[0];
            // Here any server name containing localhost counts as local, which is broader than the
            // exact match in DoDeleteFiles and DoBackUp. Example: server S\SQL and backup path
            // D:\bak\Sales_x.bak give the source \\S\D$\bak\Sales_x.bak.
            if (sServer != "" && sServer.ToLower().IndexOf("localhost") < 0)
            {
               
                sSource = sSource.Replace(":", "$");

                sSource = @"\\" + sServer + @"\" + sSource;

            }
            try
            {
                // File.Copy without overwrite throws when the target already exists, which lands
                // in the catch and reports a failed copy.
                File.Copy(sSource, this.sCopyPath);
            }
            catch (Exception)
            {
                m_sResponse += "\r\n Copy failed, from '" + sSource + " to " + Program.m_sCopyPath;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each tick does one step. Ticks 1 to 24 add dots, with cleanup on tick 1, and tick 25
        /// closes the cleanup line. After that iBackupTimer counts: 1 writes the start line, 2 runs
        /// DoBackUp, 3 to 24 add dots, and 25 closes the backup line. From backup count 26 the copy
        /// counter follows the same pattern. The job then closes the form in automatic mode or
        /// stops the timer.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            this.iTimer++;
            // The box shows the log as it stood at the start of the tick, so text appended below
            // appears on the next tick.
            rchtxt.Text = m_sResponse;
            //process timer. it will start from 0, then 1,2,3 ..
            if (this.iTimer <= 1)
            {
                // Cleanup runs only on the first tick; when it returns false, the message is
                // skipped and the job still goes on to the backup.
                if (this.DoDeleteFiles())
                    m_sResponse += "Cleanup old backup, Please Wait ";
                
            }



            if (this.iTimer < 25)
            {
                System.Threading.Thread.Sleep(1);
                m_sResponse += ".";
                return;
            }
            else if (this.iTimer == 25)
            {
                m_sResponse += " Done \r\n";
                rchtxt.Text = m_sResponse;
                return;
            }

            this.iBackupTimer++;
            if (this.iBackupTimer == 1)
            {
                m_sResponse += "Start Backup:  " + System.DateTime.Now.ToString("dd-MM-yyyy H:mm:ss") + " ";
                rchtxt.Text = m_sResponse;
                return;
            }
            // On the second backup tick the backup runs; on success control falls through to the
            // dot step, so this tick also adds a dot.
            if (this.iBackupTimer == 2 && !this.DoBackUp())
            {
                m_sResponse += "Backup Failed \r\n";
                rchtxt.Text = m_sResponse;
                timer1.Stop();
                return;

            }
            //break up into smaller time fraction, so wont be frozen
            if (this.iBackupTimer < 25)
            {
                System.Threading.Thread.Sleep(1);
                m_sResponse += ".";
                return;
                
            }
            if (this.iBackupTimer == 25)
            {
                m_sResponse += " Done \r\n ";
                rchtxt.Text = m_sResponse;
                return;
            }
            //Start Backup Done

            //Start Copy to local
            if (Program.m_sCopyPath != "")
            {
                this.iCopyTimer++;

                if (this.iCopyTimer == 1)
                {
                    m_sResponse += "Start Copy File To  " + Program.m_sCopyPath;
                    rchtxt.Text = m_sResponse;
                    return;
                }
                //break files copy into smaller time fraction
                if (this.iCopyTimer == 2 && !this.DoCopyFile())
                {
                    m_sResponse += "Error, Unable to copy \r\n";
                    rchtxt.Text = m_sResponse;
                    // With m_bCopyOk false, the dot and Done steps are skipped on later ticks, so
                    // in automatic mode the close notice comes at copy count 3 instead of 26.
                    m_bCopyOk = false;
                    return;
                }
                if (this.iCopyTimer < 25 && m_bCopyOk)
                {
                    System.Threading.Thread.Sleep(1);
                    m_sResponse += ".";
                    return;

                }
                if (this.iCopyTimer == 25 && m_bCopyOk)
                {
                    m_sResponse += " Done \r\n ";
                    rchtxt.Text = m_sResponse;
                    return;
                }

                // Copy count 26, or 3 after a failed copy, only writes the notice. The next tick
                // sleeps ten seconds on the UI thread, stops the timer and closes the form.
                // Outside automatic mode, the tick after Done reaches the Stop at the end.
                if (Program.m_bAuto)
                {

                    if (this.iCopyTimer == 26 || ((!m_bCopyOk) && this.iCopyTimer == 3))
                    {
                        m_sResponse += "This Window Will Close In 10 seconds \r\n";
                        rchtxt.Text = m_sResponse;
                        return;
                    }
                    System.Threading.Thread.Sleep(10000);
                    timer1.Stop();
                    this.Close();
                    return;
                }
                //Done Check for Auto
            }
            else
            {
                // Without a copy folder the backup counter decides: count 26 writes the notice and
                // count 27 closes the form. Outside automatic mode, backup count 26 reaches the
                // Stop below.
                if (Program.m_bAuto)
                {

                    if (this.iBackupTimer == 26)
                    {
                        m_sResponse += "This Window Will Close In 10 seconds \r\n";
                        rchtxt.Text = m_sResponse;
                        return;
                    }
                    System.Threading.Thread.Sleep(10000);
                    timer1.Stop();
                    this.Close();
                }
            }
            // The job has ended, so the timer stops.
            timer1.Stop();
        }
    }
}
