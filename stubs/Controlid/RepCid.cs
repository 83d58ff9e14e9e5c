// Stand-in for the vendor SDK Controlid (RepCid), which can't be had here. It does not rebuild the
// clock: each device is a folder holding its state in plain files, so what one run writes the
// next run reads back. The folder is <CONTROLID_DISPOSITIVOS>/<ip>_<porta> (the environment
// variable, else the folder "Controlid" beside the program); a device with no folder does not
// answer.
// Files (UTF-8, ';'-separated):
//   info.txt        serial=..., tamanho_bobina=..., restante_bobina=..., uptime=..., cortes=...,
//                   papel_acumulado=..., chave=... (optional), login=... and senha=... (iDClass,
//                   default admin/admin), written by the tester
//   afd.txt         AFD records, one a line, NSR in the first nine characters, written by the tester
//   usuarios.txt    pis;nome;codigo;barras;senha;rfid;priv;cpf
//   templates.txt   pis;template
//   faces.txt       pis;imagem base64;data (unix)
//   empregador.txt  documento;tipo;cei;razao;endereco;idAdicional
//   relogio.txt     the date and time last sent;  hverao.txt  the daylight-saving period
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace Controlid
{
    public class RepCid
    {
        public enum ErrosRep { OK, ErroConexao, ErroAutenticacao, ErroNaoConectado }

        public string iDClassLogin;
        public string iDClassPassword;
        public int iDClassPort;
        public DataTable Usuarios = new DataTable();

        static readonly Encoding Utf8 = new UTF8Encoding(false);
        string pasta;
        string ultimoLog = "";
        Queue<string> cursorAfd = new Queue<string>();
        Queue<string[]> cursorUsuarios = new Queue<string[]>();
        Queue<string> cursorTemplates = new Queue<string>();

        public string LastLog()
        {
            return ultimoLog;
        }

        public ErrosRep Conectar(string ip, int porta, uint chave)
        {
            pasta = null;
            string raiz = Environment.GetEnvironmentVariable("CONTROLID_DISPOSITIVOS");
            if (string.IsNullOrEmpty(raiz))
                raiz = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Controlid");
            string p = Path.Combine(raiz, ip + "_" + porta);
            if (!Directory.Exists(p))
                return Falha(ErrosRep.ErroConexao, "Equipamento " + ip + ":" + porta + " não respondeu.");
            Dictionary<string, string> info = Info(p);
            if (info.ContainsKey("chave") && info["chave"] != chave.ToString())
                return Falha(ErrosRep.ErroAutenticacao, "Chave de comunicação inválida.");
            if (iDClassLogin != null && (iDClassLogin != Valor(info, "login", "admin") || iDClassPassword != Valor(info, "senha", "admin")))
                return Falha(ErrosRep.ErroAutenticacao, "Login ou senha inválidos.");
            pasta = p;
            ultimoLog = "Conectado";
            return ErrosRep.OK;
        }

        ErrosRep Falha(ErrosRep e, string msg)
        {
            ultimoLog = msg;
            return e;
        }

        static Dictionary<string, string> Info(string p)
        {
            var d = new Dictionary<string, string>();
            string arq = Path.Combine(p, "info.txt");
            if (File.Exists(arq))
                foreach (string l in File.ReadAllLines(arq))
                    if (l.Contains("="))
                        d[l.Substring(0, l.IndexOf('=')).Trim()] = l.Substring(l.IndexOf('=') + 1).Trim();
            return d;
        }

        static string Valor(Dictionary<string, string> d, string k, string padrao)
        {
            return d.ContainsKey(k) ? d[k] : padrao;
        }

        bool Conectado()
        {
            if (pasta == null)
                ultimoLog = "Equipamento não conectado.";
            return pasta != null;
        }

        List<string[]> Ler(string nome)
        {
            string arq = Path.Combine(pasta, nome);
            if (!File.Exists(arq))
                return new List<string[]>();
            return File.ReadAllLines(arq, Utf8).Where(l => l.Trim() != "").Select(l => l.Split(';')).ToList();
        }

        void Gravar(string nome, IEnumerable<string[]> linhas)
        {
            File.WriteAllLines(Path.Combine(pasta, nome), linhas.Select(c => string.Join(";", c)), Utf8);
        }

        static string Limpa(string s)
        {
            return (s ?? "").Replace(";", ",").Replace("\r", "").Replace("\n", "");
        }

        public bool LerInfo(out string sn, out uint tamBobina, out uint restanteBobina, out uint uptime, out uint cortes, out uint papelAcumulado, out uint nsrAtual)
        {
            sn = ""; tamBobina = restanteBobina = uptime = cortes = papelAcumulado = nsrAtual = 0;
            if (!Conectado())
                return false;
            Dictionary<string, string> i = Info(pasta);
            sn = Valor(i, "serial", "");
            tamBobina = uint.Parse(Valor(i, "tamanho_bobina", "0"));
            restanteBobina = uint.Parse(Valor(i, "restante_bobina", "0"));
            uptime = uint.Parse(Valor(i, "uptime", "0"));
            cortes = uint.Parse(Valor(i, "cortes", "0"));
            papelAcumulado = uint.Parse(Valor(i, "papel_acumulado", "0"));
            string afd = Path.Combine(pasta, "afd.txt");
            if (File.Exists(afd))
                foreach (string l in File.ReadAllLines(afd))
                    if (l.Length >= 9 && uint.TryParse(l.Substring(0, 9), out uint nsr))
                        nsrAtual = Math.Max(nsrAtual, nsr);
            return true;
        }

        public bool GravarDataHora(int ano, int mes, int dia, int hora, int minuto, int segundo, out bool resultado)
        {
            resultado = false;
            if (!Conectado())
                return false;
            DateTime d = new DateTime(ano, mes, dia, hora, minuto, segundo);
            File.WriteAllText(Path.Combine(pasta, "relogio.txt"), d.ToString("yyyy-MM-dd HH:mm:ss"));
            resultado = true;
            return true;
        }

        public bool GravarConfigHVerao(int anoIni, int mesIni, int diaIni, int anoFim, int mesFim, int diaFim, out bool resultado)
        {
            resultado = false;
            if (!Conectado())
                return false;
            bool desligado = anoIni == 0 && mesIni == 0 && diaIni == 0 && anoFim == 0 && mesFim == 0 && diaFim == 0;
            if (!desligado && new DateTime(anoFim, mesFim, diaFim) <= new DateTime(anoIni, mesIni, diaIni))
            {
                ultimoLog = "Período de horário de verão inválido.";
                return true;
            }
            File.WriteAllText(Path.Combine(pasta, "hverao.txt"), desligado ? "desabilitado"
                : new DateTime(anoIni, mesIni, diaIni).ToString("yyyy-MM-dd") + ";" + new DateTime(anoFim, mesFim, diaFim).ToString("yyyy-MM-dd"));
            resultado = true;
            return true;
        }

        public bool GravarEmpregador(string documento, int tipoDocumento, string cei, string razaoSocial, string endereco, out bool resultado)
        {
            return iDClass_GravarEmpregador(documento, tipoDocumento, cei, razaoSocial, endereco, "", out resultado);
        }

        public bool iDClass_GravarEmpregador(string documento, int tipoDocumento, string cei, string razaoSocial, string endereco, string idAdicional, out bool resultado)
        {
            resultado = false;
            if (!Conectado())
                return false;
            Gravar("empregador.txt", new[] { new[] { documento, tipoDocumento.ToString(), cei, Limpa(razaoSocial), Limpa(endereco), Limpa(idAdicional) } });
            resultado = true;
            return true;
        }

        public bool BuscarAFD(int nsrInicial, bool apenasNovos)
        {
            cursorAfd.Clear();
            if (!Conectado())
                return false;
            foreach (string l in File.Exists(Path.Combine(pasta, "afd.txt")) ? File.ReadAllLines(Path.Combine(pasta, "afd.txt"), Utf8) : new string[0])
                if (l.Length >= 9 && int.TryParse(l.Substring(0, 9), out int nsr) && nsr >= nsrInicial)
                    cursorAfd.Enqueue(l + "\r\n");
            return true;
        }

        public bool LerAFD(out string linha)
        {
            linha = cursorAfd.Count > 0 ? cursorAfd.Dequeue() : null;
            return linha != null;
        }

        public bool GravarUsuario(long pis, string nome, int codigo, string barras, string senha, uint rfid, int privilegio, out bool resultado)
        {
            return iDClass_GravarUsuario(pis, nome, codigo, codigo, barras, senha, rfid, privilegio, null, out resultado);
        }

        public bool iDClass_GravarUsuario(long pis, string nome, long codigoLogin, int codigo, string barras, string senha, uint rfid, int privilegio, string cpf, out bool resultado)
        {
            resultado = false;
            if (!Conectado())
                return false;
            if (pis <= 0 || string.IsNullOrEmpty(nome))
            {
                ultimoLog = "PIS ou nome inválido.";
                return true;
            }
            List<string[]> u = Ler("usuarios.txt");
            u.RemoveAll(c => c[0] == pis.ToString());
            u.Add(new[] { pis.ToString(), Limpa(nome), codigo.ToString(), Limpa(barras), Limpa(senha), rfid.ToString(), privilegio.ToString(), Limpa(cpf) });
            Gravar("usuarios.txt", u);
            resultado = true;
            return true;
        }

        public bool RemoverUsuario(long pis, out bool resultado)
        {
            resultado = false;
            if (!Conectado())
                return false;
            List<string[]> u = Ler("usuarios.txt");
            if (u.RemoveAll(c => c[0] == pis.ToString()) == 0)
            {
                ultimoLog = "Usuário " + pis + " não cadastrado.";
                return true;
            }
            Gravar("usuarios.txt", u);
            Gravar("templates.txt", Ler("templates.txt").Where(c => c[0] != pis.ToString()));
            Gravar("faces.txt", Ler("faces.txt").Where(c => c[0] != pis.ToString()));
            resultado = true;
            return true;
        }

        public bool CarregarUsuarios(bool apenasComDigital, out int total)
        {
            total = 0;
            cursorUsuarios.Clear();
            if (!Conectado())
                return false;
            HashSet<string> comDigital = new HashSet<string>(Ler("templates.txt").Select(c => c[0]));
            Usuarios = new DataTable("Usuarios");
            foreach (string col in new[] { "PIS", "Nome", "Codigo", "Barras", "Senha", "RFID", "Privilegio" })
                Usuarios.Columns.Add(col);
            foreach (string[] c in Ler("usuarios.txt").Where(c => !apenasComDigital || comDigital.Contains(c[0])))
            {
                cursorUsuarios.Enqueue(c);
                Usuarios.Rows.Add(c.Take(7).ToArray());
            }
            total = cursorUsuarios.Count;
            return true;
        }

        public bool LerUsuario(out long pis, out string nome, out int privilegio, out string barras, out string senha, out uint rfid, out int codigo, out int acesso)
        {
            pis = 0; nome = barras = senha = null; privilegio = codigo = acesso = 0; rfid = 0;
            if (cursorUsuarios.Count == 0)
                return false;
            string[] c = cursorUsuarios.Dequeue();
            pis = long.Parse(c[0]); nome = c[1]; codigo = int.Parse(c[2]); barras = c[3]; senha = c[4]; rfid = uint.Parse(c[5]); privilegio = int.Parse(c[6]);
            return true;
        }

        public bool CarregarTemplatesUsuario(long pis, out int quantidade)
        {
            quantidade = 0;
            cursorTemplates.Clear();
            if (!Conectado())
                return false;
            foreach (string[] c in Ler("templates.txt").Where(c => c[0] == pis.ToString()))
                cursorTemplates.Enqueue(c[1]);
            quantidade = cursorTemplates.Count;
            return true;
        }

        public bool LerTemplateStr(out string template)
        {
            template = cursorTemplates.Count > 0 ? cursorTemplates.Dequeue() : null;
            return template != null;
        }

        public bool ApagarTemplatesUsuario(long pis, out bool resultado)
        {
            resultado = false;
            if (!Conectado())
                return false;
            Gravar("templates.txt", Ler("templates.txt").Where(c => c[0] != pis.ToString()));
            resultado = true;
            return true;
        }

        public bool GravarTemplateUsuarioStr(long pis, string template, out bool resultado)
        {
            resultado = false;
            if (!Conectado())
                return false;
            if (!Ler("usuarios.txt").Any(c => c[0] == pis.ToString()))
            {
                ultimoLog = "Usuário " + pis + " não cadastrado.";
                return true;
            }
            try
            {
                Convert.FromBase64String(template);
            }
            catch (FormatException)
            {
                ultimoLog = "Template inválido.";
                return true;
            }
            List<string[]> t = Ler("templates.txt");
            t.Add(new[] { pis.ToString(), template });
            Gravar("templates.txt", t);
            resultado = true;
            return true;
        }

        public bool iDClassFacial_CarregarUsuarios(out int total)
        {
            return CarregarUsuarios(false, out total);
        }

        public bool iDClassFacial_LerUsuario(out long pis, out string nome, out long codigo, out int posicao, out string cartao, out uint acesso, out int posicao2, out bool temImagem)
        {
            codigo = 0; posicao = posicao2 = 0; temImagem = false;
            bool ok = LerUsuario(out pis, out nome, out int priv, out cartao, out string senha, out acesso, out int cod, out int a);
            if (ok)
            {
                long p = pis;
                codigo = cod;
                temImagem = Ler("faces.txt").Any(c => c[0] == p.ToString());
            }
            return ok;
        }

        public bool iDClassFacial_ResgatarImagemB64(long pis, out string imagem, out bool? mascara)
        {
            imagem = null; mascara = null;
            if (!Conectado())
                return false;
            imagem = Ler("faces.txt").Where(c => c[0] == pis.ToString()).Select(c => c[1]).FirstOrDefault() ?? "";
            return true;
        }

        public bool iDClassFacial_RemoverImagem(long pis)
        {
            if (!Conectado())
                return false;
            List<string[]> f = Ler("faces.txt");
            if (f.RemoveAll(c => c[0] == pis.ToString()) == 0)
            {
                ultimoLog = "Usuário " + pis + " sem face cadastrada.";
                return false;
            }
            Gravar("faces.txt", f);
            return true;
        }

        public bool iDClassFacial_CadastrarImagemB64(long pis, string imagemB64, uint data, out string erro, bool substituir)
        {
            erro = null;
            if (!Conectado())
                return false;
            if (!Ler("usuarios.txt").Any(c => c[0] == pis.ToString()))
                erro = "Usuário " + pis + " não cadastrado.";
            else
            {
                try { Convert.FromBase64String(imagemB64); }
                catch (FormatException) { erro = "Imagem inválida."; }
            }
            if (erro != null)
                return true;
            List<string[]> f = Ler("faces.txt");
            if (substituir)
                f.RemoveAll(c => c[0] == pis.ToString());
            f.Add(new[] { pis.ToString(), imagemB64, data.ToString() });
            Gravar("faces.txt", f);
            erro = "";
            return true;
        }
    }
}
