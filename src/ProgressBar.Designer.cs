namespace DatafeedClient
{
    partial class ProgressBar
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressBar));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.datafeedProgress = new System.Windows.Forms.ProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::DatafeedClient.Properties.Resources.ajax_loader;
            this.pictureBox1.Location = new System.Drawing.Point(75, 5);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(22, 18);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // datafeedProgress
            // 
            this.datafeedProgress.Location = new System.Drawing.Point(13, 39);
            this.datafeedProgress.Name = "datafeedProgress";
            this.datafeedProgress.Size = new System.Drawing.Size(150, 10);
            this.datafeedProgress.Step = 1;
            this.datafeedProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.datafeedProgress.TabIndex = 1;
            this.datafeedProgress.UseWaitCursor = true;
            // 
            // ProgressBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(175, 69);
            this.ControlBox = false;
            this.Controls.Add(this.datafeedProgress);
            this.Controls.Add(this.pictureBox1);
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ProgressBar";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DATAFEED is processing...";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ProgressBar datafeedProgress;
    }
}
