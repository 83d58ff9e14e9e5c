/*
 * Holds the shared byte-buffer helper and the time conversions used by the record parsers, plus
 * two event types that encode their fields as big-endian byte arrays ready to send. The parsers
 * read a field at index 0 and call DeslocaBufferResposta to drop it, so the order of those calls
 * is the wire layout. ResourceEvent and AccessEvent turn local times into Unix seconds through
 * DotNetToUnix, reverse them to big-endian and store a fixed GMT offset byte.
 */
using System;

namespace BrimeNo.IxvaTix
{
    public class Ferramentas
    {
        /// <summary>
        /// Drops the first deslocamento bytes by copying the rest into a new array and pointing the
        /// caller's variable at it; the old array is left unchanged. Each call copies the whole
        /// remaining tail, so parsing n fields makes n copies. A shift of 0 gives an equal copy and
        /// a shift equal to Length gives an empty array. A larger shift makes the array size
        /// negative, which throws OverflowException.
        /// </summary>
        public static void DeslocaBufferResposta(ref byte[] DeviceDataResponseArray, int deslocamento)
        {
            byte[] sobra = new byte[DeviceDataResponseArray.Length - deslocamento];

            Array.Copy(DeviceDataResponseArray, deslocamento, sobra, 0, DeviceDataResponseArray.Length - deslocamento);
            DeviceDataResponseArray = sobra;
        }

