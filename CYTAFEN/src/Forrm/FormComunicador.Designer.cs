namespace CYTAFEN.Forrm
{
    partial class FormComunicador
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
            this.lblProgresso = new System.Windows.Forms.Label();
            this.pbProgresso = new System.Windows.Forms.ProgressBar();
            this.lstStatus = new System.Windows.Forms.ListBox();
            this.lblErro = new System.Windows.Forms.Label();
            this.timerFechar = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lblProgresso
            // 
            this.lblProgresso.Location = new System.Drawing.Point(12, 9);
            this.lblProgresso.Name = "lblProgresso";
            this.lblProgresso.Size = new System.Drawing.Size(460, 20);
            this.lblProgresso.TabIndex = 0;
            this.lblProgresso.Text = "Aguarde...";
            // 
            // pbProgresso
            // 
            this.pbProgresso.Location = new System.Drawing.Point(12, 32);
            this.pbProgresso.Name = "pbProgresso";
            this.pbProgresso.Size = new System.Drawing.Size(460, 20);
            this.pbProgresso.TabIndex = 1;
            // 
            // lstStatus
            // 
            this.lstStatus.Location = new System.Drawing.Point(12, 60);
            this.lstStatus.Name = "lstStatus";
            this.lstStatus.Size = new System.Drawing.Size(460, 95);
            this.lstStatus.TabIndex = 2;
            // 
            // lblErro
            // 
            this.lblErro.ForeColor = System.Drawing.Color.Red;
            this.lblErro.Location = new System.Drawing.Point(12, 160);
            this.lblErro.Name = "lblErro";
            this.lblErro.Size = new System.Drawing.Size(460, 20);
            this.lblErro.TabIndex = 3;
            // 
            // timerFechar
            // 
            this.timerFechar.Interval = 3000;
            this.timerFechar.Tick += new System.EventHandler(this.timerFechar_Tick);
            // 
            // FormComunicador
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 189);
            this.Controls.Add(this.lblProgresso);
            this.Controls.Add(this.pbProgresso);
            this.Controls.Add(this.lstStatus);
            this.Controls.Add(this.lblErro);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FormComunicador";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Comunicador REP";
            this.Shown += new System.EventHandler(this.FormComunicador_Shown);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblProgresso;
        private System.Windows.Forms.ProgressBar pbProgresso;
        private System.Windows.Forms.ListBox lstStatus;
        private System.Windows.Forms.Label lblErro;
        private System.Windows.Forms.Timer timerFechar;
    }
}
