namespace Ixveren
{
    partial class FrmPrincipal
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmPrincipal));
            this.panel1 = new System.Windows.Forms.Panel();
            this.lbDescricao = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lbAcao = new System.Windows.Forms.Label();
            this.lbStatus = new System.Windows.Forms.Label();
            this.lbColetados = new System.Windows.Forms.Label();
            this.rtlog = new System.Windows.Forms.RichTextBox();
            this.lbLog = new System.Windows.Forms.Label();
            this.btnSair = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.pb = new System.Windows.Forms.ToolStripProgressBar();
            this.timerSair = new System.Windows.Forms.Timer(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lbDescricao);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.lbAcao);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(548, 79);
            this.panel1.TabIndex = 13;
            // 
            // lbDescricao
            // 
            this.lbDescricao.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDescricao.Location = new System.Drawing.Point(162, 34);
            this.lbDescricao.Name = "lbDescricao";
            this.lbDescricao.Size = new System.Drawing.Size(377, 39);
            this.lbDescricao.TabIndex = 3;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.BackgroundImage")));
            this.pictureBox1.Location = new System.Drawing.Point(6, 6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(150, 50);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // lbAcao
            // 
            this.lbAcao.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbAcao.Location = new System.Drawing.Point(162, 8);
            this.lbAcao.Name = "lbAcao";
            this.lbAcao.Size = new System.Drawing.Size(377, 19);
            this.lbAcao.TabIndex = 1;
            this.lbAcao.Text = "ZalvoTo";
            // 
            // lbStatus
            // 
            this.lbStatus.ForeColor = System.Drawing.Color.Blue;
            this.lbStatus.Location = new System.Drawing.Point(7, 88);
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new System.Drawing.Size(532, 20);
            this.lbStatus.TabIndex = 20;
            this.lbStatus.Text = "Aguarde...";
            // 
            // lbColetados
            // 
            this.lbColetados.AutoSize = true;
            this.lbColetados.Location = new System.Drawing.Point(9, 115);
            this.lbColetados.Name = "lbColetados";
            this.lbColetados.Size = new System.Drawing.Size(110, 13);
            this.lbColetados.TabIndex = 24;
            this.lbColetados.Text = "Registros coletados: 0";
            this.lbColetados.Visible = false;
            // 
            // rtlog
            // 
            this.rtlog.Location = new System.Drawing.Point(7, 135);
            this.rtlog.Name = "rtlog";
            this.rtlog.Size = new System.Drawing.Size(529, 270);
            this.rtlog.TabIndex = 23;
            this.rtlog.Text = "";
            // 
            // lbLog
            // 
            this.lbLog.Location = new System.Drawing.Point(7, 410);
            this.lbLog.Name = "lbLog";
            this.lbLog.Size = new System.Drawing.Size(420, 30);
            this.lbLog.TabIndex = 26;
            // 
            // btnSair
            // 
            this.btnSair.Location = new System.Drawing.Point(433, 412);
            this.btnSair.Name = "btnSair";
            this.btnSair.Size = new System.Drawing.Size(103, 27);
            this.btnSair.TabIndex = 25;
            this.btnSair.Text = "Sair";
            this.btnSair.UseVisualStyleBackColor = true;
            this.btnSair.Click += new System.EventHandler(this.btnSair_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.pb});
            this.statusStrip1.Location = new System.Drawing.Point(0, 446);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(548, 22);
            this.statusStrip1.TabIndex = 17;
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(300, 17);
            this.toolStripStatusLabel1.Text = "Connectado em:";
            // 
            // pb
            // 
            this.pb.Name = "pb";
            this.pb.Size = new System.Drawing.Size(200, 16);
            this.pb.Visible = false;
            // 
            // timerSair
            // 
            this.timerSair.Interval = 1000;
            this.timerSair.Tick += new System.EventHandler(this.timerSair_Tick);
            // 
            // FrmPrincipal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(548, 468);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnSair);
            this.Controls.Add(this.lbLog);
            this.Controls.Add(this.rtlog);
            this.Controls.Add(this.lbColetados);
            this.Controls.Add(this.lbStatus);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FrmPrincipal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ixveren ZalvoTo";
            this.Activated += new System.EventHandler(this.FrmPrincipal_Activated);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmPrincipal_FormClosed);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lbDescricao;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lbAcao;
        private System.Windows.Forms.Label lbStatus;
        public System.Windows.Forms.Label lbColetados;
        private System.Windows.Forms.RichTextBox rtlog;
        private System.Windows.Forms.Label lbLog;
        private System.Windows.Forms.Button btnSair;
        public System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripProgressBar pb;
        private System.Windows.Forms.Timer timerSair;
    }
}
