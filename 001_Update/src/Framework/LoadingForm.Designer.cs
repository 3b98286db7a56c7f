namespace Update.Framework
{
    partial class LoadingForm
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

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.labelExe = new System.Windows.Forms.Label();
            this.labelOldVersion = new System.Windows.Forms.Label();
            this.labelNewVersion = new System.Windows.Forms.Label();
            this.labelRecord = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // labelExe
            // 
            this.labelExe.Location = new System.Drawing.Point(12, 9);
            this.labelExe.Name = "labelExe";
            this.labelExe.Size = new System.Drawing.Size(360, 20);
            // 
            // labelOldVersion
            // 
            this.labelOldVersion.Location = new System.Drawing.Point(12, 34);
            this.labelOldVersion.Name = "labelOldVersion";
            this.labelOldVersion.Size = new System.Drawing.Size(175, 20);
            // 
            // labelNewVersion
            // 
            this.labelNewVersion.Location = new System.Drawing.Point(197, 34);
            this.labelNewVersion.Name = "labelNewVersion";
            this.labelNewVersion.Size = new System.Drawing.Size(175, 20);
            // 
            // labelRecord
            // 
            this.labelRecord.Location = new System.Drawing.Point(12, 59);
            this.labelRecord.Name = "labelRecord";
            this.labelRecord.Size = new System.Drawing.Size(360, 60);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 124);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(360, 23);
            // 
            // LoadingForm
            // 
            this.ClientSize = new System.Drawing.Size(384, 161);
            this.Controls.Add(this.labelExe);
            this.Controls.Add(this.labelOldVersion);
            this.Controls.Add(this.labelNewVersion);
            this.Controls.Add(this.labelRecord);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "LoadingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "正在更新";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label labelExe;
        private System.Windows.Forms.Label labelOldVersion;
        private System.Windows.Forms.Label labelNewVersion;
        private System.Windows.Forms.Label labelRecord;
        public System.Windows.Forms.ProgressBar progressBar1;
    }
}
