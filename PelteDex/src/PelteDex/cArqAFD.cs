using System;
using System.Text;
using System.Data;
using System.IO;

namespace PelteDex
{
    /// <summary>
    /// Writes AFD records unchanged, one per line.
    /// </summary>
    class cArqAFD : cAFD
    {
        private StreamWriter _arquivo;

        public cArqAFD(string nomeArquivo)
        {
            try
            {
                //Usado para apagar o arquivo caso ele já exista
                File.Delete(nomeArquivo);
                // Any existing file is deleted first, so opening in append mode still starts from
                // an empty file. Code page 28591 writes one byte per character.
                this._arquivo = new StreamWriter(nomeArquivo, true, Encoding.GetEncoding(28591));
            }
            catch 
            {
                throw;
            }
        }

        public override bool gravarRegistro(byte tipoReg, string registro)
        {
            try
            {
            if (!this.ehUmTipoValido(tipoReg))
            {
                return true;
            }

            this._arquivo.WriteLine(registro);

            this._qtdTipo[(int)tipoReg]++;

            return true;
            }catch
            {
                throw;
            }
        }

        /// <summary>
        /// The trailer must be written before Close. A failure releases the file and goes to the
        /// caller, so a file without its trailer is not taken as complete; a second call, as the
        /// caller's error path makes, has nothing left to close.
        /// </summary>
        public override void fechar(ref DataTable tabela, ref string lista)
        {
            if (this._arquivo == null)
                return;
            StreamWriter arquivo = this._arquivo;
            try
            {
                this.gravarRegistro((byte)tipo_registro_AFD.tipo_registro_trailer, this.montarTrailer());
            }
            finally
            {
                this._arquivo = null;
                arquivo.Close();
            }
        }
    }
}
