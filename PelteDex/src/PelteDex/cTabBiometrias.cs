/*
 * Collects identifier and byte-array pairs as rows of a two-column string table, the bytes turned
 * into decimal numbers joined by the byte separator; Fechar hands out that same table and leaves
 * the other ref parameters untouched.
 */
using System;
using System.Text;
using System.Data;

namespace PelteDex
{
    class cTabBiometrias : cBiometrias
    {
        private DataTable _tabela;
        private string _separadorByte = ",";

        public cTabBiometrias(string SeparadorByte)
        {
            try
            {
                // An empty string keeps the default separator; null is stored as given.
                if (SeparadorByte != "")
                {
                    this._separadorByte = SeparadorByte;
                }
                this._tabela = new DataTable();
                this._tabela.Columns.Add("PIS", System.Type.GetType("System.String"));
                this._tabela.Columns.Add("Biometria", System.Type.GetType("System.String"));
            }
            catch
            {
                throw;
            }
        }

        public override bool GravarRegistro(string PIS, byte[] Biometria)
        {
            try
            {
                StringBuilder s = new StringBuilder();
                foreach (byte b in Biometria)
                {
                    s.Append(b);
                    s.Append(this._separadorByte);
                }

                DataRow dr = this._tabela.NewRow();
                dr["PIS"] = PIS;
                // TrimEnd strips every trailing character found in the separator, so {1, 2} with
                // "," gives "1,2"; an empty array gives an empty string.
                dr["Biometria"] = s.ToString().TrimEnd(this._separadorByte.ToCharArray());

                this._tabela.Rows.Add(dr);

                return true;
            }
            catch
            {
                throw;
            }
        }
        public override bool Fechar(ref DataTable Tabela, ref string Lista,
            ref int Quantidade, ref string[] ListaPIS, ref byte[][] Biometrias)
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
