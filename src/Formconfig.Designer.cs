namespace autobakup
{
    partial class Formconfig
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Formconfig));
            this.lblsvr = new System.Windows.Forms.Label();
            this.lbluser = new System.Windows.Forms.Label();
            this.lblpass = new System.Windows.Forms.Label();
            this.lblpath = new System.Windows.Forms.Label();
            this.lblremain = new System.Windows.Forms.Label();
            this.txtsvr = new System.Windows.Forms.TextBox();
            this.txtuser = new System.Windows.Forms.TextBox();
            this.txtpass = new System.Windows.Forms.TextBox();
            this.txtpath = new System.Windows.Forms.TextBox();
            this.txtdays = new System.Windows.Forms.TextBox();
            this.lbldays = new System.Windows.Forms.Label();
            this.btnsave = new System.Windows.Forms.Button();
            this.btnclose = new System.Windows.Forms.Button();
            this.lblcompany = new System.Windows.Forms.Label();
            this.txtcompany = new System.Windows.Forms.TextBox();
            this.btntest = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtcopy = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblsvr
            // 
            this.lblsvr.AutoSize = true;
            this.lblsvr.Location = new System.Drawing.Point(15, 24);
            this.lblsvr.Name = "lblsvr";
            this.lblsvr.Size = new System.Drawing.Size(56, 13);
            this.lblsvr.TabIndex = 0;
            this.lblsvr.Text = "DB Server";
            // 
            // lbluser
            // 
            this.lbluser.AutoSize = true;
            this.lbluser.Location = new System.Drawing.Point(15, 53);
            this.lbluser.Name = "lbluser";
            this.lbluser.Size = new System.Drawing.Size(29, 13);
            this.lbluser.TabIndex = 1;
            this.lbluser.Text = "User";
            // 
            // lblpass
            // 
            this.lblpass.AutoSize = true;
            this.lblpass.Location = new System.Drawing.Point(15, 84);
            this.lblpass.Name = "lblpass";
            this.lblpass.Size = new System.Drawing.Size(53, 13);
            this.lblpass.TabIndex = 2;
            this.lblpass.Text = "Password";
            // 
            // lblpath
            // 
            this.lblpath.AutoSize = true;
            this.lblpath.Location = new System.Drawing.Point(15, 176);
            this.lblpath.Name = "lblpath";
            this.lblpath.Size = new System.Drawing.Size(124, 13);
            this.lblpath.TabIndex = 3;
            this.lblpath.Text = "Save In (Path on Server)";
            // 
            // lblremain
            // 
            this.lblremain.AutoSize = true;
            this.lblremain.Location = new System.Drawing.Point(14, 276);
            this.lblremain.Name = "lblremain";
            this.lblremain.Size = new System.Drawing.Size(70, 13);
            this.lblremain.TabIndex = 4;
            this.lblremain.Text = "Remain Days";
            // 
            // txtsvr
            // 
            this.txtsvr.Location = new System.Drawing.Point(81, 24);
            this.txtsvr.Name = "txtsvr";
            this.txtsvr.Size = new System.Drawing.Size(337, 20);
            this.txtsvr.TabIndex = 5;
            // 
            // txtuser
            // 
            this.txtuser.Location = new System.Drawing.Point(81, 53);
            this.txtuser.Name = "txtuser";
            this.txtuser.Size = new System.Drawing.Size(337, 20);
            this.txtuser.TabIndex = 6;
            // 
            // txtpass
            // 
            this.txtpass.Location = new System.Drawing.Point(81, 81);
            this.txtpass.Name = "txtpass";
            this.txtpass.Size = new System.Drawing.Size(337, 20);
            this.txtpass.TabIndex = 7;
            this.txtpass.UseSystemPasswordChar = true;
            // 
            // txtpath
            // 
            this.txtpath.Location = new System.Drawing.Point(150, 173);
            this.txtpath.Name = "txtpath";
            this.txtpath.Size = new System.Drawing.Size(268, 20);
            this.txtpath.TabIndex = 8;
            // 
            // txtdays
            // 
            this.txtdays.Location = new System.Drawing.Point(88, 273);
            this.txtdays.Name = "txtdays";
            this.txtdays.Size = new System.Drawing.Size(20, 20);
            this.txtdays.TabIndex = 9;
            this.txtdays.Text = "1";
            // 
            // lbldays
            // 
            this.lbldays.AutoSize = true;
            this.lbldays.Location = new System.Drawing.Point(112, 276);
            this.lbldays.Name = "lbldays";
            this.lbldays.Size = new System.Drawing.Size(191, 13);
            this.lbldays.TabIndex = 10;
            this.lbldays.Text = "(Days for backup remain, Max : 6 days)";
            // 
            // btnsave
            // 
            this.btnsave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnsave.Location = new System.Drawing.Point(230, 311);
            this.btnsave.Name = "btnsave";
            this.btnsave.Size = new System.Drawing.Size(87, 31);
            this.btnsave.TabIndex = 11;
            this.btnsave.Text = "Save";
            this.btnsave.UseVisualStyleBackColor = true;
            this.btnsave.Click += new System.EventHandler(this.btnsave_Click);
            // 
            // btnclose
            // 
            this.btnclose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnclose.Location = new System.Drawing.Point(334, 311);
            this.btnclose.Name = "btnclose";
            this.btnclose.Size = new System.Drawing.Size(84, 31);
            this.btnclose.TabIndex = 12;
            this.btnclose.Text = "Close";
            this.btnclose.UseVisualStyleBackColor = true;
            this.btnclose.Click += new System.EventHandler(this.btnclose_Click);
            // 
            // lblcompany
            // 
            this.lblcompany.AutoSize = true;
            this.lblcompany.Location = new System.Drawing.Point(15, 112);
            this.lblcompany.Name = "lblcompany";
            this.lblcompany.Size = new System.Drawing.Size(53, 13);
            this.lblcompany.TabIndex = 13;
            this.lblcompany.Text = "DB Name";
            // 
            // txtcompany
            // 
            this.txtcompany.Location = new System.Drawing.Point(81, 109);
            this.txtcompany.Name = "txtcompany";
            this.txtcompany.Size = new System.Drawing.Size(337, 20);
            this.txtcompany.TabIndex = 14;
            // 
            // btntest
            // 
            this.btntest.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btntest.Location = new System.Drawing.Point(334, 135);
            this.btntest.Name = "btntest";
            this.btntest.Size = new System.Drawing.Size(85, 31);
            this.btntest.TabIndex = 15;
            this.btntest.Text = "Test";
            this.btntest.UseVisualStyleBackColor = true;
            this.btntest.Click += new System.EventHandler(this.btntest_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 224);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(107, 13);
            this.label1.TabIndex = 16;
            this.label1.Text = "Copy To (Local Path)";
            // 
            // txtcopy
            // 
            this.txtcopy.Location = new System.Drawing.Point(150, 221);
            this.txtcopy.Name = "txtcopy";
            this.txtcopy.Size = new System.Drawing.Size(268, 20);
            this.txtcopy.TabIndex = 17;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(15, 244);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(417, 13);
            this.label2.TabIndex = 18;
            this.label2.Text = "Make sure can access Save In Path on DB Server from Local(save network password)" +
                "";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.Red;
            this.label3.Location = new System.Drawing.Point(14, 196);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(194, 13);
            this.label3.TabIndex = 19;
            this.label3.Text = "All files in Save In Path will be deleted !!";
            // 
            // Formconfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(449, 364);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtcopy);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btntest);
            this.Controls.Add(this.txtcompany);
            this.Controls.Add(this.lblcompany);
            this.Controls.Add(this.btnclose);
            this.Controls.Add(this.btnsave);
            this.Controls.Add(this.lbldays);
            this.Controls.Add(this.txtdays);
            this.Controls.Add(this.txtpath);
            this.Controls.Add(this.txtpass);
            this.Controls.Add(this.txtuser);
            this.Controls.Add(this.txtsvr);
            this.Controls.Add(this.lblremain);
            this.Controls.Add(this.lblpath);
            this.Controls.Add(this.lblpass);
            this.Controls.Add(this.lbluser);
            this.Controls.Add(this.lblsvr);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Formconfig";
            this.Text = "Config";
            this.Load += new System.EventHandler(this.Formconfig_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Data.SqlClient.SqlConnection myConnection;
        private System.Data.DataSet ds = new System.Data.DataSet();
        private System.Windows.Forms.Label lblsvr;
        private System.Windows.Forms.Label lbluser;
        private System.Windows.Forms.Label lblpass;
        private System.Windows.Forms.Label lblpath;
        private System.Windows.Forms.Label lblremain;
        private System.Windows.Forms.TextBox txtsvr;
        private System.Windows.Forms.TextBox txtuser;
        private System.Windows.Forms.TextBox txtpass;
        private System.Windows.Forms.TextBox txtpath;
        private System.Windows.Forms.TextBox txtdays;
        private System.Windows.Forms.Label lbldays;
        private System.Windows.Forms.Button btnsave;
        private System.Windows.Forms.Button btnclose;
        private System.Windows.Forms.Label lblcompany;
        private System.Windows.Forms.TextBox txtcompany;
        private System.Windows.Forms.Button btntest;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtcopy;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
    }
}
