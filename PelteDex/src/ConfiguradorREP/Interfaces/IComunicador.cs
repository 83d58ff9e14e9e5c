/*
 * Contract for a disposable byte channel that sends data, optionally waits for the reply, and has
 * retry settings.
 */
using System;

namespace ConfiguradorREP.Interfaces
{
    internal interface IComunicador: IDisposable
    {
        int QtdTentativas { get; set; }
        int IntervaloTentativas { get; set; }
        byte[] EnviarDados(byte[] DadosEnviados, bool AguardarResposta);
    }
}
