namespace BosOperatorUpdater
{
    partial class MainFrm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pbWait;
        private System.Windows.Forms.Button button_download;
        private System.Windows.Forms.Label label_status;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button button_quit;
        private System.Windows.Forms.Label label_cur_version;
        private System.Windows.Forms.Button btnShowChangelog;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainFrm));
            this.pbWait = new System.Windows.Forms.PictureBox();
            this.button_download = new System.Windows.Forms.Button();
            this.label_status = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.button_quit = new System.Windows.Forms.Button();
            this.label_cur_version = new System.Windows.Forms.Label();
            this.btnShowChangelog = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pbWait)).BeginInit();
            this.SuspendLayout();
            // 
            // pbWait
            // 
            this.pbWait.Image = global::BosOperatorUpdater.Properties.Resources.ajax_loader;
            this.pbWait.InitialImage = global::BosOperatorUpdater.Properties.Resources.ajax_loader;
            this.pbWait.Location = new System.Drawing.Point(15, 62);
            this.pbWait.Name = "pbWait";
            this.pbWait.Size = new System.Drawing.Size(32, 32);
            this.pbWait.TabIndex = 0;
            this.pbWait.TabStop = false;
            // 
            // button_download
            // 
            this.button_download.Location = new System.Drawing.Point(12, 126);
            this.button_download.Name = "button_download";
            this.button_download.Size = new System.Drawing.Size(157, 23);
            this.button_download.TabIndex = 1;
            this.button_download.Text = "Download und Installieren";
            this.button_download.UseVisualStyleBackColor = true;
            this.button_download.Visible = false;
            this.button_download.Click += new System.EventHandler(this.button_download_Click);
            // 
            // label_status
            // 
            this.label_status.AutoSize = true;
            this.label_status.Location = new System.Drawing.Point(9, 37);
            this.label_status.Name = "label_status";
            this.label_status.Size = new System.Drawing.Size(102, 13);
            this.label_status.TabIndex = 2;
            this.label_status.Text = "Prüfe auf Updates...";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(15, 71);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(265, 23);
            this.progressBar1.TabIndex = 3;
            this.progressBar1.Visible = false;
            // 
            // button_quit
            // 
            this.button_quit.Location = new System.Drawing.Point(205, 126);
            this.button_quit.Name = "button_quit";
            this.button_quit.Size = new System.Drawing.Size(75, 23);
            this.button_quit.TabIndex = 4;
            this.button_quit.Text = "Abbre&chen";
            this.button_quit.UseVisualStyleBackColor = true;
            this.button_quit.Click += new System.EventHandler(this.button_quit_Click);
            // 
            // label_cur_version
            // 
            this.label_cur_version.AutoSize = true;
            this.label_cur_version.Location = new System.Drawing.Point(9, 9);
            this.label_cur_version.Name = "label_cur_version";
            this.label_cur_version.Size = new System.Drawing.Size(95, 13);
            this.label_cur_version.TabIndex = 5;
            this.label_cur_version.Text = "Installierte Version:";
            // 
            // btnShowChangelog
            // 
            this.btnShowChangelog.Location = new System.Drawing.Point(12, 97);
            this.btnShowChangelog.Name = "btnShowChangelog";
            this.btnShowChangelog.Size = new System.Drawing.Size(157, 23);
            this.btnShowChangelog.TabIndex = 6;
            this.btnShowChangelog.Text = "Änderungen anzeigen";
            this.btnShowChangelog.UseVisualStyleBackColor = true;
            this.btnShowChangelog.Visible = false;
            this.btnShowChangelog.Click += new System.EventHandler(this.btnShowChangelog_Click);
            // 
            // MainFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 161);
            this.Controls.Add(this.btnShowChangelog);
            this.Controls.Add(this.label_cur_version);
            this.Controls.Add(this.button_quit);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label_status);
            this.Controls.Add(this.button_download);
            this.Controls.Add(this.pbWait);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Radio Operator Update";
            this.Load += new System.EventHandler(this.MainFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbWait)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
