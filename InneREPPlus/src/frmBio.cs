/*
 * Lists, loads, saves and sends fingerprint templates between a device reached through the
 * injected InnerRepPlusSDK object and a single in-memory DataTable bound to the grid. Every device
 * exchange follows the same shape: reset the SDK's bio list, queue PIS numbers or templates into
 * it, call a send or request method repeatedly until it stops returning 4 or -1, then read each
 * list position back. The table's five columns (Selecionar, PIS, Template, Template2, Resultado)
 * are the shared state: checkboxes choose rows for deletion or sending, and device results are
 * written back into Resultado. All work runs on the UI thread, kept responsive by
 * Application.DoEvents.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using RemoveDriveByLetter;
using Sdk_Inner_Rep;

namespace InneREPPlus
{
    public partial class frmBio : Form
    {
        /// <summary>
        /// Device SDK instance supplied by the caller; every device call in this form goes through
        /// it, so the constructor must run before any button is used.
        /// </summary>
        InnerRepPlusSDK innerRep = null;
        #region "--Funcoes--"
        public frmBio(InnerRepPlusSDK pinnerRep)
        {
            InitializeComponent();
            this.innerRep = pinnerRep;
        }

        /// <summary>
        /// Shows or hides the marquee bar and sets the status text. The refresh and DoEvents
        /// repaint the strip at once, because the blocking device calls that follow run on the UI
        /// thread.
        /// </summary>
        private void setpb(bool exibir, string msg)
        {
            if (exibir)
            {
                this.pb.Visible = true;
                this.pb.Style = ProgressBarStyle.Marquee;
                this.pb.Enabled = true;
                this.pb.Value = 0;
            }
            else
            {
                this.pb.Visible = false;
                this.pb.Enabled = false;
            }
            this.toolStripStatusLabel1.Text = msg;
            this.statusStrip1.Refresh();
            Application.DoEvents();
        }

        /// <summary>
        /// Queues the PIS of each checked row into the SDK list, then asks the device to delete
        /// them. The outcome shown is the return of the last EnviarListaBioExclusao call.
        /// </summary>
        private void ExcluirBio()
        {
            int result = -1;
            // Resets the SDK list so only this call's PIS numbers are sent.
            this.innerRep.InicializarListaBio();
            for (int i = this.dataSettemplate.Tables[0].Rows.Count - 1; i >= 0; i--)
            {
                // The "selecionar" lookup resolves to the "Selecionar" column, since DataTable
                // column names match case-insensitively when no exact-case column exists.
                if (Convert.ToBoolean(this.dataSettemplate.Tables[0].Rows[i]["selecionar"]))
                    result = innerRep.IncluirPisEmpregadoListaBio(Convert.ToString(dataSettemplate.Tables[0].Rows[i]["PIS"]));
            }
            // With nothing checked, the list stays empty, so the user is told and no device call
            // is made.
            if (innerRep.LerQtdeListaBio() > 0)
            {
                setpb(true,"Excluído diditais no equipamento.");
                int statusRetorno = 1;
                // Repeats while the call returns 4 or -1; any other value ends the loop and is
                // judged below.
                do
                {
                    result = this.innerRep.EnviarListaBioExclusao();
                    statusRetorno = result;
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(1);
                } while (statusRetorno == 4 || statusRetorno == -1);
            }
            else
            {
                FuncoesGallania.Informa("Nehum registro selecionado!");
                return;
            }
            setpb(false, "");
            if (result == 0) FuncoesGallania.Informa("Concluído!");
            else
                FuncoesGallania.Informa("Falha ao excluir biometria.");

            // Offers a full reload so the grid reflects what remains on the device.
            if (FuncoesGallania.Pergunta("Deseja receber a lista atualizada de digitais do equipamento?") == DialogResult.Yes)
            {
                ListarUsuariosBio();
            }
        }

        /// <summary>
        /// Runs in two phases on the same SDK list. First it requests the list of enrolled PIS
        /// numbers and copies them out. Then it resets the list, queues those PIS numbers back, and
        /// requests their templates. Each position read afterwards becomes one grid row.
        /// </summary>
        public void ListarUsuariosBio()
        {
            int result;
            // Existing rows are discarded; the grid always shows only the latest download.
            this.dataSettemplate.Tables[0].Rows.Clear();
            // Passing false shows the message without the marquee bar during the first phase.
            setpb(false, "Listando usuários");
            Application.DoEvents();

            this.innerRep.InicializarListaBio();
            result = innerRep.SolicitarListaBioEmpregados();
            if (result == 0)
            {
                int qtde;
                string pis;
                // The PIS values must be copied out because InicializarListaBio below clears the
                // SDK list that holds them.
                List<string> lstpis = new List<string>();
                qtde = innerRep.LerQtdeListaBio();
                for (int i = 0; i < qtde; i++)
                {
                    result = innerRep.LerPosicaoListaBio(i);
                    pis = innerRep.LerPis();
                    lstpis.Add(pis);
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
                setpb(true, System.Linq.Enumerable.Count(lstpis).ToString() + " Usuários Cadastrados - Recebendo Templates.");
                Application.DoEvents();                
                // Reuses the list for the template request, filled with the PIS numbers just read.
                innerRep.InicializarListaBio();
                for (int i = 0; i < System.Linq.Enumerable.Count(lstpis); i++)
                {
                    result = innerRep.IncluirPisEmpregadoListaBio(lstpis[i]);
                    Application.DoEvents();
                }
                Application.DoEvents();
                // If no PIS was queued, the template request is skipped and the loop below adds no
                // rows.
                if (innerRep.LerQtdeListaBio() > 0)
                {
                    int statusRetorno = 1;
                    do
                    {
                        result = innerRep.SolicitarTemplatesListaBio();
                        statusRetorno = result;
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1);
                    } while (statusRetorno == 4 || statusRetorno == -1);
                }
                for (int i = 0; i < innerRep.LerQtdeListaBio(); i++)
                {
                    result = innerRep.LerPosicaoListaBio(i);
                    // Values follow the table's column order: unchecked, PIS, first template,
                    // second template, empty result.
                    this.dataSettemplate.Tables[0].Rows.Add(new object[] { false, innerRep.LerPis(),innerRep.LerTemplate(), innerRep.LerTemplate2(),""});
                    Application.DoEvents();
                }
                setpb(false, Convert.ToString(this.dataSettemplate.Tables[0].Rows.Count) + " Usuários recebidos.");
            }
            else
                FuncoesGallania.Informa("Erro ao receber dados!");
        }

        #endregion

        #region "--Eventos--"
        private void button1_Click(object sender, EventArgs e)
        {
            ListarUsuariosBio();
        }

        #endregion

        private void save_template_file()
        {
        }

        private void button3_Click(object sender, EventArgs e)
        {
            // With an empty table there is nothing to write, so no dialog is shown.
            if (dataSettemplate.Tables[0].Rows.Count > 0)
            {
                if (this.savefiletemplate.ShowDialog() == DialogResult.OK && savefiletemplate.FileName != "")
                {
                    // Writes the whole DataSet, named "templates", so button2 can read the same
                    // file back.
                    this.dataSettemplate.WriteXml(savefiletemplate.FileName);
                    FuncoesGallania.Informa("Arquivo salvo com sucesso!");
                }
            }
            else
                FuncoesGallania.Informa("Nenhum registro listado.");
        }

        /// <summary>
        /// Shared by both labels; a click on lbmarcar checks every row and a click on lbdesmarcar
        /// unchecks every row.
        /// </summary>
        private void Marcar_Desmarcar(object sender, EventArgs e)
        {
            bool selec;
            if (sender == lbmarcar) selec = true; else selec = false;
            for (int j = 0; j <= this.dataSettemplate.Tables[0].Rows.Count - 1; j++)
            {
                this.dataSettemplate.Tables[0].Rows[j]["selecionar"] = selec;
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            if (this.openFileDialog1.ShowDialog() == DialogResult.OK && openFileDialog1.FileName != "")
            {
                // Answering No keeps the current rows, and those read from the file are added next
                // to them.
                DialogResult res = MessageBox.Show("Deseja limpar a lista de digitais atual?",
                                                   "Confirmação",
                                                   MessageBoxButtons.YesNo,
                                                   MessageBoxIcon.Question);
                if (res == DialogResult.Yes)
                    this.dataSettemplate.Tables[0].Rows.Clear();
                // DTDs are refused and no external resolver is used, so the file is parsed without
                // fetching outside content.
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(openFileDialog1.FileName, settings))
                {
                    this.dataSettemplate.ReadXml(reader);
                }
                FuncoesGallania.Informa("Arquivo carregado com sucesso!");
            }
        }

        private void frmBio_Load(object sender, EventArgs e)
        {
            // Binds the grid to the single table; columns are generated from it, so the named
            // column lookups below work only after these two lines.
            this.dgvTemplates.DataSource = this.dataSettemplate;
            this.dgvTemplates.DataMember = this.dataSettemplate.Tables[0].ToString();
            this.dgvTemplates.Columns["PIS"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.dgvTemplates.Columns["Resultado"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.dgvTemplates.Columns["Selecionar"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
        }

        private void button5_Click(object sender, EventArgs e)
        {

            // Button2 as default makes No the answer on Enter.
            DialogResult result = MessageBox.Show("Deseja realmente remover da lista os registros selecionados?",
                                                  "Confirmação",
                                                  MessageBoxButtons.YesNo,
                                                  MessageBoxIcon.Question,
                                                  MessageBoxDefaultButton.Button2);
            if (result == DialogResult.Yes)
            {
                // Walks from the last row down so indexes stay valid when a deleted row leaves the
                // collection.
                for (int i = this.dataSettemplate.Tables[0].Rows.Count - 1; i >= 0; i--)
                {
                    if (Convert.ToBoolean(this.dataSettemplate.Tables[0].Rows[i]["selecionar"]))
                    {
                        this.dataSettemplate.Tables[0].Rows[i].Delete();
                    }
                }

            }

        }

        private void button6_Click(object sender, EventArgs e)
        {
            // Requires a populated table, since ExcluirBio takes its PIS numbers from the checked
            // rows.
            if (this.dataSettemplate.Tables[0].Rows.Count > 0)
            {
                DialogResult result = MessageBox.Show("Deseja realmente remover do Equipamentos todos os registros selecionados?",
                                                      "Confirmação",
                                                      MessageBoxButtons.YesNo,
                                                      MessageBoxIcon.Question,
                                                      MessageBoxDefaultButton.Button2);
                if (result == DialogResult.Yes)
                {
                    ExcluirBio();
                }
            }
            else
                FuncoesGallania.Informa("Primeiro você deve receber as digitais do equipamento.");
        }

        /// <summary>
        /// Pads the card number with leading zeros to 16 characters, so "123" becomes
        /// "0000000000000123". It doubles single quotes to keep the Select filter literal and sets
        /// Resultado on the first matching row only.
        /// </summary>
        private void Resultadobio(string cartao, string msg)
        {
            cartao = cartao.PadLeft(16, '0');
            DataRow[] segurado = this.dataSettemplate.Tables[0].Select("Cartão = '" + cartao.Replace("'", "''") + "'");
            if (segurado != null && segurado.Length > 0)
            {
                segurado[0]["Resultado"] = msg;
            }
        }

        /// <summary>
        /// Queues each checked row with its PIS and templates, sends the list, then reads a
        /// per-entry result code back into the matching rows' Resultado column. The SDK call used
        /// depends on two command-line flags.
        /// </summary>
        private void EnviarBio()
        {
            int result = -1;
            int qtde = 0;
            this.setpb(true, "Enviando Templates...");
            this.innerRep.InicializarListaBio();

            int i, j;
            int statusRetorno = 1;
            bool lc = false;
            bool duasdigi = false;
            #region CommandLine
            try
            {
                string[] args;
                // Looks for "/modbio x y": lc becomes true when x is "1", and duasdigi becomes
                // true when y is "2". If fewer values follow, the index exception is swallowed; lc
                // keeps whatever was set before it, and duasdigi stays false.
                args = Environment.GetCommandLineArgs();
                for (int p = 0; p < args.Length; ++p)
                {
                    string arg = args[p];
                    if (arg == "/modbio")
                    {
                        lc = args[p + 1] == "1";
                        duasdigi = args[p + 2] == "2";
                    }
                }
            }
            catch (Exception)
            { }
            #endregion

            for (i = dataSettemplate.Tables[0].Rows.Count - 1; i >= 0; i--)
            {
                if (Convert.ToBoolean(this.dataSettemplate.Tables[0].Rows[i]["selecionar"]))
                {
                    string t1 = Convert.ToString(this.dataSettemplate.Tables[0].Rows[i]["template"]);
                    string t2 = Convert.ToString(this.dataSettemplate.Tables[0].Rows[i]["template2"]);
                    // An empty second template falls back to the first, so the two-finger calls
                    // always receive two templates.
                    if (t2 == "") t2 = t1;
                    if (!lc)
                    {
                        if (!duasdigi)
                        {
                            result = this.innerRep.IncluirEmpregadoListaBio(
                                Convert.ToString(this.dataSettemplate.Tables[0].Rows[i]["PIS"]),
                                t1);
                        }
                        else
                        {
                            result = this.innerRep.IncluirEmpregadoListaBioDuasDigitais(
                               Convert.ToString(this.dataSettemplate.Tables[0].Rows[i]["PIS"]),
                               t1,
                               t2);
                        }
                    }
                    else
                    {
                        if (!duasdigi)
                        {
                            result = this.innerRep.IncluirEmpregadoListaBioLC(
                              Convert.ToString(this.dataSettemplate.Tables[0].Rows[i]["PIS"]),
                              t1);
                        }
                        else
                        {
                            result = this.innerRep.IncluirEmpregadoListaBioLCDuasDigitais(
                              Convert.ToString(this.dataSettemplate.Tables[0].Rows[i]["PIS"]),
                              t1,
                              t2);
                        }

                    }
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(1);
                }
            }
            if (innerRep.LerQtdeListaBio() > 0)
            {
                // Same polling rule as the other transfers: repeats on 4 or -1 and stops on any
                // other return.
                do
                {
                    result = innerRep.EnviarListaBioEmpregados();
                    statusRetorno = result;
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                } while (statusRetorno == 4 || statusRetorno == -1);
            }
            // After a successful send, result is reassigned by each LerPosicaoListaBio call below,
            // so the final message reflects the last of those reads.
            if (result == 0) //Envio OK - testando resultado do envio de cada template
            {
                qtde = this.innerRep.LerQtdeListaBio();
                for (i = 0; i < qtde; i++)
                {
                    result = this.innerRep.LerPosicaoListaBio(i);
                    int res = this.innerRep.LerResultadoBiometria();
                    string pis = this.innerRep.LerPis();
                    string msg = "";
                    // Codes 1, 2, 4, 6 and 22 have messages; any other code leaves msg empty,
                    // which clears the row's Resultado.
                    switch (res) 
                    { 
                        case 1:
                            msg = "Processado com sucesso!";
                            break;
                        case 2:
                            msg = "Falha no Comando!";
                            break;
                        case 4:
                            msg = "Usuário já cadastrado!";
                            break;
                        case 6:
                            msg = "Base Cheia!";
                            break;
                        case 22:
                            msg = "Template inválido!";
                            break;
                    }
                    Application.DoEvents();
                    // Every row with that PIS gets the message, so duplicate PIS rows all show the
                    // same result.
                    for (j = 0; j < this.dataSettemplate.Tables[0].Rows.Count; j++)
                    {
                        if (Convert.ToString(this.dataSettemplate.Tables[0].Rows[j]["PIS"]) == pis)
                        {
                            this.dataSettemplate.Tables[0].Rows[j]["Resultado"] = msg;
                        }
                        Application.DoEvents();
                    }

                }
            }
            this.setpb(false, "");
            // No row queued, or a send the device refused, is not reported as done.
            FuncoesGallania.Informa(result == 0 ? "Concluído!" : "Digitais não enviadas. Retorno: " + result.ToString());
        }

        private void button4_Click(object sender, EventArgs e)
        {
            EnviarBio();
        }

        /// <summary>
        /// Writes every row, checked or not, as "pis;template;template2;" to Digitais.dig in the
        /// executable's folder, replacing any existing file. Nothing is written when the table is
        /// empty.
        /// </summary>
        internal void salvarDigiPonto()
        {
            if (this.dataSettemplate.Tables[0].Rows.Count > 0)
            {
                List<string> lst = new List<string>();
                foreach (DataRow row in this.dataSettemplate.Tables[0].Rows)
                {
                    lst.Add(
                        row["pis"].ToString() + ";" +
                        row["template"].ToString() + ";" +
                        row["template2"].ToString()+";");
                }
                string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";

                if (lst.Count > 0)
                { File.WriteAllLines((path + "Digitais.dig"), lst.ToArray()); }

            }
        }
    }
}
