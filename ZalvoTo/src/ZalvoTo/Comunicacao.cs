/*
 * Wraps one TcpClient connection to a device whose port is read from DadosConexao.mDadosConexao.
 * Conectar must succeed before any send or receive, because those methods use the client field
 * directly. Outgoing payloads are encrypted with Criptografia, and replies are decrypted with the
 * same hash before being returned. Failures are logged to the console and surface as false or null
 * instead of exceptions; lastErro records only the connect failure message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;

namespace ZalvoTo
{
    class Comunicacao
    {

        public TcpClient client = null;
        string ip;
        /// <summary>
        /// Read timeout in milliseconds applied to the socket. A blocking Read that waits longer
        /// throws, and Envia_e_recebe and Recebe turn that into null.
        /// </summary>
        int receiveTimeout= 10000;
        public string lastErro = "";




        public Comunicacao()
        {

        }
        
        /// <summary>
        /// The TcpClient(host, port) constructor connects before returning and throws on failure.
        /// The catch turns that into false and keeps the message in lastErro.
        /// </summary>
        public bool Conectar(string  pip)
        {
            ip = pip;
            try
            {
                client = new TcpClient(ip, DadosConexao.mDadosConexao.PortaTCP);
                client.ReceiveTimeout = receiveTimeout;
                if (client.Connected)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                lastErro = ex.Message;
                Console.WriteLine("Erro ao conectar em " + ip + ":" + DadosConexao.mDadosConexao.PortaTCP  + " " +  ex.ToString());
                return false;
            }
        }


        /// <summary>
        /// Método genérico para enviar bytes do cliente para o servidor e receber a resposta
        /// </summary>
        /// <param name="bytesend"></param>
       public  byte[] Envia_e_recebe(byte[]  bytesend , string hash)
        {
            try
            {
                // Encryption fills the payload with 0xFF up to a whole number of blocks, so the
                // device receives more bytes than bytesend held, e.g. 20 bytes go out as 32.
                bytesend = Criptografia.criptografar(bytesend, hash);
                NetworkStream stream = client.GetStream();
                stream.Write(bytesend, 0, bytesend.Length);
                // Reads in 1 KB chunks. A Read that returns 0 means the peer closed the
                // connection, which ends the loop.
                byte[] bytesReceive = new byte[1024];
                List<byte> arrayBytes = new List<byte>();
                int bytes;
                // Reading continues while the total is not a whole block, while bytes are already
                // buffered, or while Poll reports readability within 200000 µs (200 ms) and data
                // is really there. Poll also reports a closed socket as readable, hence the second
                // DataAvailable check.
                do
                {

                    bytes = stream.Read(bytesReceive, 0, bytesReceive.Length);
                    for (int i = 0; i < bytes; i++)
                    {
                        arrayBytes.Add(bytesReceive[i]);
                    }

                // A resposta pode chegar em vários segmentos: lê até completar blocos de 16 bytes
                // e espera um pouco pelo segmento seguinte antes de dar a resposta por completa.
                } while (bytes > 0 && (arrayBytes.Count % Constantes.QTD_BYTES_BLOCO != 0 || stream.DataAvailable
                         || client.Client.Poll(200000, SelectMode.SelectRead) && stream.DataAvailable));

                // If the connection closes before any byte arrives, the result is null; otherwise
                // the whole accumulated buffer is decrypted block by block.
                if (arrayBytes.Count > 0)
                {

                    byte[] bufferDescriptografado = (arrayBytes).ToArray();
                    byte[] retScryptDescri = Criptografia.descriptografar(bufferDescriptografado,hash);

                    return retScryptDescri;

                }

                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());

               return null;
                                
            }

        }


        /// <summary>
        /// Same encryption as Envia_e_recebe but with no read afterwards. Failures are only logged,
        /// and nothing is reported back to the caller.
        /// </summary>
        public   void enviaBuffer(byte[] bytesend , string hash)
        {
           try
           {
                bytesend = Criptografia.criptografar(bytesend, hash);
                NetworkStream stream = client.GetStream();
                stream.Write(bytesend, 0, bytesend.Length);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.ToString());
                                
            }
        }


        /// <summary>
        /// Método genérico para receber bytes do servidor.
        /// </summary>
        /// <param name="qtdeEsperada">A quantidade de bytes que deverão ser recebida</param>
        /// <returns></returns>
        public   byte[] Recebe(int qtdeEsperada , string hash)
        {
            try
            {
                // qtdeEsperada should be the encrypted length, a whole number of blocks. Fewer
                // bytes because the peer closed gives null, and a read timeout throws inside the
                // try, which also gives null.
                NetworkStream stream = client.GetStream();
                byte[] bytesReceive = new byte[qtdeEsperada];
                int bytes = 0, lidos;
                // Espera a quantidade pedida, que pode chegar em vários segmentos.
                while (bytes < bytesReceive.Length && (lidos = stream.Read(bytesReceive, bytes, bytesReceive.Length - bytes)) > 0)
                    bytes += lidos;
                if (bytes == bytesReceive.Length)
                {
                    byte[] retScrypt = Criptografia.descriptografar(bytesReceive,hash);
                    return retScrypt;
                }
                else
                {
                    return null;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
        }



        /// <summary>
        /// Does nothing if Conectar was never called, and exceptions from Close are ignored. client
        /// keeps its reference, so later calls reach the closed client and end in their catch
        /// blocks.
        /// </summary>
        public  void Desconectar()
        {


            try
            {
                if (client != null)
                    client.Close();
            }
            catch
            {

            }


        }
    }
 
}
