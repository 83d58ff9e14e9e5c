/*
 * Runs one operation, chosen on the command line, against a REP device over the network or, in "U"
 * mode, writes files to a folder the user picks. Progress is reported in the window and in a daily
 * log file. ProcessaParametros runs once, from the first Activated event or, in silent mode,
 * straight from Load. It opens the log, parses five positional arguments and optional flags,
 * connects through funcRep, reads device information into a status file, then dispatches on the
 * option name. setStatus and setLog are the shared reporting path for every step. When it
 * finishes, the exit button is enabled and either the application exits (silent mode) or a
 * one-second timer counts down to closing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using UsbEject.Library;

namespace Ixveren
{
    public partial class FrmPrincipal : Form
    {
        /// <summary>
        /// Daily log writer opened in ProcessaParametros. It stays null until then, and setLog
        /// writes to it only when it is set, so messages logged before it opens, or after opening
        /// fails, go to the window alone.
        /// </summary>
        private StreamWriter log;
        /// <summary>
        /// Seconds shown on the exit button before the form closes; timerSair_Tick decrements it
        /// once per tick.
        /// </summary>
        int temposair = 5;
        /// <summary>
        /// Folder of the executing assembly with a trailing backslash, so file names can be
        /// appended to it directly.
        /// </summary>
        String exepath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";
        /// <summary>
        /// Full path of today's log file, set when processing starts and opened by the "Abrir
        /// Log..." link.
        /// </summary>
        String logfile;
        
        /// <summary>
        /// Makes ProcessaParametros run only once, because Activated fires again every time the
        /// window regains focus.
        /// </summary>
        private bool FActivated = false;
        /// <summary>
        /// Set by setStatus whenever an error status is shown and never cleared, so it records
        /// whether any error occurred during the run.
        /// </summary>
        private bool FErro = false;
        /// <summary>
        /// True when /silient was passed. The form then starts minimized and the application exits
        /// as soon as processing ends, instead of counting down.
        /// </summary>
        private bool FSilient = false;


        public FrmPrincipal()
        {
            InitializeComponent();
        }

        private void btnSair_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs processing on the first activation only. In silent mode outside Mono, Load calls
        /// this directly, which sets FActivated, so the later real Activated event does nothing.
        /// </summary>
        private void FrmPrincipal_Activated(object sender, EventArgs e)
        {
            if (!FActivated)
            {
                FActivated = true;
                this.ProcessaParametros();
            }
        }

        /// <summary>
        /// Shows msg in the status line: red with FErro set for errors, blue otherwise. DoEvents
        /// lets the label repaint while the long operation keeps the UI thread busy.
        /// </summary>
        public void setStatus(bool perro, string msg)
        {
            this.lbStatus.Text = msg;
            if (perro)
            {
                this.lbStatus.ForeColor = Color.Red;
                this.FErro = true;
            }
            else
            {
                this.lbStatus.ForeColor = Color.Blue;
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Appends msg to the on-screen log and, once the file is open, to the log file. Blank or
        /// whitespace-only messages get no timestamp. setLog(Environment.NewLine) trims to empty
        /// and is followed by another newline, so it writes a bare empty line.
        /// </summary>
        public void setLog(string msg)
        {
            string timestamp = "";
            if (msg.Trim() != "")
                timestamp = "[" + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "] ";
            this.rtlog.AppendText(timestamp + msg + Environment.NewLine);
            if (log != null)
                log.WriteLine(timestamp + msg);
            Application.DoEvents();
        }

        /// <summary>
        /// Does all the work of the run on the UI thread: opens the log, checks and parses the
        /// arguments, performs the requested option, then enables exit. An exception from parsing,
        /// file access or a device call lands in the outer catch, which reports it and lets the
        /// finishing steps still run.
        /// </summary>
        private void ProcessaParametros()
        {
            Application.DoEvents();
            // Keeps the exit button off while the operation runs; it is enabled again at the end.
            this.btnSair.Enabled = false;
            
            try
            {
                // One file per day, named by local date, for example
                // IxverenControlID_20240131.log, appended across runs.
                logfile = exepath + "IxverenControlID_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
                // The true argument appends to an existing file for the same day. AutoFlush pushes
                // each line to disk as it is written.
                log = new StreamWriter(logfile, true);
                log.AutoFlush = true;
                this.lbLog.Text = "Obs.: Log salvo em: " + logfile;
                this.rtlog.Clear();

                // Element 0 is the program path, so the user's arguments start at index 1. At
                // least five are needed: tipo, ip, porta, chave and opcao.
                string[] args = Environment.GetCommandLineArgs();
                int argc = args.Length;

                if (argc < 6)
                {
                    this.setStatus(true, "Parametros inválidos");
                }
                else
                {
                    // A positive result from getidxParam is used as the flag's position in args,
                    // and the flag's value is read from the argument right after it. The same
                    // pattern serves /login, /pass and /nf below.
                    int p = Functions.getidxParam("/desc");
                    if (p > 0)
                    {
                        this.lbDescricao.Text = args[p + 1];
                    }
                    Application.DoEvents();

                    // funcRep is given this form. Each device call below returns success as a
                    // bool, and the failure text is read back with getErro.
                    funcRep r = new funcRep(this);
                    string tipo = args[1];
                    string ip = args[2];
                    // The five positional arguments are present (argc was checked above); an
                    // option's own values (args[6], args[7]) are read without checking.
                    int porta = int.Parse(args[3]);
                    uint chave = uint.Parse(args[4]);
                    string opcao = args[5];
                    // Credentials default to admin/admin unless /login or /pass override them.
                    string login = "admin";
                    string senha = "admin";
                    // An empty nf means the serial-number check below is skipped.
                    string nf = "";
                    bool isIDClass = false;

                    p = Functions.getidxParam("/login");
                    if (p > 0)
                    {
                        login = args[p+1];
                    }
                    
                    p = Functions.getidxParam("/pass");
                    if (p > 0) 
                    {
                        senha = args[p + 1];
                    }

                    p = Functions.getidxParam("/nf");
                    if (p > 0) 
                    {
                        nf = args[p + 1];
                    }

                    // /idclass takes no value; its presence alone sets isIDClass, which goes to
                    // the connection and to the employer and employee sends.
                    isIDClass = (Functions.getidxParam("/idclass") > 0);

                    // Any tipo other than U talks to the device over the network.
                    if (tipo != "U")
                    {
                        // A failed ping is only logged; the connection is attempted anyway.
                        if (!Functions.PingHost(ip))
                            this.setLog("Equipamento (" + ip + ") não respondeu ao comando PING.");

                        if (r.conecta(ip, porta, chave, login, senha, isIDClass))
                        {
                            this.setLog("Conectado em " + ip + ":" + porta.ToString());
                            this.setLog("Recebendo informações do REP");
                            // Device information is read first. The option below still runs when
                            // this fails; only the serial-number check clears opcao.
                            if (r.getInfo())
                            {
                                // When /nf was given and differs from the reported r.sn, opcao is
                                // cleared, so none of the option branches below matches and only
                                // the mismatch is reported.
                                if ((nf != "") && (nf != r.sn))
                                {
                                    this.setLog("O Número de Fabricação do equipamento não confere com o número informado.");
                                    this.setLog("Número do equipamento: " + r.sn);
                                    this.setLog("Número informado: " + nf);
                                    this.setStatus(true, "O Número de Fabricação do equipamento não confere com o número informado.");
                                    opcao = "";
                                }
                                else
                                {
                                    this.setStatus(false, "Receber Status");
                                    int qtdFunc = 0;
                                    // qtdFunc receives the user count through the out parameter
                                    // and is written to the status file.
                                    r.rep.CarregarUsuarios(false, out qtdFunc);
                                    List<string> statusinfo = new List<string>();
                                    // Status.txt gets three key:value lines, for example
                                    // Registros:1500, Bobina:123.40 metros and Funcionários:20.
                                    // The decimal separator follows the current culture.
                                    statusinfo.Add("Registros:" + r.nsr_atual.ToString());
                                    float bobina = 0;
                                    if (r.restante_bobina != 0)
                                    {
                                        // The device reports tenths of a metre: 1234 is shown as
                                        // "123.40" metros.
                                        bobina = r.restante_bobina / 10f;
                                    }
                                    statusinfo.Add("Bobina:" + bobina.ToString("0.00") + " metros");
                                    statusinfo.Add("Funcionários:" + qtdFunc.ToString());

                                    string strarq = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\REP\\Status.txt";
                                    // WriteAllLines does not create directories, so the REP
                                    // folder is created first.
                                    Directory.CreateDirectory(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\REP");
                                    // File.Delete does not throw when the file is absent, so the
                                    // first run works. Latin-1 encoding stores the accented
                                    // "Funcionários" one byte per character.
                                    File.Delete(strarq);
                                    File.WriteAllLines(strarq, statusinfo.ToArray(), Encoding.GetEncoding("iso-8859-1"));
                                    this.setLog("Status recebido com sucesso!");
                                }
                            }
                            else
                            {
                                this.setLog("Erro ao receber informações do equipamento.");
                            }

                            // Options are matched with comparaStr, and at most one branch of this
                            // chain runs. An unknown or cleared opcao falls straight through to
                            // the finishing steps.
                            if (Functions.comparaStr(opcao, "ENVDATAHORA"))
                            {
                                this.setLog("Enviando data e hora");
                                
                                if (r.enviaDataHora())
                                {
                                    this.setStatus(false, "Data e Hora enviados.");
                                    this.setLog("Data e hora atualizado com sucesso!");
                                }
                                else
                                {
                                    this.setStatus(true, "Falha ao enviar data e hora.");
                                    this.setLog("Erro ao atualizar data e hora: " + r.getErro());
                                }
                                this.setLog(Environment.NewLine);
                                this.setLog("Atualizando Horário de Verão.");

                                // An args[6] of "0" disables summer time and sends all zeros.
                                // Otherwise args[6] and args[7] are start and end dates parsed
                                // with the current culture, and only their year, month and day are
                                // sent.
                                if (!Functions.comparaStr(args[6],"0"))
                                {
                                    DateTime d1 = Convert.ToDateTime(args[6]);
                                    DateTime d2 = Convert.ToDateTime(args[7]);
                                    this.setLog("Inicio H. Verão: " + args[6]);
                                    this.setLog("Fim H. Verão: " + args[7]);
                                    if (r.enviaHVerao(d1.Year, d1.Month, d1.Day, d2.Year, d2.Month, d2.Day))
                                    {
                                        this.setStatus(false, "Configuração de horário de verão enviada");
                                        this.setLog("Horário de verão atualizado.");
                                    }
                                    else {
                                        this.setStatus(true, "Falha ao enviar configuração horário de verão");
                                        this.setLog("Erro ao atualizar H. Verão: " + r.getErro());
                                    }
                                }
                                else { 
                                    this.setLog("H. de Verão desabilitado");
                                    if (r.enviaHVerao(0, 0, 0, 0, 0, 0))
                                    {
                                        this.setStatus(false, "Configuração de horário de verão enviada");
                                    }
                                    else {
                                        this.setStatus(true, "Falha ao enviar configuração horário de verão");
                                        this.setLog("Erro ao atualizar H. Verão: " + r.getErro());
                                    }
                                }
                            }
                            else if (Functions.comparaStr(opcao, "ENVEMPREGADOR"))
                            {
                                this.setStatus(false, "Enviando dados do empregador");
                                this.setLog("Enviando dados do Empregador");
                                // args[6] is handed to enviaDadosEmp unchanged, together with the
                                // isIDClass choice.
                                if (r.enviaDadosEmp(args[6], isIDClass))
                                {
                                    this.setStatus(false, "Dados do empregador enviados.");
                                    this.setLog("Empregador atualizado com sucesso!");
                                }
                                else
                                {
                                    this.setStatus(true, "Falha ao enviar dados do Empregador.");
                                    this.setLog("Erro ao atualizar dados do Empregador: " + r.getErro());
                                }

                            }

                            else if (Functions.comparaStr(opcao, "ENVFUNCIONARIO"))
                            {
                                this.setStatus(false,"Enviando dados de funcionários...");
                                pb.Visible = true;
                                // The progress bar is shown for this step and passed to
                                // enviaDadosFunc to update.
                                if (r.enviaDadosFunc(args[6], pb, isIDClass, false))
                                {
                                    this.setStatus(false, "Dados dos funcionários enviados.");
                                }
                                else
                                {
                                    this.setStatus(true, "Falha ao enviar dados de funcionários.");
                                    this.setLog("Erro ao atualizar dados dos Funcionários: " + r.getErro());
                                }
                                //envio de digitais
                                
                                String arqdig = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                                arqdig += "\\Digitais.dig";
                                // Digitais.dig beside the entry assembly is the same file that
                                // RECEBEDIG writes, so fingerprints received earlier are sent
                                // after the employees. This step runs even when the employee send
                                // failed, and is skipped silently when the file does not exist.
                                if (File.Exists(arqdig))
                                {
                                    this.setLog("Enviando digitais dos funcionários");
                                    if (r.restoreDig(arqdig, pb))
                                    {
                                        this.setStatus(false, "Digitais enviadas.");
                                    }
                                    else {
                                        this.setStatus(true, "Falha ao enviar digitais.");
                                        this.setLog("Falha ao enviar digitais: " + r.getErro());
                                    }
                                }

                                pb.Visible = false;
                                this.setLog("Envio de Funcionários concluído.");
                            }

                            else if (Functions.comparaStr(opcao, "GETAFD"))
                            {

                                this.setLog("Coletando registros");
                                Application.DoEvents();
                                int numRegistros;
                                // args[6] is passed through and args[7] must parse as an int. The
                                // number of records collected comes back through numRegistros.
                                if (r.getAfd(args[6], int.Parse(args[7]), out numRegistros))
                                {
                                    this.setStatus(false, String.Format("Foram coletados {0} registros", numRegistros));
                                    this.setLog(String.Format("Foram coletados {0} registros", numRegistros));
                                }
                                else
                                {
                                    this.setStatus(true, "Falha ao coletar registros");
                                    this.setLog("Erro ao coletar registros: " + r.getErro());
                                }
                            }

                            else if (Functions.comparaStr(opcao, "DELFUNC"))
                            {
                                pb.Visible = true;
                                this.setStatus(false, "Apagando usuários...");
                                this.setLog("Excluir todos os funcionários.");
                                // Deletes all users on the device while driving the progress bar;
                                // the closing log line is written whatever the result.
                                if (r.apagaUsuarios(pb))
                                {
                                    this.setStatus(false, "Usuários Apagados");
                                }
                                else
                                {
                                    this.setStatus(true, "Falha ao apagar usuários");
                                    this.setLog("Erro ao apagar funcionários: " + r.getErro());
                                }
                                this.setLog("Exclusão de funcionários concluída.");
                                pb.Visible = false;
                            }
                            else if (Functions.comparaStr(opcao, "BACKUPDIG"))
                            {
                                this.setStatus(false, "Realizando backup de digitais...");
                                this.setLog("Backup de digitais iniciado");

                                // Backs up fingerprints to the file named in args[6]. The two log
                                // lines after this if are written whatever the outcome.
                                if (r.backupDig(args[6],pb))
                                {
                                    this.setStatus(false, "Backup de digitais concluído!");
                                }
                                else
                                {
                                    this.setStatus(true, "Falha ao salvar digitais.");
                                    this.setLog("Falha ao salvar digitais: " + r.getErro());

                                }
                                this.setLog("Arquivo de digitais gerado em: " + args[6]);
                                this.setLog("Backup de digitais concluído.");
                            }
                            else if (Functions.comparaStr(opcao, "RECEBEDIG"))
                            {
                                this.setStatus(false, "Recebendo digitais...");
                                this.setLog("Recebimento de digitais iniciado");
                                String arqdig = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                                arqdig += "\\Digitais.dig";
                                // Same backup call as BACKUPDIG, but to the fixed Digitais.dig
                                // beside the entry assembly, which ENVFUNCIONARIO later sends back
                                // from.
                                if (r.backupDig(arqdig, pb))
                                {
                                    this.setStatus(false, "Recebimento digitais concluído!");
                                }
                                else
                                {
                                    this.setStatus(true, "Falha ao salvar digitais.");
                                    this.setLog("Falha ao salvar digitais: " + r.getErro());
                                }
                                
                                this.setLog("Recebimento de digitais concluído.");
                            }
                            else if (Functions.comparaStr(opcao,"RESTOREDIG"))
                            {
                                this.setStatus(false, "Enviado digitais para o REP...");
                                this.setLog("Restore de digitais iniciado.");
                                this.setLog("Arquivo de Backup: " + args[6]);
                                pb.Visible = true;
                                // args[6] names the backup file to send; the bar is hidden again
                                // afterwards whatever the result.
                                if (r.restoreDig(args[6], pb))
                                {
                                    this.setStatus(false, "Digitais enviadas.");
                                }
                                else
                                {
                                    this.setStatus(true, "Falha ao enviar digitais.");
                                    this.setLog("Falha ao enviar digitais: " + r.getErro());
                                }
                                pb.Visible = false;
                                this.setLog("Envio de digitais concluído!");
                            }
                            else if (Functions.comparaStr(opcao, "BACKUPFACES") || Functions.comparaStr(opcao, "BACKUPFACESID"))
                            {
                                this.setStatus(false, "Realizando backup de faces...");
                                this.setLog("Backup de faces iniciado");
                                bool ok;
                                // BACKUPFACESID also parses args[7] as a long and passes it as an
                                // extra argument; BACKUPFACES calls without it.
                                if (Functions.comparaStr(opcao, "BACKUPFACES"))
                                    ok = r.backupFaces(args[6], pb);
                                else
                                    ok = r.backupFacesID(args[6], pb, long.Parse(args[7]));
                                if (ok)
                                {
                                    this.setStatus(false, "Backup de faces concluído!");
                                    this.setLog("Arquivo de faces gerado em: " + args[6]);
                                }
                                else
                                {
                                    this.setStatus(true, "Falha ao salvar faces.");
                                    this.setLog("Falha ao salvar faces: " + r.getErro());
                                }
                                pb.Visible = false;
                                this.setLog("Backup de faces concluído.");
                            }
                            else if (Functions.comparaStr(opcao, "REMOVEFACESID"))
                            {
                                this.setStatus(false, "Removendo face...");
                                this.setLog("Remoção de face iniciada. CPF: " + args[6]);
                                // args[6] must parse as a long; it is the same value logged as CPF
                                // above.
                                if (r.removeFacesID(long.Parse(args[6])))
                                {
                                    this.setStatus(false, "Face removida.");
                                    this.setLog("Face removida com sucesso!");
                                }
                                else
                                {
                                    this.setStatus(true, "Falha ao remover face.");
                                    this.setLog("Falha ao remover face: " + r.getErro());
                                }
                            }
                            else if (Functions.comparaStr(opcao, "RESTOREFACES"))
                            {
                                this.setStatus(false, "Enviando faces para o REP...");
                                this.setLog("Restore de faces iniciado.");
                                this.setLog("Arquivo de Backup: " + args[6]);
                                pb.Visible = true;
                                if (r.restoreFaces(args[6], pb))
                                {
                                    this.setStatus(false, "Faces enviadas.");
                                    this.setLog("Envio de faces concluído!");
                                }
                                else
                                {
                                    this.setStatus(true, "Falha ao enviar faces.");
                                    this.setLog("Falha ao enviar faces: " + r.getErro());
                                }
                                pb.Visible = false;
                            }
                        }
                        else
                        {
                            // A failed connection skips the device information and every option;
                            // the message points the user at the address and port.
                            this.setStatus(true, "Falha ao conectar em " + ip);
                            this.setLog("Erro ao conectar em " + ip + ":" + porta.ToString() + ". Verifique se o endereço e porta informados estão corretos.");
                        }
                    }
                    else //cartao de memoria
                    {
                        // The "U" mode writes to a folder the user chooses instead of connecting;
                        // ip, porta and chave are still parsed above and must be valid numbers.
                        opcao = args[5];
                        // Holds the root of the first removable drive found, for example E:\, or
                        // stays empty when there is none.
                        string pendriveDrive = "";
                        // Drive enumeration errors are swallowed, so the folder dialog still
                        // opens, just without a preselected path.
                        try
                        {
                            var usbDrives = from drive in DriveInfo.GetDrives()
                                            where drive.DriveType == DriveType.Removable
                                            select drive;

                            foreach (var drive in usbDrives)
                            {
                                pendriveDrive = drive.Name;
                                break;
                            }
                            if (pendriveDrive != "")
                                folderBrowser.SelectedPath = pendriveDrive;
                        }
                        catch { }

                        if (this.folderBrowser.ShowDialog() == DialogResult.OK)
                        {
                            // Only ENVFUNCIONARIO has a U-mode action; any other option does
                            // nothing once a folder is chosen.
                            if (Functions.comparaStr(opcao, "ENVFUNCIONARIO"))
                            {
                                this.setStatus(false, "Gerando arquivos de pedestres para atualização");
                                this.setLog("Gerando arquivos de pedestres para atualização");
                                // args[6] is passed along with the chosen folder plus a trailing
                                // backslash as the target for the generated files.
                                r.gravaUsuariosUSB(args[6], folderBrowser.SelectedPath + "\\" , pb);
                                this.setLog("Arquivo Gerado em " + folderBrowser.SelectedPath);
                                try
                                {
                                    // Ejection is offered only when the chosen folder is exactly
                                    // the preselected drive root, such as E:\. A subfolder or
                                    // another drive never matches.
                                    if (folderBrowser.SelectedPath == pendriveDrive)
                                    {
                                        if (Functions.Pergunta("Deseja remover a unidade removível?"))
                                        {
                                            // The first two characters, such as E:, are the form
                                            // compared with each volume's LogicalDrive.
                                            string drv = pendriveDrive.Substring(0, 2);
                                            VolumeDeviceClass volumes = new VolumeDeviceClass();
                                            foreach (Volume volume in volumes.Devices)
                                            {
                                                if (volume.LogicalDrive.Equals(drv))
                                                {
                                                    try
                                                    {
                                                        volume.Eject(false);
                                                        Functions.Informa("Unidade " + pendriveDrive + " removida com sucesso!");
                                                    }
                                                    catch
                                                    {
                                                        Functions.Informa("Erro ao remover Unidade " + pendriveDrive);
                                                    }

                                                    // Stops after the matching volume, whether ejecting
                                                    // worked or not.
                                                    break;

                                                }
                                            }
                                        }
                                    }
                                }
                                catch { }
                                // Starts the countdown here; processing then continues to the
                                // shared finishing steps.
                                this.timerSair.Enabled = true;
                            }
                        }
                        else
                        {
                            // Cancelling closes the form and ends here, without the log and the
                            // countdown below.
                            this.Close();
                            return;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Missing or non-numeric arguments, file errors and device-call exceptions all end
                // here, and the exception message goes to the log.
                this.setStatus(true, "Ocorreu um erro durante o processsamento");
                this.setLog(e.Message);
            }
            
            // Writes an empty separator line, so runs appended to the same daily log stay apart.
            this.setLog(Environment.NewLine);
            this.btnSair.Enabled = true;
            
            // In silent mode the application exits at once. Otherwise the countdown starts and
            // closes the form about six seconds later.
            if (FSilient)
            {
                Application.Exit();
            }
            else
              timerSair.Enabled = true;
        }

        /// <summary>
        /// Called every second while timerSair is enabled. With temposair starting at 5, the button
        /// shows Sair (5) down to Sair (0) over six ticks, and the tick that takes the count to -1
        /// closes the form.
        /// </summary>
        private void timerSair_Tick(object sender, EventArgs e)
        {
            this.btnSair.Text = "Sair (" + temposair.ToString() + ")";
            Application.DoEvents();
            temposair--;
            if (temposair < 0)
            {
                this.Close();
                
            }
        }

        /// <summary>
        /// Opens the log file through the shell, so the program associated with .log files shows
        /// it.
        /// </summary>
        private void label1_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(this.logfile);
        }

        /// <summary>
        /// Reads /silient before the form is shown. It minimizes the window and, outside Mono,
        /// hides it from the taskbar and starts processing straight from Load.
        /// </summary>
        private void FrmPrincipal_Load(object sender, EventArgs e)
        {
            if (Functions.getidxParam("/silient") > 0)
            {
                FSilient = true;
                this.WindowState = FormWindowState.Minimized;
                // Under Mono, setting ShowInTaskbar here recreates the window and spins in the X11
                // map call, and Application.Exit called from Load disposes the form that Run then
                // shows; there the minimized window does its work on Activated.
                if (Type.GetType("Mono.Runtime") == null)
                {
                    this.ShowInTaskbar = false;
                    FrmPrincipal_Activated(this, null);
                }
            }
        }
    }
}
