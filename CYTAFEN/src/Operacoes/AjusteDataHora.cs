/*
 * Sets a device's clock through a connection opened by InterfaceNT, using the date and time in the
 * shared Comunicador parameters or, when that value cannot be used, the local current time. The
 * operation connects, builds a write-date/time packet, sends it, pauses one second and judges the
 * result by the reply's first byte. Once connecting succeeds, the connection is closed in a
 * finally block. Any exception becomes result 0x5100, with progress and error texts set.
 */
using System;
using System.Globalization;
using System.Threading;
using CYTAFEN.NET;
using CYTAFEN.Protocolo;
using CYTAFEN.Defs;
using CYTAFEN.Forrm;
using CYTAFEN.Comunic;

namespace CYTAFEN.Operacoes
{
    class AjusteDataHora : FormComunicador
    {
        /// <summary>
        /// Returns RetornoDefs.RETORNO_OK on success, the connection result when connecting fails,
        /// or 0x5100 when the reply reports failure or an exception is thrown.
        /// </summary>
        protected override int ExecutarOperacao()
        {
            AtribuirTextoProgresso("Aguarde...", 0x4128);
            AtribuirProgressoMaximo(1);
            try
            {
                int result = InterfaceNT.Conectar();
                if (result != RetornoDefs.RETORNO_OK)
                {
                    ExibirMensagemErro(result);
                    AtribuirTextoProgresso("Não foi possível ajustar a data e a hora do equipamento.", 0x4002);
                    return result;
                }

                try
                {
                    DateTime dt;
                    string dtFormatado = Comunicador.Instance.Parametros.DataHora.Trim();
                    // After trimming, the value must be exactly 12 digits: day (positions 0-1),
                    // month (2-3), four-digit year (4-7), hour (8-9) and minute (10-11). It is
                    // rebuilt as "dd/MM/yyyy HH:mm:00" so the pt-BR culture parses it day-first.
                    if (Comunicador.Instance.Parametros.DataHora.Trim().Length == 12)
                    {
                        dtFormatado = dtFormatado.Substring(0, 2) + "/" + dtFormatado.Substring(2, 2) + "/" + dtFormatado.Substring(4, 4) + " " + dtFormatado.Substring(8, 2) + ":" + dtFormatado.Substring(10, 2) + ":00";
                        CultureInfo ptBR = CultureInfo.CreateSpecificCulture("pt-BR");
                        DateTimeStyles style = new DateTimeStyles();
                        // An unparsable value, such as month 13, falls back to the current local
                        // time and is only logged as information, so the clock is still set.
                        if (!(DateTime.TryParse(dtFormatado, ptBR, style, out dt)))
                        {
                            dt = DateTime.Now;
                            Comunicador.Instance.LogEventos.AdicionarInformacao(string.Format("A data {0} não é válida. Equipamento: {1}", Comunicador.Instance.Parametros.DataHora, Comunicador.Instance.Parametros.NumeroSerie));
                        }
                    }
                    else
                    {
                        // Any other length also falls back to the current time. A blank value is
                        // used without logging, while a non-blank value of the wrong length is
                        // logged.
                        dt = DateTime.Now;
                        if (!string.IsNullOrEmpty(Comunicador.Instance.Parametros.DataHora.Trim()))
                        {
                            Comunicador.Instance.LogEventos.AdicionarInformacao(string.Format("A data {0} não esta com tamanho valido. Equipamento: {1}", Comunicador.Instance.Parametros.DataHora, Comunicador.Instance.Parametros.NumeroSerie));
                        }
                    }

                    var pacote = FactoryPacotes.GetPacoteGravarDataHora(dt);
                    var pacoteResp = InterfaceNT.EnviarRequisicao(pacote);
                    AtribuirProgresso(1);
                    Thread.Sleep(1000);

                    // An empty reply or a nonzero first byte counts as failure. The sent and
                    // received bytes are logged as hyphen-separated hex pairs.
                    if (pacoteResp.Dados.Length == 0 || pacoteResp.Dados[0] != 0)
                    {
                        Comunicador.Instance.LogEventos.AdicionarErro(string.Format("Ocorreu um erro ao ajustar a data/hora do equipamento.\r\nDados enviados ao equipamento: {0}\r\nDados recebidos do equipamento: {1}", BitConverter.ToString(pacote.Dados), BitConverter.ToString(pacoteResp.Dados)));
                        AtribuirTextoProgresso("Ocorreu um erro no ajuste de data e hora do equipamento.", 0x4003);
                        AtribuirTextoErro("Erro no comunicador", 0x5100);
                        return 0x5100;
                    }

                    Comunicador.Instance.LogEventos.AdicionarInformacao("A data e a hora do equipamento foram ajustadas com sucesso.");
                    AtribuirTextoProgresso(string.Format("Horário ajustado com sucesso no REP nº {0}.", Comunicador.Instance.Parametros.NumeroSerie), 0x4201);
                    return RetornoDefs.RETORNO_OK;
                }
                finally
                {
                    // Runs on success, on the failure return and when an exception escapes, so the
                    // connection is released before the outer catch reports it.
                    InterfaceNT.Desconectar();
                }
            }
            catch (Exception ex)
            {
                // Also handles exceptions thrown while connecting, reporting them with the same
                // 0x5100 code as a rejected reply.
                AtribuirTextoProgresso("Não foi possível ajustar a data e a hora do equipamento.", 0x4035);
                ExibirMensagemErro(ex);
                AtribuirTextoErro("Erro no comunicador", 0x5100);
                return 0x5100;
            }

        }
    }
}
