/*
 * Parses a device record followed by a 4-byte big-endian module ID. The base Device constructor,
 * called with deslocar true, first consumes the header and extensible entries. The ID is then
 * reversed, read and shifted off the caller's buffer.
 */
using System;

namespace BrimeNo.IxvaTix
{
    public class ModuleControllerDevice : Device
    {
        //Variáveis Locais
        private int _moduleId;

        public ModuleControllerDevice()
        {
        }
        public ModuleControllerDevice(Device dispositivo, ref byte[] dadosDevice) : base(ref dadosDevice, true)
        {
            Array.Reverse(dadosDevice, 0, 4);
            _moduleId = BitConverter.ToInt32(dadosDevice, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 4);
        }

        /// <summary>
        /// Retorna o ID do Módulo.
        /// </summary>
        public int ModuleID
        {
            get
            {
                return _moduleId;
            }
            set
            {
                _moduleId = value;
            }
        }
    }
}
