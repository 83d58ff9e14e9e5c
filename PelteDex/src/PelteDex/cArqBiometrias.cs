/*
 * Writes each identifier and its byte array as one text line of a file, the bytes written as
 * decimal numbers joined by a byte separator. The constructor replaces any existing file and, when
 * the header flag is set, writes a first line "4" and prefixes each record with "1" and the field
 * separator. Fechar closes the writer and reports failure as false instead of throwing.
 */
using System;
using System.Text;
using System.Data;
using System.IO;

namespace PelteDex
{
    class cArqBiometrias : cBiometrias
    {
        private string _separadorCampo = ";";
        private string _separadorByte = ",";
        private StreamWriter _arquivo;
        private bool _adicionarCabecalho;

        public cArqBiometrias(string NomeArquivo, bool AdicionarCabecalho, string SeparadorCampo, string SeparadorByte)
        {
            try
            {
                // Only an empty string keeps the default separator; null is stored as given.
                if (SeparadorCampo != "")
                {
                    this._separadorCampo = SeparadorCampo;
                }

                if (SeparadorByte != "")
                {
                    this._separadorByte = SeparadorByte;
                }

                //Usado para apagar o arquivo caso ele já exista
                File.Delete(NomeArquivo);
                // File.Delete does not fail when the file is absent, and because the file was just
                // removed the append-mode writer starts an empty file.
                this._arquivo = new StreamWriter(NomeArquivo, true, Encoding.GetEncoding(28591));
                this._adicionarCabecalho = AdicionarCabecalho;


                if(this._adicionarCabecalho)
                {
                    this._arquivo.WriteLine("4");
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

                if(this._adicionarCabecalho)
                {
                    s.Append("1");
                    s.Append(this._separadorCampo);
                }

                s.Append(PIS);
                s.Append(this._separadorCampo);

                foreach (byte b in Biometria)
                {
                    s.Append(b);
                    s.Append(this._separadorByte);
                }
                
                // TrimEnd treats the separator as a set of characters and removes every trailing
                // match, so with the defaults the bytes {10, 0, 255} after "P;" give "P;10,0,255";
                // a digit used as separator would also strip digits of the last byte, and an empty
                // array leaves "P" followed by the field separator.
                this._arquivo.WriteLine(s.ToString().TrimEnd(this._separadorByte.ToCharArray()));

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
                this._arquivo.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
