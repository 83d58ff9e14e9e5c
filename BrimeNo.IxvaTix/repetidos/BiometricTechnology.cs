/*
 * Holds a biometric technology's identifier and its maximum and minimum security levels as single
 * bytes, filled through the setters or from a three-byte record.
 */
using System;

namespace BrimeNo.IxvaTix
{
    public class BiometricTechnology
    {
        private Byte _id = 0;
        private Byte _maxSecurityLevel = 0;
        private Byte _minimumSecurityLevel = 0;

        public BiometricTechnology() { }

        /// <summary>
        /// Reads dados[0], dados[1] and dados[2] into ID, MaxSecurityLevel and
        /// MinimumSecurityLevel, so the array needs at least three bytes; unlike the device
        /// parsers, it leaves the array where it is.
        /// </summary>
        public BiometricTechnology(byte[] dados)
        {
            this._id = dados[0];
            this._maxSecurityLevel = dados[1];
            this._minimumSecurityLevel = dados[2];
        }

        public Byte ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public Byte MaxSecurityLevel
        {
            get { return _maxSecurityLevel; }
            set { _maxSecurityLevel = value; }
        }

        public Byte MinimumSecurityLevel
        {
            get { return _minimumSecurityLevel; }
            set { _minimumSecurityLevel = value; }
        }

    }
}
