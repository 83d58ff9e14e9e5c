/*
 * Key strings for extended properties; each constant's value equals its own name. Seven of the
 * nine keys have a default in PropExtDefaultValues.
 */
namespace BrimeNo.IxvaTix
{
    public struct PropExtNames
    {
        public const string TIPO = "TIPO";
        public const string CHAVE = "CHAVE";
        public const string SENHACOMUNIC = "SENHACOMUNIC";
        public const string SENHABIO = "SENHABIO";
        public const string SENHARELOGIO = "SENHARELOGIO";
        public const string FORMATOCARTAO = "FORMATOCARTAO";
        public const string PORTA = "PORTA";
        public const string EMPREGADORID = "EMPREGADORID";
        public const string EMPREGADORDESC = "EMPREGADORDESC";
    }
}
