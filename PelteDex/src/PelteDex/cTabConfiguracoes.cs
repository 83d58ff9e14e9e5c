/*
 * Stores configuration records as Parametro/Valor rows, splitting each record on ';'; Fechar hands
 * the table itself to the caller and reports failure as false.
 */
using System;
using System.Data;

namespace PelteDex
{
    class cTabConfiguracoes : cConfiguracoes
    {
        private DataTable _tabela;

        public cTabConfiguracoes()
        {
            try
            {
                this._tabela = new DataTable();
                this._tabela.Columns.Add("Parametro", System.Type.GetType("System.String"));
                this._tabela.Columns.Add("Valor", System.Type.GetType("System.String"));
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
                // The record needs at least one ';': only the first two fields are used, so
                // "a;b;c" stores a and b. With no ';', campos[1] throws IndexOutOfRangeException,
                // which is rethrown before any row is added.
                string[] campos = Registro.Split(';');

                DataRow dr = this._tabela.NewRow();
                dr["Parametro"] = campos[0];
                dr["Valor"] = campos[1];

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
