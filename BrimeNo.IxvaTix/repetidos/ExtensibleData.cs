/*
 * Holds one named data block from a device record, in the order Device reads it: the
 * identification's byte count and text, then the data's byte count and text.
 */
using System;

namespace BrimeNo.IxvaTix
{
    public class ExtensibleData
    {

        private Byte _identificationSize = 0;
        private String _identification = null;
        private Int16 _length = 0;
        private String _data = null;

        public Byte IdentificationSize 
        { 
            get { return _identificationSize; }
            set { _identificationSize = value; }
        }

        public String Identification 
        {
            get { return _identification; }
            set { _identification = value; }
        }

        /// <summary>
        /// This is the byte count of Data as read from the buffer, which can differ from the
        /// decoded string's character count.
        /// </summary>
        public Int16 Length
        {
            get { return _length; }
            set { _length = value; }
        }

        public String Data
        {
            get { return _data; }
            set { _data = value; }
        }

    }
}
