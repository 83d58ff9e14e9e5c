/*
 * Describes the application image. Its header is read 768 bytes into the array, and its transfers
 * use command 120 to start, 121 for each block and 122 to commit.
 */
using ConfiguradorREP.Interfaces;

namespace ConfiguradorREP
{
    internal class DadosApp : Dados
        {
            private const short OFFSET = 768; // app esta depois do bootloader
            private const byte PUT_APP_CARD = 120;
            private const byte PUT_APP_CARD_BLOCK = 121;
            private const byte COMMIT_APP_CARD = 122;

            public DadosApp(byte[] Dados)
                : base(Dados, OFFSET)
            {

            }

            /// <summary>
            /// The setters ignore assignments, so each image type always reports its own fixed
            /// command bytes.
            /// </summary>
            public override byte ComandoInicioDeTransacao
            {
                get
                {
                    return PUT_APP_CARD;
                }
                set { }
            }
            public override byte ComandoEnvioDeBloco
            {
                get
                {
                    return PUT_APP_CARD_BLOCK;
                }
                set { }
            }
            public override byte ComandoFinalDeTransacao
            {
                get
                {
                    return COMMIT_APP_CARD;
                }
                set { }
            }
        }
}
