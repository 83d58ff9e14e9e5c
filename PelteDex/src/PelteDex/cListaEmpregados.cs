/*
 * Joins records into one string separated by the record separator, rewriting each record's ';'
 * into the chosen field separator. With the header flag, the inherited Abrir puts "2" in as the
 * first entry, and Fechar returns the string through Lista.
 */
using System;
using System.Text;
using System.Data;

namespace PelteDex
{
    class cListaEmpregados : cCadEmpregados
    {
        private StringBuilder _lista = new StringBuilder();

        private string _separadorCampo = ";";
        private string _separadorRegistro = "|";

        public cListaEmpregados(string SeparadorCampo, string SeparadorRegistro)
        {
            try
            {
                if (SeparadorCampo != "")
                {
                    this._separadorCampo = SeparadorCampo;
                }

                if (SeparadorRegistro != "")
                {
                    this._separadorRegistro = SeparadorRegistro;
                }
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
                // An empty list means this is the first record, so no separator goes in front of
                // it.
                if (!this._lista.ToString().Equals(""))
                {
                    this._lista.Append(this._separadorRegistro);
                }
                // The incoming record is expected to use ';' between fields; with field separator
                // ",", "A;B;C" becomes "A,B,C".
                this._lista.Append(Registro.Replace(";", this._separadorCampo));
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
                Lista = this._lista.ToString();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
