/*
 * Parses a manager device record after the shared Device header. Four raw bytes become the IP
 * text. Six strings follow, each preceded by a one-byte length, in the order CNPJ, CPF, CEI,
 * RazaoSocial, Local and SerialNumber. Each length is stored in its Len property before the text
 * is decoded with the platform default encoding. Every read is followed by a shift of the ref
 * buffer, so the caller gets it back advanced past the whole record. The one-byte prefix caps each
 * string at 255 bytes.
 */
using System;
using System.Text;

namespace BrimeNo.IxvaTix
{
    public class ManagerDevice : Device
    {
        private String _ip = null;
        private Byte _cnpjLen = 0;
        private String _cnpj = null;
        private Byte _cpfLen = 0;
        private String _cpf = null;
        private Byte _ceiLen = 0;
        private String _cei = null;
        private Byte _razaoSocialLen = 0;
        private String _razaoSocial = null;
        private Byte _localLen = 0;
        private String _local = null;
        private Byte _serialNumberLen = 0;
        private String _serialNumber = null;


        public ManagerDevice() { }

        public ManagerDevice(Device dispositivo, ref Byte[] dadosDevice) :
            base(ref dadosDevice, true)
        {
            // Each byte is written as its decimal value and the four are joined with dots in
            // buffer order, with no reversal.
            this.IP = dadosDevice[0] + "." + dadosDevice[1] + "." + dadosDevice[2] + "." + dadosDevice[3].ToString();
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 4);

            // A prefix of 0 yields an empty string and consumes only the prefix byte. If fewer
            // bytes remain than the prefix states, GetString throws.
            this.CNPJLen = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            // The decode reads exactly CNPJLen bytes, so the shift after it must use the same
            // length to land on the next prefix.
            this.CNPJ = Encoding.Default.GetString(dadosDevice, 0, this.CNPJLen);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, this.CNPJLen);

            this.CPFLen = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            this.CPF = Encoding.Default.GetString(dadosDevice, 0, this.CPFLen);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, this.CPFLen);

            this.CEILen = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            this.CEI = Encoding.Default.GetString(dadosDevice, 0, this.CEILen);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, this.CEILen);

            this.RazaoSocialLen = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            this.RazaoSocial = Encoding.Default.GetString(dadosDevice, 0, this.RazaoSocialLen);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, this.RazaoSocialLen);

            this.LocalLen = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            this.Local = Encoding.Default.GetString(dadosDevice, 0, this.LocalLen);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, this.LocalLen);

            this.SerialNumberLen = dadosDevice[0];
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, 1);

            // SerialNumber is the last field; after its shift, the buffer starts at the byte after
            // the record.
            this.SerialNumber = Encoding.Default.GetString(dadosDevice, 0, this.SerialNumberLen);
            Ferramentas.DeslocaBufferResposta(ref dadosDevice, this.SerialNumberLen);
        }



        /// <summary>
        /// This is dotted decimal text built from the four buffer bytes, not a parsed address type.
        /// </summary>
        public String IP
        {
            get { return _ip; }
            set { _ip = value; }
        }

        public Byte CNPJLen
        {
            get { return _cnpjLen; }
            set { _cnpjLen = value; }
        }

        public String CNPJ
        {
            get { return _cnpj; }
            set { _cnpj = value; }
        }

        public Byte CPFLen
        {
            get { return _cpfLen; }
            set { _cpfLen = value; }
        }

        public String CPF
        {
            get { return _cpf; }
            set { _cpf = value; }
        }

        public Byte CEILen
        {
            get { return _ceiLen; }
            set { _ceiLen = value; }
        }

        public String CEI
        {
            get { return _cei; }
            set { _cei = value; }
        }

        public Byte RazaoSocialLen
        {
            get { return _razaoSocialLen; }
            set { _razaoSocialLen = value; }
        }

        public String RazaoSocial
        {
            get { return _razaoSocial; }
            set { _razaoSocial = value; }
        }

        public Byte LocalLen
        {
            get { return _localLen; }
            set { _localLen = value; }
        }

        public String Local
        {
            get { return _local; }
            set { _local = value; }
        }

        public Byte SerialNumberLen
        {
            get { return _serialNumberLen; }
            set { _serialNumberLen = value; }
        }

        public String SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }


    }
}
