using System;
using System.Collections.Generic;
using System.Text;

namespace BrimeNo.IxvaTix
{
    /// <summary>
    /// Person decoded from one of two reply layouts. Each constructor consumes exactly its own
    /// fields and leaves the ref buffer on the next record.
    /// </summary>
    public class Person
    {

        String _personID;
        byte _nameLen;
        String _name;
        byte _pisLen;
        String _pis;
        byte _cardCount;
        List<Card> _lstCard = new List<Card>();
        Int16 _cardReaderDeviceCount;
        List<Int32> _lstCardReaderDeviceID = new List<Int32>();
        UInt64 _startRemoval;
        UInt64 _endRemoval;
        bool _verifyValidityCard;
        bool _verifyPermission;
        bool _verifyRemoval;
        bool _verifyBiometrics;
        Int16 _weekDayPermission;
        Int16 _saturdayPermission;
        Int16 _sundayPermission;
        Int16 _hollydayPermission;
        /// <summary>
        /// 49 blocks of 8 bytes, 392 bytes in all. The full-record constructor copies this many
        /// bytes and never resizes the array.
        /// </summary>
        byte[] _personTimeRange = new byte[49 * 8];
        byte _verifyTimeKeepAttendenceRange;
        byte _verifyLevel;
        byte _actualLevel;
        Int16 _escortedPersonCount;
        List<EscortedPerson> _lstEscortedPerson;

        public Person()
        {
            InicializarPerson();
        }
        private void InicializarPerson()
        {
        }
        /// <summary>
        /// Short layout: a 23-byte ID, name and PIS each prefixed by a one-byte length, short-form
        /// cards, then a 2-byte count of reader device IDs. Fields not read here keep their
        /// defaults, and LstEscortedPerson stays null.
        /// </summary>
        public Person(ref byte[] dadosPerson)
        {
            InicializarPerson();

            // The ID is fixed at 23 bytes. Trim drops padding spaces only, so NUL padding stays in
            // the string.
            _personID = Encoding.Default.GetString(dadosPerson, 0, 23).Trim();
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 23);

            _nameLen = dadosPerson[0];
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 1);

