/*
 * Moves employee lists between a DataSet table and files. MontaXMLPadrao builds the single
 * "Campos" table. CarregaArquivoPRV parses a semicolon-separated text file into rows through
 * AdicionarRegistro, and SalvarArquivo and CarregaArquivoXML write and read the same DataSet as
 * XML. Every method that touches rows uses Tables[0], so MontaXMLPadrao must run first on an empty
 * DataSet. Failures are logged with the device serial number and returned as a code instead of
 * being thrown.
 */
using System;
using System.Data;
using System.Text;
using System.IO;
using System.Xml;
using CYTAFEN.Modelo;
using CYTAFEN.Defs;

namespace CYTAFEN.Atualizacao
{    
    class FuncionarioXML
    {
        /// Cria um dataset com a estrutura desta classe.
        public void MontaXMLPadrao(DataSet dataset)
        {
            // Columns added without a type default to string, like Pis, so every value is stored
            // and later compared as text.
            DataTable tableInserir = dataset.Tables.Add("Campos");
            tableInserir.Columns.Add("Pis", typeof(String));
            tableInserir.Columns.Add("Cracha");
            tableInserir.Columns.Add("IdBiometrico");
            tableInserir.Columns.Add("Nome");
            tableInserir.Columns.Add("UtilizaLeitorBio");            
            tableInserir.Columns.Add("Comando");
        }

        /// Salva o dataset em XML.
        public int SalvarArquivo(DataSet dataset, string caminhoNomearquivo)
        {
            // Grava em arquivo.
            try
            {
                // An empty path is logged and rejected before WriteXml is called, so no file is
                // created.
                if (string.IsNullOrEmpty(caminhoNomearquivo))
                {
                    Comunicador.Instance.LogEventos.AdicionarErro(string.Format("O Arquivo para o equipamento {0} não foi corretamente criado.", Comunicador.Instance.Parametros.NumeroSerie));
                    return RetornoDefs.RETORNO_ERRO_SALVAR_ARQ_INTERFACE;
                }
                dataset.WriteXml(caminhoNomearquivo);
                return RetornoDefs.RETORNO_OK;
            }
            catch (Exception ex)
            {
                Comunicador.Instance.LogEventos.AdicionarExcecao(string.Format("Erro ao salvar o arquivo do equipamento {0}.", Comunicador.Instance.Parametros.NumeroSerie), ex);
                return RetornoDefs.RETORNO_ERRO_SALVAR_ARQ_INTERFACE;
            }
        }    

        /// Carrega um dataset com o arquivo.
        public int CarregaArquivoXML(DataSet dataset, string caminhoNomearquivo)
        {
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // The reader rejects DTDs and resolves no external resources, so only the plain
                // XML content reaches ReadXml.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(caminhoNomearquivo, settings))
                    dataset.ReadXml(reader);
                return RetornoDefs.RETORNO_OK;
            }
            catch (Exception ex)
            {
                Comunicador.Instance.LogEventos.AdicionarExcecao(string.Format("Erro ao carregar o arquivo do equipamento {0}.", Comunicador.Instance.Parametros.NumeroSerie), ex);
                // Load failures return the same code as save failures, so the caller cannot tell
                // them apart by the code alone.
                return RetornoDefs.RETORNO_ERRO_SALVAR_ARQ_INTERFACE;
            }
        }

