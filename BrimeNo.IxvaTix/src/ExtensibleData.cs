/*
 * Plain holder for one data item: a size byte and text identification, then a 16-bit length and
 * text data.
 */
using System;

namespace BrimeNo.IxvaTix
{
    public class ExtensibleData
    {
        /// <summary>
        /// No code here ties IdentificationSize to Identification or Length to Data.
        /// </summary>
        private byte _identificationSize;
        private string _identification;
        /// <summary>
        /// Setting a string does not update its size, so both must be set together.
        /// </summary>
        private Int16 _length;
        private string _data;

        public byte IdentificationSize
        {
            get { return this._identificationSize; }
            set { this._identificationSize = value; }
        }
        public string Identification
        {
            get { return this._identification; }
            set { this._identification = value; }
        }
        public Int16 Length
        {
            get { return this._length; }
            set { this._length = value; }
        }
        public string Data
        {
            get { return this._data; }
            set { this._data = value; }
        }
    }
}
