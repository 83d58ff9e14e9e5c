using System;

namespace InneREPPlus
{
    partial class frmBio
    {
        /// <summary>
        /// Variável de designer necessária.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpar os recursos que estão sendo usados.
        /// </summary>
        /// <param name="disposing">true se for necessário descartar os recursos gerenciados; caso contrário, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código gerado pelo Windows Form Designer

        /// <summary>
        /// Método necessário para suporte ao Designer - não é possível modificar
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpLeituraUsuario = new System.Windows.Forms.GroupBox();
            this.dgvTemplates = new System.Windows.Forms.DataGridView();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.pb = new System.Windows.Forms.ToolStripProgressBar();
            this.dataSettemplate = new System.Data.DataSet();
            this.dataTableTemplates = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.dataColumn3 = new System.Data.DataColumn();
            this.lbmarcar = new System.Windows.Forms.Label();
            this.lbdesmarcar = new System.Windows.Forms.Label();
            this.savefiletemplate = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.button6 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.dataColumn4 = new System.Data.DataColumn();
            this.dataColumn5 = new System.Data.DataColumn();
            this.grpLeituraUsuario.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTemplates)).BeginInit();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSettemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTableTemplates)).BeginInit();
            this.SuspendLayout();
            // 
            // grpLeituraUsuario
            // 
            this.grpLeituraUsuario.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grpLeituraUsuario.Controls.Add(this.dgvTemplates);
            this.grpLeituraUsuario.Location = new System.Drawing.Point(12, 71);
            this.grpLeituraUsuario.Name = "grpLeituraUsuario";
            this.grpLeituraUsuario.Size = new System.Drawing.Size(781, 421);
            this.grpLeituraUsuario.TabIndex = 9;
            this.grpLeituraUsuario.TabStop = false;
            this.grpLeituraUsuario.Text = "Dados dos usuários";
            // 
            // dgvTemplates
            // 
            this.dgvTemplates.AllowUserToAddRows = false;
            this.dgvTemplates.AllowUserToDeleteRows = false;
            this.dgvTemplates.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvTemplates.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTemplates.Location = new System.Drawing.Point(7, 20);
            this.dgvTemplates.Name = "dgvTemplates";
            this.dgvTemplates.Size = new System.Drawing.Size(768, 390);
            this.dgvTemplates.TabIndex = 0;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.pb});
            this.statusStrip1.Location = new System.Drawing.Point(0, 501);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(805, 22);
            this.statusStrip1.TabIndex = 15;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(68, 17);
            this.toolStripStatusLabel1.Text = "Progresso: ";
            // 
            // pb
            // 
            this.pb.MarqueeAnimationSpeed = 30;
            this.pb.Name = "pb";
            this.pb.Size = new System.Drawing.Size(100, 16);
            this.pb.Visible = false;
            // 
            // dataSettemplate
            // 
            this.dataSettemplate.DataSetName = "templates";
            this.dataSettemplate.Tables.AddRange(new System.Data.DataTable[] {
            this.dataTableTemplates});
            // 
            // dataTableTemplates
            // 
            this.dataTableTemplates.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumn2,
            this.dataColumn3,
            this.dataColumn4,
            this.dataColumn5});
            this.dataTableTemplates.TableName = "tbtemplates";
            // 
            // dataColumn1
            // 
            this.dataColumn1.Caption = "Selecionar";
            this.dataColumn1.ColumnName = "Selecionar";
            this.dataColumn1.DataType = typeof(bool);
            // 
            // dataColumn2
            // 
            this.dataColumn2.Caption = "PIS";
            this.dataColumn2.ColumnName = "PIS";
            this.dataColumn2.ReadOnly = true;
            // 
            // dataColumn3
            // 
            this.dataColumn3.Caption = "Template";
            this.dataColumn3.ColumnName = "Template";
            this.dataColumn3.ReadOnly = true;
            // 
            // lbmarcar
            // 
            this.lbmarcar.AutoSize = true;
            this.lbmarcar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbmarcar.ForeColor = System.Drawing.Color.Blue;
            this.lbmarcar.Location = new System.Drawing.Point(720, 55);
            this.lbmarcar.Name = "lbmarcar";
            this.lbmarcar.Size = new System.Drawing.Size(73, 13);
            this.lbmarcar.TabIndex = 16;
            this.lbmarcar.Text = "Marcar Todos";
            this.lbmarcar.Click += new System.EventHandler(this.Marcar_Desmarcar);
            // 
            // lbdesmarcar
            // 
            this.lbdesmarcar.AutoSize = true;
            this.lbdesmarcar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbdesmarcar.ForeColor = System.Drawing.Color.Blue;
            this.lbdesmarcar.Location = new System.Drawing.Point(600, 55);
            this.lbdesmarcar.Name = "lbdesmarcar";
            this.lbdesmarcar.Size = new System.Drawing.Size(91, 13);
            this.lbdesmarcar.TabIndex = 17;
            this.lbdesmarcar.Text = "Desmarcar Todos";
            this.lbdesmarcar.Click += new System.EventHandler(this.Marcar_Desmarcar);
            // 
            // savefiletemplate
            // 
            this.savefiletemplate.DefaultExt = "*.xml";
            this.savefiletemplate.Filter = "Arquivos xml (*.xml) |*.xml";
            this.savefiletemplate.Title = "Salvar arquivo de templates.";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "*.xml";
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Filter = "Arquivo xml (*.xml)|*.xml";
            this.openFileDialog1.Title = "Carregar arquivo de templates.";
            // 
            // button6
            // 
            this.button6.Image = global::InneREPPlus.Properties.Resources.action_remove;
            this.button6.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button6.Location = new System.Drawing.Point(204, 45);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(179, 23);
            this.button6.TabIndex = 19;
            this.button6.Text = "Excluir do Equipamento";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new System.EventHandler(this.button6_Click);
            // 
            // button5
            // 
            this.button5.Image = global::InneREPPlus.Properties.Resources.action_delete1;
            this.button5.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button5.Location = new System.Drawing.Point(19, 45);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(179, 23);
            this.button5.TabIndex = 18;
            this.button5.Text = "Excluir da Lista";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // button4
            // 
            this.button4.Image = global::InneREPPlus.Properties.Resources.arrow_top;
            this.button4.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button4.Location = new System.Drawing.Point(574, 12);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(179, 23);
            this.button4.TabIndex = 14;
            this.button4.Text = "Enviar para o Equipamento";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button3
            // 
            this.button3.Image = global::InneREPPlus.Properties.Resources.save;
            this.button3.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button3.Location = new System.Drawing.Point(389, 12);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(179, 23);
            this.button3.TabIndex = 13;
            this.button3.Text = "Salvar em arquivo";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button2
            // 
            this.button2.Image = global::InneREPPlus.Properties.Resources.folder_files;
            this.button2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button2.Location = new System.Drawing.Point(204, 12);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(179, 23);
            this.button2.TabIndex = 12;
            this.button2.Text = "Carregar do Arquivo";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Image = global::InneREPPlus.Properties.Resources.arrow_down1;
            this.button1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button1.Location = new System.Drawing.Point(19, 12);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(179, 23);
            this.button1.TabIndex = 11;
            this.button1.Text = "Receber do Equipamento";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // dataColumn4
            // 
            this.dataColumn4.ColumnName = "Template2";
            // 
            // dataColumn5
            // 
            this.dataColumn5.ColumnName = "Resultado";
            // 
            // frmBio
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(805, 523);
            this.Controls.Add(this.button6);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.lbdesmarcar);
            this.Controls.Add(this.lbmarcar);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.grpLeituraUsuario);
            this.Name = "frmBio";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Gerenciamento Biométrico";
            this.Load += new System.EventHandler(this.frmBio_Load);
            this.grpLeituraUsuario.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvTemplates)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSettemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTableTemplates)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox grpLeituraUsuario;
        private System.Windows.Forms.DataGridView dgvTemplates;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripProgressBar pb;
        private System.Data.DataSet dataSettemplate;
        private System.Data.DataTable dataTableTemplates;
        private System.Data.DataColumn dataColumn1;
        private System.Data.DataColumn dataColumn2;
        private System.Data.DataColumn dataColumn3;
        private System.Windows.Forms.Label lbmarcar;
        private System.Windows.Forms.Label lbdesmarcar;
        private System.Windows.Forms.SaveFileDialog savefiletemplate;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button6;
        private System.Data.DataColumn dataColumn4;
        private System.Data.DataColumn dataColumn5;
    }
}
