/*
 * Sends datagrams to one configured host and port, and reports datagrams that arrive on its local
 * socket. The constructor binds a UdpClient to all local interfaces on a port the OS picks. It
 * then starts an asynchronous receive loop whose callback re-arms itself, unpacks each payload
 * with the current formatter and raises OnDadosRecebidos with the sender's IP and port.
 * EnviarDados packs data with the same formatter and sends it through the same client, so both
 * directions share _clientUDP and _formatadorPacotes. Dispose closes the client, which ends the
 * loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Galrenix.Infra.Socket.Interfaces;
using Galrenix.Infra.Socket.NullObjects;

namespace Galrenix.Infra.Socket
{
    internal class SocketUDP : ISocket
    {
        public event EventHandler<DadosRecebidosEventArgs> OnDadosRecebidos;
        private int _porta;
        private string _ip = String.Empty;

        /// <summary>
        /// Starts as a null-object formatter, so sending and receiving have a formatter to call
        /// before one is configured.
        /// </summary>
        private IFormatadorPacotes _formatadorPacotes = new NullObjectFormatadorPacotes();

        /// <summary>
        /// Shared by the receive loop and EnviarDados; Dispose closes it and sets it to null.
        /// </summary>
        private UdpClient _clientUDP = null;

        public SocketUDP(string IP, int Porta)
        {
            Construtor(IP, Porta);
        }

        private void Construtor(string IP, int Porta)
        {
            _ip = IP;
            _porta = Porta;

            // Port 0 lets the OS choose a free local port, and Any accepts datagrams on every
            // local interface.
            IPEndPoint objEndPointIP = new IPEndPoint(System.Net.IPAddress.Any, 0);

            _clientUDP = new UdpClient(objEndPointIP);

            // The state travels through AsyncState so the callback gets the client and endpoint it
            // was started with.
            UdpState state = new UdpState();
            state.endPointIP = objEndPointIP;
            state.clientUDP = _clientUDP;

            _clientUDP.BeginReceive(ReceberPacotesCallback, state);
        }

        /// <summary>
        /// Completes one receive and re-arms the next receive before handling the data, then
        /// unpacks the data and raises the event. Every exception is caught here, so once the
        /// client is closed the failed EndReceive ends the loop without reaching the caller.
        /// </summary>
        private void ReceberPacotesCallback(IAsyncResult ar)
        {
            try
            {
                UdpState state = (UdpState)ar.AsyncState;
                UdpClient clientUdp = state.clientUDP;
                IPEndPoint endPointIP = state.endPointIP;

                try
                {
                    // EndReceive replaces endPointIP with the sender's address and port;
                    // state.endPointIP keeps the local endpoint for the next round.
                    byte[] receiveBytes = clientUdp.EndReceive(ar, ref endPointIP);

                    string ipOrigem = endPointIP.Address.ToString();
                    int portaOrigem = endPointIP.Port;

                    try
                    {
                        // Re-arming before the handler runs keeps datagrams being read even if
                        // unpacking or a subscriber throws.
                        clientUdp.BeginReceive(ReceberPacotesCallback, state);
                    }
                    catch { }

                    try
                    {
                        // With no subscribers the datagram is dropped without being unpacked.
                        if (OnDadosRecebidos != null)
                        {
                            //desempacota o pacote recebido
                            byte[] bufferDesempacotado = _formatadorPacotes.DesempacotarDados(receiveBytes);

                            // Subscribers run on the asynchronous callback's thread, not on the
                            // thread that created the socket.
                            OnDadosRecebidos(this, new DadosRecebidosEventArgs(ipOrigem, portaOrigem, bufferDesempacotado));
                        }
                    }
                    catch { }
                }
                catch (SocketException)
                {
                    // A failed receive, such as the reset reported after a send to a closed port,
                    // does not stop the replies that come later.
                    try
                    {
                        clientUdp.BeginReceive(ReceberPacotesCallback, state);
                    }
                    catch { }
                }
                catch { }
            }
            catch { }
        }

        /// <summary>
        /// Replaces the formatter used by both EnviarDados and the receive callback, from the next
        /// datagram on.
        /// </summary>
        public void ConfigurarFormatadorDePacotes(IFormatadorPacotes FormatadorDePacotes)
        {
            _formatadorPacotes = FormatadorDePacotes;
        }

        /// <summary>
        /// Resolves the host on every call, packs the bytes, connects to the target and sends one
        /// datagram. It returns true on success; any failure propagates to the caller instead of
        /// yielding false.
        /// </summary>
        public bool EnviarDados(byte[] Dados)
        {
            try
            {
                IPAddress oIP = Tools.BuscarIpPeloHost(_ip);
                IPEndPoint endPointIP = new IPEndPoint(oIP, _porta);

                byte[] buffer = _formatadorPacotes.EmpacotarDados(Dados);

                // Connect sets the default remote endpoint for Send, and UdpClient then discards
                // datagrams arriving from any other address.
                _clientUDP.Connect(endPointIP);
                _clientUDP.Send(buffer, buffer.Length);

                return true;
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Closing makes the pending receive fail inside the callback, which stops re-arming. A
        /// second call throws on the null client, and that exception is caught.
        /// </summary>
        public void Dispose()
        {
            //limpar o socket...
            try
            {
                _clientUDP.Close();
                _clientUDP = null;
            }
            catch { }
        }
    }

    /// <summary>
    /// Carries the client and its local endpoint from BeginReceive to the callback.
    /// </summary>
    internal class UdpState
    {
        public UdpClient clientUDP;
        public IPEndPoint endPointIP;
    }
}
