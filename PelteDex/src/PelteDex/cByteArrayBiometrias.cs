/*
 * Buffers each identifier and byte array in two parallel lists; Fechar copies them into new arrays
 * of equal length and sets the count, leaving Tabela and Lista untouched.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PelteDex
{
    class cByteArrayBiometrias : cBiometrias
    {
        private List<string> _pis = new List<string>();
        private List<byte[]> _biometrias = new List<byte[]>();

        public override bool GravarRegistro(string PIS, byte[] Biometria)
        {
            try
            {
                this._pis.Add(PIS);
                this._biometrias.Add(Biometria);
                return true;
            }
            catch
            {
                throw;
            }
        }

        public override bool Fechar(ref DataTable Tabela, ref string Lista,
            ref int Quantidade, ref string[] ListaPIS, ref byte[][] Biometrias)
        {
            try
            {
                Quantidade = this._pis.Count;

                ListaPIS = new string[Quantidade];
                Biometrias = new byte[Quantidade][];

                for (int i = 0; i < Quantidade; i++)
                {
                    ListaPIS[i] = this._pis[i];
                    // Only the array references are copied, so the caller gets the same byte
                    // arrays that were passed in; zero records give two empty arrays and a count
                    // of 0.
                    Biometrias[i] = this._biometrias[i];
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
