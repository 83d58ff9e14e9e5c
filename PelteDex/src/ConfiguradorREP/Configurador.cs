/*
 * Drives a REP device through one-byte request commands sent over an IComunicador: it reads code,
 * version and revision of the boot loader and application (on the device and on the card), tells
 * the device to write its boot loader or reboot, and uploads data in three phases: open a
 * transaction with the block count, send fixed 512-byte blocks, then commit with a two-byte XOR
 * value. All exchanges go through EnviarReceberDados, which turns any failure into false. Results
 * of reads land in the public properties, so callers check the bool before reading them.
 */
using System;
using System.Text;
using System.Net.Sockets;
using Galrenix.Infra.Socket.Interfaces;
using Galrenix.Infra.Socket;
using ConfiguradorREP.Interfaces;

namespace ConfiguradorREP
{
    /// <summary>
    /// Classe responsavel pela Atualização do REP
    /// </summary>
    class Configurador : IDisposable
    {
        #region Comandos e tamanhos esperados de resposta

        private const byte GET_BOOT_LOADER_INFO = 100;
        private const byte GET_APP_INFO = 101;
        private const byte GET_BOOT_LOADER_INFO_CARD = 102;
        private const byte GET_APP_INFO_CARD = 103;
        private const byte WRITE_BOOT_LOADER = 104;
        private const byte REBOOT_FLEX = 105;
        
        private const byte PUT_BOOT_LOADER_CARD = 110;
        private const byte PUT_BOOT_LOADER_CARD_BLOCK = 111;
        private const byte COMMIT_BOOT_LOADER_CARD = 112;

        private const byte PUT_APP_CARD = 120;
        private const byte PUT_APP_CARD_BLOCK = 121;
        private const byte COMMIT_APP_CARD = 122;

        /// <summary>
        /// Reply sizes: a read returns four bytes (status, code, version, revision), a write
        /// returns only the status byte, and zero means the sender does not wait for a reply.
        /// </summary>
        private const int TAM_DADOS_RECEBIDOS_GET_DATA = 4;
        private const int TAM_DADOS_RECEBIDOS_PUT_DATA = 1;
        private const int TAM_SEM_RESPOSTA = 0;

        private const byte OK = 0x00;

        private const int POS_STATUS = 0;
        private const int POS_INFO_CODIGO = 1;
        private const int POS_INFO_VERSAO = 2;
        private const int POS_INFO_REVISAO = 3;

        #endregion

        #region Códigos Programas

        private const int BOOTLOADER_APP_CODE = 0x00;
        private const int GIGA_REP_APP_CODE = 0x01;
        private const int REP_APP_CODE = 100;
        private const int REP_APP_BIO_CODE = 101;
        private const int REP_APP_ATHOS_CODE = 110;
        private const int REP_APP_ATHOS_BIO_CODE = 111;

        #endregion

        #region Propriedades

        public IComunicador Comunicador;

        /// <summary>
        /// These stay 0 until the matching read succeeds. A failed read leaves the values from an
        /// earlier read untouched.
        /// </summary>
        public Int32 CodigoApp { get; private set; }
        public Int32 VersaoApp { get; private set; }
        public Int32 RevisaoApp { get; private set; }
        public Int32 CodigoBootLoader { get; private set; }
        public Int32 VersaoBootLoader { get; private set; }
        public Int32 RevisaoBootLoader { get; private set; }

        public Int32 CodigoAppNoCartao { get; private set; }
        public Int32 VersaoAppNoCartao { get; private set; }
        public Int32 RevisaoAppNoCartao { get; private set; }
        public Int32 CodigoBootLoaderNoCartao { get; private set; }
        public Int32 VersaoBootLoaderNoCartao { get; private set; }
        public Int32 RevisaoBootLoaderNoCartao { get; private set; }

        #endregion

        #region Construtores

        public Configurador(String IP, Int32 Porta)
        {
            // The UDP socket gets the packet formatter before Comunicador subscribes to its
            // received-data event.
            SocketUDP socket = new SocketUDP(IP, Porta);
            socket.ConfigurarFormatadorDePacotes(new FormatadorPacotesREPServices());
            Comunicador = new Comunicador(socket);
        }

        /// <summary>
        /// Dispose also disposes this communicator, so the Configurador takes ownership of it.
        /// </summary>
        public Configurador(IComunicador Comunicador)
        {
            this.Comunicador = Comunicador;
        }

        #endregion

        #region Enviar e receber pacotes

