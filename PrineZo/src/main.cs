/*
 * Runs one batch job against an Inner REP time clock from command-line arguments and then closes
 * itself. The work starts from the form's first activation and runs on the UI thread, with
 * Application.DoEvents calls keeping the window painted during the blocking SDK calls. A first
 * pass over the arguments reads the description, IP and key, and DefineParametros creates the
 * shared SDK object. A second pass then runs the actions in the order they were given: clock
 * update, data upload, serial number, record collection, biometric dialog and paper status. Each
 * step reports through setStatus for the status label and setLog for the on-screen box and the
 * daily log file.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using PrineZo.Properties;


namespace PrineZo
{
    public partial class FrmPrincipal : Form
    {
        /// <summary>
        /// Created by DefineParametros and used by every later action, so nothing may touch it
        /// before that call returns true.
        /// </summary>
        public Sdk_Inner_Rep.InnerRepSdk innerRep;

        /// <summary>
        /// Set only by the /nfr argument in the second pass; ColetaDados compares the clock's
        /// serial against it, so /nfr must come before /afd on the command line.
        /// </summary>
        private String FabREP;
        /// <summary>
        /// Opened in append mode by ProcessaParametros and closed in FrmPrincipal_FormClosed; while
        /// it is null, setLog writes to the screen only.
        /// </summary>
        private System.IO.StreamWriter log;
        private string IP;
        private string ChaveComunicacao;
        private String logfile;
        /// <summary>
        /// Countdown in seconds for the automatic close, decremented once per timerSair tick.
        /// </summary>
        private int temposair = 5;
        /// <summary>
        /// Folder of the running assembly with a trailing backslash, so file names can be appended
        /// directly.
        /// </summary>
        private String exepath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"\\";

        /// <summary>
        /// Guards against running the batch again, because Activated fires every time the window
        /// regains focus.
        /// </summary>
        private bool FActivated = false;

        /// <summary>
        /// Control fields created and laid out by InitializeComponent.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lbAcao;
        private System.Windows.Forms.Button btnSair;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.Label lbStatus;
        private System.Windows.Forms.Timer timerSair;
        private System.Windows.Forms.RichTextBox rtlog;
        private System.Windows.Forms.Label lbLog;
        private System.Windows.Forms.Label lbLog2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lbDescricao;

        public FrmPrincipal()
        {
            this.InitializeComponent();
            // Replaces the designer's "Aguarde..." text with an empty blue status until processing
            // begins.
            this.setStatus(false, "");
        }
        /// <summary>
        /// Red text marks an error, blue text marks normal progress; DoEvents repaints the label at
        /// once, since the caller usually blocks on a device call right afterwards.
        /// </summary>
        private void setStatus(Boolean perro, String msg)
        {
            this.lbStatus.Text = msg;
            if (perro)
                this.lbStatus.ForeColor = Color.Red;
            else this.lbStatus.ForeColor = Color.Blue;
            Application.DoEvents();
        }
        /// <summary>
        /// Creates the SDK object and sets the IP and key. It returns false on a non-zero result or
        /// on any exception, which is shown in the status label and logged.
        /// </summary>
        private static Boolean DefineParametros(FrmPrincipal frm)
        {
            try
            {
                // A new SDK object is created on each call, replacing any earlier one.
                frm.innerRep = new Sdk_Inner_Rep.InnerRepSdk();

                int ret = frm.innerRep.DefineParametrosComunicacao(frm.IP, frm.ChaveComunicacao);
                // The IP is shown in the status strip even when the SDK rejects the parameters.
                frm.toolStripStatusLabel1.Text = "IP: " + frm.IP;

                if (ret != 0)
                {
                    frm.setStatus(true, "Erro de comunição.");
                    frm.setLog(frm.log, "Erro ao definir configurações, verifique se o endereço IP e a Chave de Comunicação estão corretos.");
                    Application.DoEvents();
                    return false;
                }
                frm.setStatus(false, "Aguarde...");
                Application.DoEvents();

                return true;
            }
            catch (Exception ex)
            {
                frm.setStatus(true, "Erro de comunição.");
                frm.setLog(frm.log, "Erro ao definir configurações: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Maps the generic command codes 0 to 4 to messages; any other value gets the same text as
        /// 1, without the exclamation mark.
        /// </summary>
        private static String ErroComunicacao(int ret)
        {
            switch (ret)
            {
                case 3:
                    return "Equipamento em repouso!";
                case 4:
                    return "Aguardando!";
                case 0:
                    return "Comando executado com sucesso";
                case 2:
                    return "Ocorreu um timeout na comunicação com o equipamento!";
                case 1:
                    return "Erro não especificado!";
                default:
                    return "Erro não especificado";
            }
        }
        private void setDataHora()
        {
            int ret = 0;
            this.setStatus(false, "Atualizar Data e Hora");
            // Only the numeric result is checked; 0 means the clock accepted the time, and
            // anything else is logged through ErroComunicacao.
            ret = innerRep.EnviaRelogio();
            if (ret == 0)
                this.setLog(this.log, "Data e Hora atualizados com sucesso!");
            else this.setLog(this.log,ErroComunicacao(ret));
        }
        private void btnSair_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void button1_Click(object sender, EventArgs e)
        {
        }
     
        /// <summary>
        /// Uploads employer, settings and employee list from three files in one folder, in a fixed
        /// order. Each failing stage logs and returns before EnviaConfiguracoes, so nothing is sent
        /// unless the employer and the settings were both accepted.
        /// </summary>
        private void AtualizaREP(String sPasta)
        {
            int ret;
            this.setLog(this.log, "Processo de atualização no REP " + this.FabREP + " iniciado.");
            // The folder argument may arrive wrapped in quotes, and these are stripped before the
            // file names are built.
            sPasta = sPasta.Replace("\"", "");
            String sEmpregador = sPasta + "\\Empregador.top";
            String sConfig = sPasta + "\\Config.top";
            String sEmpregados = sPasta + "\\Empregados.top";

            if (!File.Exists(sEmpregador) || !File.Exists(sConfig) || !File.Exists(sEmpregados))
            {
                this.setStatus(true, "Arquivos de configuração não encontrados");
                this.setLog(this.log, "Arquivos de configuração não encontrados");
                return;
            }
            this.setStatus(false, "Validando Empregador");

            string[] arrayConfig = File.ReadAllLines(sConfig);
            string[] arrayEmpregador = File.ReadAllLines(sEmpregador);
            string[] arrayEmpregados = File.ReadAllLines(sEmpregados);

            // Only the first line of the employer file is used; an empty file throws an
            // IndexOutOfRangeException here, which reaches the catch in ProcessaParametros.
            String linhaEmpregador = arrayEmpregador[0];
            if (linhaEmpregador.Trim() == "")
            {
                this.setStatus(true, "Arquivo de empregador inválido.");
                this.setLog(this.log, "Arquivo de empregador inválido.");
                return;
            }


            // Expects at least five fields separated by semicolons. Field 0 must be an integer, or
            // Convert.ToInt32 throws; fields 3, 1 and 2 go in that order as the first three
            // arguments, and field 4 is kept for ConfiguraInnerRep.
            string[] arrayInformacoesEmpregador = linhaEmpregador.Split(';');
            if (arrayInformacoesEmpregador.Length < 5)
            {
                this.setStatus(true, "Arquivo de empregador inválido.");
                this.setLog(this.log, "Arquivo de empregador inválido.");
                return;
            }
            ret = innerRep.ConfiguraEmpregador(
                 arrayInformacoesEmpregador[3],
                 arrayInformacoesEmpregador[1],
                 arrayInformacoesEmpregador[2],
                 Convert.ToInt32(arrayInformacoesEmpregador[0])
                 );
            String strCpfCnpj = arrayInformacoesEmpregador[4];

            if (ret != 0)
            {
                this.setStatus(true, "Erro no empregador");
                // A non-zero result is cast to the SDK's employer enum to choose the message;
                // values outside the listed members fall to the default text.
                switch ((Sdk_Inner_Rep.InnerRepSdk.CadastroEmpregador)ret)
                {
                    case Sdk_Inner_Rep.InnerRepSdk.CadastroEmpregador.ErroCei:
                        this.setLog(this.log, "Empregador: Erro no CEI");
                        break;
                    case Sdk_Inner_Rep.InnerRepSdk.CadastroEmpregador.ErroCnpjCpf:
                        this.setLog(this.log, "Empregador: Erro no CPF/CNPJ");
                        break;
                    case Sdk_Inner_Rep.InnerRepSdk.CadastroEmpregador.ErroConversao:
                        this.setLog(this.log, "Empregador: Erro interno de conversão.");
                        break;
                    case Sdk_Inner_Rep.InnerRepSdk.CadastroEmpregador.ErroRazaoSocial:
                        this.setLog(this.log, "Empregador: Erro na razão social.");
                        break;
                    case Sdk_Inner_Rep.InnerRepSdk.CadastroEmpregador.ErroTipoIdentificador:
                        this.setLog(this.log, "Empregador: Erro no tipo de identificador.");
                        break;
                    default:
                        this.setLog(this.log, "Empregador: Erro não identificado.");
                        break;
                }

                return;
            }


            this.setStatus(false, "Validando Configurações");
            string linhaConfig1 = arrayConfig[0];
            // The first settings line needs at least two fields; field 0 is passed as both the
            // equipment password and the technician password, field 1 as the manager password.
            string[] arrayInformacoesConfig1 = linhaConfig1.Split(';');
            if (arrayInformacoesConfig1.Length < 2)
            {
                this.setStatus(true, "Arquivo de configurações inválido");
                this.setLog(this.log, "Arquivo de configurações inválido");
                return;
            }

            string senhaTecnico = arrayInformacoesConfig1[0];
            string senhaRep = arrayInformacoesConfig1[0];
            string senhaGestorRep = arrayInformacoesConfig1[1];
            // Default menu permission string, used when field 2 is missing, is not an integer, or
            // is outside 1 to 5.
            string permissoesDoMenuAcesso = "01 02 03 04 05 06 07 08 09 10 11 12 13 14 15 16";
            int perfilPermissoes;

            // For example, "a;b;3" selects profile 3, while "a;b" or "a;b;x" keeps the default
            // string.
            if ((arrayInformacoesConfig1.Length >= 3) && int.TryParse(arrayInformacoesConfig1[2], out perfilPermissoes))
            {
                switch (perfilPermissoes)
                {
                    case 1: //Técnico
                        permissoesDoMenuAcesso = "01 02 03 04 05 06 07 08 09 10 11 12 13 14 15 16";
                        break;
                    case 2://APENAS MENUS BIOMETRICOS
                        permissoesDoMenuAcesso = "00 00 00 00 00 00 00 00 00 00 00 12 13 14 15 16";
                        break;
                    case 3://APENAS MENUS CADASTRAIS / CONFIGURAÇÕES
                        permissoesDoMenuAcesso = "00 00 00 00 00 00 00 00 09 10 11 12 13 14 15 16";
                        break;
                    case 4://APENAS RECURSOS DE CONSULTA
                        permissoesDoMenuAcesso = "00 00 00 00 00 00 00 00 00 00 00 16 07 08 09 10";
                        break;
                    case 5://APENAS RECURSOS DE COLETA / CONSULTA
                        permissoesDoMenuAcesso = "00 00 00 00 00 00 00 00 00 00 00 00 00 13 14 15";
                        break;
                    default:
                        break;
                }
            }

            // The CPF/CNPJ comes from field 4 of the employer line read earlier, so this call
            // relies on that stage having passed.
            ret = innerRep.ConfiguraInnerRep(strCpfCnpj, senhaGestorRep, senhaRep, senhaTecnico, permissoesDoMenuAcesso);
            if (ret != 0)
            {
                this.setStatus(true, "Erro no envio de configurações");

                switch ((Sdk_Inner_Rep.InnerRepSdk.ConfigInnerRep)ret)
                {
                    case Sdk_Inner_Rep.InnerRepSdk.ConfigInnerRep.ErroConversao:
                        this.setLog(this.log, "Erro de conversão.");
                        break;
                    case Sdk_Inner_Rep.InnerRepSdk.ConfigInnerRep.ErroFormatoCartao:
                        this.setLog(this.log, "Erro no formato do cartão.");
                        break;
                    case Sdk_Inner_Rep.InnerRepSdk.ConfigInnerRep.ErroInformacoesEmpregador:
                        this.setLog(this.log, "Erro no endereço do empregador.");
                        break;
                    case Sdk_Inner_Rep.InnerRepSdk.ConfigInnerRep.ErroSenhaRep:
                        this.setLog(this.log, "Erro na Senha do equipamento.");
                        break;
                    case Sdk_Inner_Rep.InnerRepSdk.ConfigInnerRep.ErroSenhaTecnico:
                        this.setLog(this.log, "Erro na Senha do equipamento.");
                        break;
                    case Sdk_Inner_Rep.InnerRepSdk.ConfigInnerRep.ErrChaveComunicacao:
                        this.setLog(this.log, "Erro na chave de comunicação.");
                        break;
                    default:
                        this.setLog(this.log, "Erro no arquivo de configurações.");
                        break;
                }
                return;
            }
            this.setStatus(false, "Verificando Funcionários");

            this.setLog(this.log, "Validando Funcionários. Total de funcionários: " + Convert.ToString(arrayEmpregados.Count()));

            // Clears the SDK's pending list first, so the list holds only the lines of this file.
            innerRep.LimpaListaEmpregados();
            foreach (string linhaLida in arrayEmpregados)
            {

                String[] arrayInformacoesEmpregado = linhaLida.Split(';');

                // Lines with fewer than six fields, blank lines included, are skipped without any
                // log entry.
                if (arrayInformacoesEmpregado.Length < 6) continue;

                // Only an exact uppercase "S" in field 3 or field 5 counts as true; any other text
                // counts as false.
                Boolean bioValida = arrayInformacoesEmpregado[3] == "S";
                Boolean matricula = arrayInformacoesEmpregado[5] == "S";
                String sNome = arrayInformacoesEmpregado[0];
                // The display name is always exactly 16 characters: "ANA" becomes "ANA" plus 13
                // spaces, and a 20-character name keeps its first 16.
                if (sNome.Length > 16) sNome = sNome.Substring(0, 16);
                else sNome = sNome.PadRight(16, ' ');
                String sOpcao = arrayInformacoesEmpregado[4];
                // The option field must be four characters long; otherwise biometry is turned off
                // and "1111" is used, so "12" becomes "1111" with bioValida false.
                if (sOpcao.Length != 4)
                {
                    bioValida = false;
                    sOpcao = "1111";
                }

                // The full field 0 goes as the first argument and the 16-character sNome as the
                // display name.
                ret = innerRep.IncluiEmpregadoLista(
                     arrayInformacoesEmpregado[0],
                     arrayInformacoesEmpregado[1],
                     arrayInformacoesEmpregado[2],
                     sNome,
                     bioValida,
                     sOpcao,
                     matricula);

                // A rejected employee is logged with the whole source line, and the loop goes on
                // with the next one. Codes not listed in the switch produce no message.
                if (ret != 0)
                {
                    switch ((Sdk_Inner_Rep.InnerRepSdk.InclusaoEmpregado)ret)
                    {
                        case Sdk_Inner_Rep.InnerRepSdk.InclusaoEmpregado.ErroCartao:
                            this.setLog(this.log, linhaLida + " Erro no número do cartão");
                            break;
                        case Sdk_Inner_Rep.InnerRepSdk.InclusaoEmpregado.ErroCartaoRepetido:
                            this.setLog(this.log, linhaLida + " Cartão repetido");
                            break;
                        case Sdk_Inner_Rep.InnerRepSdk.InclusaoEmpregado.ErroConversao:
                            this.setLog(this.log, linhaLida + " Erro interno de conversão.");
                            break;
                        case Sdk_Inner_Rep.InnerRepSdk.InclusaoEmpregado.ErroLimiteEmpregadosExcedido:
                            this.setLog(this.log, linhaLida + " Limite de empregados atingido.");
                            break;
                        case Sdk_Inner_Rep.InnerRepSdk.InclusaoEmpregado.ErroNome:
                            this.setLog(this.log, linhaLida + " Erro no nome");
                            break;
                        case Sdk_Inner_Rep.InnerRepSdk.InclusaoEmpregado.ErroNomeExibicao:
                            this.setLog(this.log, linhaLida + " Erro no nome de exibição");
                            break;
                        case Sdk_Inner_Rep.InnerRepSdk.InclusaoEmpregado.ErroPis:
                            this.setLog(this.log, linhaLida + " Erro no PIS");
                            break;
                        case Sdk_Inner_Rep.InnerRepSdk.InclusaoEmpregado.ErroPisRepetido:
                            this.setLog(this.log, linhaLida + " Erro PIS repetido.");
                            break;
                        case Sdk_Inner_Rep.InnerRepSdk.InclusaoEmpregado.ErroSenha:
                            this.setLog(this.log, linhaLida + " Erro na senha.");
                            break;
                        case Sdk_Inner_Rep.InnerRepSdk.InclusaoEmpregado.ErroTipoTeclado:
                            this.setLog(this.log, linhaLida + " Erro opção teclado.");
                            break;
                        case Sdk_Inner_Rep.InnerRepSdk.InclusaoEmpregado.ErroVerificaBiometria:
                            this.rtlog.AppendText(linhaLida + " Erro no verifica biometria.");
                            break;
                    }
                }
            }
            this.setStatus(false, "Enviando configurações e dados ao equipamento. Aguarde...");
            // Sends everything accepted above in one call; the result is read as the SDK's generic
            // command codes.
            ret = innerRep.EnviaConfiguracoes();
            switch(ret){
                case (int)Sdk_Inner_Rep.InnerRepSdk.ComandoRetorno.Repouso:
                    this.setLog(this.log, "Repouso");
                    break;
                case (int)Sdk_Inner_Rep.InnerRepSdk.ComandoRetorno.Aguardando:
                    this.setLog(this.log, "Aguardando");
                    break;
                case (int)Sdk_Inner_Rep.InnerRepSdk.ComandoRetorno.OK:
                    this.setLog(this.log, "Dados atualizados com sucesso!");
                    break;
                case (int)Sdk_Inner_Rep.InnerRepSdk.ComandoRetorno.TimeOut:
                    this.setLog(this.log, "Ocorreu um timeout na comunicação com o equipamento!");
                    break;
                case (int)Sdk_Inner_Rep.InnerRepSdk.ComandoRetorno.ErroNaoIdentificado:
                    this.setLog(this.log, "Erro não identificado.");
                    break;
                }
            
            // Red when the clock did not take the data.
            this.setStatus(ret != (int)Sdk_Inner_Rep.InnerRepSdk.ComandoRetorno.OK, "Concluído!");
            return;

        }

        /// <summary>
        /// Non-blank messages get a timestamp prefix; a blank or whitespace-only message is written
        /// without one, which is how callers add spacer lines. The hh pattern is the 12-hour clock,
        /// so 15:05:09 prints as 03:05:09.
        /// </summary>
        private void setLog(System.IO.StreamWriter log, String msg)
        {
            string data;
            data = "";
            if (msg.Trim() != "") data = "[" + DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss") + "] ";
            this.rtlog.AppendText( data + msg + Environment.NewLine);
            // Each line goes to both the screen and the file; because AutoFlush is on, the file is
            // current even if the process stops later.
            if (log != null) log.WriteLine(data + msg);
        }

        /// <summary>
        /// Disables Sair while it works and re-enables it at the end, then starts the countdown
        /// even after an exception, so the window always closes itself.
        /// </summary>
        private void ProcessaParametros()
        {
            Application.DoEvents();
            this.btnSair.Enabled = false;
            try
            {

                // The file name is per day and FabREP is still unset at this point, so runs on the
                // same day append to the same file.
                logfile = this.exepath + FabREP + "IxverenInnnerREP_" + DateTime.Now.ToString("yyyyMMdd")+".log";
                log = new StreamWriter(logfile, true);
                log.AutoFlush = true;
                lbLog.Text = "Obs.: Log salvo em: " + logfile;


                rtlog.Clear();
                string[] args = System.Environment.GetCommandLineArgs();
                int cnt = args.Length;

                // With no arguments, an error is shown but the loop and DefineParametros still
                // run.
                if (cnt == 1)
                    setStatus(true, "Parametros inválidos");

                
                // The first pass only collects the description, IP and key, since DefineParametros
                // needs the IP and key before any action; each flag consumes the next argument as
                // its value.
                for (int i = 1; i < cnt; i++) {
                    if (args[i] == "/desc")
                    {
                        i++;
                        lbDescricao.Text = args[i];
                        continue;
                    }
                    if (args[i] == "/ip")
                    {
                        this.IP = args[i + 1];
                        Application.DoEvents();
                        i++;
                        continue;
                    }
                    if (args[i] == "/chave")
                    {
                        this.ChaveComunicacao = args[i+1];
                        // An empty key becomes sixteen zeros.
                        if (this.ChaveComunicacao == "") this.ChaveComunicacao = this.ChaveComunicacao.PadLeft(16, '0');
                        i++; continue;
                    }
                }
                if (DefineParametros(this))
                {
                    // The second pass runs actions in command-line order, so "/nfr X /afd 1"
                    // checks the serial against X, while the reverse order compares it against an
                    // unset value.
                    for (int i = 1; i < cnt; i++)
                    {
                        if (args[i] == "/data")
                        {
                            this.setDataHora();
                            continue;
                        }
                        if (args[i] == "/dados")
                        {
                            // The pre-increment makes the folder argument consumed, so the loop
                            // does not test it as a flag.
                            this.AtualizaREP(args[++i]);
                            continue;
                        }
                        if (args[i] == "/nfr")
                        {
                            this.FabREP = args[++i];
                            continue;
                        }
                        if (args[i] == "/afd")
                        {
                            // The first NSR to collect: a missing or non-numeric value, or one
                            // that is zero or negative, becomes 1.
                            int pnsr;
                            try
                            {
                                pnsr = Convert.ToInt32(args[i + 1]);
                            }
                            catch
                            {
                                pnsr = 1;
                            }

                            if (pnsr <= 0)
                                pnsr = 1;

                            // The NSR argument is skipped only after collection returns, through
                            // the i++ below.
                            ColetaDados(pnsr);
                            i++;
                            continue;
                        }
                        if (args[i] == "/bio")
                        {
                            this.setStatus(false, "Gerenciamento biométrico.");
                            rtlog.Visible = false;
                            lbLog.Visible = false;
                            label1.Visible = false;
                            lbLog2.Visible = false;
                            // Hides the log area and shrinks the form by the height of the log box
                            // before the modal biometric dialog opens with the same SDK object.
                            this.Height = this.Height - rtlog.Height;
                            frmBio f = new frmBio(innerRep);
                            f.ShowDialog();
                            continue;
                        }
                        if (args[i] == "/papel")
                        {
                            StatusPapel();
                            continue;
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception from either pass ends the remaining actions and shows only its
                // message in red.
                this.setStatus(true, ex.Message);
            }
            this.setLog(this.log, Environment.NewLine);

            this.btnSair.Enabled = true;
            this.timerSair.Enabled = true;
        }

        /// <summary>
        /// Ticks every 1000 ms once ProcessaParametros enables it. With temposair at 5, the button
        /// shows "Sair (5)" through "Sair (0)", and the form closes on the sixth tick, about six
        /// seconds in.
        /// </summary>
        private void timerSair_Tick(object sender, EventArgs e)
        {
            btnSair.Text = "Sair (" + temposair.ToString() + ")";
            Application.DoEvents();
            temposair--;
            if (temposair < 0)
                Close();
        }

        private void FrmPrincipal_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (log != null) log.Close();
        }

        private void FrmPrincipal_Activated(object sender, EventArgs e)
        {
            // The flag is set before processing starts, so a re-activation caused by DoEvents or
            // by the biometric dialog does not start a second run.
            if (!this.FActivated)
            {
                this.FActivated = true;
                ProcessaParametros();
            }
        }
        /// <summary>
        /// Collects records from NSR pnsr upward, one request at a time, until the clock reports
        /// the end. The tenth character of each record line must be "3" for the line to be written
        /// to AFD.txt in the program folder; the file is overwritten on each run.
        /// </summary>
        private void ColetaDados(int pnsr)
        {

            Boolean fim = false;
            // Starts one below, since the loop increments before each request, so pnsr = 1 first
            // asks for NSR 1.
            int nsr=pnsr-1;
            int ret, ret1, cont, ret3, ret2;
            String numRep="";
            String msg;
            int registrosEnviados=0;
            int registroAtual = 0;
            ret3 = 0;
            this.setLog(this.log, "Coleta de dados Iniciada.");
            StreamWriter arquivoAFD = new StreamWriter(exepath + "AFD.txt");
            arquivoAFD.AutoFlush = true;
            do
            {
                try
                {
                    nsr++;
                    ret = innerRep.SolicitaRegistroDoNsr(nsr);

                    if (ret == 0)
                    {
                        // Polls the read status until it reaches 2 or more, at most 4000 times
                        // with 10 ms sleeps, which is roughly 40 seconds per record.
                        ret1 = innerRep.RecebeStatusLeitura();
                        cont = 0;
                        while (ret1 < 2 && cont <4000)
                        {
                            Thread.Sleep(10);
                            Application.DoEvents();
                            ret1 = innerRep.RecebeStatusLeitura();
                            cont++;
                        }
                        // No status of 2 or more in all the polls: the clock stopped answering.
                        if (ret1 < 2)
                        {
                            this.setLog(this.log, "Erro na conexão com o REP");
                            break;
                        }
                        // Status 2 or 3 carries a record. Each record checks the clock's serial
                        // against FabREP and stops the collection on a mismatch.
                        if (ret1 == 3 || ret1 == 2)
                        {
                            numRep = innerRep.LeNumeroSerialDoInnerRep();
                            // Verifica se o FAB do REP não é igual ao informado.
                            if (numRep != this.FabREP)
                            {
                                this.setStatus(true, "Número do REP não confere com o informado.");
                                break;
                            }
                            ret2 = innerRep.RecebeResultadoLeitura();
                            msg = innerRep.LeLinhaDoRegistro();
                            if (msg != "" && msg != null)
                            {
                                // A line shorter than ten characters throws here; the catch below
                                // logs the exception and the loop goes on with the next NSR.
                                if (msg.Substring(9, 1) == "3")
                                {
                                    arquivoAFD.WriteLine(msg);
                                    registrosEnviados++;
                                }
                            }
                            registroAtual++;
                            this.setStatus(false, "Coletando registros: " + Convert.ToString(registrosEnviados));
                            // Remembers the last NSR that returned a record, for the summary
                            // message.
                            ret3 = nsr;
                        }

                        // Status 3 means a record plus the end of data, and status 4 means the end
                        // with no record, so status 2 alone keeps the loop going.
                        if (ret1 == 4 || ret1 == 3)
                        {
                            fim = true;
                            this.setLog(this.log, "Coleta concluída. " + Convert.ToString(registrosEnviados) + " registros de ponto recebidos.");
                            this.setLog(this.log, "Ultimo NSR recebido: " + ret3);
                        }
                    }
                    else
                    {
                        this.setLog(this.log,"Erro na conexão com o REP");
                        break;
                        
                    }

                }
                catch (Exception ex)
                {
                    // An exception leaves fim false, so collection resumes with the next NSR and
                    // does not stop.
                    this.setLog(this.log, ex.Message);
                }
            } while (!fim);

            if (arquivoAFD != null) arquivoAFD.Close();
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
        }

        private void label1_Click(object sender, EventArgs e)
        {
            // Hands the daily log path to Process.Start, so it opens with whatever program the
            // system links to that file type.
            System.Diagnostics.Process.Start(logfile);
        }
        /// <summary>
        /// A single status request is followed by reading the two printer states; codes 0 to 2 have
        /// their own texts, and 3 or any other value reads as undefined.
        /// </summary>
        private void StatusPapel()
        {
            this.setStatus(false, "Verificando Impressoras");
            int ret = innerRep.SolicitaStatusPapel();
            if (ret == 0)
            {
                int ret1 = innerRep.LeStatusImpressora1();
                switch (ret1)
                {
                    case 0: this.setLog(this.log, "Impressora 1: " + "Sem papel"); break;
                    case 1: this.setLog(this.log, "Impressora 1: " + "Com papel"); break;
                    case 2: this.setLog(this.log, "Impressora 1: " + "Não instalada"); break;
                    case 3: this.setLog(this.log, "Impressora 1: " + "Indefinido"); break;
                    default: this.setLog(this.log, "Impressora 1: " + "Indefinido"); break;
                }
                int ret2 = innerRep.LeStatusImpressora2();
                // Writes a blank spacer line without a timestamp between the two printer entries.
                this.setLog(this.log, "");
                switch (ret2)
                {
                    case 0: this.setLog(this.log, "Impressora 2: " + "Sem papel"); break;
                    case 1: this.setLog(this.log, "Impressora 2: " + "Com papel"); break;
                    case 2: this.setLog(this.log, "Impressora 2: " + "Não instalada"); break;
                    case 3: this.setLog(this.log, "Impressora 2: " + "Indefinido"); break;
                    default: this.setLog(this.log, "Impressora 2: " + "Indefinido"); break;
                }
                this.setLog(this.log, Environment.NewLine + "Concluído!");
                this.setStatus(false, "Concluído");
            }
            else
            {
                this.setLog(this.log, "Erro de comunicação");
            }
        }    
    }
    
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmPrincipal());
        }
    }
}
