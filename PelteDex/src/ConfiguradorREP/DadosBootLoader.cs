/*
 * Describes the bootloader image. Its header is read from the start of the array, and its
 * transfers use commands 110, 111 and 112 instead of the application's 120 to 122.
 */
using ConfiguradorREP.Interfaces;

namespace ConfiguradorREP
{
    internal class DadosBootLoader : Dados
    {
        private const short OFFSET = 0;
        private const byte PUT_BOOT_LOADER_CARD = 110;
        private const byte PUT_BOOT_LOADER_CARD_BLOCK = 111;
        private const byte COMMIT_BOOT_LOADER_CARD = 112;

        public DadosBootLoader(byte[] Dados)
            : base(Dados, OFFSET)
        {

        }

        /// <summary>
        /// The setters ignore assignments, so the commands cannot be changed on an instance.
        /// </summary>
        public override byte ComandoInicioDeTransacao
        {
            get
            {
                return PUT_BOOT_LOADER_CARD;
            }
            set { }
        }
        public override byte ComandoEnvioDeBloco
        {
            get
            {
                return PUT_BOOT_LOADER_CARD_BLOCK;
            }
            set { }
        }
        public override byte ComandoFinalDeTransacao
        {
            get
            {
                return COMMIT_BOOT_LOADER_CARD;
            }
            set { }
        }
    }
}
