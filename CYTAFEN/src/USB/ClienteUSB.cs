using System.IO;
using CYTAFEN.Protocolo;

namespace CYTAFEN.USB
{
    /// <summary>
    /// Grava pacotes de requisição num arquivo do pen drive, SINC-&lt;série&gt;.dat, que o
    /// equipamento executa ao ler o pen drive; cada pacote no layout de Pacote.
    /// </summary>
    class ClienteUSB
    {
        private FileStream arquivo;

        public void InicializarArquivo(string unidade, string numeroSerie)
        {
            arquivo = new FileStream(Path.Combine(unidade, "SINC-" + numeroSerie + ".dat"), FileMode.Create);
        }

        public void GravarPacoteRequisicao(Pacote pacote)
        {
            byte[] b = pacote.ToBytes();
            arquivo.Write(b, 0, b.Length);
        }

        public void FinalizarArquivo()
        {
            if (arquivo != null)
                arquivo.Close();
            arquivo = null;
        }
    }
}
