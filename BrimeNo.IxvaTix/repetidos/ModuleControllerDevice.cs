using System;

namespace BrimeNo.IxvaTix
{
    public class ModuleControllerDevice : Device
    {
        private Int32 _moduleId = 0;

        public ModuleControllerDevice() { }

        /// <summary>
        /// After the common header comes one 4-byte big-endian ID; dadosDevice ends pointing past
        /// it.
        /// </summary>
        public ModuleControllerDevice(Device dispositivo, ref Byte[] dadosDevice) :
            base(ref dadosDevice, true)
        {
            Array.Reverse(dadosDevice, 0, 4);

            this._moduleId = BitConverter.ToInt32(dadosDevice, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 4);
        }

        public Int32 ModuleID
        {
            get { return _moduleId; }
            set { _moduleId = value; }
        }
    }
}
