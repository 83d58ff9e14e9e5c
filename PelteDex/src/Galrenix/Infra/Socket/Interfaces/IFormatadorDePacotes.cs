/*
 * Contract for wrapping raw bytes into packets, unwrapping them, and classifying a packet as OK,
 * inconsistent, incomplete or errored.
 */
namespace Galrenix.Infra.Socket.Interfaces
{
    internal interface IFormatadorPacotes
    {
        byte[] EmpacotarDados(byte[] DadosBrutos);
        byte[] DesempacotarDados(byte[] DadosEmpacotados);

        eStatusPacote StatusPacote(byte[] DadosEmpacotados);
    }

    internal enum eStatusPacote { OK = 0, Inconsistente = 1, Incompleto = 2, ComErro = 3 };
}
