namespace CYTAFEN.Defs
{
    /// <summary>
    /// Códigos de retorno das operações, devolvidos pelo programa como código de saída.
    /// </summary>
    static class RetornoDefs
    {
        public const int RETORNO_OK = 0;
        public const int RETORNO_ERRO_ABRIR_PROTOCOLO = 0x5001;
        public const int RETORNO_ERRO_SALVAR_ARQ_INTERFACE = 0x5002;
    }
}
