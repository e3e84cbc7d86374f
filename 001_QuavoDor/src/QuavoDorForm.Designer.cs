namespace QuavoDor
{
    partial class QuavoDorForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelLeftGraphic = new System.Windows.Forms.Panel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelDownloadingFile = new System.Windows.Forms.Label();
            this.labelDownloadProgress = new System.Windows.Forms.Label();
            this.progressBarDownload = new System.Windows.Forms.ProgressBar();
            this.labelEstimatedTimeRemaining = new System.Windows.Forms.Label();
            this.timerInitialDelay = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // panelLeftGraphic
            // 
            this.panelLeftGraphic.BackgroundImage = global::QuavoDor.Properties.Resources.downloader_vertical;
            this.panelLeftGraphic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panelLeftGraphic.Location = new System.Drawing.Point(2, 21);
            this.panelLeftGraphic.Name = "panelLeftGraphic";
            this.panelLeftGraphic.Size = new System.Drawing.Size(173, 158);
            this.panelLeftGraphic.TabIndex = 1;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(588, 182);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(90, 28);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelDownloadingFile
            // 
            this.labelDownloadingFile.AutoSize = true;
            this.labelDownloadingFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDownloadingFile.ForeColor = System.Drawing.Color.White;
            this.labelDownloadingFile.Location = new System.Drawing.Point(192, 28);
            this.labelDownloadingFile.Name = "labelDownloadingFile";
            this.labelDownloadingFile.Size = new System.Drawing.Size(215, 17);
            this.labelDownloadingFile.TabIndex = 3;
            this.labelDownloadingFile.Text = "Connecting to download server...";
            // 
            // labelDownloadProgress
            // 
            this.labelDownloadProgress.AutoSize = true;
            this.labelDownloadProgress.ForeColor = System.Drawing.Color.White;
            this.labelDownloadProgress.Location = new System.Drawing.Point(192, 152);
            this.labelDownloadProgress.Name = "labelDownloadProgress";
            this.labelDownloadProgress.Size = new System.Drawing.Size(272, 17);
            this.labelDownloadProgress.TabIndex = 4;
            this.labelDownloadProgress.Text = "0.0 MB of 0 MB downloaded at 0.0 KB/sec";
            // 
            // progressBarDownload
            // 
            this.progressBarDownload.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBarDownload.BackColor = System.Drawing.SystemColors.Control;
            this.progressBarDownload.Location = new System.Drawing.Point(195, 88);
            this.progressBarDownload.Name = "progressBarDownload";
            this.progressBarDownload.Size = new System.Drawing.Size(483, 23);
            this.progressBarDownload.Step = 1;
            this.progressBarDownload.TabIndex = 5;
            // 
            // labelEstimatedTimeRemaining
            // 
            this.labelEstimatedTimeRemaining.AutoSize = true;
            this.labelEstimatedTimeRemaining.ForeColor = System.Drawing.Color.White;
            this.labelEstimatedTimeRemaining.Location = new System.Drawing.Point(192, 123);
            this.labelEstimatedTimeRemaining.Name = "labelEstimatedTimeRemaining";
            this.labelEstimatedTimeRemaining.Size = new System.Drawing.Size(218, 17);
            this.labelEstimatedTimeRemaining.TabIndex = 6;
            this.labelEstimatedTimeRemaining.Text = "Estimated Time Remaining: 0 sec";
            // 
            // timerInitialDelay
            // 
            this.timerInitialDelay.Interval = 500;
            this.timerInitialDelay.Tick += new System.EventHandler(this.timerInitialDelay_Tick);
            // 
            // QuavoDorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.ClientSize = new System.Drawing.Size(688, 220);
            this.Controls.Add(this.labelEstimatedTimeRemaining);
            this.Controls.Add(this.progressBarDownload);
            this.Controls.Add(this.labelDownloadProgress);
            this.Controls.Add(this.labelDownloadingFile);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.panelLeftGraphic);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QuavoDorForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "QuavoDor";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.QuavoDorForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panelLeftGraphic;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelDownloadingFile;
        private System.Windows.Forms.Label labelDownloadProgress;
        private System.Windows.Forms.ProgressBar progressBarDownload;
        private System.Windows.Forms.Label labelEstimatedTimeRemaining;
        private System.Windows.Forms.Timer timerInitialDelay;
    }
}
