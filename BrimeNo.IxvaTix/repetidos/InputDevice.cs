/*
 * Parses an input device record: the shared Device header, then one byte-reversed 32-bit input id,
 * leaving the buffer 4 bytes past the header.
 */
using System;

namespace BrimeNo.IxvaTix
{
    public class InputDevice : Device
    {
        private Int32 _inputID = 0;

        public InputDevice() { }

        public InputDevice(Device dispositivo, ref Byte[] dadosDevice) :
            base(ref dadosDevice, true)
        {
            Array.Reverse(dadosDevice, 0, 4);

            this._inputID = BitConverter.ToInt32(dadosDevice, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 4);
        }

        public Int32 InputID
        {
            get { return _inputID; }
            set { _inputID = value; }
        }

    }
}
