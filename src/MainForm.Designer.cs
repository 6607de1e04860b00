namespace DevelopTool
{
    partial class MainForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.btnOpen = new System.Windows.Forms.Button();
            this.btnBurn = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.lblType = new System.Windows.Forms.Label();
            this.numType = new System.Windows.Forms.NumericUpDown();
            this.lblPid = new System.Windows.Forms.Label();
            this.lblSecret = new System.Windows.Forms.Label();
            this.lblMac = new System.Windows.Forms.Label();
            this.lblProgress = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numType)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(12, 12);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(90, 28);
            this.btnOpen.Text = "OPEN EXCEL";
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnBurn
            // 
            this.btnBurn.Enabled = false;
            this.btnBurn.Location = new System.Drawing.Point(108, 12);
            this.btnBurn.Name = "btnBurn";
            this.btnBurn.Size = new System.Drawing.Size(90, 28);
            this.btnBurn.Text = "BURN";
            this.btnBurn.Click += new System.EventHandler(this.btnBurn_Click);
            // 
            // btnExport
            // 
            this.btnExport.Enabled = false;
            this.btnExport.Location = new System.Drawing.Point(204, 12);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(90, 28);
            this.btnExport.Text = "EXPORT";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // lblType
            // 
            this.lblType.Location = new System.Drawing.Point(310, 17);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(40, 20);
            this.lblType.Text = "TYPE";
            // 
            // numType
            // 
            this.numType.Location = new System.Drawing.Point(350, 15);
            this.numType.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numType.Name = "numType";
            this.numType.Size = new System.Drawing.Size(60, 20);
            // 
            // lblPid
            // 
            this.lblPid.Location = new System.Drawing.Point(12, 52);
            this.lblPid.Name = "lblPid";
            this.lblPid.Size = new System.Drawing.Size(400, 20);
            // 
            // lblSecret
            // 
            this.lblSecret.Location = new System.Drawing.Point(12, 76);
            this.lblSecret.Name = "lblSecret";
            this.lblSecret.Size = new System.Drawing.Size(400, 20);
            // 
            // lblMac
            // 
            this.lblMac.Location = new System.Drawing.Point(12, 100);
            this.lblMac.Name = "lblMac";
            this.lblMac.Size = new System.Drawing.Size(400, 20);
            // 
            // lblProgress
            // 
            this.lblProgress.Location = new System.Drawing.Point(12, 124);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(400, 20);
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(12, 148);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(400, 20);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(424, 180);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.btnBurn);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.numType);
            this.Controls.Add(this.lblPid);
            this.Controls.Add(this.lblSecret);
            this.Controls.Add(this.lblMac);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.lblStatus);
            this.Name = "MainForm";
            this.Text = "DevelopTool";
            ((System.ComponentModel.ISupportInitialize)(this.numType)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        internal System.Windows.Forms.Button btnOpen;
        internal System.Windows.Forms.Button btnBurn;
        internal System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Label lblType;
        internal System.Windows.Forms.NumericUpDown numType;
        internal System.Windows.Forms.Label lblPid;
        internal System.Windows.Forms.Label lblSecret;
        internal System.Windows.Forms.Label lblMac;
        internal System.Windows.Forms.Label lblProgress;
        internal System.Windows.Forms.Label lblStatus;
    }
}
