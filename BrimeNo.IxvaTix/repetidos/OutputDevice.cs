using System;

namespace BrimeNo.IxvaTix
{
    public class OutputDevice : Device
    {
        private Int32 _outputID = 0;

        public OutputDevice() { }

        /// <summary>
        /// After the common header comes one 4-byte big-endian ID; dadosDevice ends pointing past
        /// it.
        /// </summary>
        public OutputDevice(Device dispositivo, ref Byte[] dadosDevice) :
            base(ref dadosDevice, true)
        {
            Array.Reverse(dadosDevice, 0, 4);

            this._outputID = BitConverter.ToInt32(dadosDevice, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 4);
        }

        public Int32 OutputID
        {
            get { return _outputID; }
            set { _outputID = value; }
        }
    }
}
