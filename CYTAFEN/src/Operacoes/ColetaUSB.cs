using System;
using System.IO;
using System.Reflection; 
using CYTAFEN.Forrm;
using CYTAFEN.Defs;
using CYTAFEN.Exceptions;

namespace CYTAFEN.Operacoes
{
    /// Recupera os arquivos da coleta AFD do pendrive para a pasta local.
    class ColetaUSB : FormComunicador
    {
        /// Retorna a pasta onde os arquivos devem ser gravados.
        private string ObterPastaDestino()
        {
            // Analisa o destino configurado.
            string destino = Comunicador.Instance.Parametros.CaminhoColeta;
            // An empty setting falls back to the executable's own folder; a configured folder is
            // never created here, so a missing one aborts the collection.
            if (string.IsNullOrEmpty(destino))
                destino = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            else if (!Directory.Exists(destino))
            {
                // The exception is logged before being thrown so the failed path appears in the
                // event log even if the caller only shows a message.
                Exception ex = new PastaColetaInvalidaException();
                Comunicador.Instance.LogEventos.AdicionarExcecao("Falha ao criar o afd em: " + destino, ex);
                throw ex;
            }
            // Guarantees a trailing backslash so callers can append a file name directly, e.g.
            // "C:\Coleta" becomes "C:\Coleta\".
            return destino + (destino.EndsWith("\\") ? "" : "\\");
        }
        
        protected override int ExecutarOperacao()
        {
            // Inicia a operação.           
            AtribuirTextoProgresso("Movendo arquivos...", Mensagens.Mensagem.ARQ002.GetHashCode());
            // Start with a maximum of 1 so the bar can be completed even when there is nothing to
            // move.
            AtribuirProgressoMaximo(1);

            try
            {
                // Carrega a lista de arquivos gerados pelo equipamento.
                DirectoryInfo di = new DirectoryInfo(UnidadePenDrive);
                // Only files whose names end with six characters of the serial number, taken from
                // position 11, are collected; a serial shorter than 17 characters throws and lands
                // in the outer catch.
                string nomeArquivoColeta = string.Format("CD-AFD*{0}.txt", Comunicador.Instance.Parametros.NumeroSerie.Substring(11, 6));
                FileInfo[] arquivosColeta = di.GetFiles(nomeArquivoColeta);

                // Caso não existam arquivos a coletar.
                if(arquivosColeta.Length == 0)
                {
                    // Fills the one-step bar before returning, since the empty case still reports
                    // success.
                    AtribuirProgresso(1);
                    AdicionarStatus("Não existem arquivos a serem coletados", STATUS_ALERTA, Mensagens.Mensagem.SAVE001.GetHashCode());
                    Comunicador.Instance.LogEventos.AdicionarAlerta("Não existem arquivos a serem coletados");
                    return RetornoDefs.RETORNO_OK;
                }

                // The destination is checked once, before any file is moved; an invalid folder ends
                // the operation in the outer catch.
                string pastaDestino = ObterPastaDestino();
                AtribuirProgressoMaximo(arquivosColeta.Length);                
                int falhas = 0;
                foreach (FileInfo arquivoColeta in arquivosColeta)
                {
                    // Copia o arquivo para a máquina e o remove do pendrive.
                    try
                    {
                        // Copy first and delete only after the copy succeeds, so a failed copy
                        // leaves the file on the stick. An existing local file is overwritten.
                        File.Copy(arquivoColeta.FullName, pastaDestino + arquivoColeta.Name, true);
                        File.Delete(arquivoColeta.FullName);                        
                        IncrementarProgresso(1);
                    }
                    catch (Exception ex)
                    {
                        // A failure on one file is logged and the loop moves on to the rest; the
                        // operation then ends in error below.
                        AtribuirTextoProgresso("Não foi possível efetuar a coleta.", Mensagens.Mensagem.ARQ006.GetHashCode());
                        Comunicador.Instance.LogEventos.AdicionarExcecao("Não foi possível efetuar a coleta.", ex);
                        falhas++;
                    }
                }
                if (falhas > 0)
                    throw new IOException(string.Format("{0} de {1} arquivos não foram coletados.", falhas, arquivosColeta.Length));

                // Exibe uma mensagem de coleta sucedida.
                AtribuirTextoProgresso("Coleta concluída com sucesso!", Mensagens.Mensagem.ARQ007.GetHashCode());
                // The count is every file found; all of them were moved.
                AdicionarStatus(string.Format("{0} arquivos coletados", arquivosColeta.Length), STATUS_INFO, Mensagens.Mensagem.SAVE002.GetHashCode());
                Comunicador.Instance.LogEventos.AdicionarMensagem(string.Format("Coleta concluída com sucesso. {0} arquivos coletados.", arquivosColeta.Length));
                return RetornoDefs.RETORNO_OK;
            }
            catch (Exception ex)
            {                
                // Errors before the loop, such as an unreadable drive or an invalid destination
                // folder, and files that failed to move end here and return an error code.
                AtribuirTextoProgresso("Não foi possível efetuar a coleta.", Mensagens.Mensagem.ARQ005.GetHashCode());
                ExibirMensagemErro(ex);
                AtribuirTextoErro("Erro no comunicador", RetornoDefs.RETORNO_ERRO_ABRIR_PROTOCOLO);
                return RetornoDefs.RETORNO_ERRO_ABRIR_PROTOCOLO;
            }            
        }
    }
}