        /// Carrega um dataset com o arquivo.
        public int CarregaArquivoPRV(DataSet dataset, string caminhoNomeArquivo)
        {
            try
            {                                
                StreamReader sr = new StreamReader(caminhoNomeArquivo, Encoding.Default);                
                Funcionario funcionario = new Funcionario();
                // The reader is closed when the loop ends, whatever way it ends.
                using (sr)
                while (!sr.EndOfStream)
                {
                    string linha = sr.ReadLine();
                    // Blank lines are skipped, and each line fills a new employee, so a short line
                    // does not keep the fields of the previous one.
                    if (linha.Trim() == "")
                        continue;
                    funcionario = new Funcionario();
                    // Fields map by position, e.g. "0000123456789012;12345678901;JOAO;sim" gives
                    // Cracha, Pis, Nome and UtilizaLeitorBio = true; fields past the fourth are
                    // ignored and missing ones keep their defaults.
                    string[] campos = linha.Split(new Char[] { ';' });
                    for (int i = 0; i < campos.Length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                funcionario.Cracha = campos[i];
                                break;
                            case 1:
                                // Pis comes from the second field when ValidaPIS is set or the
                                // serial number's characters at positions 2 to 4 are not "373".
                                // Otherwise it is cut from the badge at characters 4 to 15, so
                                // badge "0000123456789012" gives "123456789012". A badge shorter
                                // than 16 characters throws, and the outer catch returns the error
                                // code.
                                if (Comunicador.Instance.Parametros.ValidaPIS || Comunicador.Instance.Parametros.NumeroSerie.Substring(2, 3) != "373")
                                    funcionario.Pis = campos[i];
                                else
                                    funcionario.Pis = campos[i - 1].Substring(4, 12);
                                break;
                            case 2:
                                funcionario.Nome = campos[i];
                                break;
                            case 3:
                                // Only "SIM", in any case, counts as true; any other text gives
                                // false.
                                funcionario.UtilizaLeitorBio = campos[i].Equals("SIM", StringComparison.CurrentCultureIgnoreCase);
                                break;
                        }
                    }                           
                    // The first row that fails stops the load, but rows already added stay in the
                    // table.
                    int retorno = AdicionarRegistro(dataset, funcionario, "");
                    if(retorno != RetornoDefs.RETORNO_OK)
                        return retorno;                    
                }

                // In USB mode, a file with no usable lines still yields one placeholder row. The
                // object filled here is the one created before the loop, because no line produced
                // a row.
                if (dataset.Tables[0].Rows.Count == 0 && Comunicador.Instance.Parametros.ModoUSB)
                {
                    funcionario.Cracha = "9999999999999999";
                    funcionario.Pis = "99999999990";
                    funcionario.Nome = "FUNCIONARIO EXEMPLO                                 ";
                    funcionario.UtilizaLeitorBio = false;
                    int retorno = AdicionarRegistro(dataset, funcionario, "");
                    if (retorno != RetornoDefs.RETORNO_OK)
                        return retorno;      
                }
                return Defs.RetornoDefs.RETORNO_OK;
            }
            catch (Exception ex)
            {
                Comunicador.Instance.LogEventos.AdicionarExcecao(string.Format("Erro ao carregar o arquivo funcionários do equipamento {0}.", Comunicador.Instance.Parametros.NumeroSerie), ex);
                return RetornoDefs.RETORNO_ERRO_SALVAR_ARQ_INTERFACE;
            }
        }    

        /// Adiciona um funcionário ao dataset.
        public int AdicionarRegistro(DataSet dataset, Funcionario funcionario, string comando)
        {
            try
            {
                // The row goes into Tables[0], which must have the columns from MontaXMLPadrao or
                // the field assignments throw and the error code is returned.
                DataRow row = dataset.Tables[0].NewRow();
                row["Pis"] = funcionario.Pis;
                row["Cracha"] = funcionario.Cracha;
								row["IdBiometrico"] = funcionario.IdBiometria;
                row["Nome"] = funcionario.Nome;
                // The flag is stored as "SIM"/"NAO", the text CompareLinha compares and that the
                // PRV parser accepts.
                row["UtilizaLeitorBio"] = funcionario.UtilizaLeitorBio ? "SIM" : "NAO";                
                row["Comando"] = comando;
                dataset.Tables[0].Rows.Add(row);
                return RetornoDefs.RETORNO_OK;
            }
            catch (Exception ex)
            {
                Comunicador.Instance.LogEventos.AdicionarExcecao(string.Format("Erro ao adicionar um registro ao arquivo do equipamento {0}.", Comunicador.Instance.Parametros.NumeroSerie), ex);
                return RetornoDefs.RETORNO_ERRO_SALVAR_ARQ_INTERFACE;
            }            
        }    
        
        /// Compara duas linhas da tabela.
        internal bool CompareLinha(DataRow rowA, DataRow rowB)
        {
            try
            {
                // Compara o PIS.
                if (!rowA["Pis"].ToString().Equals(rowB["Pis"].ToString()))
                {
                    return false;
                }
                // Compara o crachá.
                string crachaA = rowA["Cracha"].ToString();     
                // A badge longer than 12 characters is reduced to its 12 characters from index 4,
                // so "0000123456789012" and "123456789012" compare equal. A badge of 13 to 15
                // characters makes Substring throw, and the catch returns false.
                if(crachaA.Length > 12)
                {
                    crachaA = crachaA.Substring(4, 12);
                }
                string crachaB = rowB["Cracha"].ToString();
                if (crachaB.Length > 12)
                {
                    crachaB = crachaB.Substring(4, 12);
                }
                if (!crachaA.Equals(crachaB))
                {
                    return false;
                }
                // Compara o nome.
                if (!rowA["Nome"].ToString().Trim().Equals(rowB["Nome"].ToString().Trim(), StringComparison.CurrentCultureIgnoreCase))
                {
                    return false;
                }
                // Compara o uso do leitor biométrico.
                if (!rowA["UtilizaLeitorBio"].ToString().Equals(rowB["UtilizaLeitorBio"].ToString()))
                {
                    return false;
                }                

                return true;
            }
            catch(Exception)
            {
                // Any exception, such as a missing column, counts as a difference.
                return false;
            }
        }
    }
}
