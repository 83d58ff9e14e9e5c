using System;
using System.IO;
using System.Text;

namespace CYTAFEN.Comunic
{
    /// <summary>
    /// Registro de eventos do comunicador: cada linha leva data, hora e tipo, e é acrescentada ao
    /// arquivo de log (Parametros.CaminhoLog); sem caminho, nada é gravado.
    /// </summary>
    class LogEventos
    {
        private readonly Func<string> caminho;

        public LogEventos(Func<string> caminhoLog)
        {
            caminho = caminhoLog;
        }

        private void Adicionar(string tipo, string mensagem)
        {
            string arquivo = caminho();
            if (string.IsNullOrEmpty(arquivo))
                return;
            File.AppendAllText(arquivo, string.Format("[{0:dd/MM/yyyy HH:mm:ss}] {1}: {2}\r\n", DateTime.Now, tipo, mensagem), new UTF8Encoding(false));
        }

        public void AdicionarMensagem(string mensagem) { Adicionar("MENSAGEM", mensagem); }

        public void AdicionarInformacao(string mensagem) { Adicionar("INFORMACAO", mensagem); }

        public void AdicionarAlerta(string mensagem) { Adicionar("ALERTA", mensagem); }

        public void AdicionarErro(string mensagem) { Adicionar("ERRO", mensagem); }

        public void AdicionarExcecao(string mensagem, Exception ex)
        {
            Adicionar("EXCECAO", mensagem + " " + ex.GetType().Name + ": " + ex.Message);
        }
    }
}
