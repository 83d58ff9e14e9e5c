/*
 * Main window of a one-shot command-line tool. On its first activation it reads the command line,
 * fills DadosConexao, creates a REP bound to this form and runs exactly one operation chosen by
 * the option word. setStatus and setLog are public so progress can be reported into the status
 * label, the rich text box and a daily log file, each followed by DoEvents because the work runs
 * on the UI thread. The log writer opened in ProcessaParametros is closed in FormClosed. After the
 * operation, a one-second timer counts down and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ZalvoTo;

namespace Ixveren
{
    public partial class FrmPrincipal : Form
    {
        /// <summary>
        /// Null until ProcessaParametros opens it, which is why setLog checks it.
        /// </summary>
        private StreamWriter log;
        /// <summary>
        /// Countdown for timerSair: ticks show 5 down to 0, and the tick after 0 closes the form,
        /// so closing comes about six seconds after work ends.
        /// </summary>
        int temposair = 5;
        String exepath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";
        String logfile;
        /// <summary>
        /// Activated fires on every refocus; this flag lets the work run only once.
        /// </summary>
        private bool FActivated = false;
        /// <summary>
        /// Set by REP when the connection fails.
        /// </summary>
        public bool ErroConexao = false;

        public FrmPrincipal()
        {
            InitializeComponent();
        }

        private void btnSair_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FrmPrincipal_Activated(object sender, EventArgs e)
        {
            if (!FActivated)
            {
                FActivated = true;
                this.ProcessaParametros();
            }
        }

        public void setStatus(bool perro, string msg)
        {
            this.lbStatus.Text = msg;
            this.lbStatus.ForeColor = perro ? Color.Red : Color.Blue;
            Application.DoEvents();
        }

        /// <summary>
        /// msg must be non-null because Trim is called on it. A blank message gets no timestamp, so
        /// the final setLog(Environment.NewLine) writes a plain separator line.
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
        /// Linha de comando: &lt;ip&gt; &lt;porta&gt; &lt;cpf&gt; &lt;chave&gt; &lt;OPCAO&gt; [valores], com /desc texto em
        /// qualquer lugar. COLETAR lê o arquivo depois de /cp e o NSR inicial do elemento [10]:
        /// ... COLETAR /cp arquivo /desc texto nsr.
        /// </summary>
        private void ProcessaParametros()
        {
            Application.DoEvents();
            this.btnSair.Enabled = false;
            try
            {
                // One file per day in the program folder, opened in append mode so several runs on
                // the same day accumulate. AutoFlush writes each line immediately.
                logfile = exepath + "IxverenZalvoTo_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
                log = new StreamWriter(logfile, true);
                log.AutoFlush = true;
                this.lbLog.Text = "Obs.: Log salvo em: " + logfile;

                string[] args = Environment.GetCommandLineArgs();
                // If /desc is the last argument, args[p + 1] throws, and the catch below reports
                // it.
                int p = Functions.getidxParam("/desc");
                if (p > 0)
                    this.lbDescricao.Text = args[p + 1];

                // Needs the program path plus ip, port, cpf, key and option. These are read by
                // fixed position, so /desc must come after them.
                if (args.Length < 6)
                {
                    this.setStatus(true, "Parametros inválidos");
                }
                else
                {
                    DadosConexao.mDadosConexao.IP = args[1];
                    // A non-numeric port throws FormatException, which is reported by the catch.
                    DadosConexao.mDadosConexao.PortaTCP = int.Parse(args[2]);
                    DadosConexao.mDadosConexao.CPF = args[3];
                    DadosConexao.mDadosConexao.HASH = args[4];
                    string opcao = args[5];
                    REP rep = new REP(this);

                    // Options match regardless of case, so "coletar" works.
                    if (Functions.comparaStr(opcao, "COLETAR"))
                    {
                        rep.ColetarDados(args);
                    }
                    else if (Functions.comparaStr(opcao, "DATAHORA"))
                    {
                        rep.AtualizarDataHora();
                    }
                    else if (Functions.comparaStr(opcao, "HVERAO"))
                    {
                        // Sends the setting and then reads it back.
                        rep.AtualizaHorarioVerao();
                        rep.LerHorarioVerao();
                    }
                    else if (Functions.comparaStr(opcao, "LERHVERAO"))
                    {
                        rep.LerHorarioVerao();
                    }
                    else if (Functions.comparaStr(opcao, "EMPREGADOR"))
                    {
                        // CNPJ/CPF;CEI;razão social;endereço (primeira linha).
                        string[] v = File.ReadAllLines(args[6], Encoding.GetEncoding(1252))[0].Split(';');
                        // An empty file or fewer than four fields on the first line throws here,
                        // and the catch handles it.
                        Empregador emp = new Empregador();
                        emp.cpfcnpj = v[0];
                        emp.cei = v[1];
                        emp.razao = v[2];
                        emp.endereco = v[3];
                        emp.cpf = DadosConexao.mDadosConexao.CPF;
                        rep.EnviaEmpregador(emp);
                        this.setLog(rep.lastError);
                    }
                    else if (Functions.comparaStr(opcao, "FUNCIONARIOS"))
                    {
                        List<Funcionario> lista = LerFuncionarios(args[6]);
                        rep.IncluirFuncionarios(lista, this.pb);
                        // The same list goes to inclusion first and then to exclusion.
                        rep.ExcluirFuncionario(lista, this.pb);
                    }
                    else if (Functions.comparaStr(opcao, "RECEBERFUNC"))
                    {
                        rep.ReceberFunc("", this.pb);
                        // Writes the eight-field layout that LerFuncionarios reads, with action W,
                        // mestre "1" turned back into S and usaCódigo S, so the file can be fed
                        // into FUNCIONARIOS.
                        File.WriteAllLines(args[6], rep.lf.Select(f => string.Join(";", "W", f.pis, f.nome, f.codigoteclado, f.cracha,
                            f.mestre == "1" ? "S" : "N", f.senha, "S")), Encoding.GetEncoding(1252));
                        this.setLog(rep.lf.Count.ToString() + " funcionários gravados em " + args[6]);
                    }
                    else if (Functions.comparaStr(opcao, "LERDIGITAIS"))
                    {
                        // Needs an eighth argument, used as both PIS and name. The output lines
                        // use the PIS;template format that ENVIARDIGITAIS reads.
                        Funcionario f = new Funcionario();
                        f.pis = args[7];
                        f.nome = args[7];
                        rep.lerDigitais(ref f);
                        File.WriteAllLines(args[6], f.digitais.Select(d => f.pis + ";" + d));
                    }
                    else if (Functions.comparaStr(opcao, "ENVIARDIGITAIS"))
                    {
                        // PIS;template, uma digital por linha.
                        foreach (var grupo in File.ReadAllLines(args[6]).Where(l => l.Contains(";")).Select(l => l.Split(';')).GroupBy(c => c[0]))
                        {
                            // Lines are grouped by PIS, so all templates of one PIS go in a single
                            // call. Lines without ';' are skipped, and fields after the second are
                            // ignored.
                            Funcionario f = new Funcionario();
                            f.pis = grupo.Key;
                            f.nome = grupo.Key;
                            f.digitais = grupo.Select(c => c[1]).ToList();
                            rep.EnviaDigital(f, false);
                        }
                    }
                    else
                    {
                        this.setStatus(true, "Opção inválida: " + opcao);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception stops the chosen option, and its message goes to the log.
                this.setStatus(true, "Ocorreu um erro durante o processsamento");
                this.setLog(e.Message);
            }
            this.setLog(Environment.NewLine);
            this.btnSair.Enabled = true;
            // The countdown starts whether or not the operation succeeded.
            timerSair.Enabled = true;
        }

        /// <summary>
        /// acao;PIS;nome;código;cartão;admin S/N;senha;usaCódigo S/N — acao W inclui ou altera, E exclui.
        /// </summary>
        private static List<Funcionario> LerFuncionarios(string arquivo)
        {
            // "w;123;NOME;7;99;S;1;N" gives acao W, codigoteclado "" (because usaCódigo is N),
            // cracha 99 and mestre "1". Lines with fewer than eight fields are skipped.
            List<Funcionario> lista = new List<Funcionario>();
            foreach (string linha in File.ReadAllLines(arquivo, Encoding.GetEncoding(1252)))
            {
                string[] v = linha.Split(';');
                if (v.Length < 8)
                    continue;
                Funcionario f = new Funcionario();
                f.acao = v[0].ToUpper();
                f.pis = v[1];
                f.nome = v[2];
                f.codigoteclado = Functions.comparaStr(v[7], "N") ? "" : v[3];
                f.cracha = v[4];
                f.mestre = Functions.comparaStr(v[5], "S") ? "1" : "0";
                f.senha = v[6];
                lista.Add(f);
            }
            return lista;
        }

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

        private void FrmPrincipal_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (log != null)
                log.Close();
        }
    }
}
