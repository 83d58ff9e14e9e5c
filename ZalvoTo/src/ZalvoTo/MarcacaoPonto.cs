/*
 * Holds one time-clock punch record: PIS, date, time, event number and NSR, as properties over
 * private fields.
 */
namespace ZalvoTo
{
    class MarcacaoPonto
    {
        private string pis;
        private string data;
        private string hora;
        private int numEvento;
        private long nsr;

        public string PIS
        {
            get => pis;
            // Left-pads with zeros to 12 characters: "123" becomes "000000000123". Longer values
            // stay unchanged.
            set => pis = value.PadLeft(12, '0');
        }
        /// <summary>
        /// Data and Hora are stored as given, without formatting or checks.
        /// </summary>
        public string Data { get => data; set => data = value; }
        public string Hora { get => hora; set => hora = value; }
        public int NumEvento { get => numEvento; set => numEvento = value; }
        public long Nsr { get => nsr; set => nsr = value; }
    }


}
