using System;
using System.Threading;
using ConfiguradorREP.Interfaces;
using Galrenix.Infra.Socket.Interfaces;
using Galrenix.Infra.Socket;

namespace ConfiguradorREP
{
    /// <summary>
    /// Sends a packet and polls for the reply, resending on each timeout until the attempt limit is
    /// reached.
    /// </summary>
    class Comunicador : IComunicador, IDisposable
    {
        #region Propriedades

        private const int QTD_TENTATIVAS_DEFAULT = 8;
        private const int INTERVALO_TENTATIVAS_DEFAULT = 1000;

        public Int32 QtdTentativas { get; set; }
        public Int32 IntervaloTentativas { get; set; }

        #endregion

        #region Globais

        private ISocket _socket;

        private bool _aguardandoResposta;
        private byte[] _resposta = new byte[0];

        #endregion

        #region Construtores

        public Comunicador(ISocket Socket)
        {
            QtdTentativas = QTD_TENTATIVAS_DEFAULT;
            IntervaloTentativas = INTERVALO_TENTATIVAS_DEFAULT;
            _socket = Socket;
            // This handler is removed again in Dispose.
            _socket.OnDadosRecebidos += new EventHandler<DadosRecebidosEventArgs>(_socket_OnDadosRecebidos);
        }

        #endregion

        #region Últimos dados

        /// <summary>
        /// quando um quantidade de bytes chegam ao buffer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _socket_OnDadosRecebidos(object sender, DadosRecebidosEventArgs e)
        {
            // se estiver esperando uma resposta então pega os dados referente ao pacote enviado
            if (!_aguardandoResposta)
                return;

            // Only the first packet that arrives while waiting is kept. Packets that arrive when
            // nothing is expected are ignored.
            _resposta = e.Dados;
            _aguardandoResposta = false;
        }

        #endregion

        #region Enviar

        /// <summary>
        /// Envia os dados para o socket e aguarda pela resposta
        /// </summary>
        /// <param name="DadosEnviados"></param>
        /// <param name="AguardarResposta">Se for colocado falso, então não aguardar a resposta</param>
        /// <returns></returns>
        public byte[] EnviarDados(byte[] DadosEnviados, bool AguardarResposta)
        {
            try
            {
                // The flag is set before the first send, so a reply that arrives quickly is still
                // captured.
                _aguardandoResposta = AguardarResposta;

                QuantidadeTentativas qtdTentativas = new QuantidadeTentativas(QtdTentativas);

                // With the defaults, this means up to 8 sends at 1000 ms each, about 8 s in total
                // before NovaTentativa throws.
                do
                {
                    qtdTentativas.NovaTentativa();

                    if (!_socket.EnviarDados(DadosEnviados))
                        throw new Exception("Erro no envio de dados");

                    EsperarRespostaOuTimeOut();
                    
                } while (_aguardandoResposta);

                // When no reply is awaited, this returns whatever the previous reply was, or an
                // empty array on the first call.
                return _resposta;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Esperar resposta do socket ou TimeOut
        /// </summary>
        private void EsperarRespostaOuTimeOut()
        {
            try
            {
                DateTime horaInicial = DateTime.Now;

                while (_aguardandoResposta)
                {
                    // The loop polls every millisecond until the handler clears the flag or the
                    // interval runs out.
                    Thread.Sleep(1);

                    if (OcorreuTimeOut(horaInicial, IntervaloTentativas))
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Verifica o timeout a partir da hora inicial mais o tempo em milisegundos
        /// </summary>
        /// <param name="HoraInicial"></param>
        /// <param name="QtdMilissegundos">Quantidade de milissegundos para checagem</param>
        /// <returns></returns>
        private bool OcorreuTimeOut(DateTime HoraInicial, long QtdMilissegundos)
        {
            try
            {
                // An interval of zero counts as an immediate timeout, so each attempt sends once
                // without waiting.
                if (QtdMilissegundos == 0)
                    return true;
                else if (DateTime.Now.CompareTo(HoraInicial.AddMilliseconds(QtdMilissegundos)) > 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            try
            {
                // A new delegate for the same method and instance compares equal to the one added,
                // so this removes it.
                _socket.OnDadosRecebidos -= new EventHandler<DadosRecebidosEventArgs>(_socket_OnDadosRecebidos);
                _socket.Dispose();
            }
            catch
            {
            }
        }

        #endregion
    }
}
