/*
 * Writes records to a file one per line; after Abrir with the header flag set, each record gets a
 * "1;" prefix. The constructor replaces any existing file, and Fechar closes it, returning false
 * on failure.
 */
using System;
using System.Text;
using System.Data;
using System.IO;

namespace PelteDex
{
    class cArqEmpregados : cCadEmpregados
    {
        private StreamWriter _arquivo;

        public cArqEmpregados(string NomeArquivo)
        {
            try
            {
                //Usado para apagar o arquivo caso ele já exista
                File.Delete(NomeArquivo);
                this._arquivo = new StreamWriter(NomeArquivo, true, Encoding.GetEncoding(28591));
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
                string funcao = "";
                // AdicionarCabecalho stays false until Abrir sets it, so records written before
                // Abrir carry no prefix.
                if (this.AdicionarCabecalho)
                {
                    funcao = "1;";
                }
				
				// The "2" marker that Abrir writes goes out without the prefix; any record equal
				// to "2" is treated the same way.
				if(Registro == "2")
                {
					funcao = "";
				}

                this._arquivo.WriteLine(funcao + Registro);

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
