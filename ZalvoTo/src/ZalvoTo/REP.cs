/*
 * Talks to a device over a Comunicacao connection. It collects records into a text file, sets the
 * device's date, time and daylight-saving setting, sends employer data, and reads, adds or removes
 * employees and their fingerprints. Each operation opens tcpConn through Conectar, sends headers
 * built by Conversao.criarPacoteCabecalho, lets Conversao.tratarResposta judge each reply into the
 * shared flagErroComando, and closes through FinalizaConn in a finally block; ColetarDados alone
 * uses a local connection. Multi-packet transfers loop while that flag is 84 or 69, and answer
 * each packet with a header that echoes the total and the current index.
 */
using Ixveren;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace ZalvoTo
{
    public class REP
    {
        /// <summary>
        /// Form that receives every log line through setLog. Operations also update its lbColetados
        /// label, status strip and ErroConexao flag, and call Application.DoEvents so it repaints
        /// during long transfers.
        /// </summary>
        FrmPrincipal frm;
        /// <summary>
        /// Verdict of the latest check, overwritten by lerEtratarResposta, by direct tratarResposta
        /// calls and by setErro. Methods read it right after each exchange, so its value only
        /// describes the most recent step.
        /// </summary>
        FlagErroComando flagErroComando = new FlagErroComando();
        /// <summary>
        /// Records decoded by tratarDados during ColetarDados. The list is cleared at the start of
        /// each collection and written, sorted by NSR, to the output file at the end.
        /// </summary>
        List<MarcacaoPonto> listaMarcacoes = new List<MarcacaoPonto>();
        /// <summary>
        /// NSRs already accepted in the current collection; tratarDados looks a new record up here
        /// to detect a repeat and stop reading that packet.
        /// </summary>
        List<long> listaNSR = new List<long>();
        /// <summary>
        /// Outcome text set by EnviaEmpregador, ReceberFunc and their exception handlers; it holds
        /// the success message from EnviaEmpregador as well as error text.
        /// </summary>
        public string lastError = "";
        /// <summary>
        /// Employees read by ReceberFunc; it is replaced with a new empty list at the start of each
        /// read and appended to by tratarRespostaFunc.
        /// </summary>
        public List<Funcionario> lf = null;
        /// <summary>
        /// Connection shared by every operation except ColetarDados; Conectar replaces it with a
        /// new instance, and FinalizaConn disconnects it and sets it back to null.
        /// </summary>
        Comunicacao tcpConn = null;
        int maxTentativasCon = 1;
        /// <summary>
        /// When true, ExcluirFuncionario waits ten seconds after each entry of its list.
        /// </summary>
        public bool Blue671 = false;
        /// <summary>
        /// Every method logs through the form, so it must be supplied before any operation runs.
        /// </summary>
        public REP(FrmPrincipal afrm)
        {
            this.frm = afrm;
            lf = new List<Funcionario>();
        }
        /// <summary>
        /// Judges a reply with Conversao.tratarResposta and stores the verdict in flagErroComando;
        /// a null reply is passed with length -1. The array comes back unchanged, so callers read
        /// the verdict from the field rather than from the return value.
        /// </summary>
        byte[] lerEtratarResposta(byte[] respostaREP, int qtdBytesEsperada, int comandoEsperado)
        {
            int tamanho = -1;
            if (respostaREP != null) { tamanho = respostaREP.Length; }
            flagErroComando = Conversao.tratarResposta(comandoEsperado, respostaREP, tamanho, qtdBytesEsperada);
            return respostaREP;
        }

        /// <summary>
        /// Reads records from the device starting at a given NSR and appends them, ordered by NSR,
        /// to a file that is deleted first. Progress shows on lbColetados. A connection failure or
        /// a missing first reply logs and returns without writing the file. Failures inside the
        /// packet loop only end the loop, and whatever was decoded up to then is still written.
        /// </summary>
        public void ColetarDados(string[] parametros)
        {
            frm.setLog("Coleta de dados iniciada.");
            string arquivoColeta = "";
            int nsrinicial = 0;

            // The output path is the argument after the "/cp" switch, and the starting NSR comes
            // from position 10 through Functions.StrToIntDef with 0 as its second argument. These
            // lines run outside the try blocks, so a short parametros array or an I/O error from
            // File.Delete escapes to the caller.
            int iParam = Functions.getidxParam("/cp");
            arquivoColeta = parametros[iParam + 1];
            // Deleting first matters because the writer below opens the file in append mode.
            // File.Delete does not throw when the file is absent.
            File.Delete(arquivoColeta);
            nsrinicial = Functions.StrToIntDef(parametros[10], 0);
            frm.setLog("NSR inicial: " + nsrinicial.ToString());

            frm.setLog("Aguarde, coletando...");
            frm.lbColetados.Text = "Registros coletados: 0";
            frm.lbColetados.Visible = true;
            // Lets the form repaint the label before the network calls below block the UI thread.
            Application.DoEvents();

            try
            {
                int totalPacotes = 0;
                // This local connection hides the tcpConn field, so FinalizaConn and the field
                // play no part in collection; the finally block below disconnects this local
                // instance.
                Comunicacao tcpConn = null;
                try
                {
                    tcpConn = new Comunicacao();
                    if (!tcpConn.Conectar(DadosConexao.mDadosConexao.IP))
                    {
                        frm.setLog("Erro ao conectar ao equipamento: " + tcpConn.lastErro);
                        return;
                    }
                    try
                    {
                        this.listaMarcacoes.Clear();
                        this.listaNSR.Clear();

                        // The first request carries the starting NSR and the number of records per
                        // packet, four bytes each; the reply's parameter area then gives the total
                        // number of records available.
                        byte[] bytes = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                                Constantes.LER_MARCACAO,
                                                Conversao.intToByteArray(nsrinicial, 4),
                                                Conversao.intToByteArray(Constantes.TAMANHO_PACOTE_MARCACOES, 4),
                                                new byte[6], 0, Constantes.END);

                        byte[] respostaREP = tcpConn.Envia_e_recebe(bytes, DadosConexao.mDadosConexao.HASH);
                        // Returning here skips the file writing and the closing log lines; the
                        // finally block still disconnects.
                        if (respostaREP == null)
                        {
                            flagErroComando.setErro(150);
                            frm.setLog("Erro ao coletar dados: " + flagErroComando.getMensagem());
                            return;
                        }
                        flagErroComando.setErro(84);
                        byte[] bytestototal = new byte[4];
                        Array.Copy(respostaREP, Constantes.INDICE_INICIO_PARAMETRO, bytestototal, 0, 4);

                        // totalProvisorio is the record count from the first reply and resto is
                        // the count left over for a shorter final packet. For example, 250 records
                        // at 100 per packet give resto 50.
                        int totalProvisorio = Conversao.ByteArrayToint(bytestototal);
                        int resto = totalProvisorio % Constantes.TAMANHO_PACOTE_MARCACOES;
                        int qtdBytesLer = 0;

                        if (flagErroComando.getErro() == 84)
                        {
                            // 69 keeps the loop running. pacoteAtual starts at -1 so the first
                            // pass never treats the first reply as the last packet, and
                            // totalPacotes stays 0 until a reply supplies it.
                            flagErroComando.setErro(69);
                            int pacoteAtual = -1;
                            byte[] bytestotalcoletado = new byte[2];

                            // Before the loop, the first reply loses its first 32 bytes (the
                            // encrypted header) through RemoveAt. Inside the loop it is then cut
                            // down to the expected packet length.
                            if (respostaREP.Length > 32) { respostaREP = Conversao.RemoveAt(respostaREP, 32); }
                            // The loop ends once the packet counter reported by the device passes
                            // the reported total, or when the verdict is anything other than 84 or
                            // 69.
                            while (pacoteAtual <= totalPacotes && (84 == flagErroComando.getErro() || 69 == flagErroComando.getErro()))
                            {
                                frm.lbColetados.Text = "Registros coletados: " + this.listaMarcacoes.Count.ToString();
                                frm.lbColetados.Refresh();
                                Application.DoEvents();

                                // A short read size is used when all records fit in one packet, or
                                // when the previous reply's counter is one below the total and the
                                // division left a remainder. Example: total 3 packets and resto
                                // 50; after a reply reports packet 2, the next read is sized for
                                // the data header plus 50 records through defineTamanhoPacote.
                                // Otherwise a full packet is expected.
                                if (totalProvisorio < Constantes.TAMANHO_PACOTE_MARCACOES || (pacoteAtual != -1 && pacoteAtual + 1 == totalPacotes && resto > 0))
                                {
                                    qtdBytesLer = Conversao.defineTamanhoPacote(Constantes.QTD_BYTES_CABECALHO_DADOS + Constantes.QTD_BYTES_MARCACAO * resto);
                                }
                                else
                                {
                                    qtdBytesLer = Constantes.QTD_BYTES_PACOTES_MARCACOES;
                                }

                                // A longer reply is cut to the expected length, so the check and
                                // the data-size test below see exactly one packet.
                                if (respostaREP.Length > qtdBytesLer)
                                {
                                    respostaREP = Conversao.copyOfRange(respostaREP, 0, qtdBytesLer);
                                }

                                // Any verdict other than 69 skips decoding and the acknowledgement
                                // for this pass.
                                respostaREP = lerEtratarResposta(respostaREP, qtdBytesLer, Constantes.LER_MARCACAO);
                                // The parameter area holds two two-byte counters: total packets at
                                // INDICE_INICIO_PARAMETRO and the current packet starting at
                                // INDICE_FIM_PARAMETRO - 1. Both are re-read on every pass, so the
                                // loop bound follows the device.
                                if (flagErroComando.getErro() == 69)
                                {
                                    byte[] bytesTotalPacotes = new byte[2];
                                    Array.Copy(respostaREP, Constantes.INDICE_INICIO_PARAMETRO, bytesTotalPacotes, 0, 2);
                                    totalPacotes = Conversao.ByteArrayToint(bytesTotalPacotes);

                                    Array.Copy(respostaREP, Constantes.INDICE_FIM_PARAMETRO - 1, bytestotalcoletado, 0, 2);
                                    pacoteAtual = Conversao.ByteArrayToint(bytestotalcoletado);

                                    // What remains after removing the data header is the packed
                                    // records that tratarDados expects.
                                    respostaREP = Conversao.RemoveAt(respostaREP, Constantes.QTD_BYTES_CABECALHO_DADOS);

                                    int tamDadosResposta = -1;
                                    if (respostaREP != null)
                                    {
                                        tamDadosResposta = respostaREP.Length;
                                    }
                                    // Records are decoded only when the body is exactly the
                                    // expected size; a body of another size is skipped, but the
                                    // acknowledgement is still sent.
                                    if (qtdBytesLer - Constantes.QTD_BYTES_CABECALHO_DADOS == tamDadosResposta)
                                    {
                                        // tratarDados replaces the verdict. 84 lets the loop go
                                        // on, while 500 (repeated NSR) or 201 (decode failure) end
                                        // it after the acknowledgement below has been sent.
                                        flagErroComando = tratarDados(respostaREP);
                                    }
                                    // On a repeated NSR the current-packet counter is overwritten
                                    // with the total, so the acknowledgement reports the last
                                    // packet as reached.
                                    if (flagErroComando.getErro() == 500)
                                    {
                                        bytestotalcoletado[0] = bytesTotalPacotes[0];
                                        bytestotalcoletado[1] = bytesTotalPacotes[1];
                                    }
                                    // The acknowledgement echoes the total and current counters
                                    // and carries 69 in the flag position; its reply becomes the
                                    // packet handled at the top of the next pass.
                                    bytes = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                            Constantes.LER_MARCACAO,
                                            new byte[] { bytesTotalPacotes[0], bytesTotalPacotes[1], bytestotalcoletado[0], bytestotalcoletado[1] },//4,
                                            new byte[] { 0, 0, 0, 0 },//4,
                                            new byte[6], 69, Constantes.END);
                                    respostaREP = null;

                                    respostaREP = tcpConn.Envia_e_recebe(bytes, DadosConexao.mDadosConexao.HASH);
                                    // A missing reply stops the loop with 500, and the records
                                    // already decoded are kept.
                                    if (respostaREP == null)
                                    {
                                        flagErroComando.setErro(500);
                                        break;
                                    }
                                }
                            }
                            // 69 and 500 both map back to 84 at the end, so a stop on a repeated
                            // NSR or a missing reply is treated like a normal end.
                            if (flagErroComando.getErro() == 69 || flagErroComando.getErro() == 500)
                            {
                                flagErroComando.setErro(84);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception during the exchange sets 202 and is logged with its
                        // message; the list keeps whatever tratarDados had added, and the file is
                        // still written.
                        flagErroComando.setErro(202);
                        frm.setLog("Erro ao coletar dados: " + flagErroComando.getMensagem() + e.Message);
                    }
                }
                finally
                {
                    if (tcpConn != null) tcpConn.Desconectar();
                }
            }
            catch (Exception e)
            {
                frm.setLog("Erro ao coletar dados: " + e.Message);
            }

            frm.lbColetados.Text = "Registros coletados: " + this.listaMarcacoes.Count.ToString();
            frm.lbColetados.Refresh();

            if (this.listaMarcacoes.Count > 0)
            {
                // Nothing is written when no record was decoded. Sorting by NSR puts the lines in
                // NSR order whatever order the packets arrived in.
                List<MarcacaoPonto> listaOrdenada = this.listaMarcacoes.OrderBy(o => o.Nsr).ToList<MarcacaoPonto>();
                StreamWriter arqTxt = null;
                try
                {
                    // Code page 1252 is Windows-1252. The writer appends, with AutoFlush, so each
                    // line reaches the stream as soon as it is written.
                    System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(1252);
                    arqTxt = new StreamWriter(arquivoColeta, true, encoding);
                    arqTxt.AutoFlush = true;
                    foreach (MarcacaoPonto marcacao in listaOrdenada)
                    {
                        // Each line is the NSR, a semicolon, the NSR padded with zeros to nine
                        // digits, the digit 3, the eight-character date, the four-character time,
                        // and the PIS padded with zeros to twelve. NSR 42 starts "42;0000000423".
                        // Padding never shortens a longer value.
                        arqTxt.WriteLine(marcacao.Nsr.ToString() + ";" + marcacao.Nsr.ToString().PadLeft(9, '0') + "3" + marcacao.Data + marcacao.Hora + marcacao.PIS.PadLeft(12, '0'));
                    }
                }
                catch (Exception e)
                {
                    frm.setLog("Erro ao salvar dodos no disco: " + e.Message);
                }
                finally
                {
                    if (arqTxt != null) arqTxt.Close();
                }

                listaOrdenada = null;
            }
            frm.setLog("Procedimento de coleta concluído!");
            frm.setLog(frm.lbColetados.Text);
        }
        /// <summary>
        /// Splits a packet body into fixed-size records and appends each new one to listaMarcacoes
        /// and its NSR to listaNSR. Returns a new verdict: 84 normally, 500 when a repeated NSR
        /// stops the scan, 201 when the step throws outside a record. Records with NSR 0 are
        /// dropped, and an exception inside one record is logged before the next record is tried.
        /// </summary>
        public FlagErroComando tratarDados(byte[] dados)
        {
            FlagErroComando flagtratardados = new FlagErroComando(84);
            try
            {
                int i, y, l;
                int totalbytes = dados.Length;
                // Trailing zero bytes are trimmed before counting, so zero padding at the end of
                // the packet is not read as records.
                int temporario = dados[totalbytes - 1];
                while (temporario == -1 || temporario == 0)
                {
                    dados = Conversao.copyOfRange(dados, 0, totalbytes - 1);
                    totalbytes = dados.Length;
                    temporario = dados[totalbytes - 1];
                }
                // Integer division drops any partial record left at the end.
                int qtdregistros = totalbytes / Constantes.QTD_BYTES_MARCACAO;
                for (int j = 0; j < qtdregistros; j++)
                {
                    try
                    {
                        MarcacaoPonto marcacao = new MarcacaoPonto();
                        // Record j starts at l = j * QTD_BYTES_MARCACAO. Within it, bytes 0–3 hold
                        // the event number, 4–7 the NSR, 8–12 the PIS (five bytes), 13 the day, 14
                        // the month, 15–16 the year, 17 the hour and 18 the minute.
                        l = Constantes.QTD_BYTES_MARCACAO * j;
                        i = l;
                        y = 4 + l;
                        marcacao.NumEvento = Conversao.ByteArrayToint(Conversao.copyOfRange(dados, i, y));

                        i = 4 + l;//inicio
                        y = 8 + l;//fim
                        marcacao.Nsr = Conversao.ByteArrayToint(Conversao.copyOfRange(dados, i, y));

                        i = 8 + l;//inicio
                        y = 13 + l;//fim
                        marcacao.PIS = Conversao.bytesPISToString(Conversao.copyOfRange(dados, i, y));

                        // Day and month are single bytes padded to two digits, and the year is a
                        // two-byte value padded to four, giving ddMMyyyy; day 5 and month 3 give
                        // "0503" followed by the year.
                        i = l;//inicio
                        y = 4 + l;//fim
                        //dia
                        marcacao.Data = Conversao.copyOfRange(dados, 13 + l, 14 + l)[0].ToString().PadLeft(2, '0') +
                        //mes
                        Conversao.copyOfRange(dados, 14 + l, 15 + l)[0].ToString().PadLeft(2, '0') +
                        //ano
                        Conversao.ByteArrayToint(Conversao.copyOfRange(dados, 15 + l, 17 + l)).ToString().PadLeft(4, '0');
                        // Hour 7 and minute 5 give "0705".
                        marcacao.Hora = Conversao.copyOfRange(dados, 17 + l, 18 + l)[0].ToString().PadLeft(2, '0') +
                        Conversao.copyOfRange(dados, 18 + l, 19 + l)[0].ToString().PadLeft(2, '0');
                        if (marcacao.Nsr > 0)
                        {
                            // A repeated NSR stops the scan, and the records after it in this
                            // packet are not read.
                            if (this.listaNSR.Contains(marcacao.Nsr))
                            {
                                flagtratardados.setErro(500);
                                break;
                            }
                            this.listaNSR.Add(marcacao.Nsr);
                            this.listaMarcacoes.Add(marcacao);
                        }
                    }
                    catch (Exception e)
                    {
                        frm.setLog("Erro ao coletar dados: " + e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                flagtratardados.setErro(201);
                frm.setLog("Erro ao coletar dados: " + flagtratardados.getMensagem() + e.Message);
            }
            return flagtratardados;
        }
        /// <summary>
        /// Drops the shared connection and opens a new one through Conectar; any exception is
        /// swallowed, so a failure leaves only Conectar's log line behind.
        /// </summary>
        void Reconectar()
        {
            try
            {
                if(tcpConn != null)
                {
                    tcpConn.Desconectar();
                }
                Conectar();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Puts a fresh Comunicacao into tcpConn and makes one connection attempt to the configured
        /// IP. On refusal it logs lastErro and sets the form's ErroConexao. On success it shows the
        /// address and port in the status strip and returns true. An exception is logged with the
        /// attempt number, and the method returns false.
        /// </summary>
        bool Conectar()
        {
            int tentativas = 1;
            do
            {
                try
                {
                    tcpConn = new Comunicacao();
                    if (!tcpConn.Conectar(DadosConexao.mDadosConexao.IP))
                    {
                        frm.setLog("Erro ao conectar ao equipamento: " + tcpConn.lastErro);
                        frm.ErroConexao = true;
                    }
                    else
                    {
                        frm.statusStrip1.Items[0].Text = "Conectado em: " + DadosConexao.mDadosConexao.IP + ":" + DadosConexao.mDadosConexao.PortaTCP.ToString();
                        tentativas = 4;
                        return true;
                    }
                }
                catch (Exception e)
                {
                    frm.setLog("Erro ao conectar, tentativa " + tentativas.ToString() + " " + e.Message);
                }
                tentativas += 1;
            } while (tentativas <= 0);
            return false;
        }
        /// <summary>
        /// Sends the current date and time from Conversao.getdata and Conversao.gethorario with the
        /// configured CPF, and logs success when the verdict is 84 or the verdict's message
        /// otherwise. The finally block also runs on the early return for a null reply, so the
        /// connection is always closed.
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
                            byte[] bytes = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                                                Constantes.ENVIAR_DATA_HORA,
                                                                Conversao.getdata(),
                                                                Conversao.gethorario(),
                                                                Conversao.cpfToByte(DadosConexao.mDadosConexao.CPF),
                                                                0, Constantes.END);

                            byte[] respostaREP = tcpConn.Envia_e_recebe(bytes, DadosConexao.mDadosConexao.HASH);
                            if (respostaREP == null)
                            {
                                flagErroComando.setErro(150);
                                frm.setLog("Erro ao receber dados: " + flagErroComando.getMensagem());
                                return;
                            }
                            // The reply's own length goes in as both the received and the expected
                            // size, so no fixed reply length is demanded here.
                            flagErroComando = Conversao.tratarResposta(Constantes.ENVIAR_DATA_HORA, respostaREP, respostaREP.Length, respostaREP.Length);
                            if (flagErroComando.getErro() == 84)
                            {
                                frm.setLog("Data e hora atualizados com sucesso!");
                            }
                            else
                            {
                                frm.setLog("Erro ao atualizar dados: " + flagErroComando.getMensagem());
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
        /// Disconnects and forgets the shared connection. It does nothing when tcpConn is already
        /// null and swallows any exception from Desconectar, which lets every operation call it
        /// from a finally block.
        /// </summary>
        public void FinalizaConn()
        {
            try
            {
                if (tcpConn != null) tcpConn.Desconectar();
                tcpConn = null;
            }
            catch { }
        }

        /// <summary>
        /// Connects and sends one packed value in both parameter fields of ENVIAR_HORARIO_VERAO,
        /// with the configured CPF. The verdict ends up in flagErroComando. A null reply is logged
        /// as 150, and FinalizaConn runs on every path.
        /// </summary>
        public void AtualizaHorarioVerao()
        {
            try
            {
                if (Conectar())
                {
                    try
                    {
                        int diaSemana = 1;
                        int diaInicial = 1;
                        int diafinal = 4095;
                        int diaHorario = 0;
                        diaHorario &= 0;
                        // Packing puts the weekday at bit 16, the start value at bit 12 and the
                        // end value in the low 12 bits. With 1, 1 and 4095 this gives 65536 | 4096
                        // | 4095 = 73727, hex 0x11FFF. A start value above 15 or an end value
                        // above 4095 would spill into the next field.
                        diaHorario |= (int)(diaSemana << 16);
                        diaHorario |= (int)(diaInicial << 12);
                        diaHorario |= (int)(diafinal);
                        byte[] bDiainicial = Conversao.intToByteArray(diaHorario, 4);
                        // The same four bytes fill both the parameter field and the size field of
                        // the header.
                        byte[] bytesTamanho = Conversao.intToByteArray(diaHorario, 4);
                        byte[] bytes = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                                    Constantes.ENVIAR_HORARIO_VERAO,
                                                    bDiainicial, bytesTamanho, Conversao.cpfToByte(DadosConexao.mDadosConexao.CPF),
                                                    0, Constantes.END);
                        byte[] respostaREP = tcpConn.Envia_e_recebe(bytes, DadosConexao.mDadosConexao.HASH);
                        if (respostaREP == null)
                        {
                            flagErroComando.setErro(150);
                            frm.setLog("Erro ao receber dados: " + flagErroComando.getMensagem());
                            return;
                        }
                        flagErroComando = Conversao.tratarResposta(Constantes.ENVIAR_HORARIO_VERAO, respostaREP, respostaREP.Length, respostaREP.Length);
                        if (flagErroComando.getErro() == 84)
                        {
                        }
                        else
                        {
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
        /// Requests the daylight-saving setting and logs two decoded values, one from the reply's
        /// parameter area and one from its size area. A verdict other than 84 is logged with its
        /// message, and an exception is logged as 202.
        /// </summary>
        public void LerHorarioVerao()
        {
            try
            {
                if (Conectar())
                {
                    try
                    {
                        byte[] bytes = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                                            Constantes.LER_HORARIO_VERAO,
                                                            new byte[4],
                                                            new byte[4],
                                                            Conversao.cpfToByte(DadosConexao.mDadosConexao.CPF),
                                                            0, Constantes.END);
                        byte[] respostaREP = tcpConn.Envia_e_recebe(bytes, DadosConexao.mDadosConexao.HASH);
                        if (respostaREP == null)
                        {
                            flagErroComando.setErro(150);
                            frm.setLog("Erro ao receber dados: " + flagErroComando.getMensagem());
                            return;
                        }
                        flagErroComando = Conversao.tratarResposta(Constantes.LER_HORARIO_VERAO, respostaREP, respostaREP.Length, respostaREP.Length);

                        if (flagErroComando.getErro() == 84)
                        {
                            // Dumps the raw reply through Conversao.PrintBytes before decoding.
                            Conversao.PrintBytes(respostaREP, true, "<-");

                            // The four parameter bytes become eight hex characters and are split.
                            // Characters 0–1 and 2–3 are whole bytes, character 4 is the high
                            // nibble of the third byte, and characters 5–7 (low nibble plus fourth
                            // byte) form a two-byte array for ByteArrayToint. For hex 0A0B1FFF
                            // this gives 10, 11, 1 and the bytes 0x0F, 0xFF.
                            byte[] bDiainicialstring = Conversao.copyOfRange(respostaREP, Constantes.INDICE_INICIO_PARAMETRO, Constantes.INDICE_FIM_PARAMETRO + 1);
                            string diainicialstring = Conversao.bytesToStringHex(bDiainicialstring);
                            int diaMesInicial = Conversao.stringHexToByte(diainicialstring.Substring(0, 2));
                            int diaMesFinal = Conversao.stringHexToByte(diainicialstring.Substring(2, 2));
                            int diaSemana = Conversao.stringHexToByte(diainicialstring.Substring(4, 1));
                            byte[] bDia = new byte[]{Conversao.stringHexToByte(diainicialstring.Substring(5, 1)),
                                                    Conversao.stringHexToByte(diainicialstring.Substring(6, 2))};
                            int diamesAno = Conversao.ByteArrayToint(bDia);
                            // The log shows the second byte, the nibble and the two-byte value,
                            // padded to 2, 2 and 4 digits.
                            frm.setLog("Horário de verão início: " +
                                diaMesFinal.ToString().PadLeft(2, '0') + "/" + diaSemana.ToString().PadLeft(2, '0') + "/" + diamesAno.ToString().PadLeft(4, '0'));

                            // The size area, from INDICE_INICIO_TAMANHO to INDICE_FIM_TAMANHO
                            // inclusive, is split the same way.
                            byte[] bDiaFinalstring = Conversao.copyOfRange(respostaREP, Constantes.INDICE_INICIO_TAMANHO, Constantes.INDICE_FIM_TAMANHO + 1);
                            string diafinalstring = Conversao.bytesToStringHex(bDiaFinalstring);
                            diaMesInicial = Conversao.stringHexToByte(diafinalstring.Substring(0, 2));
                            diaMesFinal = Conversao.stringHexToByte(diafinalstring.Substring(2, 2));
                            diaSemana = Conversao.stringHexToByte(diafinalstring.Substring(4, 1));
                            bDia = new byte[]{Conversao.stringHexToByte(diafinalstring.Substring(5, 1)),
                                                        Conversao.stringHexToByte(diafinalstring.Substring(6, 2))};
                            diamesAno = Conversao.ByteArrayToint(bDia);
                            frm.setLog("Fim de verão Fim: " +
                                diaMesFinal.ToString().PadLeft(2, '0') + "/" + diaSemana.ToString().PadLeft(2, '0') + "/" + diamesAno.ToString().PadLeft(4, '0'));
                        }
                        else
                        {
                            frm.setLog("Erro ao solicitar horário de verão: " + flagErroComando.getMensagem());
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
        /// Builds the body that follows the second EnviaEmpregador header: a type byte, the
        /// CPF/CNPJ, the CEI, the name and address at fixed widths and the operator CPF, then one
        /// checksum byte.
        /// </summary>
        private byte[] criaPacoteDadosEmpregador(byte checkSumCabecalho, byte[] cpf, Empregador empregador)
        {
            byte tipoIdentificador;
            // An identifier type of 1 stays 1, and any other value is sent as 2.
            if (empregador.tipoIdentificador == 1)
            {
                tipoIdentificador = 1;
            }
            else
            {
                tipoIdentificador = 2;
            }
            byte[] cpfcnpj = Conversao.cpfToByte(empregador.cpfcnpj);
            byte[] bytesDadosEmpregador = new byte[] { tipoIdentificador };
            byte[] cei = Conversao.ceiToByte(empregador.cei);
            // Name and address are given widths of 150 and 100 bytes through stringToByteArray.
            byte[] razao = Conversao.stringToByteArray(empregador.razao, 150);
            byte[] endereco = Conversao.stringToByteArray(empregador.endereco, 100);
            bytesDadosEmpregador = Conversao.merge(new byte[][] { bytesDadosEmpregador, cpfcnpj, cei, razao, endereco, cpf });
            // The checksum covers the body plus the header checksum byte and END, but only the
            // checksum itself is appended. The receiver can therefore only check it against the
            // header that was actually sent.
            byte checkSum = Conversao.getChecksum(Conversao.merge(new byte[][] { bytesDadosEmpregador, new byte[] { checkSumCabecalho, Constantes.END } }));
            bytesDadosEmpregador = Conversao.merge(new byte[][] { bytesDadosEmpregador, new byte[] { checkSum } });
            return bytesDadosEmpregador;
        }
        /// <summary>
        /// Sends employer data in two steps on one connection: an opening header, then a second
        /// header joined with the body. Returns true only when the second reply is judged 84 or 69.
        /// Every outcome, including success, is described in lastError, and FinalizaConn closes the
        /// connection on every path.
        /// </summary>
        public bool EnviaEmpregador(Empregador empregador)
        {
            bool retorno = false;
            try
            {
                if (Conectar())
                {
                    try
                    {
                        byte[] cpf = Conversao.cpfToByte(empregador.cpf);
                        // The opening header carries 0,0,0,1 as parameter, the CPF and 87 in the
                        // flag position.
                        byte[] bytes = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                                    Constantes.ENVIAR_EMPREGADOR,
                                                    new byte[] { 0, 0, 0, 1 },
                                                    new byte[4],
                                                    cpf, 87, Constantes.END);
                        byte[] respostaREP = tcpConn.Envia_e_recebe(bytes, DadosConexao.mDadosConexao.HASH);
                        if (respostaREP == null)
                        {
                            this.lastError = "Erro ao receber dados: Sem resposta";
                            return false;
                        }
                        // The reply is judged against the encrypted header size; only 84 leads to
                        // the second step, and anything else is reported through lastError.
                        flagErroComando = Conversao.tratarResposta(Constantes.ENVIAR_EMPREGADOR, respostaREP, respostaREP.Length, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO);
                        if (flagErroComando.getErro() == 84)
                        {
                            // The second header has to exist before the body is built, because its
                            // second-to-last byte feeds the body checksum; header and body then go
                            // out in one send.
                            bytes = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                                    Constantes.ENVIAR_EMPREGADOR,
                                                    new byte[] { 0, 1, 0, 1 },
                                                    new byte[] { 0, 0, 1, 12 },
                                                    cpf, 69, Constantes.END);
                            //recupera os bytes do checksum do cabecalho
                            byte checkSumCabecalho = bytes[bytes.Length - 2];

                            //agora enviamos o segundo pacote de comunicacao
                            byte[] bytesDadoEmpregador = criaPacoteDadosEmpregador(checkSumCabecalho, cpf, empregador);

                            //enviamos o cabecalho + dados do segundo pacote
                            byte[] bytesJuntos = Conversao.merge(new byte[][] { bytes, bytesDadoEmpregador });

                            //retorno do enviarcomando
                            respostaREP = tcpConn.Envia_e_recebe(bytesJuntos, DadosConexao.mDadosConexao.HASH);
                            if (respostaREP == null)
                            {
                                flagErroComando.setErro(150);
                                this.lastError = "Erro ao receber dados: " + flagErroComando.getMensagem();
                                return false;
                            }
                            flagErroComando = Conversao.tratarResposta(Constantes.ENVIAR_EMPREGADOR, respostaREP, respostaREP.Length, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO);
                            if (flagErroComando.getErro() == 84 || flagErroComando.getErro() == 69)
                            {
                                this.lastError = "Empregador atualizado com sucesso!";
                                retorno = true;
                            }
                            else
                            {
                                this.lastError = "Erro ao atualizar empregador: " + flagErroComando.getMensagem();
                            }
                        }
                        else
                        {
                            this.lastError = "Erro ao atualizar dados: " + flagErroComando.getMensagem();
                        }
                    }
                    catch (Exception e)
                    {
                        flagErroComando.setErro(202);
                        this.lastError = "Erro ao atualizar dados: " + flagErroComando.getMensagem() + e.Message;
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
        /// Decodes one employee body into a Funcionario by copying each field from its offset and
        /// width in Constantes, and adds it to lf only when the decoded name is not empty. Returns
        /// 84, or 201 when anything throws, for example when dados is shorter than a field's end;
        /// in that case nothing is added.
        /// </summary>
        public FlagErroComando tratarRespostaFunc(int codigoComandoEsperado, byte[] dados, int qdeRecebida, int qdeEsperada)
        {
            FlagErroComando flagErroTratarRespFunc = new FlagErroComando(84);
            try
            {
                Funcionario func = new Funcionario();
                byte[] bNome = new byte[Constantes.TAMANHO_NOME_FUNCIONARIO];
                // Every field below uses this copy pattern: TAMANHO bytes starting at INDICE, and
                // both loop bounds stop after the same number of steps.
                for (int auxIndiceBytes = 0, contador = Constantes.INDICE_NOME_FUNCIONARIO;
                        auxIndiceBytes < (Constantes.TAMANHO_NOME_FUNCIONARIO) && contador < Constantes.INDICE_NOME_FUNCIONARIO + (Constantes.TAMANHO_NOME_FUNCIONARIO);
                        auxIndiceBytes++, contador++)
                {
                    bNome[auxIndiceBytes] = dados[contador];
                }
                func.nome = Conversao.bytesASCIIToString(bNome);

                byte[] bPis = new byte[Constantes.TAMANHO_PIS_FUNCIONARIO];
                for (int auxIndiceBytes = 0, contador = Constantes.INDICE_PIS_FUNCIONARIO;
                        auxIndiceBytes < (Constantes.TAMANHO_PIS_FUNCIONARIO) && contador < Constantes.INDICE_PIS_FUNCIONARIO + (Constantes.TAMANHO_PIS_FUNCIONARIO);
                        auxIndiceBytes++, contador++)
                {
                    bPis[auxIndiceBytes] = dados[contador];
                }
                // The PIS and the password are BCD-encoded. The name and the card are ASCII.
                func.pis =  Conversao.BCDtoString(bPis);

                byte[] bIdBio = new byte[Constantes.TAMANHO_ID_BIO];
                for (int auxIndiceBytes = 0, contador = Constantes.INDICE_ID_BIO;
                        auxIndiceBytes < (Constantes.TAMANHO_ID_BIO) && contador < (Constantes.INDICE_ID_BIO + Constantes.TAMANHO_ID_BIO);
                        auxIndiceBytes++, contador++)
                {
                    bIdBio[auxIndiceBytes] = dados[contador];
                }
                // The biometric id is stored as the decimal text of its integer value.
                func.idbio = Conversao.ByteArrayToint(bIdBio).ToString();

                byte[] bcrachaTeclado = new byte[Constantes.TAMANHO_CARTAO_FUNCIONARIO];
                for (int auxIndiceBytes = 0, contador = Constantes.INDICE_CARTAO_FUNCIONARIO;
                        auxIndiceBytes < (Constantes.TAMANHO_CARTAO_FUNCIONARIO) && contador < Constantes.INDICE_CARTAO_FUNCIONARIO + (Constantes.TAMANHO_CARTAO_FUNCIONARIO);
                        auxIndiceBytes++, contador++)
                {
                    bcrachaTeclado[auxIndiceBytes] = dados[contador];
                }
                func.cracha = Conversao.bytesASCIIToString(bcrachaTeclado);

                byte[] bcodigo = new byte[Constantes.TAMANHO_CODIGO_FUNCIONARIO];
                for (int auxIndiceBytes = 0, contador = Constantes.INDICE_CODIGO_FUNCIONARIO;
                        auxIndiceBytes < (Constantes.TAMANHO_CODIGO_FUNCIONARIO) && contador < Constantes.INDICE_CODIGO_FUNCIONARIO + (Constantes.TAMANHO_CODIGO_FUNCIONARIO);
                        auxIndiceBytes++, contador++)
                {
                    bcodigo[auxIndiceBytes] = dados[contador];
                }
                func.codigoteclado = Conversao.bytesCodigoToString(bcodigo);

                // The master flag and, further down, the fingerprint-check flag are single bytes
                // stored as decimal text.
                func.mestre = Conversao.byteToInt(dados[Constantes.INDICE_MESTRE_FUNCIONARIO]).ToString();

                byte[] bytesSenha = new byte[Constantes.TAMANHO_SENHA_FUNCIONARIO];
                for (int auxIndiceBytes = 0, contador = Constantes.INDICE_SENHA_FUNCIONARIO;
                        auxIndiceBytes < (Constantes.TAMANHO_SENHA_FUNCIONARIO) && contador < Constantes.INDICE_SENHA_FUNCIONARIO + (Constantes.TAMANHO_SENHA_FUNCIONARIO);
                        auxIndiceBytes++, contador++)
                {
                    bytesSenha[auxIndiceBytes] = dados[contador];
                }
                func.senha = Conversao.BCDtoString(bytesSenha);

                func.verificardigital = Conversao.byteToInt(dados[Constantes.INDICE_VERIFICAR_1_PRA_N]).ToString();

                // An empty decoded name is treated as an unused slot and is not added.
                if (func.nome != "")
                {
                    this.lf.Add(func);
                }
            }
            catch (Exception)
            {
                flagErroTratarRespFunc.setErro(201);
            }
            return flagErroTratarRespFunc;
        }
        /// <summary>
        /// Reads every employee into lf and shows progress on pb. The first reply gives the total;
        /// each later packet holds one employee, which is decoded by tratarRespostaFunc and
        /// acknowledged with the total and the current index. A missing first reply or an exception
        /// is reported through lastError; pb is hidden at the end.
        /// </summary>
        public void ReceberFunc(string pis, ToolStripProgressBar pb)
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
                        byte[] bytes = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                                               Constantes.LER_FUNCIONARIO,
                                                               new byte[6],
                                                               new byte[2],
                                                               new byte[6], 0, Constantes.END);

                        byte[] respostaREP = tcpConn.Envia_e_recebe(bytes, DadosConexao.mDadosConexao.HASH);
                        if (respostaREP == null)
                        {
                            this.lastError = "Erro ao receber dados: Sem resposta";
                        }
                        else
                        {
                            // The first reply is judged against the size of one employee packet,
                            // and 69 or 84 both continue; the total count then sets the progress
                            // bar maximum.
                            flagErroComando = Conversao.tratarResposta(Constantes.LER_FUNCIONARIO, respostaREP, respostaREP.Length, Constantes.QTD_BYTES_FUNCIONARIO);
                            if (flagErroComando.getErro() == 69 || flagErroComando.getErro() == 84)
                            {
                                int barramaximo = Conversao.ByteArrayToint(Conversao.copyOfRange(respostaREP, Constantes.INDICE_INICIO_PARAMETRO, Constantes.INDICE_FIM_PARAMETRO + 1));
                                pb.Maximum = barramaximo;
                                frm.setLog("Total de funcionários cadastrados " + barramaximo.ToString());
                                if(barramaximo == 0)
                                {
                                    frm.setLog("Nenhum funcionário cadastrado.");
                                }
                                // The first reply is trimmed by the encrypted header size here and
                                // by the data header size at the top of the loop. Later replies
                                // come from the acknowledgements and lose only the data header.
                                respostaREP = Conversao.copyOfRange(respostaREP, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO, respostaREP.Length);
                                int qtdregistros = 1;
                                byte[] bqtdregistros;
                                byte[] bqtdregistrosatual;
                                int erroreceber = 0;

                                // qtdregistros is the 1-based index of the employee expected in
                                // respostaREP. The loop stops after the total, or when the verdict
                                // left by tratarRespostaFunc is not 84 or 69.
                                while (qtdregistros <= barramaximo && (84 == flagErroComando.getErro() || 69 == flagErroComando.getErro()))
                                {
                                    if (qtdregistros <= pb.Maximum)
                                    {
                                        if (pb.Value < pb.Maximum)
                                        {
                                            pb.Value = pb.Value + 1;
                                        }
                                        Application.DoEvents();
                                    }
                                    bool enviou = false;
                                    respostaREP = Conversao.copyOfRange(respostaREP, Constantes.QTD_BYTES_CABECALHO_DADOS, respostaREP.Length);
                                    int tamDadosResposta = respostaREP.Length;
                                    // A body is decoded only when it is exactly one employee
                                    // packet minus the data header. A body of any other size is
                                    // not decoded and not re-requested, so the index advances and
                                    // that employee is missing from lf.
                                    if (Constantes.QTD_BYTES_FUNCIONARIO - Constantes.QTD_BYTES_CABECALHO_DADOS == tamDadosResposta)
                                    {
                                        flagErroComando = tratarRespostaFunc(0, respostaREP, 0, 0);
                                        
                                        // On a decode failure enviou is set and erroreceber counts
                                        // it, so the acknowledgement below re-requests the same
                                        // index with 150. flagErroComando then holds 201, which
                                        // fails the loop condition on the next check.
                                        if (84 != flagErroComando.getErro() && !(69 == flagErroComando.getErro()))
                                        {
                                            enviou = true;
                                            erroreceber++;
                                        }
                                    }
                                    // intToByteArray2 gives two bytes each for the total and the
                                    // current index, which the acknowledgement echoes.
                                    bqtdregistros = Conversao.intToByteArray2(barramaximo);
                                    bqtdregistrosatual = Conversao.intToByteArray2(qtdregistros);
                                    // A normal acknowledgement carries 69 in the flag position,
                                    // and a re-request carries 150.
                                    if (!enviou)
                                    {
                                        bytes = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                                                   Constantes.LER_FUNCIONARIO,
                                                                   new byte[] { bqtdregistros[0], bqtdregistros[1], bqtdregistrosatual[0], bqtdregistrosatual[1] },
                                                                   new byte[4],
                                                                   new byte[6], 69, Constantes.END);
                                    }
                                    else
                                    {
                                        bytes = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                                                 Constantes.LER_FUNCIONARIO,
                                                                 new byte[] { bqtdregistros[0], bqtdregistros[1], bqtdregistrosatual[0], bqtdregistrosatual[1] },
                                                                 new byte[4],
                                                                 new byte[6], 150, Constantes.END);
                                    }
                                    respostaREP = null;
                                    respostaREP = tcpConn.Envia_e_recebe(bytes, DadosConexao.mDadosConexao.HASH);
                                    // The index advances after a pass without a decode failure, or
                                    // once erroreceber exceeds 3, which also resets the counter.
                                    if (!enviou || erroreceber > 3)
                                    {
                                        qtdregistros++;
                                        erroreceber = 0;
                                    }
                                }
                            }
                            else
                            {
                                if (flagErroComando.getErro() == 201)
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
                        this.lastError = "Erro ao atualizar dados: " + flagErroComando.getMensagem() + e.Message;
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
        /// Builds the body for a removal request, in which only the PIS in six BCD bytes and the
        /// CPF carry real data. Name, card, code, master and password are filled with a placeholder
        /// name or "0" at the widths passed (52, 20, 3, 1 and 3). The body ends with a checksum
        /// over itself plus the header checksum byte and END.
        /// </summary>
        private byte[] criaPacoteDadosFuncExcluir(byte checkSumCabecalho, byte[] cpf, string pisString)
        {
            byte[] nome = Conversao.stringToByteArray("nome", 52);
            byte[] pis = Conversao.DecToBCD(pisString, 6);
            byte[] idBiometria = new byte[4];
            byte[] cartaoTeclado = Conversao.stringParaBytes("0", 20);
            byte[] codigo = Conversao.stringParaBytes("0", 3);
            byte[] mestre = Conversao.stringParaBytes("0", 1);
            byte[] senha = Conversao.stringParaBytes("0", 3);
            byte[] verificarDigital = new byte[1];//deve se setar o campo com 1 se for comparar com a digital, ou 0 se for comparar com o ID Bio.
            byte[] excluirFuncionario = new byte[1];//deve setar para 1 caso deseja excluir o funcionario, ou seta para 0
            byte[] pacote = Conversao.merge(new byte[][] {nome,pis,idBiometria,cartaoTeclado,codigo,mestre,senha,verificarDigital,excluirFuncionario,cpf });
            byte checkSum = Conversao.getChecksum(Conversao.merge(new byte[][] { pacote, new byte[] { checkSumCabecalho, Constantes.END } }));
            pacote = Conversao.merge(new byte[][] { pacote, new byte[] { checkSum } });
            return pacote;
        }
        /// <summary>
        /// Builds the body for adding or changing one employee and also changes the Funcionario it
        /// receives: verificardigital becomes "0", and codigoteclado and senha are emptied when the
        /// code is too long. Unlike the removal body, it carries no CPF. mestre and
        /// verificardigital pass through Convert.ToByte, which throws for text that is not a whole
        /// number from 0 to 255; the caller reports that as 202.
        /// </summary>
        private byte[] criaPacoteDadosFuncEnviar(byte checkSumCabecalho, Funcionario funcionario)
        {
            // Leading zeros are ignored when the length is judged. "000123456" trims to six
            // characters and is kept, while "1234567" has seven and clears both the code and the
            // password.
            if (funcionario.codigoteclado.ToString().TrimStart(new char[] { '0' }).Length > 6)
            {
                funcionario.codigoteclado = "";
                funcionario.senha = "";
            }
            funcionario.verificardigital = "0";//deve se setar o campo com 1 se for comparar com a digital, ou 0 se for comparar com o ID Bio.
            byte[] nome = Conversao.stringToByteArray(funcionario.nome, 52);
            byte[] pis = Conversao.DecToBCD(funcionario.pis, 6);
            byte[] idBiometria = new byte[4];
            // An empty or null card number is sent as "0".
            byte[] cartaoTeclado = Conversao.stringParaBytes(!string.IsNullOrEmpty(funcionario.cracha) ? funcionario.cracha : "0", 20);
            byte[] codigo = Conversao.getCodigoArray(funcionario.codigoteclado);
            byte[] mestre = new byte[] { Convert.ToByte(funcionario.mestre) };
            byte[] senha = new byte[3];
            // The password is encoded as three BCD bytes only when it is non-empty and at most six
            // characters; otherwise three zero bytes are sent.
            if (!string.IsNullOrEmpty(funcionario.senha) && funcionario.senha.Length < 7)
            {
                senha = Conversao.DecToBCD(funcionario.senha, 3);
            }
            byte[] verificarDigital = new byte[] { Convert.ToByte(funcionario.verificardigital) };
            byte[] excluirFuncionario = new byte[] { 0 };//deve setar para 1 caso deseja excluir o funcionario, ou seta para 0

            // Field order is name, PIS, biometric id, card, code, master, password, check flag and
            // removal flag; the checksum is then computed as in the other body builders.
            byte[] pacote = Conversao.merge(new byte[][] { nome, pis, idBiometria, cartaoTeclado, codigo, mestre, senha, verificarDigital, excluirFuncionario });
            checkSumCabecalho = Conversao.getChecksum(Conversao.merge(new byte[][] { pacote, new byte[] { checkSumCabecalho, Constantes.END } }));
            pacote = Conversao.merge(new byte[][] { pacote, new byte[] { checkSumCabecalho } });
            return pacote;
        }
        /// <summary>
        /// Sends a removal request for each employee whose acao is "E", using the two-step exchange
        /// of IncluirFuncionarios with 120 in the first header's flag position and a body from
        /// criaPacoteDadosFuncExcluir. Each such employee goes into the returned list, with msg
        /// describing the outcome, whether or not the device accepted it.
        /// </summary>
        public List<Funcionario> ExcluirFuncionario(List<Funcionario> l, ToolStripProgressBar pb)
        {
            List<Funcionario> func;
            func = new List<Funcionario>();

            try
            {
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
                        foreach (Funcionario pessoa in l)
                        {
                            if (pessoa.acao == "E")
                            {
                                int tentativas = 1;
                                bool enviou = false;

                                if (pb != null)
                                {
                                    if (pb.Value < pb.Maximum)
                                    {
                                        pb.Value = pb.Value + 1;
                                    }
                                    Application.DoEvents();
                                }

                                // tentativas is set to 4 after the body, so each employee gets
                                // exactly one pass through this loop.
                                do
                                {
                                    try
                                    {
                                        byte[] cpf = Conversao.cpfToByte(DadosConexao.mDadosConexao.CPF);
                                        // The first step of each removal needs a reply judged 84
                                        // or 69 before the header and body are sent.
                                        byte[] bytes = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                                                            Constantes.ENVIAR_FUNCIONARIO,
                                                                            new byte[] { 0, 0, 0, 1 },
                                                                            new byte[4],
                                                                            cpf, 120, Constantes.END);
                                        byte[] respostaREP = tcpConn.Envia_e_recebe(bytes, DadosConexao.mDadosConexao.HASH);

                                        if (respostaREP != null)
                                        {
                                            flagErroComando = Conversao.tratarResposta(Constantes.ENVIAR_FUNCIONARIO, respostaREP, respostaREP.Length, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO);
                                            if (flagErroComando.getErro() == 84 || flagErroComando.getErro() == 69)
                                            {

                                                byte[] bytesCabecalho = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                                                        Constantes.ENVIAR_FUNCIONARIO,
                                                                        new byte[] { 0, 1, 0, 1 },
                                                                        new byte[] { 0, 0, 0, 97 },
                                                                        cpf, 69, Constantes.END);
                                                //recupera os bytes do checksum do cabecalho
                                                byte checkSumCabecalho = bytesCabecalho[bytesCabecalho.Length - 2];

                                                //agora enviamos o segundo pacote de comunicacao
                                                byte[] bytesDadoFuncionario = criaPacoteDadosFuncExcluir(checkSumCabecalho, cpf, pessoa.pis);

                                                //enviamos o cabecalho + dados do segundo pacote
                                                bytes = null;
                                                bytes = Conversao.merge(new byte[][] { bytesCabecalho, bytesDadoFuncionario });

                                                // A 100 ms pause separates the first reply from
                                                // sending the header and body.
                                                System.Threading.Thread.Sleep(100);
                                                //retorno do enviarcomando
                                                respostaREP = tcpConn.Envia_e_recebe(bytes, DadosConexao.mDadosConexao.HASH);
                                                if (respostaREP != null)
                                                {
                                                    flagErroComando = Conversao.tratarResposta(Constantes.ENVIAR_FUNCIONARIO, respostaREP, respostaREP.Length, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO);
                                                    if (flagErroComando.getErro() == 84 || flagErroComando.getErro() == 69)
                                                    {
                                                        pessoa.msg = "Excluído com sucesso!";
                                                    }
                                                    else
                                                    {
                                                        pessoa.msg = "Erro ao excluir: " + flagErroComando.getMensagem();
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                pessoa.msg = "Erro ao excluir: " + flagErroComando.getMensagem();
                                            }
                                        }
                                        else
                                        {
                                            pessoa.msg = "Não excluído, sem resposta.";
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        flagErroComando.setErro(202);
                                        pessoa.msg = "Erro ao atualizar dados: " + flagErroComando.getMensagem() + e.Message;
                                    }

                                    if (pessoa.msg != "")
                                    {
                                        frm.setLog(pessoa.nome + " " + pessoa.msg);
                                    }

                                    tentativas = 4;

                                } while (!enviou && tentativas <= 3);
                                // Every "E" employee is returned, accepted or not; callers tell
                                // the outcomes apart by msg.
                                func.Add(pessoa);
                            }
                            // The pause applies after every list entry, including those whose acao
                            // is not "E".
                            if (this.Blue671)
                            {
                                System.Threading.Thread.Sleep(10000);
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
            return func;
        }
        /// <summary>
        /// Counts entries whose acao equals the given text exactly, an ordinal and case-sensitive
        /// match, using the same test as the loops whose progress bars it sizes; an empty list
        /// gives 0.
        /// </summary>
        public int getTotal(List<Funcionario> l, string acao)
        {
            int total = 0;
            foreach (Funcionario f in l)
            {
                if (f.acao == acao)
                {
                    total++;
                }
            }
            return total;
        }
        /// <summary>
        /// Sends each employee whose acao is "W" in a two-step exchange, trying each up to three
        /// times, and returns those employees with msg set. After four employees in a row fail
        /// every attempt, the next list entry stops the run with "Falha na comunicação." and later
        /// employees are left out of the returned list.
        /// </summary>
        public List<Funcionario> IncluirFuncionarios(List<Funcionario> l, ToolStripProgressBar pb)
        {
            List<Funcionario> func;
            func = new List<Funcionario>();

            try
            {
                if (Conectar())
                {
                    try
                    {
                        int total = getTotal(l, "W");
                        if (pb != null)
                        {
                            pb.Visible = true;
                            pb.Maximum = total;
                            pb.Value = 0;
                            Application.DoEvents();
                        }
                        int qderrosseguidos = 0;
                        int maximoerrosseguidos = 3;
                        foreach (Funcionario pessoa in l)
                        {
                            // qderrosseguidos counts employees that failed all attempts back to
                            // back and resets on any success. The check runs before every list
                            // entry, so after the fourth failure in a row the count is 4 > 3 and
                            // the loop stops.
                            if (qderrosseguidos > maximoerrosseguidos)
                            {
                                frm.setLog("Falha na comunicação.");
                                break;
                            }
                            if (pessoa.acao == "W")
                            {
                                if (pb != null)
                                {
                                    if (pb.Value < pb.Maximum)
                                    {
                                        pb.Value = pb.Value + 1;
                                    }
                                    Application.DoEvents();
                                }

                                int tentativas = 1;
                                bool enviou = false;

                                // Each attempt repeats both steps from the start. tentativas goes
                                // 1, 2, 3, and after a third failure it is 4, which the test after
                                // the loop uses to count the employee as failed.
                                do
                                {
                                    try
                                    {
                                        byte[] cpf = Conversao.cpfToByte(DadosConexao.mDadosConexao.CPF);
                                        byte[] bytes = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                                                            Constantes.ENVIAR_FUNCIONARIO,
                                                                            new byte[] { 0, 0, 0, 1 },
                                                                            new byte[4],
                                                                            cpf, 87, Constantes.END);
                                        
                                        byte[] respostaREP = tcpConn.Envia_e_recebe(bytes, DadosConexao.mDadosConexao.HASH);
                                        if (respostaREP != null)
                                        {
                                            flagErroComando = Conversao.tratarResposta(Constantes.ENVIAR_FUNCIONARIO, respostaREP, respostaREP.Length, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO);
                                            if (flagErroComando.getErro() == 84 || flagErroComando.getErro() == 69)
                                            {

                                                // The second header carries 0,1,0,1 and 0,0,0,97 in
                                                // its parameter and size fields, with 69 in the flag
                                                // position. The body checksum is taken from the byte
                                                // at QTD_BYTES_CABECALHO_DADOS - 2 of this header.
                                                bytes = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                                                        Constantes.ENVIAR_FUNCIONARIO,
                                                                        new byte[] { 0, 1, 0, 1 },
                                                                        new byte[] { 0, 0, 0, 97 },
                                                                        cpf, 69, Constantes.END);
                                                //recupera os bytes do checksum do cabecalho
                                                byte checkSumCabecalho = bytes[Constantes.QTD_BYTES_CABECALHO_DADOS - 2];

                                                //agora enviamos o segundo pacote de comunicacao
                                                byte[] bytesDadoFuncionario = criaPacoteDadosFuncEnviar(checkSumCabecalho, pessoa);

                                                //enviamos o cabecalho + dados do segundo pacote
                                                respostaREP = tcpConn.Envia_e_recebe(Conversao.merge(new byte[][] { bytes, bytesDadoFuncionario }), DadosConexao.mDadosConexao.HASH);
                                                if (respostaREP != null)
                                                {
                                                    flagErroComando = Conversao.tratarResposta(Constantes.ENVIAR_FUNCIONARIO, respostaREP, respostaREP.Length, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO);
                                                    if (flagErroComando.getErro() == 84 || flagErroComando.getErro() == 69)
                                                    {
                                                        pessoa.msg = "Incluído/alterado com sucesso!";
                                                        enviou = true;
                                                    }
                                                    else
                                                    {
                                                        pessoa.msg = "Erro ao incluir/alterar: " + flagErroComando.getMensagem();
                                                    }
                                                }
                                                else
                                                {
                                                    pessoa.msg = "Erro ao incluir/alterar, sem resposta.";
                                                }
                                            }
                                            else
                                            {
                                                pessoa.msg = "Erro ao incluir/alterar: " + flagErroComando.getMensagem();
                                            }
                                        }
                                        else
                                        {
                                            pessoa.msg = "Erro ao incluir/alterar, sem resposta.";
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        flagErroComando.setErro(202);
                                        pessoa.msg = "Erro ao atualizar dados: " + flagErroComando.getMensagem() + e.Message;
                                    }

                                    if (pessoa.msg != "")
                                    {
                                        frm.setLog(pessoa.nome + " " + pessoa.msg);
                                    }

                                    tentativas++;

                                } while (!enviou && tentativas <= 3);
                                // Only an employee that used all three attempts without success
                                // raises the consecutive-failure count.
                                if (!enviou && tentativas > 3)
                                {
                                    qderrosseguidos++;
                                }
                                else
                                {
                                    qderrosseguidos = 0;
                                }
                                func.Add(pessoa);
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
            return func;
        }

        /// <summary>
        /// Reads every fingerprint of one employee, identified by PIS, into f.digitais as hex
        /// strings. While the list stays empty, up to three rounds run, each on a fresh connection
        /// closed by FinalizaConn, and a round ends at the first verdict other than 69. There is no
        /// catch here, so an exception closes the connection, skips the remaining rounds and
        /// reaches the caller.
        /// </summary>
        public void lerDigitais(ref Funcionario f)
        {
            int tentativas = 1;

            f.digitais.Clear();
            while (tentativas <= 3 && f.digitais.Count == 0)
            {
                string erro = "";
                try
                {
                    if (Conectar())
                    {
                        //solicita a lista de digitais

                        byte[] pis = Conversao.DecToBCD(f.pis, 6);
                        // The PIS goes into the parameter field as six BCD bytes.
                        byte[] bytes = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                                            Constantes.LER_DIGITAL,
                                                            pis, new byte[2], new byte[6], 0, Constantes.END);
                        // Using enviaBuffer and Recebe lets each read ask for an exact byte count:
                        // first only the encrypted header, then one fingerprint packet at a time.
                        tcpConn.enviaBuffer(bytes, DadosConexao.mDadosConexao.HASH);
                        byte[] respostaREP = tcpConn.Recebe(Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO, DadosConexao.mDadosConexao.HASH);

                        lerEtratarResposta(respostaREP, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO, Constantes.LER_DIGITAL);
                        if (flagErroComando.getErro() == 84)
                        {
                            // The header reply gives the number of fingerprints to read as one
                            // byte at INDICE_QTD_DIGITAIS_A_SEREM_LIDAS.
                            int digitasesASeremLidas = respostaREP[Constantes.INDICE_QTD_DIGITAIS_A_SEREM_LIDAS];

                            //o bloco do cabecalho completo foi recebido, entao vamos receber as digitais agora
                            string digitalcompleta = "";
                            string aTemplate2 = "";
                            flagErroComando.setErro(69);
                            // Setting 69 lets the first pass start; every later pass needs the
                            // previous packet to have been judged 69.
                            for (int i = 1; i <= digitasesASeremLidas && 69 == flagErroComando.getErro(); i++)
                            {
                                //lê o pacote com a digital e separa os bytes que serão tratados
                                respostaREP = tcpConn.Recebe(Constantes.QTD_BYTES_DIGITAL, DadosConexao.mDadosConexao.HASH);

                                lerEtratarResposta(respostaREP, Constantes.QTD_BYTES_DIGITAL, Constantes.LER_DIGITAL);

                                if (flagErroComando.getErro() == 69)
                                {
                                    respostaREP = Conversao.copyOfRange(respostaREP, Constantes.QTD_BYTES_CABECALHO_DADOS, respostaREP.Length);
                                    int tamanhoDadosDigital = -1;
                                    if (respostaREP != null)
                                    {
                                        tamanhoDadosDigital = respostaREP.Length;
                                    }
                                    // A body of any other size sets 200, which skips the
                                    // acknowledgement and ends the loop.
                                    if (Constantes.QTD_BYTES_DIGITAL - Constantes.QTD_BYTES_CABECALHO_DADOS == tamanhoDadosDigital)
                                    {
                                        // A body starting with zero ends the loop by setting i to
                                        // the count. The verdict is still 69, so the
                                        // acknowledgement below is sent for that index as well.
                                        if (respostaREP[0] == 0)
                                        {
                                            i = digitasesASeremLidas;
                                        }
                                        else
                                        {
                                            // The stored string is the first three bytes in hex,
                                            // then bytes QTD_BYTES_FIXOS_DIGITAL up to
                                            // QTD_BYTES_PRIMEIRA_TEMPLATE, then up to
                                            // QTD_BYTES_TEMPLATES.
                                            aTemplate2 = respostaREP[0].ToString("X2") + respostaREP[1].ToString("X2") + respostaREP[2].ToString("X2");
                                            aTemplate2 = aTemplate2 +
                                                    Conversao.bytesToStringHex(Conversao.copyOfRange(respostaREP, Constantes.QTD_BYTES_FIXOS_DIGITAL, Constantes.QTD_BYTES_PRIMEIRA_TEMPLATE));
                                            string aTemplate1 = Conversao.bytesToStringHex(Conversao.copyOfRange(respostaREP, Constantes.QTD_BYTES_PRIMEIRA_TEMPLATE, Constantes.QTD_BYTES_TEMPLATES));
                                            string digital = aTemplate2 + aTemplate1;
                                            // Only strings of exactly 1606 hex characters (803
                                            // bytes) are kept; any other length is logged as
                                            // invalid and skipped.
                                            if (digital.Length == 1606)
                                            {
                                                f.digitais.Add(digital);
                                            }
                                            else
                                            {
                                                frm.setLog("Digital " + i.ToString() + " do funcionário " + f.nome + " inválida.");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        flagErroComando.setErro(200);
                                    }

                                    if (flagErroComando.getErro() == 69)
                                    {
                                        // Each accepted packet is acknowledged with 0, 10, 0 and
                                        // the index i cast to a byte, with 69 in the flag
                                        // position.
                                        bytes = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                                            Constantes.LER_DIGITAL,
                                                            new byte[] { 0, 10, 0, (byte)(i) },
                                                            new byte[4],
                                                            new byte[6], 69, Constantes.END);
                                        tcpConn.enviaBuffer(bytes, DadosConexao.mDadosConexao.HASH);
                                    }
                                    else
                                    {
                                        // The verdict is recorded in hex for the log line; 200
                                        // appears as "0xC8".
                                        erro = "0x" + flagErroComando.getErro().ToString("X2");
                                    }
                                }
                            }

                        }
                        else
                        {
                            erro = "0x" + flagErroComando.getErro().ToString("X2");
                        }
                    }
                    else
                    {
                        erro = "Erro de conexão.";
                    }
                }
                finally
                {
                    FinalizaConn();
                }
                // The five-second pause comes only when nothing was received and another round
                // remains. The log line is written after every round, so an employee whose reads
                // fail gets up to three lines.
                tentativas += 1;
                if (f.digitais.Count == 0 && tentativas <= 3)
                {
                    System.Threading.Thread.Sleep(5000);
                }
                frm.setLog("Funcionário " + f.nome + ", " + f.digitais.Count().ToString() + " digital(is) recebida(s). " + erro);
            }
        }
        /// <summary>
        /// Sends the given bytes padded with 0xFF to fill blocks of QTD_BYTES_BLOCO. With
        /// incluirBytesNoInicio, the bytes come first, the fill completes the block and a second
        /// all-0xFF block follows. Otherwise the fill comes first and the bytes end a single block;
        /// with 2 input bytes and a block of B bytes, B − 2 fill bytes precede them.
        /// </summary>
        private void enviaBlocoVazio(byte[] bytes, bool incluirBytesNoInicio)
        {
            // More input bytes than one block would make this array size negative, which throws
            // OverflowException.
            byte[] bytesVazio = new byte[Constantes.QTD_BYTES_BLOCO - bytes.Length];
            for (int i = 0; i < bytesVazio.Length; i++) { bytesVazio[i] = 255; }
            if (incluirBytesNoInicio)
            {
                bytesVazio = Conversao.merge(new byte[][] { bytes, bytesVazio });
                byte[] bytestemp = new byte[Constantes.QTD_BYTES_BLOCO];
                for (int i = 0; i < bytestemp.Length; i++) { bytestemp[i] = 255; }
                bytesVazio = Conversao.merge(new byte[][] { bytesVazio, bytestemp });
            }
            else
            {
                bytesVazio = Conversao.merge(new byte[][] { bytesVazio, bytes });
            }
            tcpConn.enviaBuffer(bytesVazio, DadosConexao.mDadosConexao.HASH);
        }
        /// <summary>
        /// Turns one stored fingerprint hex string into a body followed by a checksum that also
        /// covers the header checksum byte and END, as the other body builders do.
        /// </summary>
        private byte[] criaPacoteDadosEnDigital(byte checkSumCabecalho, string digital, bool DigitalAzul)
        {
            byte[] corpo;
            byte checkSum;
            if (!DigitalAzul)//Digital Vermelha
            {
                // On this path the body always starts with 1, 32, 3. A 1606-character string first
                // loses the six hex characters that lerDigitais places at its start, leaving 1600
                // characters, or 800 bytes, so the body is 803 bytes before the checksum. A string
                // of any other length is converted whole after the prefix.
                corpo = new byte[] { 1, 32, 3 };
                string template;
                if (digital.Length == 1606)
                {
                    template = digital.Substring(6);
                }
                else
                {
                    template = digital;
                }
                corpo = Conversao.merge(new byte[][] { corpo, Conversao.hexStringToByteArray(template) });
            }
            else
            {
                // On this path the whole hex string is converted as is, without a prefix.
                string aux = digital;
                corpo = Conversao.hexStringToByteArray(aux);
            }

            checkSum = Conversao.getChecksum(Conversao.merge(new byte[][] { corpo, new byte[] { checkSumCabecalho, Constantes.END } }));
            corpo = Conversao.merge(new byte[][] { corpo, new byte[] { checkSum } });
            return corpo;
        }
        /// <summary>
        /// Sends every fingerprint in f.digitais for the employee with that PIS and returns how
        /// many replies were judged 84 or 69. A null or empty list is logged and returns 0 before
        /// any connection is made. The loop continues only while the verdict is 69, so an 84 reply
        /// is counted but ends the transfer, and any other verdict records its hex code in erro and
        /// ends it.
        /// </summary>
        public int EnviaDigital(Funcionario f, bool DigitalAzul)
        {
            if (f.digitais == null || f.digitais.Count() <= 0)
            {
                frm.setLog("Funcionário " + (!string.IsNullOrEmpty(f.nome) ? f.nome : f.cracha) + " lista de digitais vazia.");
                return 0;
            }
            int qtdDigitais = 0;
            int enviadas = 0;
            string erro = "";
            try
            {
                if (Conectar())
                {
                    try
                    {
                        qtdDigitais = f.digitais.Count();

                        int i = 1;
                        byte tamanho = 6;
                        byte[] Pis = Conversao.DecToBCD(f.pis, 6);
                        // The opening header carries the fingerprint count as one byte, the PIS in
                        // BCD and 6 in the flag position.
                        byte[] bytescf = Conversao.criarPacoteCabecalho(Constantes.START_PC,Constantes.ENVIAR_DIGITAL,
                            new byte[] { 0, 0, 0, (byte)qtdDigitais }, new byte[4], Pis,
                            tamanho, Constantes.END);
                        // The header goes out in two sends: its first 16 bytes alone, then the
                        // rest through enviaBlocoVazio, which adds 0xFF fill and a full 0xFF
                        // block.
                        byte[] bytes = Conversao.copyOfRange(bytescf, 0, 16);                        
                        tcpConn.enviaBuffer(bytes, DadosConexao.mDadosConexao.HASH);

                        bool incluirBytesNoInicio = true;
                        enviaBlocoVazio(Conversao.copyOfRange(bytescf, 16, bytescf.Length), incluirBytesNoInicio);

                        // The reply is read at exactly the encrypted header size, and the transfer
                        // continues only on 84.
                        byte[] respostaREP = tcpConn.Recebe(Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO, DadosConexao.mDadosConexao.HASH);
                        lerEtratarResposta(respostaREP, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO, Constantes.ENVIAR_DIGITAL);
                        if (flagErroComando.getErro() == 84)
                        {
                            flagErroComando.setErro(69);
                            incluirBytesNoInicio = false;
                            // Each fingerprint header carries the count and the 1-based index
                            // (both cast to bytes), 0,0,3,35 in the size field and 69 in the flag
                            // position.
                            for (; i <= qtdDigitais && flagErroComando.getErro() == 69; i++)
                            {
                                bytescf = Conversao.criarPacoteCabecalho(Constantes.START_PC,
                                                            Constantes.ENVIAR_DIGITAL,
                                                            new byte[] { 0, (byte)(qtdDigitais), 0, (byte)i },
                                                            new byte[] { 0, 0, 3, 35 },
                                                            new byte[6],
                                                            69, Constantes.END);
                                byte checkSumCabecalho = bytescf[bytescf.Length - 2];
                                string digital = f.digitais[i - 1];
                                byte[] bytesDadosDigital = criaPacoteDadosEnDigital(checkSumCabecalho, digital, DigitalAzul);
                                // For the first fingerprint the header is split after two bytes:
                                // those two end a 0xFF-filled block, and the rest is sent joined
                                // with the body. Later fingerprints split the header after 16
                                // bytes instead, with no fill.
                                if (i == 1)
                                {
                                    enviaBlocoVazio(Conversao.copyOfRange(bytescf, 0, 2), incluirBytesNoInicio);
                                    byte[] bytestemp = Conversao.copyOfRange(bytescf, 2, bytescf.Length);
                                    tcpConn.enviaBuffer(Conversao.merge(new byte[][] { bytestemp, bytesDadosDigital }), DadosConexao.mDadosConexao.HASH);
                                }
                                else
                                {
                                    bytes = Conversao.copyOfRange(bytescf, 0, 16);
                                    tcpConn.enviaBuffer(bytes, DadosConexao.mDadosConexao.HASH);
                                    byte[] bytestemp = Conversao.copyOfRange(bytescf, 16, bytescf.Length);
                                    tcpConn.enviaBuffer(Conversao.merge(new byte[][] { bytestemp, bytesDadosDigital }), DadosConexao.mDadosConexao.HASH);
                                }
                                respostaREP = tcpConn.Recebe(Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO, DadosConexao.mDadosConexao.HASH);

                                lerEtratarResposta(respostaREP, Constantes.QTD_BYTES_CABECALHO_CRIPTOGRAFADO, Constantes.ENVIAR_DIGITAL);
                                incluirBytesNoInicio = true;

                                // A reply judged 84 or 69 counts the fingerprint as sent.
                                if (flagErroComando.getErro() == 84 || flagErroComando.getErro() == 69)
                                {
                                    enviadas++;
                                }
                                else
                                {
                                    erro = " 0x" + flagErroComando.getErro().ToString("X2");
                                }
                            }
                        }
                        else
                        {
                            erro = " 0x" + flagErroComando.getErro().ToString("X2");
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception is logged and sets 202; enviadas keeps the count reached so
                        // far and is still logged and returned.
                        flagErroComando.setErro(202);

                        frm.setLog("Erro ao enviar digital (excessão) " + e.Message);
                    }
                }
            }
            finally
            {
                FinalizaConn();
            }
            frm.setLog("Funcionário " + (!string.IsNullOrEmpty(f.nome) ? f.nome : f.cracha) + ", " + enviadas.ToString() +
                                " digital(is) enviadas(s)." +
                                (!string.IsNullOrEmpty(erro) ? "Cod. Erro: " + erro : ""));
            return enviadas;
        }
    }
}