        /// <summary>
        /// Returns whole seconds since the Unix epoch after adding 3 hours to the input. This
        /// treats the input as a local time three hours behind UTC, matching the -3 offset byte the
        /// event classes store. An input equal to the epoch returns 10800. The integer division
        /// drops fractional seconds.
        /// </summary>
        public static int DotNetToUnix(DateTime dotNetTimestamp)
        {
            try
            {
                dotNetTimestamp = dotNetTimestamp.AddHours(3);
                // Day and month are both 01, so either day/month order gives the same date. Its
                // Ticks are used as a TimeSpan to subtract.
                TimeSpan diff1970 = new TimeSpan(DateTime.Parse("01/01/1970").Ticks);
                // An input earlier than the epoch minus 3 hours makes Subtract go below
                // DateTime.MinValue and throw, and the catch turns that into 0.
                DateTime diff = dotNetTimestamp.Subtract(diff1970);
                Int64 longdif = diff.Ticks / TimeSpan.TicksPerSecond;
                // The cast is unchecked by default, so a count above Int32.MaxValue wraps to a
                // negative number instead of throwing.
                int intdif = (int)longdif;
                return intdif;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Adds the seconds to the epoch with no hour offset, so it is not the exact inverse of
        /// DotNetToUnix. A round trip returns the input three hours later, truncated to whole
        /// seconds. Any exception yields DateTime.MinValue.
        /// </summary>
        public static DateTime UnixToDotNet(uint unixTimestamp)
        {
            try
            {
                System.DateTime dtDateTime = DateTime.Parse("1/1/1970");
                return dtDateTime.AddSeconds(unixTimestamp);
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }
        }
    }

	/// <summary>
	/// Resource event in wire form. The device ID and event time are 4-byte big-endian arrays; the
	/// offset, online flag, percent and type are single bytes.
	/// </summary>
	public class ResourceEvent
	{
		byte[] _deviceId = new byte[4];
		byte[] _eventDate = new byte[4];
		byte _gmtOffSet;
		byte _online;
		byte _resourcePercent;
		byte _resourceType;

		public ResourceEvent()
		{
		}
		/// <summary>
		/// eventDate must be "HH:mm"; the date part comes from today's local date and the seconds
		/// are set to 0. Example: "08:30" gives today at 08:30:00. Input without ':' throws
		/// IndexOutOfRangeException at textoDaData[1]. Online is not set here and stays 0.
		/// </summary>
		public ResourceEvent(int DeviceID, string eventDate, byte resourcePercent, byte resourceType)
		{
			string[] textoDaData = eventDate.Split(':');
			DateTime dataModificada = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, Convert.ToInt32(textoDaData[0]), Convert.ToInt32(textoDaData[1]), 0);

			// BitConverter emits bytes in host order. Reversing them gives big-endian on a
			// little-endian machine, so an ID of 258 becomes 00 00 01 02.
			_deviceId = BitConverter.GetBytes(DeviceID);
			Array.Reverse(_deviceId);

			_eventDate = BitConverter.GetBytes(Ferramentas.DotNetToUnix(dataModificada));
			Array.Reverse(_eventDate);

			// Stores -3 as a two's-complement byte: -3 + 0x100 = 253 (0xFD). Because the value is
			// fixed, this branch is always taken.
			int gmtOffset = -3;
			if (gmtOffset < 0)
			{
				gmtOffset += 0x100;
			}
			_gmtOffSet = (byte)gmtOffset;
			_resourcePercent = resourcePercent;
			_resourceType = resourceType;
		}

		public byte[] DeviceId
		{
			get
			{
				return _deviceId;
			}
			set
			{
				_deviceId = value;
			}
		}

		public byte[] EventDate
		{
			get
			{
				return _eventDate;
			}
			set
			{
				_eventDate = value;
			}
		}

		public byte GmtOffSet
		{
			get
			{
				return _gmtOffSet;
			}
			set
			{
				_gmtOffSet = value;
			}
		}

		public byte Online
		{
			get
			{
				return _online;
			}
			set
			{
				_online = value;
			}
		}

		public byte ResourcePercent
		{
			get
			{
				return _resourcePercent;
			}
			set
			{
				_resourcePercent = value;
			}
		}

		public byte ResourceType
		{
			get
			{
				return _resourceType;
			}
			set
			{
				_resourceType = value;
			}
		}
	}
    /// <summary>
    /// Access event in wire form. Until set, EventType defaults to 1, every other byte field to 0,
    /// and CardId to eight zero bytes.
    /// </summary>
    public class AccessEvent
    {
        //Variáveis Locais
        String _nomeTabela;
        int _nsrInt;
        byte[] _cardReaderDeviceId = new byte[4];
        byte[] _eventDate = new byte[4];
        byte _gmtOffset = 0;
        byte _function = 0;
        byte _direction = 0;
        byte _online = 0;
        byte _eventType = 1;
        byte _level = 0;
        byte _accessCreditRange = 0;
        byte[] _cardID = new byte[8];
        byte[] _nsr = new byte[9];
        byte[] _pis = new byte[12];

        public AccessEvent()
        {
        }

        /// <summary>
        /// dadosRegistro is a fixed-position text record. Characters 10 to 21 are read as day (2),
        /// month (2), year (4), hour (2) and minute (2), and a 12-character PIS starts at index 22.
        /// The string must therefore have at least 34 characters, or Substring throws. Non-digit
        /// characters there make Convert.ToInt32 throw.
        /// </summary>
        public AccessEvent(int deviceID, int NSR, string dadosRegistro, string nomeTabela)
        {
            //Dispositivo:
            _cardReaderDeviceId = BitConverter.GetBytes(deviceID);
            Array.Reverse(_cardReaderDeviceId);

            //NSR:
			_nsr = System.Text.Encoding.Default.GetBytes(NSR.ToString().PadLeft(9, '0'));
			_nsrInt = NSR;

			//Data:
			int dia = Convert.ToInt32(dadosRegistro.Substring(10, 2));
			int mes = Convert.ToInt32(dadosRegistro.Substring(12, 2));
			int ano = Convert.ToInt32(dadosRegistro.Substring(14, 4));
			int hora = Convert.ToInt32(dadosRegistro.Substring(18, 2));
			int minuto = Convert.ToInt32(dadosRegistro.Substring(20, 2));

			DateTime data = new DateTime(ano, mes, dia, hora, minuto, 0);
			// The event time goes through DotNetToUnix, so 3 hours are added before the epoch
			// seconds are taken. It is then reversed to big-endian like the device ID.
			_eventDate = BitConverter.GetBytes(Ferramentas.DotNetToUnix(data));
			Array.Reverse(_eventDate);

			// Uses the same fixed -3 offset as ResourceEvent, stored as 253.
			int gmtOffset = -3;
			if (gmtOffset < 0)
			{
				gmtOffset += 0x100;
			}
			_gmtOffset = (byte)gmtOffset;

			//PIS:
			_pis = System.Text.Encoding.Default.GetBytes(dadosRegistro.Substring(22, 12).PadLeft(12, '0'));
			_nomeTabela = nomeTabela;
        }

