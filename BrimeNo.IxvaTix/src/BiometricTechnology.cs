using System;

namespace BrimeNo.IxvaTix
{
    /// <summary>
    /// Representa os dados da entidade BiometricTechnologyDevice.
    /// </summary>
    public class BiometricTechnology
    {
        //Variáveis Locais
        byte _id;
        byte _maxSecurityLevel;
        byte _minimumSecurityLevel;

        public BiometricTechnology() { }
        /// <summary>
        /// Reads 5 bytes: the ID, then two big-endian Int16 levels at offsets 1 and 3. For example,
        /// bytes 00 05 at offset 1 give a maximum level of 5.
        /// </summary>
        public BiometricTechnology(byte[] dados)
        {
            // The array is reversed in place, so the caller's bytes are changed. Unlike the other
            // parsers, the buffer is indexed here and not shifted.
            _id = dados[0];
            Array.Reverse(dados, 1, 2);
            // Convert.ToByte throws OverflowException for levels outside 0..255, including
            // negative ones.
            _maxSecurityLevel = Convert.ToByte(BitConverter.ToInt16(dados, 1));
            Array.Reverse(dados, 3, 2);
            _minimumSecurityLevel = Convert.ToByte(BitConverter.ToInt16(dados, 3));
        }

        /// <summary>
        /// Retorna o ID da Tecnologia Biométrica
        /// </summary>
        public byte ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Retorna o Nivel Biométrico Máximo.
        /// </summary>
        public byte MaxSecurityLevel
        {
            get
            {
                return _maxSecurityLevel;
            }
            set
            {
                _maxSecurityLevel = value;
            }
        }

        /// <summary>
        /// Retorna o Nivel Biométrico Mínimo.
        /// </summary>
        public byte MinimumSecurityLevel
        {
            get
            {
                return _minimumSecurityLevel;
            }
            set
            {
                _minimumSecurityLevel = value;
            }
        }
    }
}
