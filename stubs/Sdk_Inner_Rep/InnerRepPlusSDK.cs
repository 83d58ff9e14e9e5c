// Stand-in for the vendor SDK Sdk_Inner_Rep (InnerRepPlusSDK, used by InneREPPlus); see Relogio.cs.
// Definir*/Incluir* keep the data here; Enviar* write it to the clock; Solicitar* read the clock
// for the Ler* calls; GerarArquivoRB1 writes the kept data to an import file instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Sdk_Inner_Rep
{
    public class InnerRepPlusSDK
    {
        const int OK = 0, Erro = 1, TimeOut = 2, Aguardando = 4;

        readonly Relogio relogio = new Relogio();
        bool pis12;
        int porta = 51400;
        TcpListener escuta;
        string local = "";
        string[] empregador;
        readonly List<string> empregados = new List<string>();
        readonly Dictionary<string, string> senhas = new Dictionary<string, string>();
        readonly Dictionary<string, string> horarioVerao = new Dictionary<string, string>();
        readonly Dictionary<string, string> formatoCartao = new Dictionary<string, string>();
        Dictionary<string, string> lido = new Dictionary<string, string>();
        readonly List<string[]> listaBio = new List<string[]>();   // pis, template1, template2, resultado
        int posicaoBio;
        string bioPendente;

        string Pis(string pis)
        {
            return pis12 && pis != null ? pis.PadLeft(12, '0') : pis;
        }

        public void FormatarPis12Digitos(bool formatar)
        {
            pis12 = formatar;
        }

        public int DefinirParametrosComunicacao(string cpf, string ip, string chave)
        {
            IPAddress a;
            if (!Relogio.SoDigitos(cpf, 11, 11) || ip == null || !IPAddress.TryParse(ip, out a) || chave == null || chave.Length != 16)
                return Erro;
            relogio.Pasta = Path.Combine(Relogio.Raiz, ip);
            relogio.Chave = chave;
            return OK;
        }

        public void DefinirPortaComunicacao(int portaComunicacao)
        {
            porta = portaComunicacao;
        }

        /// <summary>
        /// Listens on the local port; the clock that connects in is the folder REP_&lt;porta&gt;,
        /// waited for up to tempo seconds.
        /// </summary>
        public int DefinirRepIniciaConexao(int portaLocal, int tempo)
        {
            try
            {
                escuta = new TcpListener(IPAddress.Loopback, portaLocal);
                escuta.Start();
            }
            catch (SocketException)
            {
                return Erro;
            }
            relogio.Pasta = Path.Combine(Relogio.Raiz, "REP_" + portaLocal);
            for (int i = 0; i < tempo * 10 && !Directory.Exists(relogio.Pasta); i++)
                System.Threading.Thread.Sleep(100);
            return OK;
        }

        int Enviar(Action gravar)
        {
            if (!relogio.Responde)
                return TimeOut;
            gravar();
            return OK;
        }

        public int EnviarRelogio()
        {
            return Enviar(() => relogio.Gravar("relogio.txt", new[] { DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }));
        }

        public int DefinirLocal(string localEmpregador)
        {
            if (localEmpregador == null || localEmpregador.Length > 100 || localEmpregador.Contains(";"))
                return Erro;
            local = localEmpregador;
            return OK;
        }

        public int DefinirEmpregador(string razaoSocial, string documento, string cei, int tipo)
        {
            int r = new InnerRepSdk().ConfiguraEmpregador(razaoSocial, documento, cei, tipo);
            if (r == 0)
                empregador = new[] { tipo.ToString(), documento, cei, razaoSocial };
            return r;
        }

        public int EnviarEmpregador()
        {
            if (empregador == null)
                return Erro;
            return Enviar(() => relogio.Gravar("empregador.txt", new[] { string.Join(";", empregador) + ";" + local }));
        }

        public void InicializarListaEmpregados()
        {
            empregados.Clear();
        }

        public int IncluirEmpregadosLista(string nome, string pis, string cartao, string identificador, string teclado, string nomeExibicao, string senha, bool verificaProximidade)
        {
            int r = InnerRepSdk.ValidaEmpregado(empregados, nome, pis, cartao, nomeExibicao);
            if (r != 0)
                return r;
            if (!Relogio.SoDigitos(senha, 4, 4))
                return (int)InnerRepSdk.InclusaoEmpregado.ErroSenha;
            empregados.Add(string.Join(";", Pis(pis), nome, cartao, identificador, teclado, nomeExibicao, senha, verificaProximidade ? "S" : "N", ""));
            return OK;
        }

        public int EnviarListaCompletaEmpregados()
        {
            return Enviar(() => relogio.Gravar("empregados.txt", empregados));
        }

        public int DefinirSenhas(string mestre, string emergencia, string coacao)
        {
            if (!Relogio.SoDigitos(mestre, 1, 8) || !Relogio.SoDigitos(emergencia, 1, 8) || !Relogio.SoDigitos(coacao, 1, 8))
                return Erro;
            senhas["senha_mestre"] = mestre;
            senhas["senha_emergencia"] = emergencia;
            senhas["senha_coacao"] = coacao;
            return OK;
        }

        public int EnviarSenhas()
        {
            return senhas.Count == 0 ? Erro : Enviar(() => relogio.GravarValores("config.txt", senhas));
        }

        public int DefinirHorarioVerao(int diaIni, int mesIni, int anoIni, int horaIni, int minutoIni, int diaFim, int mesFim, int anoFim, int horaFim, int minutoFim)
        {
            DateTime ini, fim;
            try
            {
                ini = new DateTime(anoIni, mesIni, diaIni, horaIni, minutoIni, 0);
                fim = new DateTime(anoFim, mesFim, diaFim, horaFim, minutoFim, 0);
            }
            catch (ArgumentOutOfRangeException)
            {
                return Erro;
            }
            if (fim <= ini)
                return Erro;
            horarioVerao["inicio_horario_verao"] = ini.ToString("dd/MM/yyyy HH:mm");
            horarioVerao["fim_horario_verao"] = fim.ToString("dd/MM/yyyy HH:mm");
            return OK;
        }

        public int EnviarHorarioVerao()
        {
            return horarioVerao.Count == 0 ? Erro : Enviar(() => relogio.GravarValores("config.txt", horarioVerao));
        }

        static bool Formato(string f)
        {
            string[] p = (f ?? "").Split(' ');
            return (p.Length == 16 || p.Length == 17) && p.All(x => Relogio.SoDigitos(x, 2, 2));
        }

        public int DefinirFormatoCartao(string formatoBarras, int digitosFixos, string formatoProximidade)
        {
            if (!Formato(formatoBarras) || !Formato(formatoProximidade) || digitosFixos < 0 || digitosFixos > 16)
                return Erro;
            formatoCartao["formato_barras"] = formatoBarras;
            formatoCartao["digitos_fixos"] = digitosFixos.ToString();
            formatoCartao["formato_proximidade"] = formatoProximidade;
            return OK;
        }

        public int EnviarConfiguracoesGerais()
        {
            return formatoCartao.Count == 0 ? Erro : Enviar(() => relogio.GravarValores("config.txt", formatoCartao));
        }

        /// <summary>Writes the kept data for the clock's import: 1 employer, 2 employees, 3 configuration, 10/12/17 fingerprints.</summary>
        public int GerarArquivoRB1(string numeroFabricacao, string pasta, int tipo)
        {
            string nome;
            IEnumerable<string> linhas;
            switch (tipo)
            {
                case 1: nome = "EMPRESA"; linhas = empregador == null ? null : new[] { string.Join(";", empregador) + ";" + local }; break;
                case 2: nome = "EMPREGADOS"; linhas = empregados; break;
                case 3: nome = "CONFIG"; linhas = senhas.Concat(horarioVerao).Concat(formatoCartao).Select(kv => kv.Key + "=" + kv.Value); break;
                case 10: case 12: nome = "BIO_C1_01"; linhas = listaBio.Select(i => i[0] + ";" + i[1] + ";" + i[2]); break;
                case 17: nome = "BIO_N2_01"; linhas = listaBio.Select(i => i[0] + ";" + i[1] + ";" + i[2]); break;
                default: return Erro;
            }
            if (linhas == null || !Directory.Exists(pasta))
                return Erro;
            File.WriteAllLines(Path.Combine(pasta, "BASE_IMPORTA_" + nome + "_REP_" + numeroFabricacao + ".RB1"), linhas);
            return OK;
        }

        public int SolicitarRegistroNsr(int nsr)
        {
            if (!relogio.Responde)
                return TimeOut;
            relogio.SolicitarRegistro(nsr);
            return OK;
        }

        public int LerStatusColeta()
        {
            return relogio.StatusColeta();
        }

        public int LerResultadoColeta()
        {
            return relogio.RegistroLido == null ? Erro : OK;
        }

        public string LerRegistroLinha()
        {
            return relogio.RegistroLido ?? "";
        }

        int Solicitar(Func<Dictionary<string, string>> ler)
        {
            if (!relogio.Responde)
                return TimeOut;
            lido = ler();
            return OK;
        }

        string Lido(string nome)
        {
            return lido.ContainsKey(nome) ? lido[nome] : "";
        }

        public int SolicitarConfiguracoesRep()
        {
            return Solicitar(() => relogio.Valores("config.txt"));
        }

        public string LerInicioHorarioVerao() { return Lido("inicio_horario_verao"); }
        public string LerFimHorarioVerao() { return Lido("fim_horario_verao"); }
        public string LerFormatoCartaoBarras() { return Lido("formato_barras"); }
        public string LerNumDigitosFixos() { return Lido("digitos_fixos"); }
        public string LerFormatoCartaoProx() { return Lido("formato_proximidade"); }

        public int SolicitarDadosEmpregador()
        {
            return Solicitar(() =>
            {
                string[] e = (relogio.Linhas("empregador.txt").FirstOrDefault() ?? "").Split(';').Concat(Enumerable.Repeat("", 5)).ToArray();
                return new Dictionary<string, string>
                {
                    { "cnpj", e[0] == "1" ? e[1] : "" }, { "cpf", e[0] == "2" ? e[1] : "" }, { "cei", e[2] }, { "razao", e[3] }, { "local", e[4] }
                };
            });
        }

        public string LerRazaoSocial() { return Lido("razao"); }
        public string LerCNPJ() { return Lido("cnpj"); }
        public string LerCPF() { return Lido("cpf"); }
        public string LerCEI() { return Lido("cei"); }
        public string LerLocal() { return Lido("local"); }

        /// <summary>The clock runs on from the time last sent to it.</summary>
        public int SolicitarRelogio()
        {
            return Solicitar(() =>
            {
                string arq = Path.Combine(relogio.Pasta, "relogio.txt");
                DateTime agora = DateTime.Now;
                if (File.Exists(arq))
                    agora = DateTime.Parse(File.ReadAllText(arq).Trim()) + (DateTime.Now - File.GetLastWriteTime(arq));
                return new Dictionary<string, string> { { "relogio", agora.ToString("dd/MM/yyyy HH:mm:ss") } };
            });
        }

        public string LerRelogio() { return Lido("relogio"); }

        public int SolicitarInformacoesRep()
        {
            return Solicitar(() => relogio.Valores("info.txt"));
        }

        public string LerVersaoFirmware() { return Lido("firmware"); }
        public string LerModeloBiometrico() { return Lido("modelo_bio"); }
        public string LerStatusRep() { return Lido("status"); }

        public string LerNumSerieRep()
        {
            return relogio.Info("serial", "");
        }

        int statusPapel;

        public int SolicitarStatusPapel()
        {
            if (!relogio.Responde)
                return TimeOut;
            statusPapel = int.Parse(relogio.Info("papel", "7"));
            return OK;
        }

        public int LerStatusPapel()
        {
            return statusPapel;
        }

        public void InicializarListaBio()
        {
            listaBio.Clear();
            posicaoBio = 0;
            bioPendente = null;
        }

        /// <summary>0 queued; 1 bad PIS; 2 bad template; 3 PIS already in the list; 4 list full.</summary>
        int IncluirBio(string pis, string template1, string template2)
        {
            if (!Relogio.SoDigitos(pis, 11, 12))
                return 1;
            if (!Relogio.TemplateValido(template1) || (template2 != "" && !Relogio.TemplateValido(template2)))
                return 2;
            if (listaBio.Any(i => i[0] == Pis(pis)))
                return 3;
            if (listaBio.Count >= InnerRepSdk.LimiteListaBio)
                return 4;
            listaBio.Add(new[] { Pis(pis), template1, template2, "0" });
            return OK;
        }

        public int IncluirEmpregadoListaBio(string pis, string template) { return IncluirBio(pis, template, ""); }
        public int IncluirEmpregadoListaBioDuasDigitais(string pis, string template1, string template2) { return IncluirBio(pis, template1, template2); }
        public int IncluirEmpregadoListaBioLC(string pis, string template) { return IncluirBio(pis, template, ""); }
        public int IncluirEmpregadoListaBioLCDuasDigitais(string pis, string template1, string template2) { return IncluirBio(pis, template1, template2); }

        public int IncluirPisEmpregadoListaBio(string pis)
        {
            if (!Relogio.SoDigitos(pis, 11, 12))
                return 1;
            if (listaBio.Any(i => i[0] == Pis(pis)))
                return 3;
            listaBio.Add(new[] { Pis(pis), "", "", "0" });
            return OK;
        }

        public int LerQtdeListaBio()
        {
            return listaBio.Count;
        }

        public int LerPosicaoListaBio(int posicao)
        {
            if (posicao < 0 || posicao >= listaBio.Count)
                return Erro;
            posicaoBio = posicao;
            return OK;
        }

        string[] ItemBio => posicaoBio < listaBio.Count ? listaBio[posicaoBio] : new[] { "", "", "", "0" };

        public string LerPis() { return ItemBio[0]; }
        public string LerTemplate() { return ItemBio[1]; }
        public string LerTemplate2() { return ItemBio[2]; }
        public int LerResultadoBiometria() { return int.Parse(ItemBio[3]); }

        /// <summary>The clock works on the list: the first call answers 4 (waiting), a later one the result.</summary>
        int NoRelogio(string operacao, Func<List<int>> executar)
        {
            if (!relogio.Responde)
                return TimeOut;
            if (bioPendente != operacao)
            {
                bioPendente = operacao;
                return Aguardando;
            }
            bioPendente = null;
            List<int> r = executar();
            for (int k = 0; k < r.Count; k++)
                listaBio[k][3] = r[k].ToString();
            return OK;
        }

        public int EnviarListaBioEmpregados()
        {
            return NoRelogio("envio", () => relogio.GravarBiometrias(listaBio.Select(i => new[] { i[0], i[1], i[2] }).ToList()));
        }

        public int EnviarListaBioExclusao()
        {
            return NoRelogio("exclusao", () => relogio.ExcluirBiometrias(listaBio.Select(i => i[0]).ToList()));
        }

        public int SolicitarTemplatesListaBio()
        {
            return NoRelogio("templates", () => relogio.LerTemplates(listaBio));
        }

        public int SolicitarListaBioEmpregados()
        {
            if (!relogio.Responde)
                return TimeOut;
            listaBio.Clear();
            listaBio.AddRange(relogio.ListaBiometrias());
            return OK;
        }
    }
}