            _name = Encoding.Default.GetString(dadosPerson, 0, _nameLen).Trim();
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, _nameLen);

            _pisLen = dadosPerson[0];
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 1);

            _pis = Encoding.Default.GetString(dadosPerson, 0, _pisLen).Trim();
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, _pisLen);

            _cardCount = dadosPerson[0];
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 1);

            for (int i = 0; i < _cardCount; i++)
            {
                _lstCard.Add(new Card(ref dadosPerson));
            }

            // The reader count is a signed big-endian Int16. A value of 0x8000 or more is
            // negative, and the loop then reads no IDs while the count stays negative.
            Array.Reverse(dadosPerson, 0, 2);
            _cardReaderDeviceCount = BitConverter.ToInt16(dadosPerson, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 2);

            for (int i = 0; i < _cardReaderDeviceCount; i++)
            {
                Array.Reverse(dadosPerson, 0, 4);
                _lstCardReaderDeviceID.Add(BitConverter.ToInt32(dadosPerson, 0));
                Ferramentas.DeslocaBufferResposta(ref dadosPerson, 4);
            }
        }
        /// <summary>
        /// Full layout, selected by the extra parameter whatever its value. Field order here
        /// differs from the short layout: removal dates and flags, four day permissions, time
        /// ranges, levels, name, PIS, escorts, then full cards.
        /// </summary>
        public Person(ref byte[] dadosPerson, bool entidadeCompleta)
        {
            InicializarPerson();

            _personID = Encoding.Default.GetString(dadosPerson, 0, 23).Trim();
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 23);

            Array.Reverse(dadosPerson, 0, 8);
            _startRemoval = BitConverter.ToUInt64(dadosPerson, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 8);

            Array.Reverse(dadosPerson, 0, 8);
            _endRemoval = BitConverter.ToUInt64(dadosPerson, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 8);

            // Each flag takes one byte, and any non-zero value reads as true.
            _verifyValidityCard = Convert.ToBoolean(dadosPerson[0]);
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 1);

            _verifyPermission = Convert.ToBoolean(dadosPerson[0]);
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 1);

            _verifyRemoval = Convert.ToBoolean(dadosPerson[0]);
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 1);

            _verifyBiometrics = Convert.ToBoolean(dadosPerson[0]);
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 1);

            Array.Reverse(dadosPerson, 0, 2);
            _weekDayPermission = BitConverter.ToInt16(dadosPerson, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 2);

            Array.Reverse(dadosPerson, 0, 2);
            _saturdayPermission = BitConverter.ToInt16(dadosPerson, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 2);

            Array.Reverse(dadosPerson, 0, 2);
            _sundayPermission = BitConverter.ToInt16(dadosPerson, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 2);

            Array.Reverse(dadosPerson, 0, 2);
            _hollydayPermission = BitConverter.ToInt16(dadosPerson, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 2);

            // Each of the 49 ranges is an 8-byte big-endian value, reversed on its own like the
            // other fields; the ranges keep their order.
            for (int i = 0; i < 49; i++)
                Array.Reverse(dadosPerson, i * 8, 8);
            Array.Copy(dadosPerson, 0, _personTimeRange, 0, 49 * 8);
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 49 * 8);

            _verifyTimeKeepAttendenceRange = dadosPerson[0];
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 1);

            _verifyLevel = dadosPerson[0];
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 1);

            _actualLevel = dadosPerson[0];
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 1);

            _nameLen = dadosPerson[0];
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 1);

            _name = Encoding.Default.GetString(dadosPerson, 0, _nameLen).Trim();
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, _nameLen);

            _pisLen = dadosPerson[0];
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 1);

            _pis = Encoding.Default.GetString(dadosPerson, 0, _pisLen).Trim();
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, _pisLen);

            Array.Reverse(dadosPerson, 0, 2);
            _escortedPersonCount = BitConverter.ToInt16(dadosPerson, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 2);

            // The list is always created here, even when the count is 0, so full-layout persons
            // never have a null escort list.
            _lstEscortedPerson = new List<EscortedPerson>();
            for (int i = 0; i < _escortedPersonCount; i++)
            {
                _lstEscortedPerson.Add(new EscortedPerson(ref dadosPerson));
            }

            _cardCount = dadosPerson[0];
            Ferramentas.DeslocaBufferResposta(ref dadosPerson, 1);

            for (int i = 0; i < _cardCount; i++)
            {
                _lstCard.Add(new Card(ref dadosPerson, true));
            }

        }

        /// <summary>
        /// Retorna o ID da Pessoa
        /// </summary>
        public String PersonID
        {
            get
            {
                return _personID;
            }
            set
            {
                _personID = value;
            }
        }

        /// <summary>
        /// Retorna o Tamanho do Nome da Pessoa
        /// </summary>
        public byte NameLen
        {
            get
            {
                return _nameLen;
            }
            set
            {
                _nameLen = value;
            }
        }

        /// <summary>
        /// Retorna o Nome da Pessoa
        /// </summary>
        public String Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Retorna o Tamanho do PIS
        /// </summary>
        public byte PISLen
        {
            get
            {
                return _pisLen;
            }
            set
            {
                _pisLen = value;
            }
        }

        /// <summary>
        /// Retorna o PIS
        /// </summary>
        public String PIS
        {
            get
            {
                return _pis;
            }
            set
            {
                _pis = value;
            }
        }

        /// <summary>
        /// Retorna a Quantidade de Cartões ligados a pessoa.
        /// </summary>
        public byte CardCount
        {
            get
            {
                return _cardCount;
            }
            set
            {
                _cardCount = value;
            }
        }

        /// <summary>
        /// Retorna os Cartões Ligados a Pessoa.
        /// </summary>
        public List<Card> LstCard
        {
            get
            {
                return _lstCard;
            }
            set
            {
                _lstCard = value;
            }
        }

        /// <summary>
        /// Retorna a Quantidade de Equipamentos que a Pessoa tem permissão de Acesso
        /// </summary>
        public Int16 CardReaderDeviceCount
        {
            get
            {
                return _cardReaderDeviceCount;
            }
            set
            {
                _cardReaderDeviceCount = value;
            }
        }

        /// <summary>
        /// Retorna a Lista de IDs dos Equipamentos que a pessoa tem acesso.
        /// </summary>
        public List<Int32> LstCardReaderDeviceID
        {
            get
            {
                return _lstCardReaderDeviceID;
            }
            set
            {
                _lstCardReaderDeviceID = value;
            }
        }

        /// <summary>
        /// Retorna a Data de Inicio do Afastamento da Pessoa
        /// </summary>
        public UInt64 StartRemoval
        {
            get
            {
                return _startRemoval;
            }
            set
            {
                _startRemoval = value;
            }
        }

        /// <summary>
        /// Retorna a Data de Fim do Afastamento da Pessoa
        /// </summary>
        public UInt64 EndRemoval
        {
            get
            {
                return _endRemoval;
            }
            set
            {
                _endRemoval = value;
            }
        }

        /// <summary>
        /// Retorna a Validade do Crédito de Acesso.
        /// </summary>
        public bool VerifyValidityCard
        {
            get
            {
                return _verifyValidityCard;
            }
            set
            {
                _verifyValidityCard = value;
            }
        }

        /// <summary>
        ///Retorna se a pessoa tem permissão para efetuar acesso.
        /// </summary>
        public bool VerifyPermission
        {
            get
            {
                return _verifyPermission;
            }
            set
            {
                _verifyPermission = value;
            }
        }

        /// <summary>
        /// Retorna se a pessoa está afastada. (Só quando entidade completa).
        /// </summary>
        public bool VerifyRemoval
        {
            get
            {
                return _verifyRemoval;
            }
            set
            {
                _verifyRemoval = value;
            }
        }

        /// <summary>
        /// Retorna se a pessoa possui biometria. (Só quando entidade completa).
        /// </summary>
        public bool VerifyBiometrics
        {
            get
            {
                return _verifyBiometrics;
            }
            set
            {
                _verifyBiometrics = value;
            }
        }

        /// <summary>
        /// Retorna se os dias em que a pessoa tem permissão de acesso sábado a sexta. 
        /// </summary>
        public short WeekDayPermission
        {
            get
            {
                return _weekDayPermission;
            }
            set
            {
                _weekDayPermission = value;
            }
        }

        /// <summary>
        /// Retorna informar se a Pessoa tem permissão de acesso em um determinado Sábado.
        /// </summary>
        public short SaturdayPermission
        {
            get
            {
                return _saturdayPermission;
            }
            set
            {
                _saturdayPermission = value;
            }
        }

        /// <summary>
        /// Retorna informar se a Pessoa tem permissão de acesso em um determinado Domingo.
        /// </summary>
        public short SundayPermission
        {
            get
            {
                return _sundayPermission;
            }
            set
            {
                _sundayPermission = value;
            }
        }

        /// <summary>
        /// Retorna informar se a Pessoa tem permissão em um determinado dia de Feriado.
        /// </summary>
        public short HollyDayPermission
        {
            get
            {
                return _hollydayPermission;
            }
            set
            {
                _hollydayPermission = value;
            }
        }

        /// <summary>
        /// Retorna os dados binários das faixas de tempo de acesso da pessoa. (Só quando entidade completa.)
        /// </summary>
        public byte[] PersonTimeRange
        {
            get
            {
                return _personTimeRange;
            }
            set
            {
                _personTimeRange = value;
            }
        }

        /// <summary>
        /// Retorna se a Pessoa está com o Acesso Restrito entre um determinado período. (Só quando entidade completa.)
        /// </summary>
        public byte VerifyTimeKeepAttendenceRange
        {
            get
            {
                return _verifyTimeKeepAttendenceRange;
            }
            set
            {
                _verifyTimeKeepAttendenceRange = value;
            }
        }

        /// <summary>
        /// Retorna qual é o nivel de biometria exigido para Acesso. (Só quando entidade completa.)
        /// </summary>
        public byte VerifyLevel
        {
            get
            {
                return _verifyLevel;
            }
            set
            {
                _verifyLevel = value;
            }
        }

        /// <summary>
        /// Retorna qual é o ultimo nivel de biometria utilizado para acesso. (Só quando entidade completa.)
        /// </summary>
        public byte ActualLevel
        {
            get
            {
                return _actualLevel;
            }
            set
            {
                _actualLevel = value;
            }
        }

        /// <summary>
        /// Retorna a Quantidade de Escolta. (Só quando entidade completa.)
        /// </summary>
        public Int16 EscortedPersonCount
        {
            get
            {
                return _escortedPersonCount;
            }
            set
            {
                _escortedPersonCount = value;
            }
        }

        /// <summary>
        /// Retorna a Lista de Escolta. (Só quando entidade completa.)
        /// </summary>
        public List<EscortedPerson> LstEscortedPerson
        {
            get
            {
                return _lstEscortedPerson;
            }
            set
            {
                _lstEscortedPerson = value;
            }
        }
    }
}
