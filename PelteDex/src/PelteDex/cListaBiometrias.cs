/*
 * Builds one string from identifier and byte-array pairs: each pair becomes the identifier, the
 * field separator and the bytes as decimal numbers joined by the byte separator, and pairs are
 * joined by the record separator. Fechar hands the string out through Lista and leaves the other
 * ref parameters untouched.
 */
using System;
using System.Text;
using System.Data;

namespace PelteDex
{
    class cListaBiometrias : cBiometrias
    {
        private StringBuilder _lista = new StringBuilder();

        private string _separadorCampo = ";";
        private string _separadorRegistro = "|";
        private string _separadorByte = ",";

        public cListaBiometrias(string SeparadorCampo, string SeparadorRegistro, string SeparadorByte)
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

                if (SeparadorByte != "")
                {
                    this._separadorByte = SeparadorByte;
                }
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

                // The separator goes before every record but the first, so the string never starts
                // with it.
                if (!this._lista.ToString().Equals(""))
                {
                    s.Append(this._separadorRegistro);
                }

                s.Append(PIS);

                s.Append(this._separadorCampo);

                foreach (byte b in Biometria)
                {
                    s.Append(b);
                    s.Append(this._separadorByte);
                }

                // TrimEnd removes all trailing characters found in the byte separator, so
                // "|P;1,2," becomes "|P;1,2"; an empty array leaves the field separator at the
                // end.
                this._lista.Append(s.ToString().TrimEnd(this._separadorByte.ToCharArray()));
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
