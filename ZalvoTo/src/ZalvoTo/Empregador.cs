/*
 * Holds an employer's identity and address fields; assigning cpfcnpj also sets tipoIdentificador
 * from the value's length.
 */
namespace ZalvoTo
{
    public class Empregador
    {
        public string cpfcnpj { get { return cpfcnpj_; }
            set
            {
                cpfcnpj_ = value;
                // An 11-character value sets 2; any other length, such as 14, sets 1.
                if(cpfcnpj_.Length == 11) { tipoIdentificador = 2; }
                else { tipoIdentificador = 1; }
            }
                }
        /// <summary>
        /// Stays 1 until cpfcnpj is first assigned.
        /// </summary>
        public int tipoIdentificador = 1;
        string cpfcnpj_ = "";
        public string cei = "000000000000";
        public string razao = "";
        public string endereco = "";
        public string cpf = "";
    }
}
