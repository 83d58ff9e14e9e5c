/*
 * Contract for sinks that take identifier and byte-array pairs, then return results through
 * Fechar's ref parameters.
 */
using System.Data;

namespace PelteDex
{
    abstract class cBiometrias
    {
        public abstract bool GravarRegistro(string PIS, byte[] Biometria);

        public abstract bool Fechar(ref DataTable Tabela, ref string Lista,
            ref int Quantidade, ref string[] ListaPIS, ref byte[][] Biometrias);
    }
}
