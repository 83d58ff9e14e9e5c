using System;
using System.Collections.Generic;
using CYTAFEN.Forrm;
using CYTAFEN.Defs;
using CYTAFEN.BaseDados; 
using CYTAFEN.Protocolo;
using CYTAFEN.USB;
using System.Threading;

namespace CYTAFEN.Operacoes
{
    /// Gera e grava em arquivo os comandos de sincronização com a base de dados.
    class ScriptSincronizacao : FormComunicador
    {
        protected override int ExecutarOperacao()
        {
            // Inicia a operação.
            AtribuirTextoProgresso("Gerando arquivo de script para sincronização...", Mensagens.Mensagem.ARQ009.GetHashCode());
            AtribuirProgressoMaximo(1);

            try
            {
                // Instancia o objeto gerador do script.
                Sincronizador sincronizador = new Sincronizador();

                // Instancia o objeto de gravação do arquivo.
                ClienteUSB arquivo = new ClienteUSB();
                
                // Cria o script.
                SortedList<string, Pacote> script = sincronizador.CriarScriptSincronização();
                // The sorted list is written in key order, so commands reach the file sorted by
                // key, not by creation order.
                AtribuirProgressoMaximo(script.Count);

                // Grava o script.
                arquivo.InicializarArquivo(base.UnidadePenDrive, Comunicador.Instance.Parametros.NumeroSerie);
                // The finally block closes the file even when writing a packet fails; the error
                // then goes to the outer catch and returns an error code.
                try
                {
                    foreach (KeyValuePair<string, Pacote> comando in script)
                    {
                        arquivo.GravarPacoteRequisicao(comando.Value);
                        IncrementarProgresso(1);
                    }
                }
                finally
                {
                    arquivo.FinalizarArquivo();
                }
                sincronizador.SalvarArquivoBase();

                // Aguarda um segundo antes de concluir.
                Thread.Sleep(1000); 
     
                // Exibe uma mensagem de recepção sucedida.
                AtribuirTextoProgresso("Arquivo de script para sincronização gerado com sucesso.", Mensagens.Mensagem.ARQ010.GetHashCode());
                Comunicador.Instance.LogEventos.AdicionarMensagem("O script para sincronização da base de dados do equipamento foi gerado com sucesso.");
                return RetornoDefs.RETORNO_OK;
            }
            catch (Exception ex)
            {
                // Any error while generating or writing the script returns the protocol-open error
                // code.
                AtribuirTextoProgresso("Não foi possível efetuar a coleta.", Mensagens.Mensagem.ARQ003.GetHashCode());
                ExibirMensagemErro(ex);
                AtribuirTextoErro("Erro no comunicador", RetornoDefs.RETORNO_ERRO_ABRIR_PROTOCOLO);
                return RetornoDefs.RETORNO_ERRO_ABRIR_PROTOCOLO;
            }
        }
    }
}
