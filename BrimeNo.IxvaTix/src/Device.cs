/*
 * Decodes the common header of a device record. The header holds two big-endian 32-bit IDs, a
 * length-prefixed description, a category byte and a counted list of extensible entries. Each
 * entry holds a length-prefixed identification and a data string with a 16-bit length prefix.
 * InputDevice, OutputDevice, ModuleControllerDevice and ManagerDevice call this constructor with
 * deslocar true, so the shared buffer is left at the start of the subtype's own fields. Every step
 * reads at index 0 and then shifts the buffer through Ferramentas.DeslocaBufferResposta.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BrimeNo.IxvaTix
{
    public class Device
    {
        //Variáveis Locais
        private Int32 _deviceID;
        private Int32 _parentDevice;
        private byte _descriptionLen;
        private String _description;
        private byte _category;
        private byte _extensibleDataCount;
        private List<ExtensibleData> _lstExtensibleData;

        public Device()
        {
        }
        /// <summary>
        /// With deslocar false, the caller's variable ends up pointing to a copy of the bytes as
        /// they were before parsing, so the same record can be read again. With deslocar true, it
        /// points just past the last extensible entry.
        /// </summary>
        public Device(ref byte[] dadosDevice, bool deslocar)
        {
            // The copy must be taken before the first Array.Reverse, because that reversal changes
            // the caller's array in place. Any other reference to that original array still sees
            // its first 4 bytes reversed.
            byte[] backup = null;
            if (!deslocar)
            {
                backup = new byte[dadosDevice.Length];
                Array.Copy(dadosDevice, backup, dadosDevice.Length);
            }
            LstExtensibleData = new List<ExtensibleData>();

            // Reversing turns the big-endian wire bytes into the order BitConverter expects on a
            // little-endian machine. Example: 00 00 01 02 becomes 02 01 00 00 and reads as 258.
            Array.Reverse(dadosDevice, 0, 4);
            DeviceID = BitConverter.ToInt32(dadosDevice, 0);

            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 4);
            Array.Reverse(dadosDevice, 0, 4);
            ParentDevice = BitConverter.ToInt32(dadosDevice, 0);

            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 4);
            // The description length is a single byte, so the description is at most 255 bytes.
            // Example: a length of 5 puts Category at offset 4 + 4 + 1 + 5 = 14 of the original
            // record.
            DescriptionLen = dadosDevice[0];

            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            // The text is decoded with Encoding.Default, so it depends on the runtime's default
            // encoding. The shift that follows uses the byte count, not the string's length.
            Description = Encoding.Default.GetString(dadosDevice, 0, DescriptionLen);

            Ferramentas.DeslocaBufferResposta(ref dadosDevice, DescriptionLen);
            Category = dadosDevice[0];

            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            ExtensibleDataCount = dadosDevice[0];

            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            // A count of zero leaves LstExtensibleData empty but not null. Each entry takes 1 +
            // IdentificationSize + 2 + Length bytes, read in that order.
            for (int i = 0; i < ExtensibleDataCount; i++)
            {
                ExtensibleData temp = new ExtensibleData();
                temp.IdentificationSize = dadosDevice[0];
                Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
                temp.Identification = Encoding.Default.GetString(dadosDevice, 0, temp.IdentificationSize);

                Ferramentas.DeslocaBufferResposta(ref dadosDevice, temp.IdentificationSize);
                // The data length is a big-endian signed 16-bit value. A value of 0x8000 or above
                // reads as negative, and GetString then throws ArgumentOutOfRangeException.
                Array.Reverse(dadosDevice, 0, 2);
                temp.Length = BitConverter.ToInt16(dadosDevice, 0);

                Ferramentas.DeslocaBufferResposta(ref dadosDevice, 2);
                temp.Data = Encoding.Default.GetString(dadosDevice, 0, temp.Length);

                Ferramentas.DeslocaBufferResposta(ref dadosDevice, temp.Length);
                LstExtensibleData.Add(temp);
            }
            if (!deslocar)
            {
                // Replaces the advanced buffer with the untouched copy, so the fields just parsed
                // are still at the front for the caller.
                dadosDevice = backup;
            }

        }

        /// <summary>
        /// Retorna o ID do Dispositivo
        /// </summary>
        public Int32 DeviceID
        {
            get
            {
                return _deviceID;
            }
            set
            {
                _deviceID = value;
            }
        }

        /// <summary>
        /// Retorna o ID do Pai do Dispositivo
        /// </summary>
        public Int32 ParentDevice
        {
            get
            {
                return _parentDevice;
            }
            set
            {
                _parentDevice = value;
            }
        }

        /// <summary>
        /// Retorna o tamanho da Descrição do Dispositivo
        /// </summary>
        public byte DescriptionLen
        {
            get
            {
                return _descriptionLen;
            }
            set
            {
                _descriptionLen = value;
            }
        }

        /// <summary>
        /// Retorna a Descrição do Dispositivo
        /// </summary>
        public String Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        /// <summary>
        /// Retorna a Categoria do Dispositivo
        /// </summary>
        public byte Category
        {
            get
            {
                return _category;
            }
            set
            {
                _category = value;
            }
        }

        /// <summary>
        /// Retorna a Quantidade de Dados Externos do Dispositivo
        /// </summary>
        public byte ExtensibleDataCount
        {
            get
            {
                return _extensibleDataCount;
            }
            set
            {
                _extensibleDataCount = value;
            }
        }

        /// <summary>
        /// Retorna a Lista de Dados Externos do Dispositivo
        /// </summary>
        public List<ExtensibleData> LstExtensibleData
        {
            get
            {
                return _lstExtensibleData;
            }
            set
            {
                _lstExtensibleData = value;
            }
        }

    }
}
