using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace PelteDex
{
    /// <summary>
    /// This writes to one text file per day, appending one line per message with the time and the
    /// name of the calling method.
    /// </summary>
    class cLogDiario
    {
        /// <summary>
        /// Informa se deve ou não gerar o arquivo de log
        /// </summary>
        public bool GerarArquivoDeLog { get; set; }
        /// <summary>
        /// nome do arquivo gerado para log
        /// </summary>
        public string NomeArquivo { get; set; }

        /// <summary>
        /// Construtor define as variáveis de controle de atividades do arquivo de log
        /// </summary>
        public cLogDiario()
        {
            NomeArquivo = string.Empty;
        }

        /// <summary>
        /// Adiciona uma nova mensagem ao arquivo de log
        /// </summary>
        /// <param name="Mensagem">mensagem a inserido</param>
        public void Adicionar(string Mensagem)
        {
            // GerarArquivoDeLog starts as false, so nothing is written until it is set.
            if (GerarArquivoDeLog == false)
                return;

            // monta o registro a ser inserido no arquivo de log
            string registro = MontarRegistro(Mensagem);
            // Grava no aquivo
            GravarEmArquivo(registro);
        }

        /// <summary>
        /// Monta o registro a ser inserido no arquivo de log
        /// </summary>
        /// <returns></returns>
        private string MontarRegistro(string Mensagem)
        {
            // pega o nome o método que chamou adicionar
            StackFrame sf = new StackFrame(2);

            // StackFrame(2) skips MontarRegistro and Adicionar to reach the caller of Adicionar.
            // Calling MontarRegistro by any other path would name the wrong method.
            StringBuilder registro = new StringBuilder();
            registro.Append(new PelteDex.cFuncoes().FormatarHoraHHMMSS(":"));
            registro.Append(" - ");

            // adiciona o nome do método que chamou
            registro.Append(sf.GetMethod().Name);
            registro.Append(" - ");

            // insere a mensagem no registro
            registro.Append(Mensagem);

            return registro.ToString();
        }

        /// <summary>
        /// Grava os logs no arquivo txt
        /// </summary>
        /// <param name="Registro"></param>
        private void GravarEmArquivo(string Registro)
        {
            try
            {
                string nomeCompleto = DefinirNomeArquivo();
                // Existence is checked before StreamWriter creates the file, so the version header
                // goes only at the top of a new file.
                bool arquivoExiste = ArquivoJaExiste(nomeCompleto);
                // The file is opened in append mode with code page 28591, which is ISO-8859-1.
                using (StreamWriter sw = new StreamWriter(nomeCompleto, true, Encoding.GetEncoding(28591)))
                {
                    if (arquivoExiste == false)
                    {
                        // Quando o arquivo é criado grava no inicio a versão do SDK usado para gerar
                        // isso ajuda na criação dos relatórios devido as diferenças entre as versões 
                        sw.WriteLine(VersaoSDK());
                    }

                    // Grava os dados no arquivo de Log
                    sw.WriteLine(Registro);
                    // Any failure in writing is swallowed and never reaches the caller; the using
                    // closes the file either way.
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// retorna um string com a versão do SDK usada
        /// </summary>
        /// <returns></returns>
        private string VersaoSDK()
        {
            string codePath = new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
            string version = FileVersionInfo.GetVersionInfo(codePath).FileVersion;
            return "Versão do SDK PelteDex: " + version;
        }

        /// <summary>
        /// Informa se o arquivo a ser aberto já sexiste
        /// </summary>
        /// <param name="NomeCompleto">Nome do arquivo a ser pesquisado</param>
        /// <returns></returns>
        private bool ArquivoJaExiste(string NomeCompleto)
        {
            return File.Exists(NomeCompleto);
        }

        /// <summary>
        /// Retorna o nome do arquivo definido na propriedade
        /// </summary>
        /// <returns></returns>
        private string DefinirNomeArquivo()
        {
            string Nome = string.Empty;

            if (NomeArquivo.Equals(string.Empty))
            {
                // With no name set, the file takes the assembly name and is placed relative to the
                // current directory.
                Nome = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".txt";
            }
            else
            {
                Nome = NomeArquivo;
            }

            // separa diretório, nome e extensão e acrescenta a data ao nome
            string path = Path.GetDirectoryName(Nome);
            string file = Path.GetFileNameWithoutExtension(Nome);
            string extension = Path.GetExtension(Nome);
            // For example, "logs\rep.txt" becomes "logs\rep_AAAAMMDD.txt", so each day starts a
            // new file.
            string fileLogName = Path.Combine(path, file + "_" + new PelteDex.cFuncoes().FormatarDataAAAAMMDD() + extension);

            return fileLogName;
        }

    }
}
