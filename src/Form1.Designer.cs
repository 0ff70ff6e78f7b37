namespace autobakup
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.rchtxt = new System.Windows.Forms.RichTextBox();
            this.btnsetting = new System.Windows.Forms.Button();
            this.btnbk = new System.Windows.Forms.Button();
            this.btnclose = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // rchtxt
            // 
            this.rchtxt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rchtxt.Location = new System.Drawing.Point(3, 4);
            this.rchtxt.Name = "rchtxt";
            this.rchtxt.Size = new System.Drawing.Size(286, 217);
            this.rchtxt.TabIndex = 0;
            this.rchtxt.Text = "";
            // 
            // btnsetting
            // 
            this.btnsetting.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnsetting.Location = new System.Drawing.Point(12, 231);
            this.btnsetting.Name = "btnsetting";
            this.btnsetting.Size = new System.Drawing.Size(75, 23);
            this.btnsetting.TabIndex = 1;
            this.btnsetting.Text = "Setting";
            this.btnsetting.UseVisualStyleBackColor = true;
            this.btnsetting.Click += new System.EventHandler(this.btnsetting_Click);
            // 
            // btnbk
            // 
            this.btnbk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnbk.Location = new System.Drawing.Point(107, 231);
            this.btnbk.Name = "btnbk";
            this.btnbk.Size = new System.Drawing.Size(75, 23);
            this.btnbk.TabIndex = 2;
            this.btnbk.Text = "Backup";
            this.btnbk.UseVisualStyleBackColor = true;
            this.btnbk.Click += new System.EventHandler(this.btnbk_Click);
            // 
            // btnclose
            // 
            this.btnclose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnclose.Location = new System.Drawing.Point(205, 231);
            this.btnclose.Name = "btnclose";
            this.btnclose.Size = new System.Drawing.Size(75, 23);
            this.btnclose.TabIndex = 3;
            this.btnclose.Text = "Close";
            this.btnclose.UseVisualStyleBackColor = true;
            this.btnclose.Click += new System.EventHandler(this.btnclose_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.btnclose);
            this.Controls.Add(this.btnbk);
            this.Controls.Add(this.btnsetting);
            this.Controls.Add(this.rchtxt);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "Auto Backup";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private string m_sResponse = "";
        private string m_sPath = Program.m_sPath;
        private string m_sCopyPath = Program.m_sCopyPath;
        private string m_sFileName = Program.m_sCompanyName;
        private string m_sBackupTime = "";
        private string sBackupPath = "";
        private string sCopyPath = "";
        private System.Data.DataSet dst = new System.Data.DataSet();
        private System.Windows.Forms.RichTextBox rchtxt;
        private System.Windows.Forms.Button btnsetting;
        private System.Windows.Forms.Button btnbk;
        private System.Windows.Forms.Button btnclose;
        private System.Windows.Forms.Timer timer1;
        private System.Data.SqlClient.SqlDataAdapter myAdapter;
        private System.Data.SqlClient.SqlConnection myConn;
        private System.Data.SqlClient.SqlCommand myCommand;
        private int iTimer = 0;
        private int iBackupTimer = 0;
        private int iCopyTimer = 0;
        private bool m_bCopyOk = true;
    }
}
