namespace BrimeNo.GerenciadorRep.Da
{
    /// <summary>
    /// Tipo de conexão da configuração (DbObjeto._configBD.tipoConexao): escolhe os tipos de
    /// parâmetro que SeniorDA monta.
    /// </summary>
    public enum TipoConexao
    {
        OleDB = 0,
        SQLServer = 1
    }
}
