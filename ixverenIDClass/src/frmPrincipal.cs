/*
 * Runs one device operation chosen by command-line arguments and reports it in a small window.
 * When the form is first shown, interpretaComando reads the arguments and creates a funcRep. For
 * any type other than "U" it connects over the network and dispatches on the command word. For
 * type "U" it asks for a folder and writes user files there. Status text and the progress bar
 * change synchronously on the UI thread, so each status change forces a repaint. Afterwards the
 * one-second timer counts down on the exit button and closes the window.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Controlid;
using System.IO;

namespace ixverenIDClass
{
    public partial class frmPrincipal : Form
    {
        /// <summary>
        /// Countdown shown on the exit button; starting at 5 it takes six ticks, about six seconds
        /// at the 1000 ms interval, before timer1_Tick closes the form.
        /// </summary>
        private int contagem = 5;
        /// <summary>
        /// Device wrapper built in interpretaComando and used by every branch there; null until
        /// then.
        /// </summary>
        private funcRep fRep;
        /// <summary>
        /// True when the /idclass switch appears anywhere after the program path; funcRep then
        /// applies login and password before connecting.
        /// </summary>
        private bool IDClass = false;

                
        /// <summary>
        /// Case-insensitive comparison under the current culture, used for the switches, the
        /// command words and the "S", "N" and "E" flags read by funcRep.
        /// </summary>
        public static bool comparaStr(String strComp, String strOrig)
        {
            return (String.Equals(strComp,strOrig,StringComparison.CurrentCultureIgnoreCase));       
        }

        private void setStatus(String text)
        {
            lblStatus.Text = text;
            // Any text containing "falha" in any case turns the label red, and nothing sets it
            // back to blue, so later messages stay red.
            if (text.ToUpper().IndexOf("FALHA")!=-1)lblStatus.ForeColor = Color.Red;
            // Repaints at once: the operations block the UI thread, so without this the label
            // would only change after they end.
            this.Refresh();
        }

        public frmPrincipal()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the index of the first argument equal to s ignoring case, or -1; index 0 is the
        /// program path, so callers test for a value above zero.
        /// </summary>
        private int getParam(String s)
        {
            String[] par = Environment.GetCommandLineArgs();
            for (int i = 0; i <= (par.Count()-1); i++)
            {
                if (comparaStr(par[i], s))
                {
                    return i;
                }
            }
            return -1;
         }

        /// <summary>
        /// Expected arguments: 1 connection type, 2 IP, 3 port, 4 key, 5 command, 6 and 7 command
        /// data, with optional /idclass, /login value and /pass value after them.
        /// </summary>
        private void interpretaComando()
        {
            
             String[] par = Environment.GetCommandLineArgs();

             // Two or fewer entries means the program was started with at most one argument, so it
             // explains that it is a module and closes.
             if (par.Length <= 2)
             {
                 MessageBox.Show("Este programa é um módulo de comunicação\ne não pode ser executado separadamente.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                 Close();
                 return;
             }

             setStatus("Conectando...");

             IDClass = getParam("/idclass")>0;

             String login="";
             String password="";


             if (IDClass)
             {
                // Each credential is the argument right after its switch.
                login   = par[getParam("/login")+1];
                 password = par[getParam("/pass")+1];
             }


             // Created before the type check, so the USB branch below uses it too.
             fRep = new funcRep(IDClass);


             String tipo = par[1];
             String ip    = par[2];

             // int.Parse and uint.Parse throw on non-numeric text, and nothing here catches it.
             int porta = int.Parse(par[3]);
             uint chave = uint.Parse(par[4]);

             if (tipo != "U")
             {
                 if (!fRep.conecta(ip, porta, chave,login,password))
                 {
                     // A failed connection only reports; no command runs, and the timer below
                     // still closes the window.
                     setStatus("Falha ao conectar em " + ip);
                 }
                 else
                 {
                     setStatus("Conectado em " + ip);

                     String comando = par[5];

                     // Sends the PC clock first, then the daylight-saving window, each with its
                     // own status message.
                     if (comparaStr(comando,"ENVDATAHORA"))
                     {
                         if (fRep.enviaDataHora())
                             setStatus("Data e Hora enviados");
                         else
                             setStatus("Falha ao enviar data e hora");

                         // "0" in position 6 sends zeros for all six date parts; otherwise
                         // positions 6 and 7 are start and end dates parsed in the current
                         // culture, and only their year, month and day are sent.
                         if (!comparaStr(par[6], "0"))
                         {
                            DateTime ti = Convert.ToDateTime(par[6]);
                            DateTime tf = Convert.ToDateTime(par[7]);
                            if (fRep.enviaHVerao(ti.Year,ti.Month,ti.Day,tf.Year,tf.Month,tf.Day))
                                setStatus("Configuração de horário de verão enviada");
                            else
                                setStatus("Falha ao enviar configuração horário de verão");
                         }
                         else
                         {
                             if (fRep.enviaHVerao(0,0,0,0,0,0))
                                 setStatus("Configuração de horário de verão enviada");
                             else
                                 setStatus("Falha ao enviar configuração horário de verão");
                         }
                         // The bar is filled whatever the two results were.
                         pb.Value = pb.Maximum;
                     }

                     else if (comparaStr(comando, "ENVEMPREGADOR"))
                     {
                         setStatus("Enviando dados do empregador...");
                         // Position 6 names the employer file, of which funcRep reads only the
                         // first line.
                         if (fRep.enviaDadosEmp(par[6]))
                         {
                             pb.Value = pb.Maximum;
                             setStatus("Dados do empregador enviados");
                         }
                         else
                             setStatus("Falha ao enviar dados do empregador");
                     }

                     else if (comparaStr(comando, "ENVFUNCIONARIO"))
                     {
                         setStatus("Enviando dados de funcionários...");
                         // Position 6 names the employee file; funcRep sets the bar's maximum to
                         // its line count and advances it per line.
                         if (fRep.enviaDadosFunc(par[6], pb))
                             setStatus("Dados dos funcionários enviados");
                         else
                             setStatus("Falha ao enviar dados de funcionários");
                     }

                     else if (comparaStr(comando, "GETAFD"))
                     {
                         int t = 0;
                         // Position 6 is the output file and position 7 the first NSR to collect;
                         // t counts the type-3 lines written.
                         if (fRep.getAfd(par[6],int.Parse(par[7]),out t))
                         {
                             pb.Value = pb.Maximum;
                             setStatus(String.Format("Foram coletados {0} registros",t));
                         }
                         else
                             setStatus("Falha ao coletar registros");
                     }

                     else if (comparaStr(comando, "DELFUNC"))
                     {
                         setStatus("Apagando usuários...");
                         // Removes every user the device lists, advancing the bar per user.
                         if (fRep.apagaUsuarios(pb))
                             setStatus("Usuários Apagados");
                         else
                             setStatus("Falha ao apagar usuários");
                     }


                     else if (comparaStr(comando, "BACKUPDIG"))
                     {
                         setStatus("Realizando backup de digitais...");
                         // Position 6 is the output file; its "PIS;template" lines are the same
                         // layout RESTOREDIG reads back.
                         if (fRep.backupDig(par[6], pb))
                             setStatus("Digitais salvas");
                         else
                             setStatus("Falha ao salvar digitais");
                     }

                     else if (comparaStr(comando, "RESTOREDIG"))
                     {
                         setStatus("Enviado digitais para o REP...");
                         if (fRep.restoreDig(par[6], pb))
                             setStatus("Digitais enviadas");
                         else
                             setStatus("Falha ao enviar digitais");
                     }

                     else
                         setStatus("Comando não identificado");
                 }
                 // Enabled after every network outcome, failed connection included, so the window
                 // closes itself after the countdown.
                 timer1.Enabled = true;




             }
             else
             {
                 String comando = par[5];
                 try
                 {
                     // Preselects the first removable drive in the folder dialog; any error while
                     // listing drives is swallowed and the dialog opens at its default path.
                     var drive_selected =
                     from drive in DriveInfo.GetDrives()
                     where drive.DriveType == DriveType.Removable
                     select drive;

                     String d = "";
                     foreach (var item in drive_selected)
                     {
                         d = item.Name;
                         break;
                     }

                     if (d != "")
                         folderBrowser.SelectedPath = d;



                 }
                 catch { }

                 // Cancelling the dialog closes the window at once, without the countdown.
                 if (folderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                 {
                     if (comparaStr(comando, "ENVFUNCIONARIO"))
                     {
                         setStatus("Gerando arquivos de pedestres para atualização");
                         // A backslash is appended because funcRep joins file names straight onto
                         // the path.
                         fRep.gravaUsuariosUSB(par[6], folderBrowser.SelectedPath+@"\", pb);
                         setStatus("Arquivo Gerado em " + folderBrowser.SelectedPath);
                         timer1.Enabled = true;
                     }
                     if (comparaStr(comando, "GETFUNCIONARIO"))
                     {
                     }
                 }
                 else
                 {
                     Close();
                 }

             }
        }

        private void frmPrincipal_Load(object sender, EventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs on Shown rather than Load so the window is already visible while the blocking work
        /// updates it.
        /// </summary>
        private void frmPrincipal_Shown(object sender, EventArgs e)
        {
            interpretaComando();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Example: the first tick shows "Sair(5)", the sixth shows "Sair(0)" and closes the
            // form.
            btnSair.Text = String.Format("Sair({0})", contagem);
            
            if (contagem == 0)
            {
                timer1.Enabled = false;
                Close();
            }
            contagem--;
        }

        private void button1_Click_1(object sender, EventArgs e)
        {

        }
    }
}
