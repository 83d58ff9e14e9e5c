/*
 * Message codes used by the operations, each carrying its display text in a Description attribute.
 * The ARQ codes fall in 0x41xx and the SAVE codes in 0x43xx.
 */
using System.ComponentModel;

namespace CYTAFEN
{
    /// <summary>
    /// Códigos das mensagens mostradas pelas operações, com os seus textos.
    /// </summary>
    static class Mensagens
    {
        /// <summary>
        /// The last hex digits repeat the number in the name, so ARQ010 is 0x4110, not 0x410A.
        /// </summary>
        public enum Mensagem
        {
            [Description("Movendo arquivos...")]
            ARQ002 = 0x4102,
            [Description("Não foi possível gerar o arquivo de script.")]
            ARQ003 = 0x4103,
            [Description("Não foi possível efetuar a coleta.")]
            ARQ005 = 0x4105,
            [Description("Não foi possível mover o arquivo.")]
            ARQ006 = 0x4106,
            [Description("Coleta concluída com sucesso!")]
            ARQ007 = 0x4107,
            [Description("Gerando arquivo de script para sincronização...")]
            ARQ009 = 0x4109,
            [Description("Arquivo de script para sincronização gerado com sucesso.")]
            ARQ010 = 0x4110,
            [Description("Não existem arquivos a serem coletados")]
            SAVE001 = 0x4301,
            [Description("Arquivos coletados")]
            SAVE002 = 0x4302
        }
    }
}
