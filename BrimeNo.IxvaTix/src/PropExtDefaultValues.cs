/*
 * Fallback values for the keys in PropExtNames; EMPREGADORID and EMPREGADORDESC have none here.
 */
namespace BrimeNo.IxvaTix
{
    public struct PropExtDefaultValues
    {
        public const byte TIPO = 1;
        public const string CHAVE = "**AUTENTICACAO**";
        public const string SENHACOMUNIC = "123456";
        public const string SENHABIO = "123456";
        public const string SENHARELOGIO = "123456";
        public const byte FORMATOCARTAO = 0;
        public const int PORTA = 51000;
    }
}
