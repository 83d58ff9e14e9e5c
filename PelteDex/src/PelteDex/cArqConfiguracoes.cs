/*
 * Writes configuration records to a file one per line, unchanged; the inherited Abrir may write
 * the line "3" first. The constructor replaces any existing file, and Fechar closes it, returning
 * false instead of throwing if closing fails.
 */
using System;
using System.Text;
using System.Data;
using System.IO;

namespace PelteDex
{
    class cArqConfiguracoes : cConfiguracoes
    {
        private StreamWriter _arquivo;

        public cArqConfiguracoes(string NomeArquivo)
        {
            try
            {
                //Usado para apagar o arquivo caso ele já exista
                File.Delete(NomeArquivo);
                // The file was just deleted, so append mode starts from an empty file.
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
                this._arquivo.WriteLine(Registro);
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
