/*
 * Reads the command-line switches once, on the form's first activation, and runs one operation
 * against the time clock through an InnerRepPlusSDK instance. Operations include sending employer,
 * employee, fingerprint, configuration, card-format and clock data, deleting all employees,
 * collecting records and opening the information or fingerprint dialogs. DefineParamentros builds
 * a fresh SDK instance for every step and picks the mode from IP: "REP", "USB" or a device
 * address. In USB mode the same data is defined on the instance and then written as RB1 files into
 * a folder the user chooses. The StreamWriter log is opened at the start of the run and closed
 * when the form closes. Once a non-USB run ends, a timer closes the form after a short countdown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Sdk_Inner_Rep;
using System.Reflection;

using RemoveDriveByLetter;


namespace InneREPPlus
{
    public partial class FrmPrincipal : Form
    {

        /// <summary>
        /// Set by /chave and passed as the third argument of DefinirParametrosComunicacao.
        /// </summary>
        public string CHAVE;
        /// <summary>
        /// Set by /ip. "REP" and "USB" select special modes in DefineParamentros, and any other
        /// text is used as the device address.
        /// </summary>
        public string IP;
        /// <summary>
        /// Set by /nfr. It is part of the log file name and of every RB1 file name, and Coleta
        /// compares it with the serial number the device reports.
        /// </summary>
        public string FabREP;
        /// <summary>
        /// Set by /cpf and passed as the first argument of DefinirParametrosComunicacao.
        /// </summary>
        public string CPF;

        /// <summary>
        /// Folder that holds the .top and .dig input files. Quotes are stripped from it after
        /// parsing.
        /// </summary>
        public string pathfiles = "";
        /// <summary>
        /// Holds the last command switch seen, so if several are given only the last one runs.
        /// </summary>
        public string cmd = "";
        /// <summary>
        /// Set by /porta. Text that does not parse gives 51400, and DefineParamentros turns an
        /// explicit 0 into 51400 on the address path.
        /// </summary>
        public int PortaComputador = 51400;
        /// <summary>
        /// Set by /tempo (default 20). It is used only in "REP" mode, by DefinirRepIniciaConexao.
        /// </summary>
        public int TempoEspera = 20;
        /// <summary>
        /// Destination folder for USB mode. It always ends in a backslash once it has been set.
        /// </summary>
        public string PathRB1;

        /// <summary>
        /// Activated fires every time the form regains focus, so this flag makes ProcessaParametros
        /// run only once.
        /// </summary>
        private bool FActivated = false;
        /// <summary>
        /// Countdown for timersair. Starting from 5, the ticks show 5, 4, 3, 2, 1 and 0, and the
        /// sixth tick drops it to -1 and closes the form, about six seconds at the 1000 ms
        /// interval.
        /// </summary>
        private int temposair = 5;

        /// <summary>
        /// True when /modbio is followed by "1". It selects the LC inclusion calls in EnviarBio and
        /// the LC RB1 file types in USB.
        /// </summary>
        private bool _LeitorLC = false;   
        /// <summary>
        /// True when the second /modbio value is "2". It selects the two-template inclusion calls
        /// in EnviarBio.
        /// </summary>
        private bool _duasDigitais = false;

        /// <summary>
        /// Null until ProcessaParametros opens it, which is why setLog checks for null. It is
        /// closed in FrmPrincipal_FormClosed.
        /// </summary>
        StreamWriter log;
        /// <summary>
        /// Set in ProcessaParametros. Clicking label1 opens this path through the shell.
        /// </summary>
        string logfile;
        /// <summary>
        /// Folder of the running assembly plus a trailing backslash. Both the daily log and AFD.txt
        /// are written here.
        /// </summary>
        private string exepath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";
        
        /// <summary>
        /// Replaced by a new instance on every DefineParamentros call. Data defined on an earlier
        /// instance does not carry over, so each step must define its data after its own
        /// DefineParamentros call.
        /// </summary>
        InnerRepPlusSDK innerRep;

        /// <summary>
        /// Only builds the controls. The work starts on the first Activated event.
        /// </summary>
        public FrmPrincipal()
        {
            InitializeComponent();
        }

        private void btnSair_Click(object sender, EventArgs e)
        {
            // Closing raises FormClosed, which closes the log file.
            this.Close();
        }

        /// <summary>
        /// Shows msg in lbStatus, in red when perro is true and blue otherwise. DoEvents lets the
        /// label repaint while long SDK calls block the UI thread.
        /// </summary>
        private void setStatus(bool perro, String msg)
        {
            lbStatus.Text = msg;
            
            if (perro)
            {
                lbStatus.ForeColor = Color.Red;
            }
            else
            {
                lbStatus.ForeColor = Color.Blue;
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Writes msg to rtlog and, when log is not null, to the file. Several callers pass null on
        /// purpose, so their messages appear only on screen.
        /// </summary>
        private void setLog(StreamWriter log,String msg)
        {

            string shoradata = "";
            // Only non-blank messages get a timestamp. Environment.NewLine trims to "", so the
            // separators written between steps appear as unstamped blank lines.
            if (msg.Trim() != "") shoradata = "[" + DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss") + "] ";
            rtlog.AppendText(shoradata+ msg + Environment.NewLine);
            if (log != null) log.WriteLine(shoradata+msg);
            Application.DoEvents();
            return;

        }

        /// <summary>
        /// Maps an SDK return code to Portuguese text. Code 1 and any unlisted code both give "Erro
        /// não especificado", differing only in the trailing "!".
        /// </summary>
        private static string ErroComunicacao(int ret)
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

        /// <summary>
        /// Creates a new SDK instance, sets 12-digit PIS formatting and configures it by IP mode,
        /// then returns true when the SDK is ready. "REP" mode sets loopback parameters and then
        /// calls DefinirRepIniciaConexao on PortaComputador. "USB" mode makes no communication
        /// calls, so ret stays 0. Any other value sets the address and the port. A nonzero SDK
        /// result or an exception returns false, and every caller stops its step on false.
        /// </summary>
        public Boolean DefineParamentros()
        {
            try
            {
                int ret = 0;
                innerRep = new InnerRepPlusSDK();

                innerRep.FormatarPis12Digitos(true);



                // For "REP", the communication parameters use a local address instead of the IP
                // field.
                if (IP == "REP")
                {
                    ret = innerRep.DefinirParametrosComunicacao(CPF, "127.0.01", CHAVE);

                } else if (IP != "USB")
                {

                    // IP : colocar o IP do equipamento
                    ret = innerRep.DefinirParametrosComunicacao(CPF, IP, CHAVE);

                    // Catches an explicit /porta 0. Unparsable text has already become 51400
                    // through StrToIntDef.
                    if (PortaComputador == 0)
                    {
                        PortaComputador = 51400;
                    }
                    innerRep.DefinirPortaComunicacao(PortaComputador);
                }

                //Checando o retorno da comunicação
                if (ret != 0)
                {
                    // The log argument is null, so this failure appears only on screen, not in the
                    // file.
                    setLog(null, "Verifique as configurações: " + ErroComunicacao(ret));
                    return false;
                }

                // Second step of "REP" mode. It needs the parameters from the first step and uses
                // TempoEspera as its wait value.
                if (IP == "REP")
                {
                    toolStripStatusLabel1.Text = "";
                    ret = innerRep.DefinirRepIniciaConexao(PortaComputador, TempoEspera);
                    if (ret != 0)
                    {
                        // The log text treats any nonzero result as the port being unavailable.
                        setLog(log, "Erro ao abrir porta de comunicação " + PortaComputador + ". Verifique se a porta já está em uso.");
                        return false;
                    }


                }
                else if (IP != "USB")
                {
                    toolStripStatusLabel1.Text = "IP do Equipamento: " + IP + ":" + PortaComputador.ToString();
                }
                else
                {
                    // USB mode returns here without any connection call. Data defined afterwards
                    // stays on the instance until it is written out by GerarArquivoRB1.
                    toolStripStatusLabel1.Text = "Comunicação USB";
                    return true;
                }




                return true;


            }
            catch (Exception ex)
            {
                // An exception is reported by its message only, and the caller gets false.
                setLog(log, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends the clock through EnviarRelogio after setting up the connection. The result is
        /// shown on screen only, because the log argument is null.
        /// </summary>
        private void setDataHora()
        {
            int retorno = 0;

            setStatus(false, "Atualizar Data e Hora");
            
            if (DefineParamentros())
            {
                retorno = innerRep.EnviarRelogio();
                if (retorno == 0)
                {
                    setLog(null, "Data e Hora atualizados com sucesso!");
                }
                else
                {
                    setLog(null, ErroComunicacao(retorno));
                }
            }
        }

        /// <summary>
        /// Empties the SDK employee list and sends it as the complete list, which is the operation
        /// the log line names as deleting all employees. The SDK result text is logged.
        /// </summary>
        private void DeleteAllFunc()
        {


            setLog(log, "Excluir todos os Funcionários no REP " + FabREP + ".");
           

            if (!DefineParamentros())
            {

                return;
            }
            else
            {
                innerRep.InicializarListaEmpregados();
                int ret = innerRep.EnviarListaCompletaEmpregados();
                setLog(log, ErroComunicacao(ret));
            }

        }

        /// <summary>
        /// Runs the whole operation. It opens the daily log, reads /modbio, parses the named
        /// switches, strips quotes from pathfiles and then dispatches on IP and cmd. Any exception
        /// from the operation is caught here, shown in red and logged. Afterwards it re-enables
        /// Sair, replaces an untouched "Aguarde..." with "Concluído." and starts the exit countdown
        /// unless the mode is USB.
        /// </summary>
        private void ProcessaParametros()
        {
            try
            {
                // Sair is disabled while the run is in progress and enabled again at the end, even
                // after an exception.
                btnSair.Enabled = false;
                Application.DoEvents();
                
                // Element 0 is the program path, which is why the switch loop below starts at i =
                // 1.
                string[] param = Environment.GetCommandLineArgs();

                // /nfr has not been parsed at this point, so FabREP adds text to the name only if
                // it was set beforehand. The name ends with the date in yyyyMMdd form, giving one
                // file per day.
                logfile = exepath + FabREP + "IxverenInnnerREP_" + DateTime.Now.ToString("yyyyMMdd") + ".log";

                // Opened in append mode, so runs on the same day add to the same file. AutoFlush
                // writes each line to disk immediately.
                log = new StreamWriter(logfile, true);
                log.AutoFlush = true;

                lbLog.Text = "Obs.: Log salvo em: " + logfile;

                rtlog.Clear();

                // nsr stays 0 unless /afd supplies a number.
                int i = 1;
                int nsr = 0;

                 

                // /modbio: tipo do leitor e quantidade de digitais.

                for (int p = 0; p < param.Length; p++)
                {
                    string s = param[p];
                    // /modbio consumes the next two arguments. For example, "/modbio 1 2" sets
                    // both flags, and any other values leave them false. The main loop below does
                    // not recognize these tokens and steps over them one at a time.
                    if (s == "/modbio")
                    {
                        _LeitorLC = param[p+1] == "1";
                        _duasDigitais = param[p + 2] == "2";
                        
                    }

                }

                // A switch that takes a value advances i onto that value, and the shared i++ at
                // the bottom then moves past it. Unknown tokens are skipped by that same
                // increment.
                while (i < param.Length)
                {
                    if (param[i] == "/desc")
                    {
                        i++;
                        lbDescricao.Text = param[i];
                    }
                    else if (param[i] == "/ip")
                    {
                        i++;
                        IP = param[i];
                    }
                    else if (param[i] == "/nfr")
                    {
                        i++;
                        FabREP = param[i];
                    }
                    else if (param[i] == "/chave")
                    {
                        i++;
                        CHAVE = param[i];
                    }
                    else if ((param[i] == "/func") || (param[i] == "/emp") || (param[i] == "/config") || (param[i] == "/cart"))
                    {
                        // These commands take a folder path as their value.
                        cmd = param[i];
                        i++;
                        pathfiles = param[i];
                    }
                    else if ((param[i] == "/getdig") || (param[i] == "/info") || (param[i] == "/bio") || (param[i] == "/delfunc") || (param[i] == "/data"))
                    {
                        // These commands take no value.
                        cmd = param[i];
                    }
                    else if (param[i] == "/afd")
                    {
                        cmd = param[i];
                        i++;
                        // The starting record number for collection. Non-numeric text gives 0, and
                        // Coleta treats 0 as starting from the first record.
                        if (!Int32.TryParse(param[i], out nsr)) nsr = 0;
                    }
                    else if (param[i] == "/cpf")
                    {
                        i++;
                        CPF = param[i];
                    }
                    else if (param[i] == "/porta")
                    {
                        i++;
                        // For example, "/porta abc" gives 51400.
                        PortaComputador = StrToIntDef(param[i], 51400);
                    }
                    else if (param[i] == "/tempo")
                    {
                        i++;
                        TempoEspera = StrToIntDef(param[i], 20);
                    }


                    i++;
                }

                // For example, a value arriving as "\"C:\\dados\"" becomes C:\dados.
                pathfiles = pathfiles.Replace("\"", "");


                // USB mode ignores cmd except for the /config step and builds every RB1 file it
                // has input for.
                if (IP == "USB") USB();
                else
                {
                    if (cmd == "/func")
                    {
                       
                        // /func sends the employees first. It then sends fingerprints only if
                        // funcionarios.dig exists in the same folder, and EnviarBio reuses the SDK
                        // instance that AtualizaFuncionario created.
                        AtualizaFuncionario(pathfiles);

                        if (System.IO.File.Exists(pathfiles + "\\funcionarios.dig"))
                        {

                            setLog(log, "Enviando digitais.");
                            EnviarBio(pathfiles + "\\funcionarios.dig");
                        }
                       

                    }
                    else if (cmd == "/emp")
                    {
                        AtualizaEmpregador(pathfiles);
                    }
                    else if (cmd == "/data")
                    {
                        setDataHora();
                    }
                    else if (cmd == "/delfunc")
                    {
                        DeleteAllFunc();
                    }
                    else if (cmd == "/afd")
                    {

                        Coleta(nsr);
                    }
                    else if (cmd == "/config")
                    {
                        ConfiguracoesGerais(pathfiles);

                    }
                    else if (cmd == "/cart")
                    {
                        EnviaCart(pathfiles);
                    }
                    else if (cmd == "/info")
                    {
                        LeInformacoes();
                    }
                    else if (cmd == "/bio")
                    {
                        // The main form is hidden while the modal fingerprint manager is open and
                        // shown again when it closes.
                        this.Hide();
                        GerenciadorBio();
                        Show();
                    }
                    else if (cmd == "/getdig")
                    {
                        recebeDigitais();
                    }
                }

            

            }
            catch (Exception ex)
            {
                // The status line gets the fixed text, and the exception message goes to the log.
                setStatus(true, "Erro de Comunicacao: ");
                setLog(log, ex.Message);

            }

            // Leaves a blank line in the log between runs.
            setLog(log, Environment.NewLine);
            btnSair.Enabled = true;

            // Only an untouched initial status is replaced. Text set by an operation, such as an
            // error in red, stays visible.
            if (lbStatus.Text == "Aguarde...")
            {
                setStatus(false, "Concluído.");
            }

            // USB runs keep the form open and do not start the countdown.
            if (IP != "USB") timersair.Enabled = true;

        }

        /// <summary>
        /// Uses frmBio without showing it. ListarUsuariosBio runs before salvarDigiPonto on the
        /// instance created just before, and then the reference is dropped.
        /// </summary>
        private void recebeDigitais()
        {
            setLog(log, "Aguarde, recebendo digitais do equipamento.");

            if (!DefineParamentros())
            {

                return;
            }
            else
            {
                frmBio gerenciador = new frmBio(innerRep);

                gerenciador.ListarUsuariosBio();
                gerenciador.salvarDigiPonto();
                gerenciador = null;

                setLog(log, "Recebimento de digitais concluído.");

            }


        }

        /// <summary>
        /// Records removable drive roots, asks for a destination folder and deletes any earlier RB1
        /// files for this FabREP there. It then defines and writes, in order, the configuration
        /// (for /config only), the employer, the employees and the fingerprints. Each file is
        /// generated only when its defining step returned true. Finally it offers removal of the
        /// drive when the chosen folder is on one of the recorded removable drives.
        /// </summary>
        private void USB()
        {

            // dispositivo removivel, pegar todos
            List<string> removedores = new List<string>();

            try
            {
                 // If drive enumeration throws, the error is ignored and the dialog still opens,
                 // with a partial or empty list of drives.
                 DriveInfo[] drives = DriveInfo.GetDrives();
                    foreach (DriveInfo d in drives)
                    {
                        if (d.DriveType == DriveType.Removable)
                        {
                            // Only the first removable drive found becomes the dialog's starting
                            // folder.
                            if (folderBrowserDialog.SelectedPath == "")
                            {
                                folderBrowserDialog.SelectedPath = d.RootDirectory.FullName;
                            }

                            removedores.Add(d.RootDirectory.FullName);

                        }
                    }


            }
            catch
            {
            }


            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                PathRB1 = folderBrowserDialog.SelectedPath;
                // Makes sure the path ends in a backslash. For example, "E:\Ponto" becomes
                // "E:\Ponto\", and "E:\" is unchanged.
                if (!PathRB1.EndsWith("\\")) PathRB1 += "\\";

                //Excluir arquivos antigos
                try
                {

                    // PathRB1 ends in a backslash, for a drive root such as "E:\" as for a
                    // subfolder.
                    string arqconfig = PathRB1 + "BASE_IMPORTA_CONFIG_REP_" + FabREP + ".RB1";
                    string arqEmpresa = PathRB1 + "BASE_IMPORTA_EMPRESA_REP_" + FabREP + ".RB1";
                    string arqEmpregados = PathRB1 + "BASE_IMPORTA_EMPREGADOS_REP_" + FabREP + ".RB1";
                    string arqdigitb1 = PathRB1 + "BASE_IMPORTA_BIO_C1_01_REP_" + FabREP + ".RB1";
                    string arqdigitb2 = PathRB1 + "BASE_IMPORTA_BIO_N2_01_REP_" + FabREP + ".RB1";

                    // A file is deleted only if it exists. The first delete that throws skips the
                    // remaining deletions and is logged, and file generation below still runs.
                    if (File.Exists(arqconfig))
                    {
                        File.Delete(arqconfig);
                    }
                    if (File.Exists(arqEmpresa))
                    {
                        File.Delete(arqEmpresa);
                    }
                    if (File.Exists(arqEmpregados))
                    {
                        File.Delete(arqEmpregados);
                    }
                    if (File.Exists(arqdigitb1))
                    {
                        File.Delete(arqdigitb1);
                    }
                    if (File.Exists(arqdigitb2))
                    {
                        File.Delete(arqdigitb2);
                    }

                }
                catch (Exception ex)
                {
                    setLog(log, "Erro ao excluir arquivos antigos " + ex.Message);
                }
                int rr = -1;

                // Each step below calls DefineParamentros again. The RB1 file generated after a
                // step therefore comes from the instance holding only that step's data.
                if (!DefineParamentros())
                {

                    return;
                }

                if (cmd == "/config")
                {
                    if (ConfiguracoesGerais(pathfiles))
                    {
                        rr = innerRep.GerarArquivoRB1(FabREP, PathRB1, 3);
                        // Only 0 and 1 are logged, so any other result code produces no message.
                        switch (rr)
                        {
                            case 0:
                                {
                                    setLog(log, "Arquivo de configurações gerado com sucesso!");
                                    break;
                                }
                            case 1:
                                {
                                    setLog(log, "Erro ao gerar arquivo de configurações!");
                                    break;

                                }
                                
                        }
                    }
                }

                setLog(log, Environment.NewLine);
                // The employer step runs in USB mode whatever cmd is.
                if (AtualizaEmpregador(pathfiles))
                {
                    rr = innerRep.GerarArquivoRB1(FabREP, PathRB1, 1);
                    switch (rr)
                    {
                        case 0:
                            {
                                setLog(log, "Arquivo de Empregador gerado com sucesso!");
                                break;
                            }
                        case 1:
                            {
                                setLog(log, "Erro ao gerar arquivo de empregador.");
                                break;

                            }

                    }
                }
                setLog(log, Environment.NewLine);
                if (AtualizaFuncionario(pathfiles))
                {
                    rr = innerRep.GerarArquivoRB1(FabREP, PathRB1, 2);
                    switch (rr)
                    {
                        case 0:       
                            {
                                setLog(log, "Arquivo de Funcionários gerado com sucesso!");
                                break;

                            }
                        case 1:
                            {
                                setLog(log, "Erro ao gerar arquivo de funcionários!");
                                break;

                            }
                    }

                }
                setLog(log, Environment.NewLine);
                if (File.Exists(pathfiles + "\\funcionarios.dig"))
                {

                    // EnviarBio uses the instance left by AtualizaFuncionario, so the fingerprint
                    // list is defined on the same instance that the RB1 calls below use.
                    EnviarBio(pathfiles + "\\funcionarios.dig");

                    int rt = -1;
                    // For the LC reader two files are generated, and rt holds the result of the
                    // later call.
                    if (!_LeitorLC)
                    {
                        rt = innerRep.GerarArquivoRB1(FabREP, PathRB1, 10);
                    } else
                    {
                        rt = innerRep.GerarArquivoRB1(FabREP, PathRB1, 12);
                        rt = innerRep.GerarArquivoRB1(FabREP, PathRB1, 17);
                    }
                        switch (rt)
                        {
                            case 0:
                                {
                                    setLog(log, "Arquivo de digitais gerado com sucesso!");
                                    break;

                                }
                            default:
                                setLog(log, "Erro ao gerar arquivo de digitais (" + rt.ToString() + ")");
                                break;
                        }
                    
                }
                 

                setStatus(false, "Concluído!");

                // perguntar se remove o dispositivo.
                for (int i = 0; i < removedores.Count; i++)
                {
                    // Compares the drive root of the chosen folder with each recorded removable
                    // root. For example, "E:\Ponto\" has root "E:\", and Replace turns that into
                    // "E:" for both the prompt and RemoveDrive.
                    if (removedores[i] == Path.GetPathRoot(PathRB1))
                    {
                        if (FuncoesGallania.Pergunta("Deseja remover o dispositivo " + removedores[i].Replace("\\", "") + "?") == System.Windows.Forms.DialogResult.Yes)
                        {
                            if (RemoveDriveTools.RemoveDrive(removedores[i].Replace("\\", "")))
                            {
                                FuncoesGallania.Informa("Dispositivo removido com segurança.");
                            } else
                            {
                                FuncoesGallania.Informa("Erro ao remover dispositivo.");
                            }                                 
                        }
                    }
                }

                

            } else
            {
                // Cancelling the dialog skips all deletion and generation.
                setStatus(false, "Operação cancelada!");
            }

            

        }

        /// <summary>
        /// Returns the parsed value, or def when parsing fails. For example, ("abc", 51400) gives
        /// 51400 and ("8080", 51400) gives 8080.
        /// </summary>
        public static int StrToIntDef(string s, int def)
        {
            int r;
            if (Int32.TryParse(s, out r)) return r; else return def;
        }

        /// <summary>
        /// Expects at least three ';'-separated fields: a bar format code, a count of fixed digits
        /// and a proximity format code. Fewer fields make the indexing below throw to the caller.
        /// Each code selects a preset string passed to DefinirFormatoCartao. The settings are then
        /// sent unless the mode is USB.
        /// </summary>
        private void EnviaCart(string sconfig)
        {
            
            string[] p = sconfig.Split(';');

            int ret = 0;
      
            setLog(log, "Configuração dos leitores");

            

            // This replaces the SDK instance. When ConfiguracoesGerais calls this method, it then
            // continues on the new instance.
            if (!DefineParamentros())
            {
                
                return;
            }

                                            
            // Unparsable codes become -1, which matches no preset and leads to the error branch.
            int barrasf = StrToIntDef(p[0], -1); 
            int nFix = StrToIntDef(p[1],0);
            int provf = StrToIntDef(p[2],-1);

            string Sbarras = "";
            // Bar codes 0 to 4 have presets, and any other value leaves Sbarras empty.
            switch (barrasf)
            { 
                case 3:  /* Trata formato diferente de 16 digitos */
                    Sbarras = "01 02 03 04 05 06 07 08 09 10 11 12 13 14 15 16 01";
                    break;
                    case 0:
                    Sbarras = "01 02 03 04 05 06 07 08 09 10 11 12 13 14 15 16";
                    break;
                case 2:
                    Sbarras = "00 00 00 00 00 00 00 00 00 00 00 00 00 13 14 15";
                    break;
                case 4:  /* Trata formato diferente de 16 digitos */
                    Sbarras = "01 02 03 04 05 06 07 08 09 10 11 12 13 14 15 16 02";
                    break;
                    case 1:
                    Sbarras = "00 00 00 00 00 00 00 00 00 00 00 16 07 08 09 10";
                    break;
               
            }
            
            string SProxim = "";
            // Proximity codes 5 to 7 have presets, and any other value leaves SProxim empty.
            switch (provf)
            {
                case 5: 
                    SProxim = "00 00 00 00 00 00 00 00 00 00 00 12 13 14 15 16";
                    break;
                case 6:
                    SProxim = "00 00 00 00 00 00 00 00 09 10 11 12 13 14 15 16";
                    break;
                case 7: 
                    SProxim = "01 02 03 04 05 06 07 08 09 10 11 12 13 14 15 16";
                    break;
           
            }

            // Both codes must map to a preset. For example, "0;0;7" passes, while "0;0;3" logs the
            // configuration error.
            if (Sbarras != "" && SProxim != "")
            {
               
                ret = innerRep.DefinirFormatoCartao(Sbarras, nFix, SProxim);
                setLog(log, "Formato Barras: " + Sbarras + Environment.NewLine + "Digitos Fixos: " + nFix + Environment.NewLine + "Formato Prox: " + SProxim);

                // In USB mode the format stays on the instance for the later RB1 configuration
                // file.
                if (IP == "USB")
                {
                    return;
                }

                //EnviarConfiguracoesGerais
                ret = innerRep.EnviarConfiguracoesGerais();
                setLog(log, ErroComunicacao(ret));                

            } else
            {
                setLog(log, "Erro nas configurações informadas");
            }

        }

        /// <summary>
        /// Returns true only when the reply status is Success. A PingException gives false, and
        /// other exceptions reach the caller.
        /// </summary>
        public static bool PingHost(string nameOrAddress)
        {
            bool pingable = false;
            System.Net.NetworkInformation.Ping pinger = new System.Net.NetworkInformation.Ping();
            try
            {
                System.Net.NetworkInformation.PingReply reply = pinger.Send(nameOrAddress);
                pingable = reply.Status == System.Net.NetworkInformation.IPStatus.Success;
            }
            catch (System.Net.NetworkInformation.PingException)
            {
                // Discard PingExceptions and return false;
            }
            return pingable;
        }

        private void FrmPrincipal_Load(object sender, EventArgs e)
        {

        }

        private void label1_Click(object sender, EventArgs e)
        {

            // Opens the log with the program associated with its extension. logfile is set only
            // once ProcessaParametros has run.
            System.Diagnostics.Process.Start(logfile);

        }

        /// <summary>
        /// Running the work here rather than in Load lets the form be visible while the run blocks
        /// the UI thread, and the DoEvents calls keep it repainting.
        /// </summary>
        private void FrmPrincipal_Activated(object sender, EventArgs e)
        {
            if (!FActivated)
            {
                FActivated = true;
                ProcessaParametros();
            }
        }

        private void FrmPrincipal_FormClosed(object sender, FormClosedEventArgs e)
        {
            // log is null when the run failed before opening it.
            if (log != null) log.Close();
        }

        /// <summary>
        /// Decomposes the text with FormD and drops nonspacing marks. For example, "Conceição"
        /// becomes "Conceicao", still nine characters. The result is not recomposed.
        /// </summary>
        public static string RemoverAcentuacao(string text)
        {
            return new string((from ch in text.Normalize(System.Text.NormalizationForm.FormD)
                               where char.GetUnicodeCategory(ch) != System.Globalization.UnicodeCategory.NonSpacingMark
                               select ch).ToArray());
        }

        //check if file exists
        bool check_file(string sFile)
        {
            // Returns whether the file exists. When it is missing, the status label turns red only
            // outside USB mode, and the log entry is always written.
            if (!System.IO.File.Exists(sFile))
            {
                if (IP != "USB")
                {
                    setStatus(true, "Arquivo de configuração/dados não encontrado");
                }

                setLog(log, "Arquivo de configuração/dados não encontrado");
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Reads the first line of Empregador.top, which needs at least five ';' fields. Field 4
        /// goes to DefinirLocal, and fields 3, 1, 2 and the integer in field 0 go to
        /// DefinirEmpregador in that order. Outside USB mode the employer is then sent. It returns
        /// true only when the definition succeeds and, if sent, the send succeeds.
        /// </summary>
        private bool AtualizaEmpregador(string sPasta)
        {
            setLog(log, "Atualizando Empregador no REP " + FabREP + ".");

            string sFile = sPasta + "\\Empregador.top";
            if (!check_file(sFile))
            {
                return false;
            }

            if (!DefineParamentros())
            {
                return false;
            }

            // Read as ISO-8859-1. A file with no lines makes lines[0] throw to the caller.
            string[] lines = System.IO.File.ReadAllLines(sFile, System.Text.Encoding.GetEncoding("iso-8859-1"));

            string sConf = lines[0];
            if (sConf.Trim() == "")
            {
                setStatus(true, "Arquivo de empregador inválido.");
                setLog(log, "Arquivo de empregador inválido.");
                return false;
            }

            string[] parametro = sConf.Split(';');

            if (parametro.Length < 5)
            {

                setStatus(true, "Arquivo de empregador inválido.");
                setLog(log, "Arquivo de empregador inválido.");
                return false;

            }


            // This result is overwritten on the next line, so only DefinirEmpregador's result is
            // checked.
            int retorno = innerRep.DefinirLocal(parametro[4]);


            // Envia Cadastro de Empregador
            retorno = innerRep.DefinirEmpregador(parametro[3], parametro[1], parametro[2], (Convert.ToInt32(parametro[0])));

           


            //Checando o retorno do Cadastro de Empregador
            if (retorno != 0)
            {

                setStatus(true, "Erro ao enviar empregador");

               
                // The nonzero code is read as the SDK's employer enum to choose the log text.
                switch ((InnerRepSdk.CadastroEmpregador)(retorno))
                {

                    case InnerRepSdk.CadastroEmpregador.trEMPREGADOR_NA:
                        setLog(log, "Empregador: Erro no CEI");
                        break;

                    case InnerRepSdk.CadastroEmpregador.trEMPREGADOR_NR:
                        setLog(log, "Empregador: Erro no CPF/CNPJ");

                        break;

                    case InnerRepSdk.CadastroEmpregador.trEMPREGADOR_NE:
                        setLog(log, "Empregador: Erro interno de conversão.");
                        break;

                    case InnerRepSdk.CadastroEmpregador.trEMPREGADOR_NM:
                        setLog(log, "Empregador: Erro na razão social.");

                        break;


                    case InnerRepSdk.CadastroEmpregador.trEMPREGADOR_LG:
                        setLog(log, "Empregador: Erro no tipo de identificador.");
                        break;

                    default:
                        setLog(log, "Empregador: Erro não identificado.");
                        break;
                }

                return false;


            } else if (IP == "USB")
            {
                // In USB mode the employer definition stays on the instance for the RB1 file.
                return true;

            } else
            {
                //Enviar Empregador no equipamento
                retorno = innerRep.EnviarEmpregador();
                if (retorno != 0)
                {
                    setLog(log, "Empregador: Erro ao enviar dados: " + retorno);
                    return false;
                } else
                {
                    setStatus(false, "Envio de Empregador concluído!");
                    return true;
                }
                
            }

        }

        /// <summary>
        /// Turns every Empregados.top line that has at least eight ';' fields and no "e" in field 7
        /// into an SDK list entry. Field 0 is the name used in logs, field 4 the password, field 5
        /// the "S" flag, and fields 1, 2 and 6 are passed through. Outside USB mode the whole list
        /// is sent at once as the complete list.
        /// </summary>
        private bool AtualizaFuncionario(string sPasta)
        {
            setLog(log, "Atualizando Funcionários no REP " + FabREP + " iniciado.");
            int ret;
            
            string sFile = sPasta + "\\Empregados.top";
            if (!check_file(sFile))
            {
                return false;
            }
            
            if (!DefineParamentros())
            {
                return false;
            }


            string[] lines = System.IO.File.ReadAllLines(sFile, System.Text.Encoding.GetEncoding("iso-8859-1"));

            setStatus(false, "Verificando Funcionários a Incluir/Alterar");
            setLog(log, "Validando Funcionários. Total de funcionários: " + Convert.ToString(lines.Count()));

            // The list starts empty, so only lines from this file are sent.
            innerRep.InicializarListaEmpregados();
            
            string[] parametro;
            
            Boolean delall = false;

            foreach (string linha in lines)
            {
                parametro = linha.Split(';');
                
                // Field 7 marks the exclusion, so a line needs at least 8 fields; shorter lines
                // are skipped.
                if ((parametro.Length >= 8) && (parametro[7].ToLower() != "e")) 
                {
               
                    Boolean forcaDigital = (parametro[3] == "S") ? true : false;
                    // Only an exact uppercase "S" sets the flag. Field 7 is compared
                    // case-insensitively, but this field is not.
                    Boolean forcaProximidade = (parametro[5] == "S") ? true : false;

                    string fone = parametro[2];

                    string nome = parametro[0];

                    // The display name is exactly 16 characters. For example, "Ana" gets 13
                    // trailing spaces, and a longer name is cut at 16. Accents are removed
                    // afterwards, and removal keeps the length for accented letters.
                    if (nome.Length > 16)
                    {
                        nome = nome.Substring(0, 16);
                    } else {
                        nome = nome.PadRight(16, ' ');
                    }
                    nome = RemoverAcentuacao(nome);


                    string senha = parametro[4];

                    // The password is exactly four characters. For example, "12345" becomes
                    // "1234", and "7" becomes "0007" with a log entry. An empty field becomes
                    // "0000" and is also logged.
                    if (senha.Length > 4)
                    {
                        senha = senha.Substring(0, 4);
                    } else if (senha.Length != 4)
                    {
                        senha = senha.PadLeft(4, '0');
                        setLog(log, "A senha do funcionário " + parametro[0] + " não possui 4 dígitos, completado com 0 a esquerda");
                    }

                        // Field 2 is passed twice, once directly and once as fone.
                        ret = innerRep.IncluirEmpregadosLista(parametro[0], parametro[1], parametro[2], parametro[6], fone, nome, senha, forcaProximidade);
                        if (ret != 0)
                        {

                            // Unlisted codes are not logged. trCadastroBiometriaIncorreto is
                            // written only to rtlog, without a newline and not to the file.
                            switch ((InnerRepSdk.InclusaoEmpregado)(ret)) {
                           
                               case InnerRepSdk.InclusaoEmpregado.trCEINaoConfere:
                                setLog(log,parametro[0] + " Erro no número do cartão");
                                
                                
                                break;
                               case InnerRepSdk.InclusaoEmpregado.trNumeroCartaoRepetido:
                                    setLog(log, parametro[0] + " Cartão repetido");

                                    break;
                                case InnerRepSdk.InclusaoEmpregado.trErroConversao:
                                    setLog(log, parametro[0] + " Erro interno de conversão.");
                                    break;
                                case InnerRepSdk.InclusaoEmpregado.trLimiteEmpregadosAtingido:
                                    setLog(log, parametro[0] + " Limite de empregados atingido.");
                                    break;
                                case InnerRepSdk.InclusaoEmpregado.trNomeIncorreto:
                                    setLog(log, parametro[0] + " Erro no nome");
                                    break;
                                case InnerRepSdk.InclusaoEmpregado.trNomeDisplayIncorreto:
                                    setLog(log, parametro[0] + " Erro no nome de exibição");
                                    break;
                                case InnerRepSdk.InclusaoEmpregado.trPISNaoConfere:
                                    setLog(log, parametro[0] + " Erro no PIS");

                                    break;
                                case InnerRepSdk.InclusaoEmpregado.trPISRepetido:
                                    setLog(log, parametro[0] + " Erro PIS repetido.");
                                    break;
                                case InnerRepSdk.InclusaoEmpregado.trSenhaNaoConfere:
                                    setLog(log, parametro[0] + " Erro na senha.");
                                    break;
                                case InnerRepSdk.InclusaoEmpregado.trOpcaoTecladoIncorreta:
                                    setLog(log, parametro[0] + " Erro opção teclado.");
                                    break;
                                case InnerRepSdk.InclusaoEmpregado.trCadastroBiometriaIncorreto:
                                    rtlog.AppendText(parametro[0] + " Erro no verifica biometria.");
                                    break;
                            
                            }


                        }

                } else if ((parametro.Length >= 8) && (parametro[7].ToLower() == "e")) 
                {
                    delall = true;
                }
            }

            // In USB mode the list stays on the instance for the RB1 file.
            if (IP == "USB")
            {
                return true;
            }

            setLog(log, "Enviado lista para o equipamento...");
            ret = innerRep.EnviarListaCompletaEmpregados();
            // The send result is only logged, and the method still returns true.
            setLog(log, ErroComunicacao(ret));

            setStatus(false, "Envio de Funcionários concluído!");

            return true;
           

        }

        /// <summary>
        /// Shows the remaining seconds on Sair, decrements the counter and closes the form once it
        /// falls below zero.
        /// </summary>
        private void timersair_Tick(object sender, EventArgs e)
        {
            btnSair.Text = "Sair (" + temposair.ToString() + ")";

            Application.DoEvents();
            temposair--;
            if (temposair < 0)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Requests records one NSR at a time, starting at pnsr. It polls LerStatusColeta for each
        /// request and appends the lines to AFD.txt that have more than 10 characters and a "3" at
        /// index 9. Each returned record's own number, from its first nine characters, decides
        /// whether to move to the next NSR or request the same one again. Collection ends on status
        /// 3 or 4, or on an error.
        /// </summary>
        private void Coleta(int pnsr)
        {
            int ret;
            int NSR = 0;
            int status = 0;
            int resultado = 0;
            setStatus(false, "Aguarde, coletando dados.");
            
            int nColetade = 0;


            try
            {

                // Created without append, so each collection run replaces AFD.txt. AutoFlush
                // writes each line as soon as it is written.
                StreamWriter AFDlog = new StreamWriter(exepath + "AFD.txt");
                    AFDlog.AutoFlush = true;
                bool empfinalizado = false;

                if (!DefineParamentros())
                {
                    return;
                }

                setLog(log, "Coleta de dados iniciado no REP " + FabREP + " NSR inicial " + pnsr.ToString());
                // NSR is incremented before the first request, so the first record requested is
                // pnsr. For example, pnsr 100 requests 100, and pnsr 0 requests 1.
                NSR = pnsr - 1;
                if (NSR < 0) NSR = 0;

                // waitNext holds the number of the last record returned and stays -1 until one
                // arrives.
                int waitNext = -1;
                bool accept = true;

                int erros = 0;
                while (!empfinalizado)
                {
                    try {

                            // If the last returned record number equals the NSR just requested,
                            // move on. Otherwise the same NSR is requested again. For example,
                            // requesting 101 and getting an empty line leaves waitNext at 100, so
                            // 101 is retried. The fifth retry in a row ends the collection.
                            if (waitNext > 0)
                            {
                                if (NSR == waitNext) accept = true; else
                                {
                                    accept = false;
                                    erros++;
                                    if (erros>=5) {
                                         setLog(log, "Erro na coleta o REP não enviou o NSR solicitado.");
                                         break;
                                    }
                                }
                                
                            } else
                            {
                                accept  = true;
                            }

                            if (accept)
                            {
                                NSR++;
                                // The retry counter counts only consecutive mismatches, so any
                                // accepted record resets it.
                                erros = 0;
                            }

         

                            ret = innerRep.SolicitarRegistroNsr(NSR);
                            if (ret == 0)
                            {
                                
                                status = innerRep.LerStatusColeta();

                                int aguardaColeta = 0;
                                // Waits while status is below 2, for up to 1000 rounds of about 20
                                // ms of sleep each, roughly 20 seconds plus call time. The loop
                                // uses the non-short-circuit &, so both conditions are evaluated.
                                while ( (status < 2) & (aguardaColeta<1000))
                                {
                                    System.Threading.Thread.Sleep(10);
                                    Application.DoEvents();
                                    System.Threading.Thread.Sleep(10);
                                    status = innerRep.LerStatusColeta();
                                    aguardaColeta++;
                                }
                                // A status of 2 or 3 means a record can be read.
                                if ((status == 3) || (status==2))
                                {
                                    string NSerie = innerRep.LerNumSerieRep();


                                    // The serial number is checked for every record. A mismatch
                                    // throws, the inner catch logs it and the loop ends.
                                    if (NSerie != FabREP)
                                    {
                                        throw new Exception("O número de Fabrição informado não confere com o do REP.");
                                    }





                                    Application.DoEvents();
                                    resultado =  innerRep.LerResultadoColeta();

                                    string sRetorno = innerRep.LerRegistroLinha();

                                    if (sRetorno != "" && sRetorno != null)
                                    {
                                        // The first nine characters must be numeric, otherwise
                                        // Convert throws and the inner catch ends the collection.
                                        waitNext = Convert.ToInt32(sRetorno.Substring(0, 9));
                                            if (sRetorno.Length > 10 && sRetorno.Substring(9, 1) == "3"){
                                                AFDlog.WriteLine(sRetorno);
                                            }
                                            
                                    
                                   }
                                
                                // Counts every status 2 or 3 reply, including retries and lines
                                // not written, and updates the status every 10 replies.
                                nColetade++;
                                if (nColetade % 10 == 0)
                                {
                                    setStatus(false, "Coletando: " + nColetade.ToString());
                                }
                                }

                                // Status 3 delivers a final record and stops, status 4 stops
                                // without one, and status 5 stops with a connection error. Any
                                // other status starts the next round.
                                if ((status == 4) || (status == 3))
                                {
                                    empfinalizado = true;
                                }
                                else if (status == 5)
                                {
                                    setLog(log, "Não foi possível efetuar a conexão com o REP.");
                                    break;
                                }
                            }
                            else
                            {
                                // A failed request ends the loop, and empfinalizado stays false.
                                setLog(log, "Erro ao efetuar a coleta. Erro: " + ret.ToString()); 
                                break;
                            }
                    }
                    catch (Exception ex){
                        setLog(log, "Erro ao efetuar a coleta. Erro: " + ex.Message);
                        break;
                    }
                }

                // "Coleta concluída" is shown only for a normal finish. Error exits through break
                // leave empfinalizado false.
                if (empfinalizado)
                {
                    setStatus(false, "Coleta concluída!");
                    setLog(log, nColetade.ToString() + " Registros recebidos.");
                }
            }
            catch (Exception ex){
                // Catches failures outside the loop, such as AFD.txt not being creatable.
                setLog(log, "Erro ao efetuar a coleta " + ex.Message);
            }

        }



        private  Boolean ConfiguracoesGerais(string sPasta)
        {

            int ret;
            setStatus(false, "Atualizando configurações...");

            string sFile = sPasta + "\\Config.top";
            if (!check_file(sFile))
            {
                return false;
            }

            if (!DefineParamentros())
            {
                return false;
            }

            string[] lines = System.IO.File.ReadAllLines(sFile, System.Text.Encoding.GetEncoding("iso-8859-1"));

            // EnviaCart must run before DefinirSenhas, because it replaces the SDK instance, and
            // later definitions have to land on the instance that stays.
            if ((lines.Count() >= 3) && (lines[2] != ""))
            {
                EnviaCart(lines[2]);
            }

            setLog(log, Environment.NewLine);
            string[] parametros = lines[0].Split(';');

            string mestre = parametros[0];
            string emergencia = parametros[1];
            string coacao = parametros[2];

            // Empty passwords default to the first one. For example, "1234;;" uses "1234" for all
            // three.
            if (emergencia == "") emergencia = mestre;
            if (coacao == "") coacao = mestre;

            ret = innerRep.DefinirSenhas(mestre, emergencia, coacao);

            setLog(log, "Configurando senhas.");
            
                //Enviar Senhas no equipamento
            if (IP != "USB")
            {
                    ret = innerRep.EnviarSenhas();
                setLog(log, ErroComunicacao(ret));
                setLog(log, "");
            }

            
            // Each date is split on '/' and its three parts are passed in order, followed by two
            // zeros. For example, a start of "15/10/2023" passes 15, 10 and 2023.
            string[] strhor = lines[1].Split(';');
            string[] datai = strhor[0].Split('/');
            string[] dataf = strhor[1].Split('/');

            setLog(log, "Enviando configurações de horário de verão " + strhor[0] + " - " + strhor[1]);



            ret = innerRep.DefinirHorarioVerao(Convert.ToInt32(datai[0]),
                Convert.ToInt32(datai[1]),Convert.ToInt32(datai[2]),0,0,
                Convert.ToInt32(dataf[0]),Convert.ToInt32(dataf[1]),Convert.ToInt32(dataf[2]),0,0);

            if (IP != "USB")
            {
                ret = innerRep.EnviarHorarioVerao();

                setLog(log, ErroComunicacao(ret));
                setStatus(false, "Envio de configurações concluído!");
            }

            return true;
        }

        /// <summary>
        /// Shows frmDadosREP modally with the configured SDK instance and sets "Concluído!" once it
        /// closes.
        /// </summary>
        private void LeInformacoes()
        {

            setStatus(false, "Recebendo informações, aguarde...");
            if (!DefineParamentros())
            {

                return;
            } else
            {
                frmDadosREP setInforma = new frmDadosREP(innerRep);
                setInforma.ShowDialog();
                setStatus(false, "Concluído!");

            }

        }

        /// <summary>
        /// Opens frmBio modally with a freshly configured SDK instance. Nothing happens if the
        /// connection step fails.
        /// </summary>
        private void GerenciadorBio()
        {


            if (!DefineParamentros())
            {

                return;
            } else
            {
                frmBio gerenciador = new frmBio(innerRep);

                gerenciador.ShowDialog();
                
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {

        }

 
        /// <summary>
        /// Reads funcionarios.dig lines of the form badge;PIS;template1;template2, each with at
        /// least four fields. Every line is added to the SDK fingerprint list through one of four
        /// calls chosen by _LeitorLC and _duasDigitais. Outside USB mode it sends the list and then
        /// logs each entry's per-PIS result against its badge. It does not call DefineParamentros
        /// and relies on the instance the caller has already set up.
        /// </summary>
        private Boolean EnviarBio(string filename)
        {

            if (!System.IO.File.Exists(filename))
            {
                setLog(log, "Arquivo de digitais não encontrado.");
                return false;
            }


            int ret = -1;
            
            int i = 0;
            int j = 0;
            
            setLog(log, "Enviando Templates...");

            innerRep.InicializarListaBio();

            string[] lines = System.IO.File.ReadAllLines(filename, System.Text.Encoding.GetEncoding("iso-8859-1"));

            string[] parametro;

            for (i=0; i <= (lines.Count() - 1); i++)
            {
                parametro = lines[i].Split(';');
           
                string templat1 = parametro[2];
                string templat2 = parametro[3];
                // An empty second template repeats the first. In single-template mode templat2 is
                // not passed at all.
                if (templat2 == "") templat2 = templat1;


                if (!_LeitorLC)
                {
                    if (!_duasDigitais)
                    {
                        ret = innerRep.IncluirEmpregadoListaBio(parametro[1], templat1);
                    } else
                    {
                        ret = innerRep.IncluirEmpregadoListaBioDuasDigitais(parametro[1], templat1, templat2);
                    }
                } else
                {
                    if (!_duasDigitais)
                    {
                        ret = innerRep.IncluirEmpregadoListaBioLC(parametro[1], templat1);
                    } else {
                        ret = innerRep.IncluirEmpregadoListaBioLCDuasDigitais(parametro[1], templat1, templat2);
                    }
                        }

                //0 : Comando executado com sucesso
                //1 : Erro no tamanho da string do PIS
                //2 : Erro no tamanho da string do template
                //3 : Pis já informado na lista
                //4 : Mais de 10.000 templates cadastrados na placa biométrica 
                //6 : Erro ao converter PIS.

                string erro = "";

                // A zero result leaves erro empty, so nothing is logged for that line.
                switch (ret)
                {
                    case 0:
                        erro = "";
                        break;
                    case 1:
                        erro = "Erro no tamanho da string do PIS.";
                        break;
                    case 2:
                        erro = "Erro no tamanho da string do template.";
                        break;
                    case 3:
                        erro = "Pis já informado na lista.";
                        break;
                    case 4:
                        erro = "Mais de 10.000 templates cadastrados na placa biométrica.";
                        break;
                    case 6:
                        erro = "Erro ao converter PIS.";
                        break;
                    default:
                        erro = "Erro não especificado " + ret.ToString();
                        break;

                }

                if (erro != "")
                {
                    setLog(log, "Erro Crachá: " + parametro[0] + " " + erro);
                   
                }

                Application.DoEvents();
                

                // DoEvents plus a 1 ms sleep keeps the form responsive across large files.
                System.Threading.Thread.Sleep(1);
            }

            if (IP == "USB")
            {
                return true;
            }

            // The send is repeated while the result is 4 or -1, with a 10 ms pause each time. An
            // empty list skips sending, and ret keeps the last inclusion result.
            if (innerRep.LerQtdeListaBio() > 0)
            {
                int ret2 = -1;
                do
                {
                    ret = innerRep.EnviarListaBioEmpregados();
                    ret2 = ret;
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
                while ((ret2 == 4) || (ret2 == -1));
            }


            if (ret == 0)
            {
                int idx = innerRep.LerQtdeListaBio();


                for (i = 0; i < idx; i++)
                {

                    // Selects the entry that LerResultadoBiometria and LerPis then read, so this
                    // call must come first.
                    ret = innerRep.LerPosicaoListaBio(i);

                    int retorno = innerRep.LerResultadoBiometria();
                    
                    string pis = innerRep.LerPis();

                    string erro = "";

                    // Codes 3, 5 and any unlisted code leave erro empty, so the logged line shows
                    // only the badge.
                    switch (retorno)
                    {
                        case 1:
                             erro = "Processado com sucesso!";
                             break;
                        case 2:
                             erro = "Falha no Comando!";
                             break;
                        case 4:
                             erro = "Usuário já cadastrado!";
                             break;
                        case 6:
                             erro = "Base Cheia!";
                             break;
                        case 22:
                             erro = "Template inválido!";
                             break;
                        case 3:
                                break;
                        case 5:
                                break;

                    }

                    Application.DoEvents(); 

                    for (j = 0; j <= lines.Count() - 1; j++)
                    {
                        // Appending ";;;" guarantees index 1 exists on short lines. Only the first
                        // line with a matching PIS is logged, and a PIS with no match logs
                        // nothing.
                        parametro = (lines[j] + ";;;").Split(';');
                        if (parametro[1] == pis)
                        {
                            setLog(log, "Crachá: " + parametro[0] + " " + erro);
                            break;
                        }
                    }
                }
                
            }
            setLog(log, "Concluído!");

            // Returns true whenever the file existed, whatever the SDK results were.
            return true;

        }
    }
    
}
