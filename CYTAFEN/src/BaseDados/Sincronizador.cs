using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using CYTAFEN.Atualizacao;
using CYTAFEN.Defs;
using CYTAFEN.Modelo;
using CYTAFEN.Protocolo;

namespace CYTAFEN.BaseDados
{
    /// <summary>
    /// Monta os comandos que levam a lista de funcionários do equipamento à do arquivo PRV
    /// (Parametros.CaminhoArquivo). A lista enviada da última vez fica em
    /// Funcionarios_&lt;série&gt;.xml, ao lado do programa (ou em CaminhoColeta): no modo
    /// incremental só vão as diferenças; senão, todos os funcionários são incluídos.
    /// </summary>
    class Sincronizador
    {
        private DataSet atual;

        private static string ArquivoBase
        {
            get
            {
                ComunicadorParams p = Comunicador.Instance.Parametros;
                string pasta = string.IsNullOrEmpty(p.CaminhoColeta) ? Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) : p.CaminhoColeta;
                return Path.Combine(pasta, "Funcionarios_" + p.NumeroSerie + ".xml");
            }
        }

        /// Chaves: 1 exclusões, 2 alterações, 3 inclusões, cada grupo por PIS.
        public SortedList<string, Pacote> CriarScriptSincronização()
        {
            FuncionarioXML xml = new FuncionarioXML();
            atual = new DataSet();
            xml.MontaXMLPadrao(atual);
            if (xml.CarregaArquivoPRV(atual, Comunicador.Instance.Parametros.CaminhoArquivo) != RetornoDefs.RETORNO_OK)
                throw new InvalidDataException("Não foi possível ler o arquivo de funcionários " + Comunicador.Instance.Parametros.CaminhoArquivo);

            DataSet anterior = new DataSet();
            xml.MontaXMLPadrao(anterior);
            if (Comunicador.Instance.Parametros.ModoIncremental && File.Exists(ArquivoBase))
                xml.CarregaArquivoXML(anterior, ArquivoBase);

            var script = new SortedList<string, Pacote>();
            foreach (DataRow row in atual.Tables[0].Rows)
            {
                DataRow antes = Procurar(anterior, row["Pis"].ToString());
                if (antes == null)
                    Adicionar(script, "3", FactoryPacotes.CMD_INCLUIR_FUNCIONARIO, row);
                else if (!xml.CompareLinha(row, antes))
                    Adicionar(script, "2", FactoryPacotes.CMD_ALTERAR_FUNCIONARIO, row);
            }
            foreach (DataRow antes in anterior.Tables[0].Rows)
                if (Procurar(atual, antes["Pis"].ToString()) == null)
                    Adicionar(script, "1", FactoryPacotes.CMD_EXCLUIR_FUNCIONARIO, antes);
            return script;
        }

        /// Guarda a lista do último script como a enviada; só depois que o script foi gravado, para
        /// que uma gravação que falhou repita as diferenças no próximo modo incremental.
        public void SalvarArquivoBase()
        {
            if (new FuncionarioXML().SalvarArquivo(atual, ArquivoBase) != RetornoDefs.RETORNO_OK)
                throw new IOException("Não foi possível salvar " + ArquivoBase);
        }

        private static DataRow Procurar(DataSet dataset, string pis)
        {
            foreach (DataRow row in dataset.Tables[0].Rows)
                if (row["Pis"].ToString() == pis)
                    return row;
            return null;
        }

        private static void Adicionar(SortedList<string, Pacote> script, string grupo, byte comando, DataRow row)
        {
            row["Comando"] = comando.ToString("X2");
            Funcionario f = new Funcionario
            {
                Pis = row["Pis"].ToString(), Cracha = row["Cracha"].ToString(), Nome = row["Nome"].ToString().Trim(),
                UtilizaLeitorBio = row["UtilizaLeitorBio"].ToString() == "SIM"
            };
            script[grupo + f.Pis] = FactoryPacotes.GetPacoteFuncionario(comando, f);
        }
    }
}
