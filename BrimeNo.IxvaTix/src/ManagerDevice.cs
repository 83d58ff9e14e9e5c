using System;
using System.Text;

namespace BrimeNo.IxvaTix
{
    /// <summary>
    /// Device header followed by a 4-byte IP and six strings, each prefixed by a one-byte length,
    /// in this fixed order: CNPJ, CPF, CEI, RazaoSocial, Local, SerialNumber.
    /// </summary>
    public class ManagerDevice : Device
    {
        //Variáveis Locais
        string _ip;
        byte _cnpjLen;
        String _cnpj;
        byte _cpfLen;
        String _cpf;
        byte _ceiLen;
        String _cei;
        byte _razaoSocialLen;
        String _razaoSocial;
        byte _localLen;
        String _local;
        byte _serialNumberLen;
        String _serialNumber;

        public ManagerDevice()
        {
        }
        /// <summary>
        /// The dispositivo argument is not read. The base constructor has already shifted the
        /// buffer past the header, so dadosDevice[0] is the first IP byte.
        /// </summary>
        public ManagerDevice(Device dispositivo, ref byte[] dadosDevice) : base(ref dadosDevice, true)
        {
            IP = dadosDevice[0] + "." + dadosDevice[1] + "." + dadosDevice[2] + "." + dadosDevice[3];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 4);

            CNPJLen = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            // A length byte of 0 gives "", which matches the "not registered" case in the property
            // docs.
            CNPJ = Encoding.Default.GetString(dadosDevice, 0, CNPJLen);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, CNPJLen);

            CPFLen = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            CPF = Encoding.Default.GetString(dadosDevice, 0, CPFLen);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, CPFLen);

            CEILen = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            CEI = Encoding.Default.GetString(dadosDevice, 0, CEILen);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, CEILen);

            RazaoSocialLen = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            RazaoSocial = Encoding.Default.GetString(dadosDevice, 0, RazaoSocialLen);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, RazaoSocialLen);

            LocalLen = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            Local = Encoding.Default.GetString(dadosDevice, 0, LocalLen);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, LocalLen);

            SerialNumberLen = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);
            SerialNumber = Encoding.Default.GetString(dadosDevice, 0, SerialNumberLen);
            // After the last field the buffer is left on the next byte after this record, for the
            // caller to go on reading.
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, SerialNumberLen);
        }

        /// <summary>
        /// Retorna o IP do equipamento.
        /// </summary>
        public string IP
        {
            get
            {
                return _ip;
            }
            set
            {
                _ip = value;
            }
        }

        /// <summary>
        /// Retorna o Tamanho do CNPJ do Equipamento ou 0 se
        /// ele não tiver um CNPJ cadastrado.
        /// </summary>
        public byte CNPJLen
        {
            get
            {
                return _cnpjLen;
            }
            set
            {
                _cnpjLen = value;
            }
        }

        /// <summary>
        /// Retorna o CNPJ do Equipamento ou "" se
        /// ele não tiver um CNPJ cadastrado.
        /// </summary>
        public String CNPJ
        {
            get
            {
                return _cnpj;
            }
            set
            {
                _cnpj = value;
            }
        }

        /// <summary>
        /// Retorna o Tamanho do CPF do Equipamento ou 0 se
        /// ele não tiver um CPF cadastrado.
        /// </summary>
        public byte CPFLen
        {
            get
            {
                return _cpfLen;
            }
            set
            {
                _cpfLen = value;
            }
        }

        /// <summary>
        /// Retorna o CPF do Equipamento ou "" se
        /// ele não tiver um CPF cadastrado.
        /// </summary>
        public String CPF
        {
            get
            {
                return _cpf;
            }
            set
            {
                _cpf = value;
            }
        }

        /// <summary>
        /// Retorna o Tamanho do CEI do Equipamento ou 0 se
        /// ele não tiver um CEI cadastrado.
        /// </summary>
        public byte CEILen
        {
            get
            {
                return _ceiLen;
            }
            set
            {
                _ceiLen = value;
            }
        }

        /// <summary>
        /// Retorna a CEI do Equipamento ou "" se
        /// ele não tiver um CEI cadastrado.
        /// </summary>
        public String CEI
        {
            get
            {
                return _cei;
            }
            set
            {
                _cei = value;
            }
        }

        /// <summary>
        /// Retorna o tamanho da Razão Social do Equipamento ou 0 se
        /// ele não tiver uma razão social configurado.
        /// </summary>
        public byte RazaoSocialLen
        {
            get
            {
                return _razaoSocialLen;
            }
            set
            {
                _razaoSocialLen = value;
            }
        }

        /// <summary>
        /// Retorna a Razão Social do Equipamento ou "" se
        /// ele não tiver uma razão social configurado.
        /// </summary>
        public String RazaoSocial
        {
            get
            {
                return _razaoSocial;
            }
            set
            {
                _razaoSocial = value;
            }
        }

        /// <summary>
        /// Retorna o Tamanho da Localedidade Do Equipamento ou 0 se
        /// ele não tiver uma localidade configurado.
        /// </summary>
        public byte LocalLen
        {
            get
            {
                return _localLen;
            }
            set
            {
                _localLen = value;
            }
        }

        /// <summary>
        /// Retorna a Localidade do Equipamento ou "" se
        /// ele não tiver uma localidade configurado.
        /// </summary>
        public String Local
        {
            get
            {
                return _local;
            }
            set
            {
                _local = value;
            }
        }

        /// <summary>
        /// Retorna o Tamanho do Número de Série do Equipamento ou 0 se
        /// ele não tiver um número cadastrado.
        /// </summary>
        public byte SerialNumberLen
        {
            get
            {
                return _serialNumberLen;
            }
            set
            {
                _serialNumberLen = value;
            }
        }

        /// <summary>
        /// Retorna o Número de Série do Equipamento ou "" se
        /// ele não tiver um número de série cadastrado.
        /// </summary>
        public String SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                _serialNumber = value;
            }
        }
    }
}
