/*
 * Exchanges encrypted buffers with a device over a single TCP connection. Conectar must succeed
 * first, because every other call uses the shared client field. Each send is encrypted with
 * Criptografia.criptografar and each reply is decrypted with descriptografar, both keyed by the
 * hash string passed in. Envia_e_recebe handles replies of unknown length, while enviaBuffer
 * followed by Recebe handles a reply of known byte count. Failures are printed to the console and
 * returned as false or null rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;

namespace ZalvoTo
{
    class Comunicacao
    {
        private string ip;
        /// <summary>
        /// Shared by every send and receive. It stays null until Conectar runs, so an earlier call
        /// fails inside its try block and yields null or nothing.
        /// </summary>
        public TcpClient client = null;
        private int port = 1001;
        /// <summary>
        /// Holds the message of the last failed Conectar; no other method writes it.
        /// </summary>
        public string lastErro = "";
        /// <summary>
        /// Milliseconds a single Read may block before the socket throws. The receive methods catch
        /// that exception and return null.
        /// </summary>
        private int receiveTimeout = 10000;


        public Comunicacao()
        {

        }

        /// <summary>
        /// The TcpClient constructor resolves pip and connects synchronously to the fixed port. A
        /// refused or unreachable host therefore surfaces as an exception caught below, not as
        /// Connected being false.
        /// </summary>
        public bool Conectar(string pip)
        {

            ip = pip;

            try
            {
                client = new TcpClient(ip, port);
                client.ReceiveTimeout = receiveTimeout;

                if (client.Connected)
                {
                    return true;
                }
                else
                {
                    return false;
                }


            }catch(Exception e)
            {
                lastErro = e.Message;

                Console.WriteLine("Erro ao conectar em " + ip + ":" + port.ToString() + " " + e.ToString());

                return false;
            }

        }


        /// <summary>
        /// Returns the decrypted reply, or null when nothing arrived or any step threw. This
        /// includes a Read that waited longer than receiveTimeout.
        /// </summary>
        public byte[] Envia_e_recebe(byte[] bytesend, string hash)
        {
            try
            {
                byte[] criptograda = Criptografia.criptografar(bytesend, hash);

                NetworkStream ns = client.GetStream();
                  ns.Write(criptograda, 0, criptograda.Length);

                // The reply is gathered 1024 bytes at a time into a growing list, so a reply
                // longer than this buffer is still kept whole.
                byte[] bufferRecebido = new byte[ 1024 ];

                List<byte> listabufferRecebido = new List<byte>();

                int bytes = 0;
                int j = 0;


                    // For example, 16 bytes followed by 8 more keeps reading, because 24 is not a
                    // block multiple. At 32 bytes with nothing pending after the
                    // 200000-microsecond Poll, the reply is taken as complete; a Read returning 0
                    // also ends the loop.
                    do
                      {

                           bytes = ns.Read(bufferRecebido, 0, bufferRecebido.Length);
                          for(j = 0; j < bytes; j++)
                            {
                                listabufferRecebido.Add(bufferRecebido[ j]);
                            }
                    // A resposta pode chegar em vários segmentos: lê até completar blocos de 16 bytes
                    // e espera um pouco pelo segmento seguinte antes de dar a resposta por completa.
                       } while (bytes > 0 && (listabufferRecebido.Count % Constantes.QTD_BYTES_BLOCO != 0 || ns.DataAvailable
                                || client.Client.Poll(200000, SelectMode.SelectRead) && ns.DataAvailable));
                // An empty reply returns null instead of decrypting a zero-length buffer.
                if (listabufferRecebido.Count > 0) {
                    byte[] send = listabufferRecebido.ToArray();
                    byte[] receive = Criptografia.descriptografar(send, hash);
                    return receive;

                }
                else
                {
                    return null;
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return null;
            }
        }


        /// <summary>
        /// Encrypts and writes only. Errors are printed and not returned to the caller.
        /// </summary>
        public void enviaBuffer(byte[] bytesend, string hash)
        {
            try
            {
                byte[] criptograda = Criptografia.criptografar(bytesend, hash);
                NetworkStream ns = client.GetStream();
                ns.Write(criptograda, 0, criptograda.Length);
                
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                
            }
        }


        //Aguarda a resposta do equipamento, até o tamanho em bytes que estipulei.
        public byte[] Recebe(int qtdeEsperada, string hash)
        {

            try
            {
                NetworkStream ns = client.GetStream();

                // qtdeEsperada counts encrypted bytes as they arrive on the wire.
                // defineTamanhoPacote gives that count for a plain length; with 16-byte blocks, 20
                // becomes 32.
                byte[] bufferRecebido = new byte[qtdeEsperada];

                int bytes = 0, lidos;
                // Espera a quantidade pedida, que pode chegar em vários segmentos.
                while (bytes < bufferRecebido.Length && (lidos = ns.Read(bufferRecebido, bytes, bufferRecebido.Length - bytes)) > 0)
                    bytes += lidos;
                // A stream that closes before qtdeEsperada bytes arrive leaves bytes short and
                // yields null, so a partial reply is never decrypted.
                if (bytes == bufferRecebido.Length)
                {
                    byte[] receive = Criptografia.descriptografar(bufferRecebido, hash);
                    return receive;
                }
                else
                {
                    return null;
                }
                
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

            return null;
        }


        /// <summary>
        /// Does nothing when Conectar never created a client, and ignores any error from closing.
        /// </summary>
        public void Desconectar()
        {
            try
            {
            if(client != null)
                    client.Close();
            }
            catch
            {

            }
        }


  
    }
}
