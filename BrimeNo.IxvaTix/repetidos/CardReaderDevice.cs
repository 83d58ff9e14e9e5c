/*
 * Parses a card reader record in two steps. The Device constructor, called with deslocar true,
 * first consumes the shared header. The reader fields are then read in fixed order from what
 * remains. After each read, Ferramentas.DeslocaBufferResposta drops the bytes just read, so the
 * ref array always starts at the next unread byte and the caller gets it back advanced past the
 * whole record. The reader part takes 18 bytes: 1+2+2+1+2+1+1+1+1+2+1+1+1+1. The parameterless
 * constructor leaves every field at zero for manual filling.
 */
using System;

namespace BrimeNo.IxvaTix
{
    public class CardReaderDevice : Device
    {
        private Byte _readerId = 0;
        private Int16 _outGoingLevel = 0;
        private Int16 _enteringLevel = 0;
        private Byte _direction = 0;
        private Int16 _checkFlag = 0;
        private Byte _verifyAuthorizer = 0;
        private Byte _maxEscortedPeople = 0;
        private Byte _readerType = 0;
        private Byte _technology = 0;
        private Int16 _antiPassbackTime = 0;
        private Byte _biometricValidation = 0;
        private Byte _biometricTechnologyID = 0;
        private Byte _biometricSecurityLevel = 0;
        private Byte _verifyAccessCredit = 0;

        public CardReaderDevice() { }

        /// <summary>
        /// DeviceFactory calls this when Category holds the card reader value. A buffer shorter
        /// than the header plus 18 bytes makes an index read or a shift throw.
        /// </summary>
        public CardReaderDevice(Device dispositivo, ref Byte[] dadosDevice) :
            base(ref dadosDevice, true)
        {
            // The reader id is a single byte, so it needs no byte-order handling before the 1-byte
            // shift.
            this._readerId = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            // Two-byte fields arrive most significant byte first. BitConverter uses host byte
            // order, so reversing the pair in place lets it read the value correctly on a
            // little-endian host: bytes 0x01 0x2C give 300.
            Array.Reverse(dadosDevice, 0, 2);
            this._outGoingLevel = BitConverter.ToInt16(dadosDevice, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 2);

            // Each field must be reversed before its conversion and shifted after it. Otherwise
            // the next field is read from the wrong offset.
            Array.Reverse(dadosDevice, 0, 2);
            this._enteringLevel = BitConverter.ToInt16(dadosDevice, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 2);

            this._direction = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            // CheckFlag is a two-byte value, and the one-byte authorizer flag follows it directly
            // with no gap.
            Array.Reverse(dadosDevice, 0, 2);
            this._checkFlag = BitConverter.ToInt16(dadosDevice, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 2);
            this._verifyAuthorizer = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            this._maxEscortedPeople = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            this._readerType = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            this._technology = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            // Anti-passback time is the last two-byte field; every field after it is a single
            // byte.
            Array.Reverse(dadosDevice, 0, 2);
            this._antiPassbackTime = BitConverter.ToInt16(dadosDevice, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 2);

            this._biometricValidation = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            this._biometricTechnologyID = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            this._biometricSecurityLevel = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            // This final shift leaves dadosDevice at the first byte after the 18 reader bytes.
            this._verifyAccessCredit = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

        }

        public Byte ReaderID
        {
            get { return _readerId; }
            set { _readerId = value; }
        }

        public Int16 OutGoingLevel
        {
            get { return _outGoingLevel; }
            set { _outGoingLevel = value; }
        }

        public Int16 EnteringLevel
        {
            get { return _enteringLevel; }
            set { _enteringLevel = value; }
        }

        public Byte Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        public Int16 CheckFlag
        {
            get { return _checkFlag; }
            set { _checkFlag = value; }
        }

        public Byte VerifyAuthorizer
        {
            get { return _verifyAuthorizer; }
            set { _verifyAuthorizer = value; }
        }

        public Byte MaxEscortedPeople
        {
            get { return _maxEscortedPeople; }
            set { _maxEscortedPeople = value; }
        }

        public Byte ReaderType
        {
            get { return _readerType; }
            set { _readerType = value; }
        }

        public Byte Technology
        {
            get { return _technology; }
            set { _technology = value; }
        }

        public Int16 AntiPassBackTime
        {
            get { return _antiPassbackTime; }
            set { _antiPassbackTime = value; }
        }

        public Byte BiometricValidation
        {
            get { return _biometricValidation; }
            set { _biometricValidation = value; }
        }

        public Byte BiometricTechnologyID
        {
            get { return _biometricTechnologyID; }
            set { _biometricTechnologyID = value; }
        }

        public Byte BiometricSecurityLevel
        {
            get { return _biometricSecurityLevel; }
            set { _biometricSecurityLevel = value; }
        }

        public Byte VerifyAccessCredit
        {
            get { return _verifyAccessCredit; }
            set { _verifyAccessCredit = value; }
        }


    }
}
