/*
 * Holds a single shared TcpClient to the device. Conectar opens it, EnviarRequisicao writes one
 * request packet and reads one reply, and Desconectar closes it. Requests need a successful
 * Conectar first, because the client field is null before that and after Desconectar. Connection
 * failures are turned into return codes, while request failures are raised as typed exceptions.
 */
using System;
using System.IO;
using System.Net.Sockets;
using CYTAFEN.Defs;
using CYTAFEN.Exceptions;
using CYTAFEN.Protocolo;

namespace CYTAFEN.NET
{
    /// <summary>
    /// Conexão TCP com o equipamento em Parametros.EnderecoIP:PortaComunicacao; o TimeOut, em
    /// segundos ("i": sem limite), vale para a conexão e para cada resposta.
    /// </summary>
    static class InterfaceNT
    {
        private static TcpClient cliente;

        /// <summary>
        /// Converts the TimeOut parameter to milliseconds: "30" gives 30000, "0" or a negative
        /// value is raised to 1 second (1000), and "i" gives 0, meaning no limit.
        /// </summary>
        private static int TimeOutMs
        {
            get
            {
                string t = Comunicador.Instance.Parametros.TimeOut;
                return t == "i" ? 0 : Math.Max(1, int.Parse(t)) * 1000;
            }
        }

        public static int Conectar()
        {
            ComunicadorParams p = Comunicador.Instance.Parametros;
            try
            {
                cliente = new TcpClient();
                IAsyncResult r = cliente.BeginConnect(p.EnderecoIP, int.Parse(p.PortaComunicacao), null, null);
                // WaitOne takes -1 for an infinite wait, so the 0 from "i" is mapped to it. If the
                // wait runs out first, the timeout exception goes to the catch below.
                if (!r.AsyncWaitHandle.WaitOne(TimeOutMs == 0 ? -1 : TimeOutMs))
                    throw new TCPTimeoutException();
                cliente.EndConnect(r);
                // For socket timeouts, 0 already means no limit, so the value is used as it is.
                cliente.ReceiveTimeout = TimeOutMs;
                cliente.SendTimeout = TimeOutMs;
                return RetornoDefs.RETORNO_OK;
            }
            catch (Exception ex)
            {
                // Every failure, including the timeout above, is logged with the device's serial,
                // address and port. The client is then closed and the error code is returned
                // instead of throwing.
                Comunicador.Instance.LogEventos.AdicionarExcecao(string.Format("Não foi possível conectar ao equipamento {0} em {1}:{2}.", p.NumeroSerie, p.EnderecoIP, p.PortaComunicacao), ex);
                Desconectar();
                return RetornoDefs.RETORNO_ERRO_ABRIR_PROTOCOLO;
            }
        }

        public static Pacote EnviarRequisicao(Pacote requisicao)
        {
            try
            {
                NetworkStream s = cliente.GetStream();
                byte[] b = requisicao.ToBytes();
                s.Write(b, 0, b.Length);
                Pacote resposta = Pacote.Ler(s);
                // The reply must echo the request command, ignoring the error bit: a request with
                // command 0x21 accepts a reply of 0x21 or 0xA1.
                if ((resposta.Comando & ~Pacote.ERRO) != requisicao.Comando)
                    throw new PacoteInvalidoException();
                if ((resposta.Comando & Pacote.ERRO) == 0)
                    return resposta;
                // The first data byte of an error reply picks the exception. An empty payload, or
                // a code with no case such as 1, becomes PacoteInvalidoException.
                switch (resposta.Dados.Length > 0 ? resposta.Dados[0] : 0)
                {
                    case 2: throw new ComandoInvalidoException();
                    case 3: throw new ParametroInvalidoException();
                    case 4: throw new LoginNaoEfetuadoException();
                    case 5: throw new ErroMRPException();
                    case 6: throw new MTCheiaException();
                    default: throw new PacoteInvalidoException();
                }
            }
            // O Mono informa o tempo limite da leitura como WouldBlock, e não como TimedOut.
            catch (IOException ex) when (ex.InnerException is SocketException se && (se.SocketErrorCode == SocketError.TimedOut || se.SocketErrorCode == SocketError.WouldBlock))
            {
                throw new TCPTimeoutException();
            }
        }

        /// <summary>
        /// Can be called with no open connection, as the catch in Conectar does.
        /// </summary>
        public static void Desconectar()
        {
            if (cliente != null)
                cliente.Close();
            cliente = null;
        }
    }
}
