/*
 * Sends one request to a device over UDP and returns the checked reply payload.
 * EmpacotarEnviarDados frames the payload with a random transaction byte and a scrambled password,
 * and lengthens the timeout for a few slow commands. EnviarPacote then resolves the host and
 * repeats send-and-wait with a new socket on each attempt, until a reply arrives or the attempts
 * run out. The reply's delimiters, declared length and additive checksum are checked before its
 * payload is copied out. Outgoing frames carry 12 framing bytes; replies carry 8 and have no
 * password field.
 */
using System;
using System.Linq;
using System.Text;

using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace PelteDex
{
    internal class sockUDP
    {
        private const int DLE = 10;
        private const int SOH = 1;
        private const int STX = 2;
        private const int ETX = 3;

        /// <summary>
        /// The defaults are 2000 ms per attempt and 4 attempts. Passing exactly these values lets
        /// AjustarTimeOuts substitute its longer budget, while EnviarPacote falls back to the
        /// instance properties only for zero or negative arguments.
        /// </summary>
        private const int TIMEOUT_INTERVALO_PADRAO = 2000;
        private const int TIMEOUT_QTD_TENTATIVAS_PADRAO = 4;

        private cLogDiario _log;

        public int TimeoutIntervalo
        {
            get { return _timeoutIntervalo; }
            set { _timeoutIntervalo = value;  }
        }
        public int TimeoutQtdTentativas
        {
            get { return _timeoutQtdTentativas; }
            set { _timeoutQtdTentativas = value; }
        }

        private int _timeoutIntervalo = TIMEOUT_INTERVALO_PADRAO;
        private int _timeoutQtdTentativas = TIMEOUT_QTD_TENTATIVAS_PADRAO;

        public sockUDP(cLogDiario log)
        {
            _log = log;
        }

        /// <summary>
        /// Transacao receives the random byte from index 2 of the outgoing frame, and DadosResposta
        /// receives the reply payload. Failures come out as exceptions, so a normal return is true.
        /// </summary>
        public bool EmpacotarEnviarDados(string IP, int Porta, byte[] Dados, int Senha, ref byte Transacao, ref byte[] DadosResposta, int TimeoutIntervalo, int TimeoutQtdTentativas)
        {
            try
            {
                byte[] dadosEmpacotados = null;
                byte[] pacoteResposta = null;

                EmpacotarDados(Dados, Senha, ref dadosEmpacotados);
                Transacao = dadosEmpacotados[2];

                // The timeout arguments are passed by ref so that the adjusted values reach
                // EnviarPacote.
                AjustarTimeOuts(dadosEmpacotados, ref TimeoutIntervalo, ref TimeoutQtdTentativas);

                // Index 9 is the first payload byte, which is the command code.
                byte comandoEnviado = dadosEmpacotados[9];

                EnviarPacote(IP, Porta, dadosEmpacotados, ref pacoteResposta, TimeoutIntervalo, TimeoutQtdTentativas);

                return DesempacotarDados(pacoteResposta, ref DadosResposta);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void AjustarTimeOuts(byte[] PacoteDeEnvio, ref int TimeoutIntervalo, ref int TimeoutQtdTentativas)
        {
            // caso tenham sido informados valores diferentes do padrão, mantém os informados
            if (!TimeoutIntervalo.Equals(TIMEOUT_INTERVALO_PADRAO) || !TimeoutQtdTentativas.Equals(TIMEOUT_QTD_TENTATIVAS_PADRAO))
                return;

            // The command is the first payload byte, which sits at index 9 after the 9 header
            // bytes.
            byte cmd = PacoteDeEnvio[9];

            // esses comandos demoram mais, então usa um TimeOut um pouco maior 
            switch (cmd)
            {
                case 0x34: // LIMPAR_MEMORIA_OPERACIONAL
                case 0x35: // LIMPAR_MEMORIA_REGISTROS
                case 0x36: // LIBERAR_MEMORIA_REGISTROS
                case 0x98: // ADICIONAR_DIGITAL
                case 0x99: // APAGAR_DIGITAL
                case 0x9A: // APAGAR_DIGITAIS
                    // This is reached only when both arguments were the defaults. A call with 2000
                    // ms, 4 tries and command 0x34 gets 5000 ms and 8 tries, while a call passing
                    // 3000 ms keeps its own values.
                    TimeoutIntervalo = 5000;
                    TimeoutQtdTentativas = 8;
                    break;
            }
        }

                /// <summary>
                /// Frame layout: 0 DLE, 1 SOH, 2 random byte, 3 to 6 the scrambled password as four
                /// bytes, 7 and 8 the payload length, the payload from 9, then DLE, ETX and
                /// checksum. With 3 payload bytes the frame is 15 bytes long, with DLE at 12, ETX
                /// at 13 and the checksum at 14.
                /// </summary>
                private void EmpacotarDados(byte[] Dados, int Senha, ref byte[] Pacote)
                {
                    try
                    {
                        int offSet = 8;

                        int tamMsg = Dados.Length;

                        int pos0 = 0; // DLE0
                        int pos1 = 1; // SOH
                        int pos2 = 2; // RANDOM
                        // senha - pos3
                        // senha - pos4
                        // senha - pos5
                        // senha - pos6
                        int pos8 = 3; // tam
                        int pos9 = 5; // dados

                        int pos10 = tamMsg + 5; // DLE1
                        int pos11 = tamMsg + 6; // ETX
                        int pos12 = tamMsg + 7; // BCC                              
               
                        // The positions start from the 8-byte reply layout and are shifted by 4
                        // here to make room for the password.
                        offSet = offSet + 4; // 4 senha

                        pos8 += 4;
                        pos9 += 4;

                        pos10 += 4;
                        pos11 += 4;
                        pos12 += 4;

                        Pacote = new byte[(tamMsg + offSet)];

                        ///////// montar buffer com delimitadores /////////
                        Pacote[pos0] = DLE;
                        Pacote[pos1] = SOH;
                        // EmbaralharSenha below takes this same byte as input.
                        Pacote[pos2] = new cFuncoes().ByteRandomico();

                        uint senhaEmbaralhada = new cFuncoes().EmbaralharSenha(Senha, Pacote[2]);
                        byte[] bufSenha = BitConverter.GetBytes(senhaEmbaralhada);

                        // The four bytes of the uint fill indexes 3 to 6 in BitConverter byte
                        // order.
                        System.Array.Copy(bufSenha, 0, Pacote, 3, bufSenha.Length);

                        // Only the low two bytes of the int length are copied, into indexes 7 and
                        // 8.
                        System.Array.Copy(BitConverter.GetBytes(tamMsg), 0, Pacote, pos8, 2);

                        System.Array.Copy(Dados, 0, Pacote, pos9, tamMsg);

                        Pacote[(pos10)] = DLE;
                        Pacote[(pos11)] = ETX;
                        // The checksum slot is still 0 at this point, so summing the whole array
                        // gives the sum of all earlier bytes.
                        Pacote[(pos12)] = CalcularBCC(Pacote);
                    }
                    catch
                    {
                        throw;
                    }
                }

                /// <summary>
                /// TimeOut is the wait in milliseconds for each attempt, and Repeticoes is the
                /// total number of sends. With Repeticoes 4 the request is sent up to four times
                /// before the timeout exception.
                /// </summary>
                private void EnviarPacote(string IP, int Porta, byte[] Pacote, ref byte[] Resposta, int TimeOut, int Repeticoes)
                {
                    UdpClient sock = null;

                    try
                    {
                        if (TimeOut <= 0)
                            TimeOut = _timeoutIntervalo;

                        if (Repeticoes <= 0)
                            Repeticoes = _timeoutQtdTentativas;

                        int repeticao = 0;
                        DateTime horarioEnvio = DateTime.Now;

                        // Localizar host. 
                        IPAddress[] targetaddress = Dns.GetHostAddresses(IP);

                        //
                        // Get the first IPv4 address we have found.
                        //
                        IPAddress targetaddr = null;
                        foreach (IPAddress address in targetaddress)
                        {
                            if (address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                targetaddr = address;
                                break;
                            }
                        }

                        if (targetaddr == null)
                            throw new Exception(string.Format("O IP informado não é válido. IP={0}", IP));

                        IPEndPoint udpEnPunkt = new IPEndPoint(targetaddr, Porta);

                        while (true)
                        {
                            // A failed attempt's socket is closed before the loop comes back here
                            // for the next attempt.
                            sock = new UdpClient();

                            sock.Connect(udpEnPunkt);

                            // The conditions short-circuit in order: send, wait until data is
                            // pending or TimeOut ms pass, then read. Any false result leads to a
                            // retry, while an exception ends the whole call.
                            if (EnviarPacote(Pacote, sock, ref horarioEnvio) && TratarRecebimento(sock, ref horarioEnvio, TimeOut) && ReceberDados(ref Resposta, sock, ref udpEnPunkt))
                            {
                                // recebeu os dados
                                break;
                            }

                            FecharSocket(ref sock);

                            repeticao++;

                            // The limit is checked after counting the failed attempt, so the log
                            // line below is written only when another attempt will follow.
                            if (repeticao >= Repeticoes)
                                throw new Exception(string.Format("Ocorreu timeout de comunicação com {0}:{1}", IP, Porta.ToString()));

                            _log.Adicionar(string.Format("Aguardando resposta do {0}:{1}. {2}:{3}/{4}", IP, Porta, TimeOut, repeticao, Repeticoes));
                        }
                        // This closes the socket on success. The catch closes sockets left open by
                        // exceptions, and because FecharSocket sets the variable to null, a second
                        // close does nothing.
                        FecharSocket(ref sock);
                    }
                    catch (Exception)
                    {
                        FecharSocket(ref sock);
                        throw;
                    }
                }

                /// <summary>
                /// Takes the socket by ref so that the caller's variable becomes null after
                /// closing.
                /// </summary>
                private void FecharSocket(ref UdpClient sock)
                {
                    try
                    {
                        if (sock == null)
                            return;

                        sock.Close();
                        sock = null;
                    }
                    catch
                    {
                        throw;
                    }
                }

                /// <summary>
                /// Receive blocks until a datagram arrives. TratarRecebimento has already seen data
                /// pending, so this call usually returns at once.
                /// </summary>
                private bool ReceberDados(ref byte[] Resposta, UdpClient sock, ref IPEndPoint remoteEP)
                {
                    try
                    {
                        // Receber o pacote de resposta. 
                        // The data that we receive is in an array. 
                        Resposta = sock.Receive(ref remoteEP);

                        RegistrarPacote("RECEBIDO", Resposta);

                        return true;
                    }
                    catch (Exception e)
                    {
                        // A remote reset is recognized by its English or Portuguese message text
                        // and becomes false, so the caller retries with a new socket. Every other
                        // error propagates.
                        if (e.Message.Contains("An existing connection was forcibly closed by the remote host") || e.Message.Contains("Foi forçado o cancelamento de uma conexão existente pelo host remoto"))
                            return false;

                        throw;
                    }
                }

                private bool EnviarPacote(byte[] Pacote, UdpClient sock, ref DateTime HorarioEnvio)
                {
                    try
                    {
                        RegistrarPacote("ENVIADO", Pacote);
                        sock.Send(Pacote, Pacote.Length);
                        HorarioEnvio = DateTime.Now;
                        return true;
                    }
                    catch
                    {
                        throw;
                    }
                }

                /// <summary>
                /// Polls every 5 ms until more than one byte is pending or TimeOut ms have passed
                /// since HorarioEnvio. A TimeOut of 0 allows exactly one check.
                /// </summary>
                private bool TratarRecebimento(UdpClient sock, ref DateTime HorarioEnvio, int TimeOut)
                {
                    try
                    {
                        do
                        {
                            Thread.Sleep(5); // tempo de processamento servidor (so interno da classe)

                            if (sock.Available > 1)
                            {
                                Thread.Sleep(5); // tempo entre o envio - receb (externo da classe)
                                return true;
                            }
                        } while (!VerificarTimeOut(HorarioEnvio, TimeOut));

                        return false;
                    }
                    catch
                    {
                        throw;
                    }
                }

                /// <summary>
                /// Has no body, so the ENVIADO and RECEBIDO calls record nothing.
                /// </summary>
                private void RegistrarPacote(string SentidoPacote, byte[] Pacote)
                {
                }

                /// <summary>
                /// Reply layout: 0 DLE, 1 SOH, 2 not checked, 3 and 4 the length, the payload from
                /// 5, then DLE, ETX and checksum as the last three bytes. Each failed check throws
                /// with the value found; for example, a 10-byte reply must declare length 2.
                /// </summary>
                private bool DesempacotarDados(byte[] Pacote, ref byte[] Dados)
                {
                    try
                    {
                        int offSet = 8;
                        int pos0 = 0; // DLE
                        int pos1 = 1; // SOH
                        int pos8 = 3; // TAM
                        int pos9 = 5; // dados

                        int pos10 = Pacote.Length - 3; // DLE
                        int pos11 = Pacote.Length - 2; // ETX
                        int pos12 = Pacote.Length - 1; // BCC

                        // Before the declared length is read, this is only a size check: a reply
                        // of 8 bytes or fewer throws, so an empty payload is rejected.
                        int tamMsg = Pacote.Length - offSet;

                        // menor que o tamanho mínimo do pacote
                        if (tamMsg <= 0)
                            throw new Exception(string.Format("Mensagem muito pequena [{0} bytes] ", Pacote.Length.ToString()));

                        // Zero - DLE
                        if (Pacote[pos0] != DLE)
                            throw new Exception("Primeiro DLE errado. " + Pacote[pos0].ToString());

                        // Um - SOH
                        if (Pacote[pos1] != SOH)
                            throw new Exception("SOH errado. " + Pacote[pos1].ToString());

                        // Read as two bytes at 3 and 4 in BitConverter order. The total reply
                        // length must then equal this value plus 8.
                        tamMsg = BitConverter.ToInt16(Pacote, pos8);

                        // tamanho total deve ser o tamanho dos dados + 8
                        if ((tamMsg + offSet) != Pacote.Length)
                            throw new Exception("Tamanho retornado errado. Esperado " + (tamMsg + offSet).ToString() + " veio " + Pacote.Length.ToString());

                        // DLE - final 1
                        if (Pacote[pos10] != DLE)
                            throw new Exception("Segundo DLE errado. " + Pacote[pos10].ToString());

                        // ETX - final 2
                        if (Pacote[pos11] != ETX)
                            throw new Exception("ETX errado. " + Pacote[pos11].ToString());

                        // BCC - final 3
                        int calcBCC = 0;

                        // calcula até antes da posição do bcc
                        for (int p = 0; p < pos12; p++)
                        {
                            // Sums every byte before the last one and keeps the low 8 bits, the
                            // same rule that CalcularBCC applies when packing.
                            calcBCC += Pacote[p];
                        }

                        calcBCC = calcBCC % 256;

                        // BCC nao confere 
                        if ((byte)calcBCC != Pacote[pos12])
                            throw new Exception("BCC errado. Esperado " + calcBCC.ToString() + " veio " + Pacote[pos12].ToString());

                        Dados = new byte[tamMsg];
                        Array.Copy(Pacote, pos9, Dados, 0, tamMsg);

                        return true;
                    }
                    catch
                    {
                        throw;
                    }
                }

                private byte CalcularBCC(byte[] Dados)
                {
                    return CalcularBCC(Dados, 0, Dados.Length - 1);
                }

                private byte CalcularBCC(byte[] Dados, int ByteFinal)
                {
                    return CalcularBCC(Dados, 0, ByteFinal);
                }

                /// <summary>
                /// The end index is inclusive, and indexes past the end of the array are skipped.
                /// The sum is reduced modulo 256.
                /// </summary>
                private byte CalcularBCC(byte[] Dados, int ByteInicial, int ByteFinal)
                {
                    try
                    {
                        int BCC = 0;

                        for (int i = ByteInicial; i <= ByteFinal; i++)
                        {
                            if (i > Dados.Length - 1)
                                break;
                            BCC += Dados[i];
                        }

                        BCC = BCC % 256;

                        return (byte)BCC;
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }

                /// <summary>
                /// Uses the same expiry rule as the clock check in cVerificacaoDados, except that
                /// an exception here counts as not expired.
                /// </summary>
                private bool VerificarTimeOut(DateTime UltimaData, int TimeOut)
                {
                    try
                    {
                        if (TimeOut == 0)
                            return true;

                        // SE ESTOUROU O TEMPO LIMITE
                        if (System.DateTime.Now.CompareTo(UltimaData.AddMilliseconds((Double)TimeOut)) > 0)
                            return true;

                        return false;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
    }
}
