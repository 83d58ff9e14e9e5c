/*
 * Base for record sinks: Abrir stores the header flag first and then, when it is set, sends the
 * marker "2" through the subclass's GravarRegistro, which may read that flag.
 */
using System.Data;

namespace PelteDex
{
    abstract class cCadEmpregados
    {
        protected bool AdicionarCabecalho;

         public abstract bool GravarRegistro(string Registro);

        public abstract bool Fechar(ref DataTable Tabela, ref string Lista);

        public void Abrir(bool AdicionarCabecalho)
        {
            try
            {
                this.AdicionarCabecalho = AdicionarCabecalho;

                if(this.AdicionarCabecalho)
                {
                    this.GravarRegistro("2");
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
