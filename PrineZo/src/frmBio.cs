/*
 * A Windows Forms screen that copies fingerprint templates between a device reached through
 * InnerRepSdk and one DataSet table shown in a grid, which can also be saved to or loaded from
 * XML. Each device operation follows the same order: clear the SDK's working list, fill it with
 * IDs or users, call GerenciamentoBio with an operation code, poll while it returns 4 or -1, then
 * walk the result list with DefinePosicaoLeituraListaBio and read each entry. The Selecionar
 * column picks the rows that are sent or deleted, and Resultadobio writes per-card messages into
 * Resultado by matching 16-digit zero-padded card numbers. Every loop runs on the UI thread and
 * calls Application.DoEvents to keep the form repainting.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Data;
using Sdk_Inner_Rep;

namespace PrineZo
{

    public class frmBio : System.Windows.Forms.Form
    {
        /// <summary>
        /// SDK instance supplied by the caller; the form never creates it and Dispose does not
        /// dispose it.
        /// </summary>
        InnerRepSdk innerRep;
        private System.Windows.Forms.GroupBox grpLeituraUsuario;
        private System.Windows.Forms.DataGridView dgvTemplates;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripProgressBar pb;
        /// <summary>
        /// Holds the single table tbtemplates (Selecionar bool, Cartão, Template 1, Template 2
        /// read-only, Resultado); every handler reaches it as Tables[0].
        /// </summary>
        private System.Data.DataSet dataSettemplate;
        private System.Data.DataTable dataTableTemplates;
        private System.Data.DataColumn dataColumn1;
        private System.Data.DataColumn dataColumn2;
        private System.Data.DataColumn dataColumn3;
        private System.Data.DataColumn dataColumn4;
        private System.Windows.Forms.Label lbmarcar;
        private System.Windows.Forms.Label lbdesmarcar;
        private System.Windows.Forms.SaveFileDialog savefiletemplate;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button6;
        private System.Data.DataColumn dataColumn5;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The SDK is given model 2 once here, so every later list operation on this form runs
        /// under that setting.
        /// </summary>
        public frmBio(InnerRepSdk pinnerRep)
        {
            InitializeComponent();

            innerRep = pinnerRep;

            innerRep.DefineModeloBio(2);
        }

        /// <summary>
        /// Runs in two phases: GerenciamentoBio(4) yields the device's ID list, then those IDs are
        /// loaded back into the SDK list and GerenciamentoBio(2) returns their templates, which are
        /// appended as rows.
        /// </summary>
        void ListarUsuariosBio()
        {
            int ret;
            int tamanholista, n;
            string idbio;

            List<string> lista = new List<string>();

            setStatus("Recebendo lista de IDs...");
            innerRep.LimpaListaBio();

            // On a non-zero return the method shows a message and returns before the progress bar
            // is touched.
            ret = innerRep.GerenciamentoBio(4);

            if (ret == 0)
            {
                //leitura dos dados.
                tamanholista = innerRep.LeituraTamanhoListaBio();

                // If the list is empty, Maximum becomes 0, and setting Minimum to 1 raises Maximum
                // to 1; the loop then does not run.
                pb.Visible = true;
                pb.Maximum = tamanholista;
                pb.Minimum = 1;
                pb.Value = 1;

                // Each ID costs at least 100 ms of sleep, so 50 IDs take at least five seconds.
                for (n = 0; n < tamanholista; n++)
                {
                    ret = innerRep.DefinePosicaoLeituraListaBio(n);
                    idbio = innerRep.LeIdBiometria();

                    // IDs are copied to a managed list because LimpaListaBio below empties the SDK
                    // list before the IDs are added back.
                    lista.Add(idbio);

                    pb.Increment(1);
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }

                //finaliza a leitura da lista no equipamento
                ret = innerRep.DefinePosicaoLeituraListaBio(0);
            }
            else
            {
                MessageBox.Show("Erro na leitura da lista.");
                return;
            }

            innerRep.LimpaListaBio();

            foreach (string id in lista)
            {
                // The return is overwritten on every pass; the size check below is what decides
                // whether any ID got in.
                ret = innerRep.IncluiIdUsuarioNaListaBio(id);
            }

            //recebe resultado do Gerenciamento bio
            if (innerRep.LeituraTamanhoListaBio() > 0)
            {
                int resultado = -1;

                // Polls while GerenciamentoBio returns 4 or -1 (still working). Only a final 0 lets
                // the templates be read below.
                do
                {
                    Application.DoEvents();
                    ret = innerRep.GerenciamentoBio(2);
                    resultado = ret;
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(1);
                } while (resultado == 4 || resultado == -1);

                // Any final code other than 0 skips the template read without a message, and the
                // status still says Concluído.
                if (ret == 0)//receber templates da nova lista.
                {
                    setStatus("Recebendo templates....");

                    // The maximum reuses the first-phase count, while the loop bound re-reads the
                    // new list size on every pass.
                    pb.Maximum = tamanholista;
                    pb.Minimum = 1;
                    pb.Value = 1;
                    //leitura dos dados.
                    for (n = 0; n < innerRep.LeituraTamanhoListaBio(); n++)
                    {
                        ret = innerRep.DefinePosicaoLeituraListaBio(n);
                        idbio = innerRep.LeIdBiometria();

                        // Values follow the column order, and Resultado is left null; the card is
                        // padded so "1234" is stored as "0000000000001234", which is the form
                        // Resultadobio matches on.
                        dataSettemplate.Tables[0].Rows.Add(new object[] { false, idbio.PadLeft(16, '0'), innerRep.LeTemplate1(), innerRep.LeTemplate2() });

                        pb.Increment(1);
                        Application.DoEvents();
                    }
                }
            }

            setStatus("Concluído.");

            pb.Visible = false;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // ListarUsuariosBio only appends, so the table is emptied first to avoid keeping old
            // rows.
            dataSettemplate.Tables[0].Rows.Clear();

            ListarUsuariosBio();

        }

        void save_template_file()
        {

        }

        private void button3_Click(object sender, EventArgs e)
        {
            // WriteXml writes every column, including Selecionar and Resultado, so a reloaded file
            // keeps the selections and messages.
            if (dataSettemplate.Tables[0].Rows.Count > 0)
            {
                // This is the same dialog instance as earlier saves, so FileName keeps the last
                // chosen path: only a confirmed dialog saves.
                if (savefiletemplate.ShowDialog() == DialogResult.OK && savefiletemplate.FileName != "")
                {
                    dataSettemplate.WriteXml(savefiletemplate.FileName);
                    MessageBox.Show("Arquivo salvo com sucesso!");
                }

            }
            else
                MessageBox.Show("Nenhum registro listado.");
        }

        /// <summary>
        /// Shared Click handler for both labels: lbmarcar sets every row's Selecionar to true, and
        /// any other sender sets it to false.
        /// </summary>
        private void Marcar_Desmarcar(object sender, EventArgs e)
        {
            bool marcar;
            int x;

            if (sender == lbmarcar)
            {
                marcar = true;
            }
            else
                marcar = false;

            for (x = 0; x <= dataSettemplate.Tables[0].Rows.Count - 1; x++)
            {
                dataSettemplate.Tables[0].Rows[x]["selecionar"] = marcar;
            }

        }

        /// <summary>
        /// If the user answers No, ReadXml adds the file's rows after the current ones. Cartão has
        /// no key, so the same card can appear twice, and Resultadobio then updates only the first
        /// match.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK && openFileDialog1.FileName != "")
            {
                DialogResult rst = MessageBox.Show("Deseja limpar a lista de digitais atual?", "Confirmação", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (rst == DialogResult.Yes)
                    dataSettemplate.Tables[0].Rows.Clear();

                dataSettemplate.ReadXml(openFileDialog1.FileName);
                MessageBox.Show("Arquivo carregado com sucesso!");
            }

        }

        /// <summary>
        /// Refresh repaints the strip at once, because the long operations block the message loop
        /// that would otherwise redraw it.
        /// </summary>
        void setStatus(string msg)
        {
            toolStripStatusLabel1.Text = msg;
            statusStrip1.Refresh();
        }

        private void frmBio_Load(object sender, EventArgs e)
        {
            // DataTable.ToString returns the TableName, so the grid binds to tbtemplates and
            // generates its columns from it. The three column lookups below depend on those names.
            dgvTemplates.DataSource = dataSettemplate;
            dgvTemplates.DataMember = dataSettemplate.Tables[0].ToString();

            dgvTemplates.Columns["Cartão"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dgvTemplates.Columns["Resultado"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dgvTemplates.Columns["Selecionar"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
        }

        private void button5_Click(object sender, EventArgs e)
        {
            DialogResult rst = MessageBox.Show("Deseja realmente remover da lista os registros selecionados?", "Confirmação", MessageBoxButtons.YesNo,
                 MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (rst == DialogResult.Yes)
            {
                // Iterates backwards because Delete on a newly added row removes it from the
                // collection, which shifts the indices of later rows.
                for (int x = dataSettemplate.Tables[0].Rows.Count - 1; x >= 0; x--)
                {
                    if (Convert.ToBoolean(dataSettemplate.Tables[0].Rows[x]["selecionar"]))
                    {
                        dataSettemplate.Tables[0].Rows[x].Delete();
                    }
                }


            }
        }

        /// <summary>
        /// Fetches the device list with code 4 as a communication check, builds a list from the
        /// selected rows, runs GerenciamentoBio(3) and writes each ID's outcome to Resultado.
        /// </summary>
        void ExcluirBio()
        {
            setStatus("Recebendo lista atual...");
            innerRep.LimpaListaBio();

            int resultado = innerRep.GerenciamentoBio(4);
            if (resultado != 0)
            {
                MessageBox.Show("Erro ao comunicar com o equipamento.");
            }
            else
            {
                int tamanholista = innerRep.LeituraTamanhoListaBio();
                innerRep.LimpaListaBio();
                int x;

                setStatus("Montando lista de exclusão...");
                pb.Visible = true;
                // One increment per table row, selected or not, so the bar reaches its maximum
                // once the scan ends.
                pb.Maximum = dataSettemplate.Tables[0].Rows.Count;
                pb.Minimum = 1;
                pb.Value = 1;

                //pegar lista selecionada na grid e criar a lista no equipamento.
                for (x = 0; x < dataSettemplate.Tables[0].Rows.Count; x++)
                {
                    if (Convert.ToBoolean(dataSettemplate.Tables[0].Rows[x]["selecionar"]))
                        resultado = innerRep.IncluiIdUsuarioNaListaBio(Convert.ToString(Convert.ToInt64(dataSettemplate.Tables[0].Rows[x]["Cartão"].ToString())));

                    pb.Increment(1);
                    Application.DoEvents();
                }

                //recebe resultado do Gerenciamento bio
                if (innerRep.LeituraTamanhoListaBio() > 0)
                {
                    int resp = -1;
                    setStatus("Excluíndo digitais do equipamento...");
                    // The bar is hidden for the polling and result phase and is not shown again by
                    // this method.
                    pb.Visible = false;

                    // Same polling rule as the read: it repeats while the return is 4 or -1.
                    do
                    {
                        resultado = innerRep.GerenciamentoBio(3);
                        resp = resultado;
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(10);
                    } while (resp == 4 || resp == -1);

                    if (resultado == 0)//receber resultado
                    {
                        int rtn;
                        string idbio;

                        rtn = innerRep.LeituraTamanhoListaBio();
                        for (x = 0; x < rtn; x++)
                        {
                            resultado = innerRep.DefinePosicaoLeituraListaBio(x);
                            int resultadoid = innerRep.LeResultadoId();
                            idbio = innerRep.LeIdBiometria();

                            // Only codes 1, 2 and 5 write a message; any other code leaves that
                            // row's Resultado unchanged.
                            switch (resultadoid)
                            {
                                case 1://sucesso
                                    Resultadobio(idbio, "Excluído com sucesso!");
                                    break;
                                case 2://falha no comando.
                                    Resultadobio(idbio, "Falha no comando!");
                                    break;
                                case 5:
                                    Resultadobio(idbio, "Usuário não cadastrado no equipamento!");
                                    break;

                            }

                            Application.DoEvents();
                        }
                    }
                }
            }

        }


        private void button6_Click(object sender, EventArgs e)
        {
            ExcluirBio();
        }

        /// <summary>
        /// Adds each selected row to the SDK list with its card and both templates. A rejected row
        /// gets its error in Resultado at once. The accepted list is then sent with
        /// GerenciamentoBio(1), and each device result is mapped back by card.
        /// </summary>
        void EnviarBio()
        {
            int resultado = 0, x = 0;
            int rtn;

            innerRep.LimpaListaBio();
            pb.Visible = true;

            pb.Maximum = dataSettemplate.Tables[0].Rows.Count;
            pb.Minimum = 1;
            pb.Value = 1;

            setStatus("Preparando lista...");
            for (x = 0; x < dataSettemplate.Tables[0].Rows.Count; x++)
            {
                // The direct cast requires Selecionar to hold a bool in every row; rows from
                // ListarUsuariosBio carry false.
                if ((bool)dataSettemplate.Tables[0].Rows[x]["selecionar"])
                {
                    // Unlike ExcluirBio, the card is passed exactly as stored, with its zero
                    // padding.
                    resultado = innerRep.IncluiUsuarioListaBio(dataSettemplate.Tables[0].Rows[x]["cartão"].ToString(),
                                          dataSettemplate.Tables[0].Rows[x]["Template 1"].ToString(), dataSettemplate.Tables[0].Rows[x]["Template 2"].ToString());

                    if (resultado != 0)//erro.
                    {
                        // Return codes without a case leave Resultado unchanged for that row.
                        switch ((InnerRepSdk.InclusaoUsuarioListaBio)resultado)
                        {
                            case InnerRepSdk.InclusaoUsuarioListaBio.ERRO_CARTAO://cartao invalido.
                                dataSettemplate.Tables[0].Rows[x]["Resultado"] = "Erro no número do Cartão";
                                break;
                            case InnerRepSdk.InclusaoUsuarioListaBio.CARTAO_REPETIDO://cartao repetido.
                                dataSettemplate.Tables[0].Rows[x]["Resultado"] = "Cartão Repetido";
                                break;
                            case InnerRepSdk.InclusaoUsuarioListaBio.ERRO_CONVERSAO://erro na conversão.
                                dataSettemplate.Tables[0].Rows[x]["Resultado"] = "Erro de Conversão";
                                break;
                            case InnerRepSdk.InclusaoUsuarioListaBio.ERRO_LIMITE_USUARIO:
                            case InnerRepSdk.InclusaoUsuarioListaBio.USUARIO_LISTA_LIMITE:
                                dataSettemplate.Tables[0].Rows[x]["Resultado"] = "Limite de usuários alcançado";
                                break;
                            case InnerRepSdk.InclusaoUsuarioListaBio.BIO_INVALIDA:
                                dataSettemplate.Tables[0].Rows[x]["Resultado"] = "Modelo Bio inválido";
                                break;
                            case InnerRepSdk.InclusaoUsuarioListaBio.ERRO_TEMPLATE1:
                                dataSettemplate.Tables[0].Rows[x]["Resultado"] = "Template 1 inválido.";
                                break;
                            case InnerRepSdk.InclusaoUsuarioListaBio.ERRO_TEMPLATE2:
                                dataSettemplate.Tables[0].Rows[x]["Resultado"] = "Template 2 inválido.";
                                break;
                        }

                    }

                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }

                // Increments for every row, so the bar tracks rows scanned rather than rows sent.
                pb.Increment(1);
                Application.DoEvents();
            }

            pb.Visible = false;

            setStatus("Enviando lista...");


            // If no user was accepted, no polling happens. resultado then holds the last inclusion
            // return, or 0 when nothing was selected; in that case rtn is 0, the result loop does
            // nothing, and the status goes straight to Concluído.
            if (innerRep.LeituraTamanhoListaBio() > 0)
            {
                int resp = -1;

                do
                {
                    resultado = innerRep.GerenciamentoBio(1);
                    resp = resultado;

                    Application.DoEvents();
                    // 300 ms between polls, longer than the 1 ms and 10 ms used by the read and
                    // delete loops.
                    System.Threading.Thread.Sleep(300);
                } while (resp == 4 || resp == -1);
            }

            if (resultado == 0)//receber resultado
            {
                setStatus("Processando resultado...");
                rtn = innerRep.LeituraTamanhoListaBio();

                string idbio;

                for (x = 0; x < rtn; x++)
                {
                    resultado = innerRep.DefinePosicaoLeituraListaBio(x);
                    int resultadoid = innerRep.LeResultadoId();
                    idbio = innerRep.LeIdBiometria();

                    // Codes 1, 2, 4, 6 and 22 write a message; any other code is ignored.
                    switch (resultadoid)
                    {
                        case 1://sucesso
                            Resultadobio(idbio, "Processado com sucesso!");
                            break;
                        case 2://falha
                            Resultadobio(idbio, "Falha no comando.");
                            break;
                        case 4://cadastro já realizado.
                            Resultadobio(idbio, "Biometria já cadastrada.");
                            break;
                        case 6://sem espaço no modulo.
                            Resultadobio(idbio, "Módulo biométrico cheio.");
                            break;
                        case 22://template inválido
                            Resultadobio(idbio, "Template inválido.");
                            break;

                    }

                    Application.DoEvents();
                    System.Threading.Thread.Sleep(1);
                }
            }

            setStatus("Concluído!");
        }

        /// <summary>
        /// Pads the device ID to 16 digits so "1234" finds the row stored as "0000000000001234".
        /// Doubling single quotes keeps the value inside the Select filter literal. Only the first
        /// matching row is updated, and no match changes nothing.
        /// </summary>
        void Resultadobio(string cartao, string msg)
        {
            cartao = cartao.PadLeft(16, '0');

            DataRow[] linha = dataSettemplate.Tables[0].Select("Cartão = '" + cartao.Replace("'", "''") + "'");
            if (linha != null && linha.Length > 0)
            {
                linha[0]["Resultado"] = msg;
            }
        }

        private void button4_Click(object sender, EventArgs e)
        {
            EnviarBio();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only designer components are disposed here; innerRep remains with whoever passed it
            // in.
            if ((disposing) && (components != null))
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
            this.dataColumn4 = new System.Data.DataColumn();
            this.dataColumn5 = new System.Data.DataColumn();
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
            this.dataColumn2.Caption = "Cartão";
            this.dataColumn2.ColumnName = "Cartão";
            this.dataColumn2.ReadOnly = true;
            //
            // dataColumn3
            //
            this.dataColumn3.Caption = "Template 1";
            this.dataColumn3.ColumnName = "Template 1";
            this.dataColumn3.ReadOnly = true;
            //
            // dataColumn4
            //
            this.dataColumn4.Caption = "Template 2";
            this.dataColumn4.ColumnName = "Template 2";
            this.dataColumn4.ReadOnly = true;
            //
            // dataColumn5
            //
            this.dataColumn5.ColumnName = "Resultado";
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
            this.button6.Image = global::PrineZo.Properties.Resources.action_remove;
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
            this.button5.Image = global::PrineZo.Properties.Resources.action_delete1;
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
            this.button4.Image = global::PrineZo.Properties.Resources.arrow_top;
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
            this.button3.Image = global::PrineZo.Properties.Resources.save;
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
            this.button2.Image = global::PrineZo.Properties.Resources.folder_files;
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
            this.button1.Image = global::PrineZo.Properties.Resources.arrow_down;
            this.button1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button1.Location = new System.Drawing.Point(19, 12);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(179, 23);
            this.button1.TabIndex = 11;
            this.button1.Text = "Receber do Equipamento";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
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
    }
}
