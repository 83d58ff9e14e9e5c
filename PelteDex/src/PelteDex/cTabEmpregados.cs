/*
 * Stores records as rows of four string columns, splitting each record on ';'; Fechar passes out
 * the table itself and reports failure as false.
 */
using System;
using System.Data;

namespace PelteDex
{
    class cTabEmpregados : cCadEmpregados
    {
        private DataTable _tabela;

        public cTabEmpregados()
        {
            try
            {
                this._tabela = new DataTable();
                this._tabela.Columns.Add("PIS", System.Type.GetType("System.String"));
                this._tabela.Columns.Add("Nome", System.Type.GetType("System.String"));
                this._tabela.Columns.Add("Cracha", System.Type.GetType("System.String"));
                this._tabela.Columns.Add("PossuiBiometria", System.Type.GetType("System.String"));
            }
            catch
            {
                throw;
            }
        }

        public override bool GravarRegistro(string Registro)
        {
            try
            {
                // At least four ';'-separated fields are needed; fewer make the indexing throw
                // IndexOutOfRangeException, which is rethrown before the row is added, and any
                // fields past the fourth are ignored.
                string[] campos = Registro.Split(';');

                DataRow dr = this._tabela.NewRow();
                dr["PIS"] = campos[0];
                dr["Nome"] = campos[1];
                dr["Cracha"] = campos[2];
                dr["PossuiBiometria"] = campos[3];
                
                this._tabela.  Rows.Add(dr);

                return true;
            }
            catch
            {
                throw;
            }
        }

        public override bool Fechar(ref DataTable Tabela, ref string Lista)
        {
            try
            {
                Tabela = this._tabela;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
