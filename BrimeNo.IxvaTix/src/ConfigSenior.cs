/*
 * Holds interface settings as plain properties, with no checks and no defaults beyond the field
 * defaults of false, null and 0.
 */
namespace BrimeNo.IxvaTix
{
    public class ConfigSenior
    {
        private bool _habilitaInterface;
        /// <summary>
        /// Kept exactly as set and null until assigned, so readers must handle null.
        /// </summary>
        private string _caminhoCer;
        private bool _envioAutomaticoEventos;
        private string _ip;
        /// <summary>
        /// Any int is accepted, including values outside 0 to 65535 and the unset value 0.
        /// </summary>
        private int _port;
        private int _driverId;
        private bool _geracaoLogsHabilitado;

        public bool HabilitaInterface
        {
            get { return _habilitaInterface; }
            set { _habilitaInterface = value; }
        }

        public string CaminhoCer
        {
            get { return _caminhoCer; }
            set { _caminhoCer = value; }
        }

        public bool EnvioAutomaticoEventos
        {
            get { return _envioAutomaticoEventos; }
            set { _envioAutomaticoEventos = value; }
        }

        public string IP
        {
            get { return _ip; }
            set { _ip = value; }
        }
        
        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        public int DriverId
        {
            get { return _driverId; }
            set { _driverId = value; }
        }

        /// <summary>
        /// Only stored here; this class itself writes no logs.
        /// </summary>
        public bool GeracaoLogsHabilitado
        {
            get { return _geracaoLogsHabilitado; }
            set { _geracaoLogsHabilitado = value; }
        }

    }
}
