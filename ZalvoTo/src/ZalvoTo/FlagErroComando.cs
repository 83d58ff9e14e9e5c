/*
 * Holds a single int result code and turns it into a Portuguese message. The parameterless
 * constructor leaves the code at 0, which falls to the default branch and reads as "Erro do
 * equipamento 0x00.".
 */
namespace ZalvoTo
{
    /// <summary>
    /// Resultado de um comando: o flag do relógio (84 concluído, 69 continuar) ou um código do
    /// próprio driver (1, 150, 200, 201, 202, 500).
    /// </summary>
    public class FlagErroComando
    {
        private int erro;

        public FlagErroComando()
        {
        }

        public FlagErroComando(int erro)
        {
            this.erro = erro;
        }

        public void setErro(int erro)
        {
            this.erro = erro;
        }

        public int getErro()
        {
            return erro;
        }

        public string getMensagem()
        {
            switch (erro)
            {
                case 84: return "Comando concluído.";
                case 69: return "Continuar.";
                case 1: return "Erro de checksum.";
                case 150: return "Sem resposta do equipamento.";
                case 200: return "Tamanho de dados inválido.";
                case 201: return "Comando inválido ou resposta incompleta.";
                case 202: return "Exceção.";
                case 500: return "NSR repetido.";
                // X2 uses at least two hex digits: 7 gives "0x07" and 300 gives "0x12C".
                default: return "Erro do equipamento 0x" + erro.ToString("X2") + ".";
            }
        }
    }
}
