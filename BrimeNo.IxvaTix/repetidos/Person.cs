/*
 * Holds a person's identifier, name, PIS, and the cards and card reader ids tied to them. The
 * lists start empty and the byte-array fields start null. The buffer constructor reads only the
 * 23-byte identifier, so every other member keeps its default until set through its property.
 */
using System;
using System.Collections.Generic;

namespace BrimeNo.IxvaTix
{
    public class Person
    {
        private Byte[] _personID;
        private Byte _nameLen;
        private Byte[] _name;
        private Byte _pisLen;
        private Byte[] _pis;
        private Byte _cardCount;
        private Int16 _cardReaderDeviceCount;
        private List<Card> _lstCard = new List<Card>();
        private List<Byte[]> _lstCardReaderDeviceID = new List<Byte[]>();


        public Person() { 
            InicializarPerson();
        }

        private void InicializarPerson() {
        

        }


        /// <summary>
        /// Reverses the first 23 bytes in place before copying them. PersonID therefore holds them
        /// in reversed order, and the array the caller passed keeps the reversal too. The ref
        /// buffer is then replaced by one starting after those bytes, and fewer than 23 bytes makes
        /// Array.Reverse throw.
        /// </summary>
        public Person(ref Byte[] dadosPerson)
        {

            InicializarPerson();

            Array.Reverse(dadosPerson, 0, 23);
            _personID = new Byte[23];
            Array.Copy(dadosPerson, 0, _personID, 0, 23);
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 23);            
        }

        public Byte[] PersonID
        {
            get { return _personID; }
            set { _personID = value; }

        }

        public Byte NameLen
        {
            get { return _nameLen; }
            set { _nameLen = value; }
        }

        public Byte[] Name
        {
            get { return _name; }
            set { _name = value; }
        }
        
        public Byte PISLen
        {
            get { return _pisLen; }
            set { _pisLen = value; }
        }

        public Byte[] PIS
        {
            get { return _pis; }
            set { _pis = value; }
        }

        public Byte CardCount
        {
            get { return _cardCount; }
            set { _cardCount = value; }
        }

        public List<Card> LstCard
        {
            get { return _lstCard; }
            set { _lstCard = value; }
        }

        public Int16 CardReaderDeviceCount
        {
            get { return _cardReaderDeviceCount; }
            set { _cardReaderDeviceCount = value; }
        }

        public List<Byte[]> LstCardReaderDeviceID
        {
            get { return _lstCardReaderDeviceID; }
            set { _lstCardReaderDeviceID = value; }
        }

    }
}
