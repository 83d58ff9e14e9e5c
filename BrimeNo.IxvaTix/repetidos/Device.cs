/*
 * Parses the header shared by every device record from a byte buffer. It reads, in order: a 32-bit
 * device id and a 32-bit parent id (big-endian on a little-endian host), a length-prefixed
 * description, a category byte, and a counted list of ExtensibleData entries, each with its own
 * length-prefixed name and data. Every read takes bytes from the front and then calls
 * Ferramentas.DeslocaBufferResposta, so the ref buffer always starts at the next unread field. The
 * subclasses call this constructor first with deslocar true and then read their own fields from
 * where it stops.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BrimeNo.IxvaTix
{

    public class Device
    {

        private Int32 _deviceID = 0;
        private Int32 _parentDevice = 0;
        private Byte _descriptionLen = 0;
        private String _description = null;
        private Byte _category = 0;
        private Byte _extensibleDataCount = 0;
        private List<ExtensibleData> _lstExtensibleData = null;


        public Device() { }


        /// <summary>
        /// With deslocar false, the caller gets back an unshifted copy of the original bytes, so
        /// the same record can be parsed again, as the subclass constructors do. With true, the
        /// buffer ends just past the header. A 3-byte description with no extensible entries takes
        /// 4+4+1+3+1+1 = 14 bytes.
        /// </summary>
        public Device(ref Byte[] dadosDevice, bool deslocar)
        {
            Byte[] dadosDevice_bkp = null;
            if (!deslocar)
            {
                // The copy is taken before any in-place Array.Reverse, so it keeps the original
                // byte order.
                dadosDevice_bkp = new Byte[dadosDevice.Length];
                Array.Copy(dadosDevice, dadosDevice_bkp, dadosDevice.Length);
            }

            this.LstExtensibleData = new List<ExtensibleData>();

            Array.Reverse(dadosDevice, 0, 4);

            this.DeviceID = BitConverter.ToInt32(dadosDevice, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 4);

            Array.Reverse(dadosDevice, 0, 4);

            this.ParentDevice = BitConverter.ToInt32(dadosDevice, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 4);
            this.DescriptionLen = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            this.Description = Encoding.Default.GetString(dadosDevice, 0, this.DescriptionLen);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, this.DescriptionLen);

            this.Category = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            this.ExtensibleDataCount = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            // Each entry takes 1 + IdentificationSize + 2 + Length bytes. A count of zero leaves
            // the list empty.
            for (int i = 0; i < this.ExtensibleDataCount; i++)
            {
                var extensibleData = new ExtensibleData();
                extensibleData.IdentificationSize = dadosDevice[0];
                Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

                extensibleData.Identification = Encoding.Default.GetString(dadosDevice, 0, extensibleData.IdentificationSize);
                Ferramentas.DeslocaBufferResposta(ref dadosDevice, extensibleData.IdentificationSize);

                // The data length is a byte-reversed 16-bit value. Data is then decoded as text
                // with the platform default encoding.
                Array.Reverse(dadosDevice, 0, 2);
                extensibleData.Length = BitConverter.ToInt16(dadosDevice, 0);
                Ferramentas.DeslocaBufferResposta(ref dadosDevice, 2);

                extensibleData.Data = Encoding.Default.GetString(dadosDevice, 0, extensibleData.Length);
                Ferramentas.DeslocaBufferResposta(ref dadosDevice, extensibleData.Length);

                this.LstExtensibleData.Add(extensibleData);
            }
            if (!deslocar)
                dadosDevice = dadosDevice_bkp;

        }



        public Int32 DeviceID
        {
            get { return _deviceID; }
            set { _deviceID = value; }
        }

        public Int32 ParentDevice
        {
            get { return _parentDevice; }
            set { _parentDevice = value; }
        }

        public Byte DescriptionLen
        {
            get { return _descriptionLen; }
            set { _descriptionLen = value; }
        }

        public String Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public Byte Category
        {
            get { return _category; }
            set { _category = value; }
        }

        public Byte ExtensibleDataCount
        {
            get { return _extensibleDataCount; }
            set { _extensibleDataCount = value; }
        }

        public List<ExtensibleData> LstExtensibleData
        {
            get { return _lstExtensibleData; }
            set { _lstExtensibleData = value; }
        }

    }

}