        /// <summary>
        /// Retorna o nome da tabela que esse dado foi gravada.
        /// </summary>
        public String NomeTabela
        {
            get
            {
                return _nomeTabela;
            }
            set
            {
                _nomeTabela = value;
            }
        }

        /// <summary>
        /// Retorna a NSR como tipo int32 nativo.
        /// </summary>
        public int NsrInt
        {
            get
            {
                return _nsrInt;
            }
            set
            {
                _nsrInt = value;
            }
        }

        /// <summary>
        /// Retorna a ID do Equipamento e_DEVDTAID.
        /// </summary>
        public byte[] CardReaderDeviceId
        {
            get
            {
                return _cardReaderDeviceId;
            }
            set
            {
                _cardReaderDeviceId = value;
            }
        }

        /// <summary>
        /// Retorna a Data/Hora do evento e_DTATIME.
        /// </summary>
        public byte[] EventDate
        {
            get
            {
                return _eventDate;
            }
            set
            {
                _eventDate = value;
            }
        }

        /// <summary>
        /// Retorna a Diferença de Fuso Horario e_DTAGMT.
        /// </summary>
        public byte GMTOffset
        {
            get
            {
                return _gmtOffset;
            }
            set
            {
                _gmtOffset = value;
            }
        }

        /// <summary>
        /// Retorna a Função do Evento e_FUNCTIONT.
        /// </summary>
        public byte Function
        {
            get
            {
                return _function;
            }
            set
            {
                _function = value;
            }
        }

        /// <summary>
        /// Retorna a Direção do Evento e_DIRECTION.
        /// </summary>
        public byte Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                _direction = value;
            }
        }

        /// <summary>
        /// Retorna se o equipamento estava online e_ONLINEFLAG.
        /// </summary>
        public byte Online
        {
            get
            {
                return _online;
            }
            set
            {
                _online = value;
            }
        }

        /// <summary>
        /// Retorna o Cartão utilizado no evento e_CARDDTA.
        /// </summary>
        public byte[] CardId
        {
            get
            {
                return _cardID;
            }
            set
            {
                _cardID = value;
            }
        }

        /// <summary>
        /// Retorna o tipo do evento e_PTYPE.
        /// </summary>
        public byte EventType
        {
            get
            {
                return _eventType;
            }
            set
            {
                _eventType = value;
            }
        }

        /// <summary>
        /// Retorna o Nivel de Biometria do evento e_ALERT.
        /// </summary>
        public byte Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
            }
        }

        /// <summary>
        /// Retorna a Faixa de Horario de Crédito de Acesso. e_ACCESSCREDITRANGE.
        /// </summary>
        public byte AccessCreditRange
        {
            get
            {
                return _accessCreditRange;
            }
            set
            {
                _accessCreditRange = value;
            }
        }

        /// <summary>
        /// Retorna a NSR do evento e_CSN.
        /// </summary>
        public byte[] NSR
        {
            get
            {
                return _nsr;
            }
            set
            {
                _nsr = value;
            }
        }

        /// <summary>
        /// Retorna o PIS do evento e_PIS.
        /// </summary>
        public byte[] PIS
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
    }
}
