/*
 * States of a message envelope buffer, from initialised through checksum outcome.
 */
namespace BrimeNo.IxvaTix
{
    public enum EnumEstadoEnvelopeSenior
    {
        bufferInicializado,
        bufferOk,
        Keep_alive,
        bufferTerminado,
        chksumOk,
        chksumNotOk,
        bufferIncompleto,
        bufferCorrumpido
    }
}
