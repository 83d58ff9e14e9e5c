/*
 * Talks over TCP to a device at DadosConexao.mDadosConexao.IP that stores time-stamped records
 * keyed by NSR and PIS, employee entries and fingerprint templates. It collects records into a
 * text file, reads and sets the device clock and its summer-time window, sends employer data, and
 * reads, adds and deletes employees and their fingerprints. Most operations open the shared
 * tcpConn through Conectar, build request packets with Conversao.criarPacoteCabecalho, check each
 * reply into the shared flagErroComando field and close with FinalizaConn in a finally block;
 * ColetarDados alone uses a connection of its own. Multi-packet transfers send a first header and
 * then one acknowledgement per data packet, carrying the packet index, and keep going while the
 * flag is 84 or 69. Every method touches WinForms controls directly and pumps messages with
 * Application.DoEvents, so calls belong on the form's UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using Ixveren;

namespace ZalvoTo
{
    /// <summary>
    /// Holds one form, one shared connection and one shared reply flag. Each device method
    /// overwrites tcpConn and flagErroComando, so two operations interleaved on one instance would
    /// replace each other's connection and result.
    /// </summary>
    public class REP
    {
        /// <summary>
        /// Form that receives every setLog line, the collection counter label, the status strip
        /// text and the ErroConexao flag.
        /// </summary>
        private FrmPrincipal frm;
        /// <summary>
        /// Result of the last reply check. tratarResposta, tratarDados and tratarRespostaFunc
        /// replace the object, while setErro changes it in place. Methods read it right after a
        /// send or check to choose the next step, so its value only describes the most recent
        /// exchange.
        /// </summary>
        private FlagErroComando flagErroComando = new FlagErroComando();
        /// <summary>
        /// Records parsed by tratarDados during one ColetarDados run. The list is cleared at the
        /// start of each run, then sorted by Nsr and written to the output file at the end.
        /// </summary>
        private List<MarcacaoPonto> listaMarcacoes = new List<MarcacaoPonto>();
        /// <summary>
        /// Every NSR accepted so far in the current collection. tratarDados checks it before adding
        /// a record, so a repeated NSR stops parsing of that packet with code 500 instead of being
        /// stored twice. It is cleared together with listaMarcacoes.
        /// </summary>
        private List<long> listaNSR = new List<long>();
        /// <summary>
        /// Connection opened by Conectar and used by the device operations other than ColetarDados.
        /// FinalizaConn disconnects it and sets it back to null.
        /// </summary>
        private Comunicacao tcpConn = null;
        private int maxTentativasCon = 1;

        /// <summary>
        /// Holds the latest status text from EnviaEmpregador, and from failures in ReceberFunc. A
        /// call whose Conectar fails leaves the previous text in place, so callers can see an older
        /// message.
        /// </summary>
        public string lastError = "";

        /// <summary>
        /// Employees read by ReceberFunc, filled through tratarRespostaFunc. ReceberFunc replaces
        /// it with a new list on every call, so earlier results are not kept.
        /// </summary>
        public List<Funcionario> lf = null;

        /// <summary>
        /// Keeps the form for logging and UI updates. lf starts as an empty list.
        /// </summary>
        public REP(FrmPrincipal afrm)
        {
            frm = afrm;
            lf = new List<Funcionario>();
        }

        /// <summary>
        /// Validates a reply and stores the verdict in the shared flagErroComando field, then
        /// returns the same array unchanged. A null reply is reported to tratarResposta as -1
        /// received bytes, while a 40-byte reply is reported as 40. Callers that ignore the return
        /// value read the outcome only from flagErroComando.
        /// </summary>
        private byte[] lerEtratarResposta(byte[] respostaREP, int qtdBytesEsperada, int comandoEsperado)
        {
            int qtdBytes = -1;
            if (respostaREP != null)  qtdBytes = respostaREP.Length;

            flagErroComando =  Conversao.tratarResposta(comandoEsperado, respostaREP, qtdBytes, qtdBytesEsperada);

            return respostaREP;
        }

        /// <summary>
        /// Reads records from the device, starting at the NSR given in parametros[10], and writes
        /// them to the path that follows the /cp switch. The first request names the starting NSR
        /// and the page size, and its reply gives nsrFinal. The loop then size-checks each data
        /// packet, parses it with tratarDados and acknowledges it, until the packet counters or the
        /// flag end it. The file is written after the connection closes, sorted by Nsr, with
        /// whatever was gathered before the loop stopped.
        /// </summary>
        public void ColetarDados(string[] parametros)
        {
            frm.setLog("Coleta de dados iniciada.");
            int nsrInicial = 0;
            
            String arquivoDados = "";
            // getidxParam receives only the switch text, and the index it returns is applied to
            // parametros; the element after /cp is the output path. This runs before the try, so
            // an index past the end of parametros throws straight to the caller.
            int idxReferencia = Functions.getidxParam("/cp");
            arquivoDados = parametros[idxReferencia + 1];

            //apaga arquivo de dados anterior
            File.Delete(arquivoDados);

            // StrToIntDef turns text it cannot convert into 0, which is then sent as the starting
            // NSR. The File.Delete above is also outside any try: a missing file is not an error
            // for File.Delete, but a missing directory or a locked file throws to the caller.
            nsrInicial = Functions.StrToIntDef(parametros[10], 0);
                        
            frm.setLog("NSR inicial: " + nsrInicial.ToString());
            frm.setLog("Aguardeco, coletando...");  
            frm.lbColetados.Text = "Registros coletados: 0";
            frm.lbColetados.Visible = true;
            // DoEvents lets the label repaint before the blocking network calls start.
            Application.DoEvents();
            try
            {
                                
                int totalPacotesLidos = 0;
              
                
                // This local variable shadows the tcpConn field. As a result, the method connects
                // and disconnects on its own, and Conectar, FinalizaConn and the status-bar update
                // play no part in it.
                Comunicacao tcpConn = null;
                try
                {                                        
                    tcpConn = new Comunicacao();
                    // A failed connect returns at once. The finally below still calls Desconectar
                    // on the created object, and the file writing at the end of the method is
                    // skipped because of the return.
                    if (!tcpConn.Conectar(DadosConexao.mDadosConexao.IP))
                    {
                        frm.setLog("Erro ao conectar ao equipamento: " + tcpConn.lastErro);
                        return;
                    }

                    try
                    {                        
                        // Clearing both lists here makes the duplicate check in tratarDados apply
                        // to one collection at a time, not across calls.
                        listaMarcacoes.Clear();
                        listaNSR.Clear();

                        //criando pacote para enviar equipamento
                        byte[] pacote = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.LER_MARCACAO, Conversao.intToByteArray(nsrInicial, 4),
                            Conversao.intToByteArray(Constantes.TAMANHO_PACOTE_MARCACOES, 4), new byte[6], 0, Constantes.END);                    

                        // The opening request carries the starting NSR and
                        // TAMANHO_PACOTE_MARCACOES as two 4-byte parameters. A null reply becomes
                        // code 150, and the method ends without writing a file.
                        byte[] resposta = tcpConn.Envia_e_recebe(pacote, DadosConexao.mDadosConexao.HASH);
                                                
                        if (resposta == null)
                        {
                            flagErroComando.setErro(150);
                            frm.setLog("Erro ao coletar dados: " + flagErroComando.getMensagem());
                            return;
                        }

                        flagErroComando.setErro(84);
                        byte[] bytesTotalMarcacao = new byte[4];
                        // The first four parameter bytes of the opening reply hold nsrFinal. Its
                        // remainder by the page size is the record count of the last, partial
                        // packet. With a page size of P and nsrFinal = 3P + 7, marcacoesAplicacao
                        // is 7. When nsrFinal is an exact multiple of P, it is 0 and every packet
                        // is expected full.
                        Array.Copy(resposta, Constantes.INDICE_INICIO_PARAMETRO, bytesTotalMarcacao, 0, 4);
                        int nsrFinal = Conversao.ByteArrayToint(bytesTotalMarcacao);
                        int marcacoesAplicacao = nsrFinal % Constantes.TAMANHO_PACOTE_MARCACOES;
                        int tamanhoPacote = 0;

                        if (flagErroComando.getErro() == 84)
                        {
                            flagErroComando.setErro(69);
                            int nsrCalculado = -1;
                            byte[] bytesCalculos = new byte[2];
                            // Replies longer than 32 bytes go through Conversao.RemoveAt at
                            // position 32 before the loop. The size checks below therefore see the
                            // result of that call, not the raw reply.
                            if (resposta.Length > 32) resposta = Conversao.RemoveAt(resposta, 32);

                            // The loop runs while nsrCalculado, which starts at -1, is not past
                            // totalPacotesLidos and the flag is still 84 or 69. Each accepted
                            // packet rewrites both counters, and a missing reply forces 500 and a
                            // break.
                            while ((nsrCalculado <= totalPacotesLidos) && ((84 == flagErroComando.getErro()) || (69 == flagErroComando.getErro())))
                            {
                                frm.lbColetados.Text = "Registros coletados: " + listaMarcacoes.Count.ToString();
                                frm.lbColetados.Refresh();
                                Application.DoEvents();

                                // A smaller expected size is used in two cases: when nsrFinal is
                                // below the page size, or when nsrCalculado + 1 equals
                                // totalPacotesLidos and a remainder exists. That size is
                                // defineTamanhoPacote applied to the data header plus
                                // QTD_BYTES_MARCACAO per remaining record. In every other case a
                                // full QTD_BYTES_PACOTES_MARCACOES packet is expected.
                                if ((nsrFinal < Constantes.TAMANHO_PACOTE_MARCACOES) ||
                                    ((nsrCalculado != -1) && ((nsrCalculado + 1) == totalPacotesLidos) && (marcacoesAplicacao > 0)))
                                {
                                    tamanhoPacote = Conversao.defineTamanhoPacote(Constantes.QTD_BYTES_CABECALHO_DADOS + (Constantes.QTD_BYTES_MARCACAO * marcacoesAplicacao));
                                }
                                else
                                {
                                    tamanhoPacote = Constantes.QTD_BYTES_PACOTES_MARCACOES;
                                }

                                // Bytes beyond the expected size are cut off before the check. A
                                // shorter reply is passed on with its real length.
                                if (resposta.Length > tamanhoPacote)
                                {
                                    resposta = Conversao.copyOfRange(resposta, 0, tamanhoPacote);
                                }

                                resposta = lerEtratarResposta(resposta, tamanhoPacote, Constantes.LER_MARCACAO);

                                // Only a check result of 69 reads the packet counters, parses the
                                // body and sends an acknowledgement.
                                if (flagErroComando.getErro() == 69)
                                {                                    
                                    byte[] bytesNumPacoteRecebido = new byte[2];
                                    // Two bytes at INDICE_INICIO_PARAMETRO become
                                    // totalPacotesLidos, and two bytes starting at
                                    // INDICE_FIM_PARAMETRO - 1 become nsrCalculado. The loop
                                    // condition compares these two values, so they decide when
                                    // collection stops.
                                    Array.Copy(resposta, Constantes.INDICE_INICIO_PARAMETRO, bytesNumPacoteRecebido, 0, 2);                                    
                                    totalPacotesLidos = Conversao.ByteArrayToint(bytesNumPacoteRecebido);

                                    Array.Copy(resposta, Constantes.INDICE_FIM_PARAMETRO - 1, bytesCalculos, 0, 2);
                                    nsrCalculado = Conversao.ByteArrayToint(bytesCalculos);

                                    // After RemoveAt at QTD_BYTES_CABECALHO_DADOS, the remaining
                                    // length must equal tamanhoPacote minus that header size
                                    // before the block is parsed. A packet of any other length is
                                    // not parsed, but the flag stays 69, so it is still
                                    // acknowledged below.
                                    resposta = Conversao.RemoveAt(resposta, Constantes.QTD_BYTES_CABECALHO_DADOS);
                                    int qtdBytes = -1;
                                    if (resposta != null) qtdBytes = resposta.Length;

                                    if ((tamanhoPacote - Constantes.QTD_BYTES_CABECALHO_DADOS) == qtdBytes)
                                    {
                                        flagErroComando = tratarDados(resposta);
                                    }

                                    // Code 500 comes from tratarDados finding an NSR already
                                    // stored. In that case the acknowledgement repeats the
                                    // received packet number in both fields instead of carrying
                                    // nsrCalculado.
                                    if (flagErroComando.getErro() == 500)
                                    {
                                        bytesCalculos[0] = bytesNumPacoteRecebido[0];
                                        bytesCalculos[1] = bytesNumPacoteRecebido[1];
                                    }

                                    // The acknowledgement sends the two packet-number bytes and
                                    // the two bytesCalculos bytes with flag 69. Its reply becomes
                                    // the packet checked at the top of the next pass.
                                    pacote = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.LER_MARCACAO, 
                                        new byte[] { bytesNumPacoteRecebido[0], bytesNumPacoteRecebido[1], bytesCalculos[0], bytesCalculos[1] }, new byte[4], new byte[6], 69, Constantes.END);
                                    
                                    resposta = null;
                                    resposta = tcpConn.Envia_e_recebe(pacote, DadosConexao.mDadosConexao.HASH);

                                    if (resposta == null)
                                    {
                                        flagErroComando.setErro(500);
                                        break;
                                    }
                                }
                            }
                            // Ending on 69 or 500 leaves flagErroComando at 84 after the loop.
                            // Records parsed before an early stop, such as a repeated NSR or a
                            // lost reply, are still written to the file.
                            if ((flagErroComando.getErro() == 69)|| (flagErroComando.getErro() == 500))
                            {
                                flagErroComando.setErro(84);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception in the exchange is logged with code 202. The finally still
                        // disconnects, and the records gathered so far are written below.
                        flagErroComando.setErro(202);
                        frm.setLog("Erro ao coletar dados: " + flagErroComando.getMensagem() + e.Message);
                    }     
               
                }
                finally
                {
                    // Runs on every exit from the inner block, including the early returns for a
                    // failed connect or a missing reply.
                    if (tcpConn != null) tcpConn.Desconectar();
                }

            }
            catch (Exception e)
            {
                // Catches what escapes the inner handler, such as a failure in the Comunicacao
                // constructor or in Desconectar. Gathered records are still written afterwards.
                frm.setLog("Erro ao coletar dados: " + e.Message);
            }
            frm.lbColetados.Text = "Registros coletados: " + listaMarcacoes.Count.ToString();
            frm.lbColetados.Refresh();

            if (listaMarcacoes.Count > 0)
            {
                // listaMarcacoes is in parse order. OrderBy puts the output lines in ascending
                // Nsr.
                List<MarcacaoPonto> lista2 = listaMarcacoes.OrderBy(o => o.Nsr).ToList<MarcacaoPonto>();
                StreamWriter sw = null;
                try
                {
                    // The output uses code page 1252. The writer opens in append mode, but the
                    // file was deleted at the start of the method, so it holds only this run's
                    // lines.
                    System.Text.Encoding enc = System.Text.Encoding.GetEncoding(1252);
                    sw = new StreamWriter(arquivoDados, true, enc);
                    sw.AutoFlush = true;
                    foreach (MarcacaoPonto obj in lista2)
                    {
                        // Each line is the NSR, a semicolon, the NSR again zero-padded to 9
                        // digits, a literal 3, Data, Hora and PIS padded to 12 digits. For NSR 42
                        // the line starts with 42;0000000423, followed by the Data and Hora text
                        // and the padded PIS.
                        sw.WriteLine(obj.Nsr.ToString() + ";" + obj.Nsr.ToString().PadLeft(9, '0') + "3" + obj.Data + obj.Hora + obj.PIS.PadLeft(12, '0'));
                    }
                }
                catch (Exception e)
                {
                    frm.setLog("Erro ao salvar dodos no disco: " + e.Message);
                }
                finally
                {
                    // Closing in finally releases the file even when a write throws part-way.
                    // Because of AutoFlush, the lines written before the failure are already in
                    // the file.
                    if (sw != null) sw.Close();
                } 
            }

            frm.setLog("Procedimento de coleta concluído!");
            frm.setLog(frm.lbColetados.Text);
        }

        /// <summary>
        /// Parses one packet body into MarcacaoPonto records and appends new ones to listaMarcacoes
        /// and listaNSR. It returns a fresh flag: 84 normally, 500 when an NSR is already known,
        /// and 201 when the body as a whole cannot be read. ColetarDados calls it once per accepted
        /// packet of the expected length.
        /// </summary>
        public FlagErroComando tratarDados(byte[] dados)
        {
            FlagErroComando flagErro = new FlagErroComando(84);
            
            int posAtual, proxPos, qtdBytes, lastByte, i, i2, qtdMarcacoes;
            MarcacaoPonto marcacao;

            try
            {
                qtdBytes = dados.Length;                

                // Trailing zero bytes are removed one at a time before records are counted. An
                // empty array, or one made only of zeros, ends with an index of -1 and an
                // exception, which the outer catch turns into code 201.
                lastByte = dados[qtdBytes - 1];

                //limpa dados inválidos encontrados do final do pacote
                while ((lastByte == -1) || (lastByte == 0))
                {
                    dados = Conversao.copyOfRange(dados, 0, qtdBytes - 1);
                    qtdBytes = dados.Length;
                    lastByte = dados[qtdBytes - 1];
                }

                // Integer division drops an incomplete trailing record. With a trimmed length of 2
                // × QTD_BYTES_MARCACAO + 5 bytes, two records are read and the last 5 bytes are
                // ignored.
                qtdMarcacoes = qtdBytes / Constantes.QTD_BYTES_MARCACAO;

                for (i = 0; i < qtdMarcacoes; i++)
                {
                    try
                    {
                        marcacao = new MarcacaoPonto();
                        // Each record starts at i × QTD_BYTES_MARCACAO, and its fields are read
                        // with copyOfRange bounds 0–4 for NumEvento, 4–8 for Nsr and 8–13 for PIS.
                        // Bounds 13–14, 14–15 and 15–17 give Data, and 17–18 and 18–19 give Hora.
                        // A record must therefore span at least 19 bytes.
                        i2 = (Constantes.QTD_BYTES_MARCACAO * i);

                        posAtual = i2;
                        proxPos = 4 + i2;
                        marcacao.NumEvento = Conversao.ByteArrayToint(Conversao.copyOfRange(dados, posAtual, proxPos));

                        posAtual = 4 + i2;
                        proxPos = 8 + i2;
                        marcacao.Nsr = Conversao.ByteArrayToint(Conversao.copyOfRange(dados, posAtual, proxPos));

                        posAtual = 8 + i2;
                        proxPos = 13 + i2;
                        marcacao.PIS = Conversao.bytesPISToString(Conversao.copyOfRange(dados, posAtual, proxPos));

                        //data
                        posAtual = i2;
                        proxPos = 4 + i2;

                        // Data is built from byte 13 and byte 14 as decimal text padded to two
                        // digits, then the two-byte value at 15–17 padded to four. Bytes 7 and 9
                        // with a value of 1234 give 07091234. Hora works the same way: bytes 8 and
                        // 5 give 0805.
                        marcacao.Data = Conversao.copyOfRange(dados, 13 + i2, 14 + i2)[0].ToString().PadLeft(2, '0') +
                                        Conversao.copyOfRange(dados, 14 + i2, 15 + i2)[0].ToString().PadLeft(2, '0') +
                                        Conversao.ByteArrayToint(Conversao.copyOfRange(dados, 15 + i2, 17 + i2)).ToString().PadLeft(4, '0');

                        //hora
                        marcacao.Hora = Conversao.copyOfRange(dados, 17 + i2, 18 + i2)[0].ToString().PadLeft(2, '0') +
                                        Conversao.copyOfRange(dados, 18 + i2, 19 + i2)[0].ToString().PadLeft(2, '0');

                        // Records whose Nsr is 0 or negative are skipped without notice. A
                        // repeated Nsr sets 500 and stops this packet, so any records after it in
                        // the same body are not read.
                        if (marcacao.Nsr > 0)
                        {
                            if (listaNSR.Contains(marcacao.Nsr))
                            {
                                flagErro.setErro(500);
                                break;
                            }
                            listaNSR.Add(marcacao.Nsr);
                            listaMarcacoes.Add(marcacao);
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception while reading one record is logged, and the loop moves on
                        // to the next record with the flag unchanged.
                        frm.setLog("Erro ao coletar dados: " + e.Message);
                    }                    
                }

            }
            catch (Exception e)
            {
                // Reached for failures outside the record loop, such as the index error from an
                // empty or all-zero body.
                flagErro.setErro(201);
                frm.setLog("Erro ao coletar dados: " + flagErro.getMensagem() + e.Message);
            }
            return flagErro;
        }

        /// <summary>
        /// Opens the shared tcpConn field, trying up to maxTentativasCon times. That field is set to
        /// 1, so there is exactly one attempt. On success the status bar is updated. Callers must
        /// release the connection with FinalizaConn().
        /// </summary>
        private Boolean Conectar()
        {
            int TentativaCon = 1;
            do
            {
                try
                {
                    tcpConn = new Comunicacao();                 
                    // The Comunicacao object is stored in the field before connecting, so
                    // FinalizaConn still calls Desconectar on it after a failed attempt.
                    if (!tcpConn.Conectar(DadosConexao.mDadosConexao.IP))
                    {
                        frm.setLog("Erro ao conectar ao equipamento: " + tcpConn.lastErro);
                        // This is the only place in this class that sets ErroConexao, and it only
                        // ever sets it to true; a later successful connection does not clear it.
                        frm.ErroConexao = true;
                    }
                    else
                    {                      
                        frm.statusStrip1.Items[0].Text = "Conectado em: " + DadosConexao.mDadosConexao.IP + ":"
                                                       + DadosConexao.mDadosConexao.PortaTCP.ToString();
                        TentativaCon = 4;
                        return true;
                    }
                }
                catch (Exception e)
                {                                      
                    // An exception from the constructor or from Conectar is logged with the
                    // attempt number and then counted like a refused connection.
                    frm.setLog("Erro ao conectar, tentativa " + TentativaCon.ToString() 
                              + " " + e.Message);
                }
                TentativaCon++;
            } while (TentativaCon <= maxTentativasCon);
            return false;
        }     

        /// <summary>
        /// Sends the values from Conversao.getdata and Conversao.gethorario, together with the
        /// configured CPF, in one ENVIAR_DATA_HORA request, and logs whether 84 came back. The
        /// finally releases the connection even on the early return for a missing reply.
        /// </summary>
        public void AtualizarDataHora()
        {
            try
            {
                try
                {
                    if (Conectar())
                    {
                        try
                        {
                            byte[] pacote = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.ENVIAR_DATA_HORA, Conversao.getdata(),
                                                                           Conversao.gethorario(), Conversao.cpfToByte(DadosConexao.mDadosConexao.CPF), 0, Constantes.END);
                            byte[] retorno = tcpConn.Envia_e_recebe(pacote, DadosConexao.mDadosConexao.HASH);
                            if (retorno == null)
                            {
                                flagErroComando.setErro(150);
                                frm.setLog("Erro ao receber dados: " + flagErroComando.getMensagem());
                                return;
                            }
                            else
                            {
                                // The received length is passed as both the actual and the
                                // expected size, so tratarResposta is given equal counts here.
                                flagErroComando = Conversao.tratarResposta(Constantes.ENVIAR_DATA_HORA, retorno, retorno.Length, retorno.Length);

                                //verificando se a resposta encontra-se correta
                                if (flagErroComando.getErro() == 84)
                                {
                                    frm.setLog("Data e hora atualizados com sucesso!");
                                }
                                else
                                {
                                    frm.setLog("Erro ao atualizar dados: " + flagErroComando.getMensagem());                              
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            flagErroComando.setErro(202);
                            frm.setLog("Erro ao atualizar dados: " + flagErroComando.getMensagem() + e.Message);
                        }
                    }
                }
                finally
                {
                   FinalizaConn();
                }
            }
            catch (Exception e)
            {
                frm.setLog("Erro ao coletar dados: " + e.Message);
            }
        }

        /// <summary>
        /// Disconnects and drops the shared connection, discarding any exception from Desconectar,
        /// so an error while disconnecting never propagates from the finally blocks that call this.
        /// tcpConn = null is a separate statement after the if, so it runs whether or not a
        /// connection existed. A second call finds null and does nothing more.
        /// </summary>
        public void FinalizaConn()
        {
            try
            {
                if (tcpConn != null) tcpConn.Desconectar(); tcpConn = null;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Sends one fixed packed value as both the start and the end field of
        /// ENVIAR_HORARIO_VERAO, with the configured CPF, and stores the reply check in
        /// flagErroComando. Only a missing reply and exceptions inside the exchange are logged.
        /// </summary>
        public void AtualizaHorarioVerao()
        {
            try
            {                
                if (Conectar())
                {                    
                    try
                    {
                        int mes = 1;          
                        int dia = 1;
                        int ano = 4095;

                        int sum = 0;
                        // The fields are packed by shifting: mes << 16 gives 65536, dia << 12
                        // gives 4096, and ano fills the low 12 bits as 4095. Together they make
                        // 73727 (0x00011FFF), which intToByteArray writes as four bytes.
                        sum = sum | (mes << 16);
                        sum = sum | (dia << 12);
                        sum = sum | ano;

                        byte[] dados = Conversao.intToByteArray(sum, 4);
                        byte[] dados2 = Conversao.intToByteArray(sum, 4);

                        byte[] pacote = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.ENVIAR_HORARIO_VERAO, dados, dados2,  
                                                                       Conversao.cpfToByte(DadosConexao.mDadosConexao.CPF), 0, Constantes.END);
                        byte[] retorno = tcpConn.Envia_e_recebe(pacote, DadosConexao.mDadosConexao.HASH);
                        if (retorno == null)
                        {
                            flagErroComando.setErro(150);
                            frm.setLog("Erro ao receber dados: " + flagErroComando.getMensagem());
                            return;
                        }
                        else
                        {
                            flagErroComando = Conversao.tratarResposta(Constantes.ENVIAR_HORARIO_VERAO, retorno, retorno.Length, retorno.Length);

                            //verificando se a resposta encontra-se correta
                            if (flagErroComando.getErro() == 84)
                            {
                            }
                            else
                            {
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        flagErroComando.setErro(202);
                        frm.setLog("Erro ao atualizar dados: " + flagErroComando.getMensagem() + e.Message);
                    }
                }
            }
            finally
            {
                FinalizaConn();
            }
        }

        /// <summary>
        /// Requests the summer-time window. On 84 it decodes the start from the parameter field of
        /// the reply and the end from its size field, and logs both. Any other code is logged with
        /// the flag message.
        /// </summary>
        public void LerHorarioVerao()
        {
            try
            {
                if (Conectar())
                {
                    try
                    {
                        byte[] pacote = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.LER_HORARIO_VERAO, new byte[4], new byte[4],
                                         Conversao.cpfToByte(DadosConexao.mDadosConexao.CPF), 0, Constantes.END);
                        byte[] retorno = tcpConn.Envia_e_recebe(pacote, DadosConexao.mDadosConexao.HASH);
                        if (retorno == null)
                        {
                            flagErroComando.setErro(150);
                            frm.setLog("Erro ao receber dados: " + flagErroComando.getMensagem());
                            return;
                        }
                        else
                        {
                            flagErroComando = Conversao.tratarResposta(Constantes.LER_HORARIO_VERAO, retorno, retorno.Length, retorno.Length);

                            //verificando se a resposta encontra-se correta
                            if (flagErroComando.getErro() == 84)
                            {
                                Conversao.PrintBytes(retorno, true, "<-");
                                byte[] t2 = Conversao.copyOfRange(retorno, Constantes.INDICE_INICIO_PARAMETRO, Constantes.INDICE_FIM_PARAMETRO + 1);                                

                                // Each four-byte field becomes a hex string cut 2-2-1-1-2: the
                                // first two digits go to dia, the next two to mes, and the fifth
                                // digit alone to ano1. Digits 6 and 7–8 become ano2 and ano3,
                                // which are recombined as a two-byte number into ano. The string
                                // needs at least eight characters, or Substring throws into the
                                // catch below.
                                string hexa = Conversao.bytesToStringHex(t2);
                                int dia = Conversao.stringHexToByte(hexa.Substring(0, 2));
                                int mes = Conversao.stringHexToByte(hexa.Substring(2, 2));
                                int ano1 = Conversao.stringHexToByte(hexa.Substring(4, 1));                                
                                int ano2 = Conversao.stringHexToByte(hexa.Substring(5, 1));
                                int ano3 = Conversao.stringHexToByte(hexa.Substring(6, 2));

                                byte[] retornoInt = new byte[] { Convert.ToByte(ano2), Convert.ToByte(ano3) };
                                int ano = Conversao.ByteArrayToint(retornoInt);
                                frm.setLog("Horário de verão início: " + mes.ToString().PadLeft(2,'0') + "/" + ano1.ToString().PadLeft(2, '0') + "/" + ano.ToString().PadLeft(4, '0'));

                                // The end of the window is decoded the same way from the bytes
                                // from INDICE_INICIO_TAMANHO through INDICE_FIM_TAMANHO, the end
                                // index included.
                                byte[] t3 = Conversao.copyOfRange(retorno, Constantes.INDICE_INICIO_TAMANHO, Constantes.INDICE_FIM_TAMANHO + 1);
                                string hexa2 = Conversao.bytesToStringHex(t3);
                                dia = Conversao.stringHexToByte(hexa2.Substring(0, 2));
                                mes = Conversao.stringHexToByte(hexa2.Substring(2, 2));
                                ano1 = Conversao.stringHexToByte(hexa2.Substring(4, 1));

                                ano2 = Conversao.stringHexToByte(hexa2.Substring(5, 1));
                                ano3 = Conversao.stringHexToByte(hexa2.Substring(6, 2));

                                retornoInt = new byte[] { Convert.ToByte(ano2), Convert.ToByte(ano3) };
                                ano = Conversao.ByteArrayToint(retornoInt);
                                frm.setLog("Fim de verão Fim: " + mes.ToString().PadLeft(2, '0') + "/" + ano1.ToString().PadLeft(2, '0') + "/" + ano.ToString().PadLeft(4, '0'));
                            }
                            else
                            {
                                frm.setLog("Erro ao solicitar horário de verão: " + flagErroComando.getMensagem());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        flagErroComando.setErro(202);
                        frm.setLog("Erro ao solicitar dados: " + flagErroComando.getMensagem() + e.Message);
                    }
                }
            }
            finally
            {
                FinalizaConn();
            }
        }

        /// <summary>
        /// Builds the body of the second ENVIAR_EMPREGADOR packet. It holds an identifier type
        /// byte, cpfcnpj, cei, razao padded to 150 bytes, endereco padded to 100 bytes and the cpf
        /// argument, followed by one checksum byte.
        /// </summary>
        private byte[] criaPacoteDadosEmpregador(byte checkSumCabecalho, byte[] cpf, Empregador empregador)
        {
            byte[] dados;
            byte[] bytesTipoIdentificador;
            byte[] bytesCPFCNPJ;
            byte[] bytesCei;
            byte[] bytesRazaoSocial;
            byte[] bytesEndereco;
            byte checksum;

            // tipoIdentificador 1 gives byte 1; any other value, including 0, gives byte 2.
            if (empregador.tipoIdentificador == 1)
            {
                bytesTipoIdentificador = new byte[] { 1 };
            }
            else
            {
                bytesTipoIdentificador = new byte[] { 2 };
            }

            bytesCPFCNPJ = Conversao.cpfToByte(empregador.cpfcnpj);
            bytesCei = Conversao.ceiToByte(empregador.cei);
            bytesRazaoSocial = Conversao.stringToByteArray(empregador.razao, 150);
            bytesEndereco = Conversao.stringToByteArray(empregador.endereco, 100);
            dados = Conversao.merge(bytesTipoIdentificador, bytesCPFCNPJ, bytesCei, bytesRazaoSocial, bytesEndereco, cpf);
            // The checksum covers the body plus the header's checksum byte and END, which ties
            // this body to the header built just before it. A changed header needs a rebuilt body.
            checksum = Conversao.getChecksum(Conversao.merge(dados, new byte[] { checkSumCabecalho, Constantes.END }));
            dados = Conversao.merge(dados, new byte[] { checksum });

            return dados;
        } 

        /// <summary>
        /// Uploads the employer in two steps: a first header with parameter {0,0,0,1} and flag 87,
        /// then, if its reply checks as 84, a second header with flag 69 merged with the employer
        /// body. It returns true when the second reply checks as 84 or 69. Outcomes go to lastError
        /// rather than the log, and the finally closes the connection even on the early returns.
        /// </summary>
        public Boolean EnviaEmpregador(Empregador empregador)
        {
            Boolean retorno = false;

            try
            {
                if (Conectar())
                {
                    try
                    {
                        byte[] cpf = Conversao.cpfToByte(empregador.cpf);
                        byte[] pacote = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.ENVIAR_EMPREGADOR, new byte[] { 0, 0, 0, 1 }, new byte[4], cpf, 87, Constantes.END);
                        byte[] resposta = tcpConn.Envia_e_recebe(pacote, DadosConexao.mDadosConexao.HASH);
                        if (resposta == null)
                        {
                            lastError = "Erro ao receber dados: Sem resposta";
                            return false;
                        }
                        else
                        {
                            // The first reply is checked against
                            // QTD_BYTES_CABECALHO_CRIPTOGRAFADO, and only 84 goes on. A 69 here
                            // takes the error branch, unlike the second reply, where both codes
                            // count as success.
                            flagErroComando = Conversao.tratarResposta(Constantes.ENVIAR_EMPREGADOR, resposta, resposta.Length, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO);
                            if (flagErroComando.getErro() == 84)
                            {
                                byte[] pacote2 = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.ENVIAR_EMPREGADOR, new byte[] { 0, 1, 0, 1 }, new byte[] { 0, 0, 1, 12 }, cpf, 69, Constantes.END);
                                // The header's second-to-last byte is taken as checkSumTrab and
                                // fed into the body checksum, so the body must be built after this
                                // header and sent with it.
                                byte checkSumTrab = pacote2[pacote2.Length - 2];
                                byte[] dados = criaPacoteDadosEmpregador(checkSumTrab, cpf, empregador);
                                byte[] pacoteFinal = Conversao.merge(pacote2, dados);

                                resposta = tcpConn.Envia_e_recebe(pacoteFinal, DadosConexao.mDadosConexao.HASH);
                                if (resposta == null)
                                {
                                    flagErroComando.setErro(150);
                                    lastError = "Erro ao receber dados: " + flagErroComando.getMensagem();
                                    return false;
                                }
                                else
                                {
                                    flagErroComando = Conversao.tratarResposta(Constantes.ENVIAR_EMPREGADOR, resposta, resposta.Length, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO);

                                    //verificando se a resposta encontra-se correta
                                    if ((flagErroComando.getErro() == 84) || (flagErroComando.getErro() == 69))
                                    {
                                        lastError = "Empregador atualizado com sucesso!";
                                        retorno = true;
                                    }
                                    else
                                    {
                                        lastError = "Erro ao atualizar empregador: " + flagErroComando.getMensagem();
                                    }
                                }
                            }
                            else
                            {
                                lastError = "Erro ao atualizar dados: " + flagErroComando.getMensagem();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        flagErroComando.setErro(202);
                        lastError = "Erro ao atualizar dados: " + flagErroComando.getMensagem() + e.Message;
                    }
                }
            }
            finally
            {
                FinalizaConn();
            }

            return retorno;

        }
         
        /// <summary>
        /// Reads one employee record from a body at the fixed INDICE_ and TAMANHO_ positions in
        /// Constantes. Name and badge are read as ASCII, PIS and senha as BCD, idbio as an integer,
        /// and mestre and verificardigital as single bytes. It returns 84 on success, or 201 when
        /// any index falls outside dados, in which case nothing is added.
        /// </summary>
        public FlagErroComando tratarRespostaFunc(int codigoComandoEsperado, byte[] dados, int qdeRecebida, int qdeEsperada)
        {
            FlagErroComando flagErro = new FlagErroComando(84);
           
            try
            {
                Funcionario fun = new Funcionario();
                byte[] tmp = new byte[Constantes.TAMANHO_NOME_FUNCIONARIO];
                // Each copy loop stops at the field's length. The second condition on j is
                // equivalent, so a body that ends before a field does throws
                // IndexOutOfRangeException into the catch.
                for (int i = 0, j = Constantes.INDICE_NOME_FUNCIONARIO; (i < Constantes.TAMANHO_NOME_FUNCIONARIO) && (j < Constantes.INDICE_NOME_FUNCIONARIO + Constantes.TAMANHO_NOME_FUNCIONARIO); i++, j++)
                {
                    tmp[i] = dados[j];
                }
                fun.nome = Conversao.bytesASCIIToString(tmp);          

                byte[] bytesPis = new byte[Constantes.TAMANHO_PIS_FUNCIONARIO];
                for (int i = 0, j = Constantes.INDICE_PIS_FUNCIONARIO; (i < Constantes.TAMANHO_PIS_FUNCIONARIO) && (j < Constantes.INDICE_PIS_FUNCIONARIO + Constantes.TAMANHO_PIS_FUNCIONARIO); i++, j++)
                {
                    bytesPis[i] = dados[j];
                }
                fun.pis = Conversao.BCDtoString(bytesPis);

                byte[] bytesIDBIO = new byte[Constantes.TAMANHO_ID_BIO];
                for (int i = 0, j = Constantes.INDICE_ID_BIO; (i < Constantes.TAMANHO_ID_BIO) && (j < Constantes.INDICE_ID_BIO + Constantes.TAMANHO_ID_BIO); i++, j++)
                {
                    bytesIDBIO[i] = dados[j];
                }
                fun.idbio = Conversao.ByteArrayToint(bytesIDBIO).ToString();                

                byte[] bytesCartao = new byte[Constantes.TAMANHO_CARTAO_FUNCIONARIO];
                for (int i = 0, j = Constantes.INDICE_CARTAO_FUNCIONARIO; (i < Constantes.TAMANHO_CARTAO_FUNCIONARIO) && (j < Constantes.INDICE_CARTAO_FUNCIONARIO + Constantes.TAMANHO_CARTAO_FUNCIONARIO); i++, j++)
                {
                    bytesCartao[i] = dados[j];
                }
                fun.cracha = Conversao.bytesASCIIToString(bytesCartao);

                byte[] bytesCodigo = new byte[Constantes.TAMANHO_CODIGO_FUNCIONARIO];
                for (int i = 0, j = Constantes.INDICE_CODIGO_FUNCIONARIO; (i < Constantes.TAMANHO_CODIGO_FUNCIONARIO) && (j < Constantes.INDICE_CODIGO_FUNCIONARIO + Constantes.TAMANHO_CODIGO_FUNCIONARIO); i++, j++)
                {
                    bytesCodigo[i] = dados[j];
                }
                fun.codigoteclado = Conversao.bytesCodigoToString(bytesCodigo);

                fun.mestre = Conversao.byteToInt(dados[Constantes.INDICE_MESTRE_FUNCIONARIO]).ToString();

                byte[] bytesSenha = new byte[Constantes.TAMANHO_SENHA_FUNCIONARIO];
                for (int i = 0, j = Constantes.INDICE_SENHA_FUNCIONARIO; (i < Constantes.TAMANHO_SENHA_FUNCIONARIO) && (j < Constantes.INDICE_SENHA_FUNCIONARIO + Constantes.TAMANHO_SENHA_FUNCIONARIO); i++, j++)
                {
                    bytesSenha[i] = dados[j];
                }
                fun.senha = Conversao.BCDtoString(bytesSenha);

                fun.verificardigital = Conversao.byteToInt(dados[Constantes.INDICE_VERIFICAR_1_PRA_N]).ToString();
               
                // A record whose decoded name is empty is dropped, while the flag still reports
                // 84.
                if (fun.nome != "")
                {
                    lf.Add(fun);
                }              
            }
            catch (Exception)
            {
                flagErro.setErro(201);                               
            }
            return flagErro;
        }

        /// <summary>
        /// Downloads the employee list into lf, replacing any earlier list. The first
        /// LER_FUNCIONARIO reply carries the count qfunc in its parameter field, followed by a
        /// body. Each loop pass parses the current body, sends an acknowledgement holding qfunc and
        /// the packet index, and takes the reply as the next packet. The progress bar counts
        /// packets and is hidden after the connection closes.
        /// </summary>
        public void ReceberFunc(string pis,ToolStripProgressBar pb)
        {
            lf = null;
            lf = new List<Funcionario>();

            try
            {
                if (Conectar())
                {
                    frm.setLog("Recebendo lista de funcionários...");

                    pb.Visible = true;
                    pb.Value = 0;
                    Application.DoEvents();

                    try
                    {
                        byte[] pacote = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.LER_FUNCIONARIO, new byte[6],
                                                                          new byte[2], new byte[6], 0, Constantes.END);
                        byte[] resposta = tcpConn.Envia_e_recebe(pacote, DadosConexao.mDadosConexao.HASH);
                        if (resposta == null)
                        {
                            lastError = "Erro ao receber dados: Sem resposta";
                        }
                        else
                        {
                            // The first reply is checked against QTD_BYTES_FUNCIONARIO, and both
                            // 69 and 84 go on. Any other code is logged with the same text,
                            // whether or not it is 201.
                            flagErroComando = Conversao.tratarResposta(Constantes.LER_FUNCIONARIO, resposta, resposta.Length, Constantes.QTD_BYTES_FUNCIONARIO);

                            //verificando se a resposta encontra-se correta
                            if ((flagErroComando.getErro() == 69) || (flagErroComando.getErro() == 84))
                            {
                                //pegando a qdade de funcionários retornados pelo REP
                                int qfunc = Conversao.ByteArrayToint(Conversao.copyOfRange(resposta, Constantes.INDICE_INICIO_PARAMETRO, Constantes.INDICE_FIM_PARAMETRO + 1));
                                // qfunc is both the progress-bar maximum and the loop's upper
                                // bound on idxPacote, so a count of 0 skips the loop.
                                pb.Maximum = qfunc;
                                frm.setLog("Total de funcionários cadastrados " + qfunc.ToString());
                                if (qfunc == 0)
                                {
                                    frm.setLog("Nenhum funcionário cadastrado.");
                                }

                                //pegando os dados após o cabeçalho
                                resposta = Conversao.copyOfRange(resposta, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO, resposta.Length);

                                //definindo o pacote inicial como 1
                                int idxPacote = 1;
                                byte[] bExPacote;
                                byte[] bytesNumPacoteRecebido;
                                int qtdFuncDosQuaisRetornouInfoValida = 0;

                                // The loop ends once idxPacote passes qfunc, or when a parse
                                // returns something other than 84 or 69. A parse that returns 201
                                // still sends its acknowledgement before the loop ends.
                                while (idxPacote <= qfunc && ((84 == flagErroComando.getErro()) || (69 == flagErroComando.getErro())))
                                {
                                    if (idxPacote <= pb.Maximum)
                                    {
                                        if (pb.Value < pb.Maximum) pb.Value = pb.Value + 1;
                                        Application.DoEvents();
                                    }
                                    
                                    bool bFuncionarioValido = false;
                                    // QTD_BYTES_CABECALHO_DADOS bytes are removed from the front
                                    // of the packet. Only a remainder of exactly
                                    // QTD_BYTES_FUNCIONARIO minus that header is parsed; the flag
                                    // is left unchanged otherwise.
                                    resposta = Conversao.copyOfRange(resposta, Constantes.QTD_BYTES_CABECALHO_DADOS, resposta.Length);
                                    int temp = resposta.Length;
                                    if ((Constantes.QTD_BYTES_FUNCIONARIO - Constantes.QTD_BYTES_CABECALHO_DADOS) == temp)
                                    {                                       
                                       flagErroComando = tratarRespostaFunc(0, resposta, 0, 0);

                                       if ((flagErroComando.getErro() != 84) && (flagErroComando.getErro() != 69))                                       
                                       {
                                           bFuncionarioValido = true;
                                           qtdFuncDosQuaisRetornouInfoValida++;
                                       } 
                                                                   
                                    }                                    

                                    // intToByteArray2 gives two bytes each for qfunc and
                                    // idxPacote, which fill the four-byte parameter field of the
                                    // acknowledgement. bFuncionarioValido picks flag 150 instead
                                    // of 69.
                                    bExPacote = Conversao.intToByteArray2(qfunc);
                                    bytesNumPacoteRecebido = Conversao.intToByteArray2(idxPacote);
                                    if (bFuncionarioValido)
                                    {
                                        pacote = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.LER_FUNCIONARIO,
                                            new byte[] { bExPacote[0], bExPacote[1], bytesNumPacoteRecebido[0], bytesNumPacoteRecebido[1] },
                                            new byte[4], new byte[6], 150, Constantes.END);
                                    }
                                    else
                                    {
                                        pacote = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.LER_FUNCIONARIO,
                                            new byte[] { bExPacote[0], bExPacote[1], bytesNumPacoteRecebido[0], bytesNumPacoteRecebido[1] },
                                            new byte[4], new byte[6], 69, Constantes.END);
                                    }

                                    resposta = null;
                                    resposta = tcpConn.Envia_e_recebe(pacote, DadosConexao.mDadosConexao.HASH);

                                    // idxPacote advances on every pass where bFuncionarioValido is
                                    // false. While it is true, the same index is acknowledged
                                    // again until the counter passes 3, so one index can be sent
                                    // up to four times before it advances.
                                    if (!bFuncionarioValido || qtdFuncDosQuaisRetornouInfoValida > 3)
                                    {
                                        idxPacote++;
                                        qtdFuncDosQuaisRetornouInfoValida = 0;
                                    }
                                }
                            }
                            else
                            {
                                if ((flagErroComando.getErro() == 201))
                                {
                                    frm.setLog("REP sem funcionários cadastrados.");                                    
                                }
                                else
                                {
                                    frm.setLog("REP sem funcionários cadastrados.");
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        flagErroComando.setErro(202);
                        lastError = "Erro ao atualizar dados: " + flagErroComando.getMensagem() + e.Message;
                    }
                }
            }
            finally
            {
                FinalizaConn();               
            }
            pb.Visible = false;
        }

        /// <summary>
        /// Builds the employee body used for deletion. Only the PIS comes from the caller, as 6 BCD
        /// bytes. The name is the fixed text "nome" padded to 52 bytes, and the other fields are
        /// zero bytes or "0" text, followed by the cpf and a checksum tied to the header. Compared
        /// with criaPacoteDadosFuncEnviar, senha comes before mestre here, there is no
        /// getCodigoArray field, and the cpf is appended.
        /// </summary>
        private byte[] criaPacoteDadosFuncExcluir(byte checkSumCabecalho, byte[] cpf, string pisString)
        {
            byte[] dados;
            byte[] bytesNome;            
            byte[] bytesPIS;
            byte[] bytesIdBio;
            byte[] bytesCartao;
            byte[] bytesSenha;
            byte[] bytesMestre;
            byte[] bytesVerificaDigital1;
            byte[] bytesVerificaDigital2;
            byte checksum;
            
            bytesNome = Conversao.stringToByteArray("nome", 52);           
            bytesPIS = Conversao.DecToBCD(pisString, 6);
            bytesIdBio = new byte[4];
            bytesCartao = Conversao.stringParaBytes("0", 20);
            bytesSenha = Conversao.stringParaBytes("0", 3);
            bytesMestre = Conversao.stringParaBytes("0", 1);
            bytesVerificaDigital1 = Conversao.stringParaBytes("0", 3);
            bytesVerificaDigital2 = new byte[1];

            dados = Conversao.merge(bytesNome, bytesPIS, bytesIdBio, bytesCartao, bytesSenha, bytesMestre, bytesVerificaDigital1,
                                    bytesVerificaDigital2, bytesVerificaDigital2, cpf);
            checksum = Conversao.getChecksum(Conversao.merge(dados, new byte[] { checkSumCabecalho, Constantes.END }));
            dados = Conversao.merge(dados, new byte[] { checksum });

            return dados;
        }
        /// <summary>
        /// Builds the body for adding or changing an employee, and changes the Funcionario passed
        /// in on the way. verificardigital is reset to "0". A codigoteclado longer than six
        /// characters once leading zeros are removed clears both codigoteclado and senha:
        /// "0001234567" trims to seven digits and both are emptied, while "000123" is kept. A null
        /// or empty cracha is sent as "0".
        /// </summary>
        private byte[] criaPacoteDadosFuncEnviar(byte checkSumCabecalho, Funcionario funcionario)
        {
            byte[] dados;
            byte[] bytesNome;
            byte[] bytesPIS;
            byte[] bytesIdBio;
            byte[] bytesCartao;
            byte[] bytesCodigo;
            byte[] bytesSenha;
            byte[] bytesMestre;
            byte[] bytesVerificaDigital;
            byte[] bytesVerificaDigital2;
            byte checksum;

            if (funcionario.codigoteclado.ToString().TrimStart('0').Length > 6)
            {
                funcionario.codigoteclado = "";
                funcionario.senha = "";
            }
            funcionario.verificardigital = "0";

            bytesNome = Conversao.stringToByteArray(funcionario.nome, 52);
            bytesPIS = Conversao.DecToBCD(funcionario.pis, 6);
            bytesIdBio = new byte[4];
            bytesCartao = Conversao.stringParaBytes(!string.IsNullOrEmpty(funcionario.cracha) ? funcionario.cracha : "0", 20);
            bytesCodigo = Conversao.getCodigoArray(funcionario.codigoteclado);
            bytesSenha = new byte[3];
            // senha is BCD-encoded into 3 bytes only when it has 1 to 6 characters. Otherwise the
            // field stays as three zero bytes.
            if (((!string.IsNullOrEmpty(funcionario.senha)) && (funcionario.senha.Length < 7)))
            {
                bytesSenha = Conversao.DecToBCD(funcionario.senha, 3);
            }
            // Convert.ToByte throws FormatException for a non-numeric mestre and OverflowException
            // for a value above 255. IncluirFuncionarios catches that per attempt as code 202 for
            // the employee.
            bytesMestre = new byte[] { Convert.ToByte(funcionario.mestre) };
            bytesVerificaDigital = new byte[] {Convert.ToByte(funcionario.verificardigital)};
            bytesVerificaDigital2 = new byte[] { 0 };

            // The body order is nome, PIS, idbio, cartão, codigoteclado, mestre, senha and the two
            // verification bytes. The checksum is then computed over this body plus the header
            // checksum and END.
            dados = Conversao.merge(bytesNome, bytesPIS, bytesIdBio, bytesCartao, bytesCodigo, bytesMestre, bytesSenha, bytesVerificaDigital, bytesVerificaDigital2);
            checksum = Conversao.getChecksum(Conversao.merge(dados, new byte[] { checkSumCabecalho, Constantes.END }));
            dados = Conversao.merge(dados, new byte[] { checksum });
            return dados;
        }

        /// <summary>
        /// Deletes each employee whose acao is "E". It sends a first ENVIAR_FUNCIONARIO header with
        /// flag 120 and, when that reply checks as 84 or 69, a second header with flag 69 merged
        /// with a body that names the employee by PIS. The outcome goes into each Funcionario's msg
        /// and the log. A null pb skips all progress updates.
        /// </summary>
        public List<Funcionario> ExcluirFuncionario(List<Funcionario> l, ToolStripProgressBar pb)
        {
            List<Funcionario> lRet = new List<Funcionario>();

            try
            {
                int idxFuncionario, numTentativaEnvio, maxFuncEnviados;
                byte[] cpf;
                byte[] pacote;
                byte[] pacote2;
                byte[] resposta;
                byte checkSumTrab;
                byte[] dados;

                if (Conectar())
                {                    
                    try
                    {
                        if (pb != null)
                        {
                            pb.Visible = true;
                            pb.Maximum = getTotal(l, "E");
                            pb.Value = 0;
                            Application.DoEvents();
                        }

                        foreach (Funcionario f in l)
                        {
                            if (f.acao == "E")
                            {
                                idxFuncionario = 1;
                                maxFuncEnviados = 3;
                                bool lFuncoesOk = false;

                                if (pb != null)
                                {
                                    if (pb.Value < pb.Maximum) pb.Value = pb.Value + 1;
                                    Application.DoEvents();
                                }

                                do
                                {
                                    try
                                    {
                                        // The cpf comes from the connection settings, not from the
                                        // employee.
                                        cpf = Conversao.cpfToByte(DadosConexao.mDadosConexao.CPF);
                                        pacote = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.ENVIAR_FUNCIONARIO,
                                                    new byte[] { 0, 0, 0, 1 }, new byte[4], cpf, 120, Constantes.END);
                                        resposta = tcpConn.Envia_e_recebe(pacote, DadosConexao.mDadosConexao.HASH);
                                        if (resposta != null)
                                        {
                                            flagErroComando = Conversao.tratarResposta(Constantes.ENVIAR_FUNCIONARIO, resposta, resposta.Length, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO);
                                            if ((flagErroComando.getErro() == 84) || (flagErroComando.getErro() == 69))
                                            {
                                                pacote2 = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.ENVIAR_FUNCIONARIO,
                                                                   new byte[] { 0, 1, 0, 1 }, new byte[] { 0, 0, 0, 97 }, cpf, 69, Constantes.END);
                                                // As in EnviaEmpregador, the header's second-to-last
                                                // byte feeds the body checksum.
                                                checkSumTrab = pacote2[pacote2.Length - 2];
                                                dados = criaPacoteDadosFuncExcluir(checkSumTrab, cpf, f.pis);
                                                pacote = null;
                                                pacote = Conversao.merge(pacote2, dados);

                                                // The 100 ms pause blocks the UI thread once for
                                                // each employee.
                                                Thread.Sleep(100);			
                                                resposta = tcpConn.Envia_e_recebe(pacote, DadosConexao.mDadosConexao.HASH);
                                                                                                
                                                if (resposta != null)
                                                {
                                                    flagErroComando = Conversao.tratarResposta(Constantes.ENVIAR_FUNCIONARIO, resposta, resposta.Length, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO);
                                                    if ((flagErroComando.getErro() == 84) || (flagErroComando.getErro() == 69))
                                                    {
                                                        f.msg = "Excluído com sucesso!"; 
                                                    }
                                                    else
                                                    {
                                                        f.msg = "Erro ao excluir: " + flagErroComando.getMensagem();
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                f.msg = "Erro ao excluir: " + flagErroComando.getMensagem();
                                            }
                                        }
                                        else
                                        {
                                            f.msg = "Não excluído, sem resposta.";
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        flagErroComando.setErro(202);
                                        f.msg = "Erro ao atualizar dados: " + flagErroComando.getMensagem() + e.Message;
                                    }
                                    if (f.msg != "")
                                    {
                                        frm.setLog(f.nome + " " + f.msg);
                                    }                                   
                                    numTentativaEnvio =  maxFuncEnviados + 1;
                                } while ((lFuncoesOk == false) && (numTentativaEnvio <= maxFuncEnviados));
                                // Every employee marked "E" is added to lRet whether or not the
                                // deletion worked; msg tells the outcome.
                                lRet.Add(f);
                            }
                        }                        
                    }
                    catch (Exception e)
                    {
                        flagErroComando.setErro(202);
                        frm.setLog("Erro ao enviar dados: " + flagErroComando.getMensagem() + e.Message);
                    }
                }
            }
            finally
            {
                FinalizaConn();
            }            
            return lRet;
        }

        /// <summary>
        /// Counts the entries whose acao equals the given code, using ordinal, case-sensitive
        /// string equality; an empty list gives 0. The result sets the progress-bar maximum.
        /// </summary>
        public int getTotal(List<Funcionario> l, string acao)
        {
            int ret = 0;
            foreach (Funcionario f in l)
            {
                if (f.acao == acao)
                    ret++;
            }
            return ret;
        }

        /// <summary>
        /// Adds or updates each employee marked "W" with the same two-packet exchange as deletion,
        /// using flag 87 for the first header and flag 69 with criaPacoteDadosFuncEnviar's body for
        /// the second. Each employee gets up to three attempts on the same connection. The run
        /// stops once more than three employees in a row have used up their attempts. Every
        /// employee handled is returned with msg set.
        /// </summary>
        public List<Funcionario> IncluirFuncionarios(List<Funcionario> l, ToolStripProgressBar pb)
        {
            List<Funcionario> lRet = new List<Funcionario>();
            try
            {
                int qdeFunc, numTentativaEnvio, qtdMaxFalhasSeguidas;
                byte[] cpf;
                byte[] pacote;
                byte[] pacote2;
                byte[] resposta;
                byte checkSumTrab;
                byte[] dados;

                if (Conectar())
                {                    
                    try
                    {
                        qdeFunc = getTotal(l, "W");                        

                        if (pb != null)
                        {
                            pb.Visible = true;
                            pb.Maximum = qdeFunc;                            
                            pb.Value = 0;
                            Application.DoEvents();
                        }

                        qtdMaxFalhasSeguidas = 0;
                        foreach (Funcionario f in l)
                        {
                            // The stop check runs before acao is looked at, so it takes effect at
                            // the very next entry of any action. With A, B, C and D all failing,
                            // processing stops before the fifth entry.
                            if (qtdMaxFalhasSeguidas > 3)
                            {
                                frm.setLog("Falha na comunicação.");
                                break;
                            }

                            if (f.acao == "W")
                            {
                                if (pb != null)
                                {
                                    if (pb.Value < pb.Maximum) pb.Value = pb.Value + 1;
                                    Application.DoEvents();
                                }
                                numTentativaEnvio = 1;
                                bool lFuncoesOk = false;

                                //em cada funcionario pode tentar enviar até 3 vezes
                                do
                                {
                                    try
                                    {
                                        cpf = Conversao.cpfToByte(DadosConexao.mDadosConexao.CPF);
                                        pacote = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.ENVIAR_FUNCIONARIO,
                                                         new byte[] { 0, 0, 0, 1 }, new byte[4], cpf, 87, Constantes.END);
                                        resposta = tcpConn.Envia_e_recebe(pacote, DadosConexao.mDadosConexao.HASH);
                                        if (resposta != null)
                                        {
                                            flagErroComando = Conversao.tratarResposta(Constantes.ENVIAR_FUNCIONARIO, resposta, resposta.Length, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO);
                                            if ((flagErroComando.getErro() == 84) || (flagErroComando.getErro() == 69))
                                            {
                                                pacote2 = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.ENVIAR_FUNCIONARIO,
                                                                   new byte[] { 0, 1, 0, 1 }, new byte[] { 0, 0, 0, 97 }, cpf, 69, Constantes.END);
                                                // Here the header checksum byte is read at
                                                // QTD_BYTES_CABECALHO_DADOS - 2 rather than from the
                                                // header's length. The two positions are the same
                                                // only when pacote2 is exactly
                                                // QTD_BYTES_CABECALHO_DADOS bytes long.
                                                checkSumTrab = pacote2[Constantes.QTD_BYTES_CABECALHO_DADOS - 2];
                                                dados = criaPacoteDadosFuncEnviar(checkSumTrab, f);

                                                resposta = tcpConn.Envia_e_recebe(Conversao.merge(pacote2, dados), DadosConexao.mDadosConexao.HASH);
                                                
                                                if (resposta != null)
                                                {                                                    
                                                    flagErroComando = Conversao.tratarResposta(Constantes.ENVIAR_FUNCIONARIO, resposta, resposta.Length, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO);                                                    
                                                    if ((flagErroComando.getErro() == 84) || (flagErroComando.getErro() == 69))
                                                    {
                                                        // lFuncoesOk is set only when the second reply
                                                        // checks as 84 or 69, and that is the one condition
                                                        // that ends the attempts early.
                                                        f.msg = "Incluído/alterado com sucesso!"; lFuncoesOk = true;
                                                    }
                                                    else
                                                    {
                                                        f.msg = "Erro ao incluir/alterar: " + flagErroComando.getMensagem();
                                                    }                                                                                                       
                                                }
                                                else
                                                {
                                                    f.msg = "Erro ao incluir/alterar, sem resposta.";
                                                }
                                            }
                                            else
                                            {
                                                f.msg = "Erro ao incluir/alterar: " + flagErroComando.getMensagem();
                                            }
                                        }
                                        else
                                        {
                                            f.msg = "Erro ao incluir/alterar, sem resposta.";
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        flagErroComando.setErro(202);
                                        f.msg = "Erro ao atualizar dados: " + flagErroComando.getMensagem() + e.Message;
                                    }
                                    // The counter goes up once per employee whose attempts all
                                    // failed; a successful employee resets it to 0 below.
                                    if (f.msg != "")
                                    {
                                        frm.setLog(f.nome + " " + f.msg);
                                    }                                   
                                    numTentativaEnvio++;
                                } while ((lFuncoesOk == false) && (numTentativaEnvio <= 3));

                                if ((lFuncoesOk == false) && (numTentativaEnvio > 3))
                                {
                                    qtdMaxFalhasSeguidas++;
                                }
                                else
                                {
                                    qtdMaxFalhasSeguidas = 0;
                                }
                                lRet.Add(f);
                            }
                        }                        
                    }
                    catch (Exception e)
                    {
                        flagErroComando.setErro(202);
                        frm.setLog("Erro ao enviar dados: " + flagErroComando.getMensagem() + e.Message);
                    }
                }
            }
            finally
            {
                FinalizaConn();               
            }            
            return lRet;
        }

        /// <summary>
        /// Reads the fingerprint templates of one employee, named by PIS, into f.digitais. Each
        /// attempt opens its own connection and closes it in finally, and the attempt loop ends as
        /// soon as one template has been stored. There is no catch here, so an exception ends all
        /// attempts and reaches the caller after the connection is closed.
        /// </summary>
        public void lerDigitais(ref Funcionario f)
        {            
            int i = 1;
            // Clearing first lets the Count == 0 test decide whether another attempt is needed.
            f.digitais.Clear();
            while ((i <= 3) && (f.digitais.Count == 0)) //tenta ler a digital 3 vezes 
            {
                string strErro = "";
                try
                {
                    if (Conectar())
                    {
                        byte[] bPIS = Conversao.DecToBCD(f.pis, 6);
                        byte[] pacote = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.LER_DIGITAL,
                                                                          bPIS, new byte[2], new byte[6], 0, Constantes.END);
                        // This exchange uses enviaBuffer and Recebe with explicit sizes rather
                        // than Envia_e_recebe. A header reply of QTD_BYTES_CABECALHO_CRIPTOGRAFADO
                        // bytes comes first, then one QTD_BYTES_DIGITAL packet per template.
                        tcpConn.enviaBuffer(pacote, DadosConexao.mDadosConexao.HASH);
                        byte[] resposta = tcpConn.Recebe(Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO, DadosConexao.mDadosConexao.HASH);                        
                        // The return value is not used; the check result is read from
                        // flagErroComando on the next line.
                        lerEtratarResposta(resposta, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO, Constantes.LER_DIGITAL);

                        //verificando se a resposta encontra-se correta
                        if (flagErroComando.getErro() == 84)
                        {
                            // The template count is the byte at INDICE_QTD_DIGITAIS_A_SEREM_LIDAS
                            // in the header reply. Setting the flag to 69 afterwards lets the
                            // per-template loop run until a check returns another code.
                            int qtdDigitais = resposta[Constantes.INDICE_QTD_DIGITAIS_A_SEREM_LIDAS];
                            string strTemplate1 = "";
                            string strTemplate2 = "";
                            flagErroComando.setErro(69);
                            for (int j = 1; (j <= qtdDigitais) && (69 == flagErroComando.getErro()); j++)
                            {
                                resposta = tcpConn.Recebe(Constantes.QTD_BYTES_DIGITAL, DadosConexao.mDadosConexao.HASH);
                                lerEtratarResposta(resposta, Constantes.QTD_BYTES_DIGITAL, Constantes.LER_DIGITAL);

                                if (flagErroComando.getErro() == 69)
                                {
                                    resposta = Conversao.copyOfRange(resposta, Constantes.QTD_BYTES_CABECALHO_DADOS, resposta.Length);
                                    int temp = -1;
                                    if (resposta != null) temp = resposta.Length;
                                    if ((Constantes.QTD_BYTES_DIGITAL - Constantes.QTD_BYTES_CABECALHO_DADOS) == temp)
                                    {
                                        // A body whose first byte is 0 sets j to qtdDigitais, so
                                        // the loop's increment ends reading after this packet.
                                        // That packet is still acknowledged below, with j equal to
                                        // qtdDigitais.
                                        if (0 == resposta[0])
                                        {
                                            j = qtdDigitais;
                                        }
                                        else
                                        {
                                            // A template string is the first three bytes as
                                            // two-digit hex, then the hex of the bytes from
                                            // QTD_BYTES_FIXOS_DIGITAL to
                                            // QTD_BYTES_PRIMEIRA_TEMPLATE, then from there to
                                            // QTD_BYTES_TEMPLATES. Only strings of exactly 1606
                                            // characters are stored; at two hex characters per
                                            // byte that is 803 bytes. Any other length is logged
                                            // as invalid and skipped.
                                            strTemplate1 = resposta[0].ToString("X2") + resposta[1].ToString("X2") + resposta[2].ToString("X2");
                                            strTemplate1 += Conversao.bytesToStringHex(
                                                    Conversao.copyOfRange(resposta, Constantes.QTD_BYTES_FIXOS_DIGITAL, Constantes.QTD_BYTES_PRIMEIRA_TEMPLATE));

                                            strTemplate2 = Conversao.bytesToStringHex(
                                                    Conversao.copyOfRange(resposta, Constantes.QTD_BYTES_PRIMEIRA_TEMPLATE, Constantes.QTD_BYTES_TEMPLATES));

                                            string digital = strTemplate1 + strTemplate2;
                                            if (digital.Length == 1606)
                                                f.digitais.Add(digital);
                                            else                                            
                                                frm.setLog("Digital " + j.ToString() + " do funcionário " + f.nome + " inválida.");
                                        }
                                    }
                                    else
                                    {
                                        // A body of the wrong length sets 200, which skips the
                                        // acknowledgement and ends the loop. strErro then shows it
                                        // as 0xC8.
                                        flagErroComando.setErro(200);
                                    }

                                    if (flagErroComando.getErro() == 69)
                                    {
                                        //enviando pacote confirmando o recebimento
                                        pacote = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.LER_DIGITAL,
                                                    new byte[] { 0, 10, 0, (byte)(j) }, new byte[4], new byte[6], 69, Constantes.END);
                                        // The acknowledgement carries j in its last parameter
                                        // byte. enviaBuffer does not wait for a reply, so the next
                                        // Recebe reads the following template packet.
                                        tcpConn.enviaBuffer(pacote, DadosConexao.mDadosConexao.HASH);                                       
                                    }
                                    else
                                    {
                                        // X2 formatting turns a code of 201 into 0xC9.
                                        strErro = "0x" + flagErroComando.getErro().ToString("X2");
                                    }
                                }
                            }
                        }
                        else
                        { 
                            strErro = "0x" + flagErroComando.getErro().ToString("X2");
                        }
                    }
                    else
                    {
                        strErro = "Erro de conexão.";
                    }
                }
                finally
                {
                    FinalizaConn();    
                }

                i = i + 1;
                //se não soube ler a digital espera 5 segundos
                if ((f.digitais.Count == 0) && (i <= 3))
                {
                    Thread.Sleep(5000);
                }                
                // A line is logged after every attempt, so a read that needs three attempts
                // produces three lines. strErro is reset at the start of each attempt, so each
                // line shows only that attempt's code.
                frm.setLog("Funcionário " + f.nome + ", " + f.digitais.Count().ToString() + " digital(is) recebida(s). " + strErro);
            }
        }

        /// <summary>
        /// Sends bytes inside blocks padded with 255. When incluirBytesNoInicio is true, the bytes
        /// come first, then filler up to one QTD_BYTES_BLOCO block, then a second block of only
        /// 255. When it is false, the filler comes first and the bytes end a single block. With
        /// block size B and 2 input bytes, true sends the 2 bytes, B − 2 fillers and B fillers;
        /// false sends B − 2 fillers, then the 2 bytes. Input longer than QTD_BYTES_BLOCO gives a
        /// negative array size and an OverflowException.
        /// </summary>
        private void enviaBlocoVazio(byte[] bytes, bool incluirBytesNoInicio)
        {

            byte[] bytesMaisVazios =  new byte[Constantes.QTD_BYTES_BLOCO - bytes.Length];
            for(int i = 0; i < bytesMaisVazios.Length; i++)
            {
                bytesMaisVazios[i] = 255;
            }
            
            if (incluirBytesNoInicio)
            {
                //vazios no fim
                bytesMaisVazios = Conversao.merge(bytes, bytesMaisVazios);

                byte[] bytesMaisVazios2 = new byte[Constantes.QTD_BYTES_BLOCO];
                for (int i = 0; i < bytesMaisVazios2.Length; i++)
                {
                    bytesMaisVazios2[i] = 255;
                }

                bytesMaisVazios = Conversao.merge(bytesMaisVazios, bytesMaisVazios2);
            }
            else
            {
                bytesMaisVazios = Conversao.merge(bytesMaisVazios, bytes);
            }
            
            tcpConn.enviaBuffer(bytesMaisVazios, DadosConexao.mDadosConexao.HASH);
        }

        /// <summary>
        /// Turns a stored template string into the body of an ENVIAR_DIGITAL data packet: three
        /// fixed bytes, then the template's hex converted back to bytes, then a checksum tied to
        /// the header. A 1606-character string, as lerDigitais stores, loses its first six hex
        /// characters, so the fixed bytes take the place of its three leading bytes. A string of
        /// any other length is converted whole.
        /// </summary>
        private byte[] criaPacoteDadosEnDigital(byte checkSumCabecalho, string digital)
        {
            byte[] dados = new byte[] { 1, 32, 3 };
            string strTemplate1;
            if (digital.Length == 1606)
                strTemplate1 = digital.Substring(6);
            else
                strTemplate1 = digital;
          
            dados = Conversao.merge(dados, Conversao.hexStringToByteArray(strTemplate1)); 
            byte checksum = Conversao.getChecksum(Conversao.merge(dados, new byte[] { checkSumCabecalho, Constantes.END }));
            dados = Conversao.merge(dados, new byte[] { checksum });
            return dados;
        }

        /// <summary>
        /// Uploads the stored templates of one employee and returns how many the device accepted.
        /// An opening ENVIAR_DIGITAL header names the template count and PIS. If its reply checks
        /// as 84, each template is sent as a header plus body and its reply is checked. The loop
        /// continues only while that reply is 69; a reply of 84 counts the template but ends the
        /// loop.
        /// </summary>
        public int EnviaDigital(Funcionario f)
        {
            // A null or empty list is logged and returns 0 without connecting.
            if ((f.digitais == null) || (f.digitais.Count <= 0))
            {
                frm.setLog("Funcionário " + (!string.IsNullOrEmpty(f.nome) ? f.nome : f.cracha) + " lista de digitais vazia.");
                return 0;
            }

            int qtdDigitais = 0;
            int qtdDigitaisEnviadas = 0;
            string strErro = "";

            try
            {
                int indexTemplate;
                byte[] pacote;
                byte[] resposta;
                byte checkSumTrab;
                byte[] bPIS;
                // The value 6 is passed as the flag byte of the opening header.
                byte[] bTAMANHO = new byte[] { 6 }; 
                string strTemplate;

                if (Conectar())
                {
                    try
                    {
                        qtdDigitais = f.digitais.Count();
                        indexTemplate = 1;
                        bPIS = Conversao.DecToBCD(f.pis, 6);
                        pacote = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.ENVIAR_DIGITAL,
                                                      new byte[] { 0, 0, 0, (byte)qtdDigitais }, new byte[4], bPIS, bTAMANHO[0], Constantes.END);

                        // The opening header is sent in two parts: its first 16 bytes in one
                        // buffer, then the rest padded into blocks by enviaBlocoVazio with the
                        // bytes at the front.
                        byte[] cprimeiro = Conversao.copyOfRange(pacote, 0, 16);
                        tcpConn.enviaBuffer(cprimeiro, DadosConexao.mDadosConexao.HASH);						
						
						bool lJustificarNoInicio = true;
                        enviaBlocoVazio(Conversao.copyOfRange(pacote, 16, pacote.Length), lJustificarNoInicio);

                        resposta = tcpConn.Recebe(Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO, DadosConexao.mDadosConexao.HASH);
                        lerEtratarResposta(resposta, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO, Constantes.ENVIAR_DIGITAL);
                        if (flagErroComando.getErro() == 84)
                        {
                            flagErroComando.setErro(69);
                            lJustificarNoInicio = false;

                            for (; (indexTemplate <= qtdDigitais) && (flagErroComando.getErro() == 69); indexTemplate++)
                            {
                                pacote = Conversao.criarPacoteCabecalho(Constantes.START_PC, Constantes.ENVIAR_DIGITAL,
                                                             new byte[] { 0, (byte)qtdDigitais, 0, (byte)indexTemplate }, new byte[] { 0, 0, 3, 35 }, new byte[6], 69, Constantes.END);
                                // checkSumTrab is the header's second-to-last byte, used to tie
                                // the body checksum to this header.
                                checkSumTrab = pacote[pacote.Length - 2];
                                strTemplate = f.digitais[indexTemplate - 1];

                                byte[] dados = criaPacoteDadosEnDigital(checkSumTrab, strTemplate);

                                // For the first template, lJustificarNoInicio is still false: the
                                // header's first 2 bytes are sent at the end of a padded block,
                                // then the rest of the header with the body. Later templates split
                                // the header at 16 bytes, like the opening packet.
                                if (indexTemplate == 1)
                                {
                                    enviaBlocoVazio(Conversao.copyOfRange(pacote, 0, 2), lJustificarNoInicio);
                                    
                                    byte[] p2 = Conversao.copyOfRange(pacote, 2, pacote.Length);
                                    tcpConn.enviaBuffer(Conversao.merge(p2, dados), DadosConexao.mDadosConexao.HASH);
                                }
                                else
                                {
									cprimeiro = Conversao.copyOfRange(pacote, 0, 16);
									tcpConn.enviaBuffer(cprimeiro, DadosConexao.mDadosConexao.HASH);
									
									byte[] p2 = Conversao.copyOfRange(pacote, 16, pacote.Length);
                                    tcpConn.enviaBuffer(Conversao.merge(p2, dados), DadosConexao.mDadosConexao.HASH);
                                }

                                // Each template reply is checked against
                                // QTD_BYTES_CABECALHO_CRIPTOGRAFADO. A reply of 84 or 69 counts
                                // the template.
                                resposta = tcpConn.Recebe(Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO, DadosConexao.mDadosConexao.HASH);
                                lerEtratarResposta(resposta, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO, Constantes.ENVIAR_DIGITAL);
                                lJustificarNoInicio = true;

                                if ((flagErroComando.getErro() == 84) || (flagErroComando.getErro() == 69))
                                {
                                    qtdDigitaisEnviadas++;
                                }
                                else
                                {
                                    // strErro keeps only the latest failing code, formatted as
                                    // hex, so 201 appears as 0xC9.
                                    strErro = " 0x" + flagErroComando.getErro().ToString("X2");
                                }
                            }
                        }
                        else
                        {
                            strErro = " 0x" + flagErroComando.getErro().ToString("X2");
                        }                        
                    }
                    catch (Exception e)
                    {
                        flagErroComando.setErro(202);
                        frm.setLog("Erro ao enviar digital (excessão) " + e.Message);
                    }
                }
            }
            finally
            {
                FinalizaConn();
            }
            // The summary uses cracha when nome is empty, and adds the code text only when strErro
            // is set.
            frm.setLog("Funcionário " + (!string.IsNullOrEmpty(f.nome) ? f.nome : f.cracha) + ", " + qtdDigitaisEnviadas + " digital(is) enviadas(s)." + (!string.IsNullOrEmpty(strErro) ? "Cod. Erro: " + strErro : ""));
            return qtdDigitaisEnviadas;           
        }
    }
}
