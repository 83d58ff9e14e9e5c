/*
 * Exception raised with a fixed message when the collection destination folder does not exist.
 */
namespace CYTAFEN.Exceptions
{
    internal class PastaColetaInvalidaException : ComunicadorException
    {
        public PastaColetaInvalidaException()
            : base("A pasta de destino da coleta não existe.")
        {
        }
    }
}
