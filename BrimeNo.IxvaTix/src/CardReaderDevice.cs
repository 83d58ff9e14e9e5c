/*
 * Builds a card reader's settings from a binary device record and exposes each one as a read/write
 * property. After the base Device constructor has run on the same buffer, the parsing constructor
 * reads fourteen fields in a fixed order, 18 bytes in all. It takes each field from the front of
 * the buffer, then calls Ferramentas.DeslocaBufferResposta with that field's width. Two-byte
 * fields arrive most significant byte first and are swapped before conversion.
 */
using System;
using System.Linq;

namespace BrimeNo.IxvaTix
{
    public class CardReaderDevice : Device
    {
        /// <summary>
        /// Field order and widths mirror the record: each Int16 field takes two bytes and each byte
        /// field takes one.
        /// </summary>
        private byte _readerId;
        private Int16 _outGoingLevel;
        private Int16 _enteringLevel;
        private byte _direction;
        private Int16 _checkFlag;
        private byte _verifyAuthorizer;
        private byte _maxEscortedPeople;
        private byte _readerType;
        private byte _technology;
        private Int16 _antiPassbackTime;
        private byte _biometricValidation;
        private byte _biometricTechnologyID;
        private byte _biometricSecurityLevel;
        private byte _verifyAccessCredit;

        /// <summary>
        /// Leaves every field at zero so the setters can fill it in.
        /// </summary>
        public CardReaderDevice() { }
        /// <summary>
        /// The reads below are the record layout and must stay in this order, because each one
        /// assumes the previous shift has put the next field at index 0. With fewer than 18 bytes
        /// left, an indexer, Array.Reverse or BitConverter call throws. The buffer is passed by
        /// ref, so the caller sees it as the shifts leave it.
        /// </summary>
        public CardReaderDevice(Device dispositivo, ref byte[] dadosDevice):base(ref dadosDevice, true)
        { 
            _readerId = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            // Array.Reverse swaps the two bytes in place so that BitConverter, which uses host
            // byte order, reads them big-endian on a little-endian host. For example, 0x01 0x2C
            // becomes 0x2C 0x01 and yields 300. The next shift drops the swapped bytes, so the
            // in-place change stays out of later fields.
            Array.Reverse(dadosDevice, 0, 2);
		    _outGoingLevel = BitConverter.ToInt16(dadosDevice, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 2);
            Array.Reverse(dadosDevice, 0, 2);
		    _enteringLevel = BitConverter.ToInt16(dadosDevice, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 2);
            _direction = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            // Same swap as above; Int16 is signed, so 0xFF 0xFE gives -2.
            Array.Reverse(dadosDevice, 0, 2);
		    _checkFlag = BitConverter.ToInt16(dadosDevice, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 2);
            _verifyAuthorizer = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            _maxEscortedPeople = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            _readerType = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            _technology = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            Array.Reverse(dadosDevice, 0, 2);
		    // A wire value above 0x7FFF comes out negative here.
		    _antiPassbackTime = BitConverter.ToInt16(dadosDevice, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 2);
            _biometricValidation = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            _biometricTechnologyID = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            _biometricSecurityLevel = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            _verifyAccessCredit = dadosDevice[0];
            // After this last shift, the buffer starts just past this record's 18 bytes.
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
        }
        public byte ReaderID
        {
            get { return this._readerId; }
            set { this._readerId = value; }
        }
        public Int16 OutGoingLevel
        {
            get { return this._outGoingLevel; }
            set { this._outGoingLevel = value; }
        }
        public Int16 EnteringLevel
        {
            get { return this._enteringLevel; }
            set { this._enteringLevel = value; }
        }
        public byte Direction
        {
            get { return this._direction; }
            set { this._direction = value; }
        }
        public Int16 CheckFlag
        {
            get { return this._checkFlag; }
            set { this._checkFlag = value; }
        }
        public byte VerifyAuthorizer
        {
            get { return this._verifyAuthorizer; }
            set { this._verifyAuthorizer = value; }
        }
        public byte MaxEscortedPeople
        {
            get { return this._maxEscortedPeople; }
            set { this._maxEscortedPeople = value; }
        }
        public byte ReaderType
        {
            get { return this._readerType; }
            set { this._readerType = value; }
        }
        public byte Technology
        {
            get { return this._technology; }
            set { this._technology = value; }
        }
        public Int16 AntiPassBackTime
        {
            get { return this._antiPassbackTime; }
            set { this._antiPassbackTime = value; }
        }
        public byte BiometricValidation
        {
            get { return this._biometricValidation; }
            set { this._biometricValidation = value; }
        }
        public byte BiometricTechnologyID
        {
            get { return this._biometricTechnologyID; }
            set { this._biometricTechnologyID = value; }
        }
        public byte BiometricSecurityLevel
        {
            get { return this._biometricSecurityLevel; }
            set { this._biometricSecurityLevel = value; }
        }
        public byte VerifyAccessCredit
        {
            get { return this._verifyAccessCredit; }
            set { this._verifyAccessCredit = value; }
        }
    }
}
