/*
 * Implements the packet formatter without any framing. Both directions return the given array
 * unchanged and every buffer is reported OK, so a caller using it sends and receives raw bytes.
 */
using Galrenix.Infra.Socket.Interfaces;

namespace Galrenix.Infra.Socket.NullObjects
{
    internal class NullObjectFormatadorPacotes : IFormatadorPacotes
    {
        public byte[] EmpacotarDados(byte[] DadosBrutos)
        {
            return DadosBrutos;
        }

        public byte[] DesempacotarDados(byte[] DadosEmpacotados)
        {
            return DadosEmpacotados;
        }

        public eStatusPacote StatusPacote(byte[] DadosEmpacotados)
        {
            return eStatusPacote.OK;
        }
    }
}
