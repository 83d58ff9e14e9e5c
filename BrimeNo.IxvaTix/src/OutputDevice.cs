/*
 * Parses a device record followed by a 4-byte big-endian output ID. The base Device constructor
 * runs first with deslocar true, leaving the buffer at the ID. On return, the caller's variable
 * points past the ID.
 */
using System;

namespace BrimeNo.IxvaTix
{
    public class OutputDevice : Device
    {
        //Variáveis Locais
        int _outputID;

        public OutputDevice()
        {
        }
        public OutputDevice(Device dispositivo, ref byte[] dadosDevice) : base(ref dadosDevice, true)
        {
            Array.Reverse(dadosDevice, 0, 4);
            _outputID = BitConverter.ToInt32(dadosDevice, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 4);
        }

        /// <summary>
        /// Retorna o ID de Saída.
        /// </summary>
        public int OutputID
        {
            get
            {
                return _outputID;
            }
            set
            {
                _outputID = value;
            }
        }
    }
}
