/*
 * Parses a device record followed by a 4-byte big-endian input ID. The base Device constructor
 * runs first with deslocar true, so the shared buffer already starts at the ID. On return, the
 * caller's variable points past the ID.
 */
using System;

namespace BrimeNo.IxvaTix
{
    public class InputDevice : Device
    {
        //Variáveis Locais
        int _inputID;

        public InputDevice()
        {
        }

        public InputDevice(Device dispositivo, ref byte[] dadosDevice) : base(ref dadosDevice, true)
        {
            Array.Reverse(dadosDevice, 0, 4);
            _inputID = BitConverter.ToInt32(dadosDevice, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 4);
        }

        /// <summary>
        /// Retorna o ID de Entrada do Dispositivo.
        /// </summary>
        public int InputID
        {
            get
            {
                return _inputID;
            }
            set
            {
                _inputID = value;
            }
        }
    }
}