        /// <summary>
        /// Envia os pacotes com o método Send e aguarda a resposta no DadosRecebidos
        /// </summary>
        /// <param name="DadosParaEnvio">Dados para serem enviados</param>
        /// <param name="DadosRecebidos">Dados que serão recebidos</param>
        /// <param name="TamRespostaEsperada">Tamanho esperado pelos dados recebidos</param>
        private Boolean EnviarReceberDados(byte[] DadosParaEnvio, ref byte[] DadosRecebidos, int TamRespostaEsperada)
        {
            try
            {
                // With the default Comunicador, a silent device gets the packet resent up to
                // QtdTentativas times (8), each waiting IntervaloTentativas (1000 ms). After about
                // 8 seconds the retry counter throws, and the catch below turns that into false.
                DadosRecebidos = Comunicador.EnviarDados(DadosParaEnvio, TamRespostaEsperada > 0);

                // A reply is accepted only if its length is exactly the expected size and its
                // first byte is OK. For example, a 3-byte reply to a read fails even when its
                // status is 0x00.
                if (TamRespostaEsperada > 0)
                {
                    // é esperado uma resposta, então
                    // verificar se a resposta está contando somente com o tamanho esperado
                    if (DadosRecebidos.Length != TamRespostaEsperada)
                        return false;

                    // verificar se o retorno está com o status ok
                    if (DadosRecebidos[POS_STATUS] != OK)
                        return false;
                }

                return true;
            }
            catch (Exception)
            {
                // Send errors, exhausted retries and index errors all collapse into false, so
                // callers cannot tell them apart.
                return false;
            }
        }

        #endregion

        #region Ler Configuração aplicativo, bootloader e no cartão

        public bool LerConfiguracaoBootLoader()
        {
            byte[] dadosRecebidos = new byte[0];
            // The request is the single byte 100, the same value as GET_BOOT_LOADER_INFO.
            byte[] dadosParaEnvio = new byte[] { REP_APP_CODE };
            if (!EnviarReceberDados(dadosParaEnvio, ref dadosRecebidos, TAM_DADOS_RECEBIDOS_GET_DATA))
                return false;

            // For example, the reply { 0x00, 0x02, 0x03, 0x07 } gives code 2, version 3 and
            // revision 7. Byte 0 was already checked as the status.
            CodigoBootLoader = dadosRecebidos[POS_INFO_CODIGO];
            VersaoBootLoader = dadosRecebidos[POS_INFO_VERSAO];
            RevisaoBootLoader = dadosRecebidos[POS_INFO_REVISAO];

            return true;
        }

        public bool LerConfiguracaoApp()
        {
            byte[] dadosRecebidos = new byte[0];
            // The request is the single byte 101, the same value as GET_APP_INFO.
            byte[] dadosParaEnvio = new byte[] { REP_APP_BIO_CODE };
            if (!EnviarReceberDados(dadosParaEnvio, ref dadosRecebidos, TAM_DADOS_RECEBIDOS_GET_DATA))
                return false;

            CodigoApp = dadosRecebidos[POS_INFO_CODIGO];
            VersaoApp = dadosRecebidos[POS_INFO_VERSAO];
            RevisaoApp = dadosRecebidos[POS_INFO_REVISAO];

            return true;
        }

        public bool LerConfiguracaoBootLoaderNoCartao()
        {
            byte[] dadosRecebidos = new byte[0];
            byte[] dadosParaEnvio = new byte[] { GET_BOOT_LOADER_INFO_CARD };
            if (!EnviarReceberDados(dadosParaEnvio, ref dadosRecebidos, TAM_DADOS_RECEBIDOS_GET_DATA))
                return false;

            CodigoBootLoaderNoCartao = dadosRecebidos[POS_INFO_CODIGO];
            VersaoBootLoaderNoCartao = dadosRecebidos[POS_INFO_VERSAO];
            RevisaoBootLoaderNoCartao = dadosRecebidos[POS_INFO_REVISAO];

            return true;
        }

        public bool LerConfiguracaoAppNoCartao()
        {
            byte[] dadosRecebidos = new byte[0];
            byte[] dadosParaEnvio = new byte[] { GET_APP_INFO_CARD };
            if (!EnviarReceberDados(dadosParaEnvio, ref dadosRecebidos, TAM_DADOS_RECEBIDOS_GET_DATA))
                return false;

            CodigoAppNoCartao = dadosRecebidos[POS_INFO_CODIGO];
            VersaoAppNoCartao = dadosRecebidos[POS_INFO_VERSAO];
            RevisaoAppNoCartao = dadosRecebidos[POS_INFO_REVISAO];

            return true;
        }

        #endregion

        #region Comandos

        /// <summary>
        /// Escreve o bootloader do cartão
        /// </summary>
        /// <returns></returns>
        public Boolean EscreverBootLoader()
        {
            byte[] dadosRecebidos = new byte[0];
            byte[] dadosParaEnvio = new byte[] { WRITE_BOOT_LOADER };
            // Success here only means the device answered with one byte whose status is OK.
            if (!EnviarReceberDados(dadosParaEnvio, ref dadosRecebidos, TAM_DADOS_RECEBIDOS_PUT_DATA))
                return false;

            return true;
        }

