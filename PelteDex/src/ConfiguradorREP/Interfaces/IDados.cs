/*
 * Contract for a payload that is sent as numbered blocks. It carries command bytes for starting a
 * transaction, sending a block and ending it, plus identifying and checking values.
 */
namespace ConfiguradorREP.Interfaces
{
    internal interface IDados
    {
        byte ComandoInicioDeTransacao { get; set; }
        byte ComandoEnvioDeBloco { get; set; }
        byte ComandoFinalDeTransacao { get; set; }

        byte[] PegarBloco(short NumBloco);

        byte Codigo { get; set; }
        byte Versao { get; set; }
        byte Revisao { get; set; }
        short QtdBlocos { get; set; }
        ushort XOR { get; set; }
        int Length { get; set; }
        
    }
}
