using System;
using System.Data;

namespace PelteDex
{
    /// <summary>
    /// This is an in-memory table that links each record number (NSR) to its date as AAAAMMDD.
    /// </summary>
    class cMapeamento
    {
        private DataTable _tabela;

        /// <summary>
        /// construtor da tabela de NSR / Data
        /// </summary>
        public cMapeamento()
        {
            try
            {
                _tabela = new DataTable("Mapeamento");
                _tabela.Columns.Add("NSR", typeof(string));
                _tabela.Columns.Add("Data", typeof(string));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// grava um dataRow do tipo AFD na tabela de Mapeamento
        /// Caso seja o header ou o trailler então retorna true
        /// </summary>
        /// <param name="drAFD"></param>
        /// <returns></returns>
        public bool gravarRegistro(DataRow drAFD)
        {
            try
            {
                string NSR = drAFD[0].ToString(); //Número Sequencial de Registro
                // The header and trailer records are reported as success, but no row is added for
                // them.
                if (NSR.Equals("000000000") || NSR.Equals("999999999")) //desconsidera o Header e o Trailler
                    return true;

                // Column 2 is read as DDMMAAAA and reordered into AAAAMMDD. A value shorter than 8
                // characters throws.
                string data = drAFD[2].ToString().Substring(4, 4) + drAFD[2].ToString().Substring(2, 2) + drAFD[2].ToString().Substring(0, 2);
                return gravarRegistro(NSR, data);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// grava um registro na tabela de Mapeamento
        /// </summary>
        /// <param name="nsr"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool gravarRegistro(string nsr, string data)
        {
            try
            {
                DataRow dr = _tabela.NewRow();
                dr["NSR"] = nsr;
                dr["Data"] = data;

                // Duplicate NSR values are not checked and are added again.
                _tabela.Rows.Add(dr);

                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retorna a tabela de mapeamento de NSR / Data de cada marcação
        /// </summary>
        /// <returns></returns>
        public DataTable getTabela()
        {
            return _tabela;
        }
    }
}
