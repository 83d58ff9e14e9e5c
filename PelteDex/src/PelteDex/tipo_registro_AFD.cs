namespace PelteDex
{
    /// <summary>
    /// Tipos de registro do AFD, numerados pelo layout que cada parser de cAFD, cArqAFD,
    /// cListaAFD e cTabAFD monta (não pelo nome): 2 = dados do empregador (299 caracteres),
    /// 3 = marcação de ponto (34), 4 = ajuste do relógio (34), 5 = empregado (87).
    /// </summary>
    internal enum tipo_registro_AFD : byte
    {
        tipo_registro_cabecalho = 1,
        tipo_registro_marcacao_ponto = 2,
        tipo_registro_ajustes_marcacoes = 3,
        tipo_registro_inclusao_exclusao_alteracao = 4,
        tipo_registro_alteracao_dados_empregador = 5,
        tipo_registro_trailer = 9
    }
}