        /// <summary>
        /// Comando para reiniciar o REP
        /// </summary>
        /// <returns></returns>
        public Boolean Reiniciar()
        {
            byte[] dadosRecebidos = new byte[0];
            byte[] dadosParaEnvio = new byte[] { REBOOT_FLEX };
            // No reply is awaited, so this returns true as soon as the packet is sent without an
            // exception.
            if (!EnviarReceberDados(dadosParaEnvio, ref dadosRecebidos, TAM_SEM_RESPOSTA))
                return false;

            return true;
        }

        /// <summary>
        /// Faz o envio de dados para o REP
        /// </summary>
        /// <param name="Dados"></param>
        /// <returns></returns>
        public Boolean EnviarDados(IDados Dados)
        {
            try
            {
                // The order matters: the device must accept the opening packet with the block
                // count before any block is sent. The first refused step stops the whole upload.
                if (!AbrirTransacaoDeEnvioDeDados(Dados))
                    return false;

                // Blocks are numbered from 0 to QtdBlocos - 1 and sent in ascending order.
                for (Int16 i = 0; i < Dados.QtdBlocos; i++)
                {
                    if (!EnviarBlocosDoDados(i, Dados))
                        return false;
                }

                // The upload's result is the commit's result.
                return FinalizarEnvioDoDados(Dados);
            }
            catch
            {
                // Exceptions thrown by IDados itself propagate, because they happen outside the
                // try in EnviarReceberDados.
                throw;
            }
        }

        #region Funções usadas no enviar dados

        private bool AbrirTransacaoDeEnvioDeDados(IDados Dados)
        {
            byte[] dadosRecebidos = new byte[0];
            // The block count fills bytes 7 and 8 from the first two bytes of BitConverter, which
            // follow the machine's byte order. On little-endian hardware, 300 blocks (0x012C)
            // gives byte 7 = 0x2C and byte 8 = 0x01.
            byte[] dadosParaEnvio = new byte[] { Dados.ComandoInicioDeTransacao, Dados.Codigo, Dados.Versao, Dados.Revisao, 0x00, 0x00, 0x00, 0x00, 0x00 };
            // Os bytes serão:
            // 0 - comando para o REP começar a receber dados
            // 1 - Novo programa REP
            // 2 - versão
            // 3 - revisão
            // 4 a 6 - campos reservados
            // 7 e 8 - quantidade de blocos

            // adicionar a quantidade de blocos
            Array.Copy(BitConverter.GetBytes(Dados.QtdBlocos), 0, dadosParaEnvio, 7, 2);

            if (!EnviarReceberDados(dadosParaEnvio, ref dadosRecebidos, TAM_DADOS_RECEBIDOS_PUT_DATA))
                return false;

            return true;
        }

        private bool EnviarBlocosDoDados(Int16 QualBloco, IDados Dados)
        {
            byte[] dadosRecebidos = new byte[0];
            // The packet is 515 bytes: byte 0 is the block command, bytes 1-2 are the block index,
            // and bytes 3-514 are the data. Block 2 gives bytes 1-2 = 0x02, 0x00 on little-endian
            // hardware.
            byte[] dadosParaEnvio = new byte[1 + 2 + 512]; // 512 bytes + com o comando para o REP começar a receber dados + 2 bytes de controle do bloco

            dadosParaEnvio[0] = Dados.ComandoEnvioDeBloco;
            Array.Copy(BitConverter.GetBytes(QualBloco), 0, dadosParaEnvio, 1, 2);
            // PegarBloco must return at least 512 bytes. Array.Copy throws on a shorter block, and
            // only the first 512 bytes of a longer one are sent.
            Array.Copy(Dados.PegarBloco(QualBloco), 0, dadosParaEnvio, 3, 512);

            if (!EnviarReceberDados(dadosParaEnvio, ref dadosRecebidos, TAM_DADOS_RECEBIDOS_PUT_DATA))
                return false;

            return true;
        }

        private bool FinalizarEnvioDoDados(IDados Dados)
        {
            byte[] dadosRecebidos = new byte[0];
            // The commit packet is 3 bytes: the final command followed by the first two
            // BitConverter bytes of Dados.XOR.
            byte[] dadosParaEnvio = new byte[3];
            dadosParaEnvio[0] = Dados.ComandoFinalDeTransacao;

            // adiciona o XOR ao comando para o REP finalizar a transação
            Array.Copy(BitConverter.GetBytes(Dados.XOR), 0, dadosParaEnvio, 1, 2);

            if (!EnviarReceberDados(dadosParaEnvio, ref dadosRecebidos, TAM_DADOS_RECEBIDOS_PUT_DATA))
                return false;

            return true;
        }

        #endregion

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            try
            {
                // The null check covers a null communicator passed to the injecting constructor or
                // assigned to the public field. Any error raised while disposing is swallowed.
                if (Comunicador != null)
                {
                    Comunicador.Dispose();
                }
            }
            catch
            {
            }
        }

        #endregion
    }
}
