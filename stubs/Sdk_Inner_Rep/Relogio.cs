// Stand-in for the vendor SDK Sdk_Inner_Rep (InnerRepSdk and InnerRepPlusSDK), which can't be had
// here. It does not rebuild the clock: each clock is a folder holding its state in plain files,
// so what one run (of either program) writes the next run reads back. The folder is
// <INNERREP_DISPOSITIVOS>/<ip> (the environment variable, else the folder "InnerRep" beside the
// program), or REP_<porta> for a clock that connects in; a clock with no folder does not answer
// (time-out). Files (UTF-8):
//   info.txt        written by the tester, "nome=valor": serial, chave (optional: a clock with a
//                   key answers no other), firmware, modelo_bio, status, papel (0-7),
//                   impressora1 and impressora2 (0-3)
//   afd.txt         the punch records (AFD lines, NSR in the first nine characters), by the tester
//   empregador.txt  tipo;documento;cei;razão social;local
//   empregados.txt  pis;nome;cartão;identificador;teclado;nome de exibição;senha;proximidade/matrícula;biometria
//   config.txt      "nome=valor": senhas, horário de verão, formatos de cartão, permissões
//   biometria.txt   id;template1;template2
//   relogio.txt     the date and time last sent
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Sdk_Inner_Rep
{
    /// <summary>The clock's folder and its files.</summary>
    internal class Relogio
    {
        static readonly Encoding Utf8 = new UTF8Encoding(false);
        public string Pasta;
        public string Chave;

        public static string Raiz
        {
            get
            {
                string r = Environment.GetEnvironmentVariable("INNERREP_DISPOSITIVOS");
                return string.IsNullOrEmpty(r) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InnerRep") : r;
            }
        }

        /// <summary>The clock answers: its folder exists and, if it has a key, the key is the one given.</summary>
        public bool Responde
        {
            get
            {
                if (Pasta == null || !Directory.Exists(Pasta))
                    return false;
                string k = Info("chave", null);
                return k == null || k == Chave;
            }
        }

        public string Info(string nome, string padrao)
        {
            Dictionary<string, string> d = Valores("info.txt");
            return d.ContainsKey(nome) ? d[nome] : padrao;
        }

        public Dictionary<string, string> Valores(string arquivo)
        {
            var d = new Dictionary<string, string>();
            foreach (string l in Linhas(arquivo))
                if (l.Contains("="))
                    d[l.Substring(0, l.IndexOf('=')).Trim()] = l.Substring(l.IndexOf('=') + 1).Trim();
            return d;
        }

        public void GravarValores(string arquivo, Dictionary<string, string> novos)
        {
            Dictionary<string, string> d = Valores(arquivo);
            foreach (var kv in novos)
                d[kv.Key] = kv.Value;
            Gravar(arquivo, d.Select(kv => kv.Key + "=" + kv.Value));
        }

        public List<string> Linhas(string arquivo)
        {
            string a = Path.Combine(Pasta, arquivo);
            return File.Exists(a) ? File.ReadAllLines(a, Utf8).Where(l => l.Trim() != "").ToList() : new List<string>();
        }

        public void Gravar(string arquivo, IEnumerable<string> linhas)
        {
            File.WriteAllLines(Path.Combine(Pasta, arquivo), linhas, Utf8);
        }

        /// <summary>The punch record with this NSR and whether it is the last one.</summary>
        public string Registro(int nsr, out bool ultimo)
        {
            List<string> afd = Linhas("afd.txt");
            int maior = afd.Select(l => NsrDe(l)).DefaultIfEmpty(0).Max();
            ultimo = nsr >= maior;
            return afd.FirstOrDefault(l => NsrDe(l) == nsr);
        }

        static int NsrDe(string l)
        {
            int n;
            return l.Length >= 9 && int.TryParse(l.Substring(0, 9), out n) ? n : 0;
        }

        public static bool SoDigitos(string s, int min, int max)
        {
            return s != null && s.Length >= min && s.Length <= max && s.All(char.IsDigit);
        }

        public static bool TemplateValido(string t)
        {
            if (string.IsNullOrEmpty(t))
                return false;
            try
            {
                Convert.FromBase64String(t);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        int nsrSolicitado;
        bool lendo;

        /// <summary>The record last collected, null when there was none.</summary>
        public string RegistroLido;

        public void SolicitarRegistro(int nsr)
        {
            nsrSolicitado = nsr;
            lendo = true;
            RegistroLido = null;
        }

        /// <summary>
        /// The clock's collection of the record asked for, the codes both SDKs poll for: 1 while
        /// reading; then 2 record read, 3 last record read, 4 no record, 5 no connection.
        /// </summary>
        public int StatusColeta()
        {
            if (lendo)
            {
                lendo = false;
                return 1;
            }
            if (!Responde)
                return 5;
            bool ultimo;
            RegistroLido = Registro(nsrSolicitado, out ultimo);
            if (RegistroLido == null)
                return 4;
            return ultimo ? 3 : 2;
        }

        /// <summary>A list item (id, template1, template2, result) for each id with templates on the clock.</summary>
        public List<string[]> ListaBiometrias()
        {
            return Linhas("biometria.txt").Select(l => new[] { l.Split(';')[0], "", "", "0" }).ToList();
        }

        /// <summary>Fills each list item's templates: 1 read, 5 not registered.</summary>
        public List<int> LerTemplates(List<string[]> lista)
        {
            return lista.Select(i =>
            {
                string[] b = Biometria(i[0]);
                i[1] = b?[1] ?? "";
                i[2] = b?[2] ?? "";
                return b == null ? 5 : 1;
            }).ToList();
        }

        /// <summary>Stores each (id, t1, t2) and gives the per-item result: 1 done, 22 invalid template.</summary>
        public List<int> GravarBiometrias(List<string[]> itens)
        {
            List<string> bio = Linhas("biometria.txt");
            var resultados = new List<int>();
            foreach (string[] i in itens)
            {
                if (!TemplateValido(i[1]) || (i[2] != "" && !TemplateValido(i[2])))
                {
                    resultados.Add(22);
                    continue;
                }
                bio.RemoveAll(l => l.Split(';')[0] == i[0]);
                bio.Add(i[0] + ";" + i[1] + ";" + i[2]);
                resultados.Add(1);
            }
            Gravar("biometria.txt", bio);
            return resultados;
        }

        /// <summary>Deletes each id's templates: 1 done, 5 not registered.</summary>
        public List<int> ExcluirBiometrias(List<string> ids)
        {
            List<string> bio = Linhas("biometria.txt");
            var resultados = ids.Select(id => bio.RemoveAll(l => l.Split(';')[0] == id) > 0 ? 1 : 5).ToList();
            Gravar("biometria.txt", bio);
            return resultados;
        }

        public string[] Biometria(string id)
        {
            return Linhas("biometria.txt").Select(l => l.Split(';')).FirstOrDefault(c => c[0] == id);
        }
    }
}
