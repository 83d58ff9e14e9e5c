using CYTAFEN.Comunic;

namespace CYTAFEN
{
    /// <summary>
    /// Estado do comunicador durante a execução: os parâmetros da linha de comando e o log.
    /// </summary>
    class Comunicador
    {
        public static readonly Comunicador Instance = new Comunicador();

        public ComunicadorParams Parametros { get; } = new ComunicadorParams();

        public LogEventos LogEventos { get; }

        private Comunicador()
        {
            LogEventos = new LogEventos(() => Parametros.CaminhoLog);
        }
    }
}
