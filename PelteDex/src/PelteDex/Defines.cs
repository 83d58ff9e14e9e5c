/*
 * Shared constants for exchanges with the device and for AFD records. Tags and widths describe AFD
 * record fields, and MIN_DATA and MAX_DATA bound dates. Other groups hold default timeout and
 * retry values, one-byte return codes, document and action types, record types and a biometric
 * template length. The command bytes of send and get packets are also here. Everything is a
 * compile-time const, so values are copied into each place that uses them.
 */
namespace PelteDex
{
    internal static class Defines
    {

        #region AFD

        /// <summary>
        /// Text tags naming AFD record fields, kept as constants so every user spells them
        /// identically.
        /// </summary>
        public const string TAG_STATUS      = "STATUS";
        public const string TAG_NSR         = "NSR";
        public const string TAG_TIPO_REG    = "TIPO_REG";
        public const string TAG_TIPO_DOC    = "TIPO_DOC";
        public const string TAG_CNPJ        = "CNPJ";
        public const string TAG_CEI         = "CEI";
        public const string TAG_RAZAO       = "RAZAO";
        public const string TAG_SERIAL      = "SERIAL";
        public const string TAG_DATA_INI    = "DATA_INI";
        public const string TAG_DATA_FIM    = "DATA_FIM";
        public const string TAG_DATA        = "DATA";
        public const string TAG_HORA        = "HORA";
        public const string TAG_LOCAL       = "LOCAL";
        public const string TAG_PIS         = "PIS";
        public const string TAG_DATA_AJUST  = "DATA_AJUST";
        public const string TAG_HORA_AJUST  = "HORA_AJUST";
        public const string TAG_TIPO_OPR    = "TIPO_OPR";
        public const string TAG_NOME        = "NOME";
        public const string TAG_QTD_REG_TIPO_2 = "QTD_REG_TIPO_2";
        public const string TAG_QTD_REG_TIPO_3 = "QTD_REG_TIPO_3";
        public const string TAG_QTD_REG_TIPO_4 = "QTD_REG_TIPO_4";
        public const string TAG_QTD_REG_TIPO_5 = "QTD_REG_TIPO_5";


        /// <summary>
        /// Digits of year, month and day in that order, so fixed-width strings like these sort in
        /// the same order as the dates they hold.
        /// </summary>
        public const string MIN_DATA = "20100101";
        public const string MAX_DATA = "20991231";

        /// <summary>
        /// Field widths; a date built from TAM_ANO, TAM_MES and TAM_DIA takes 4 + 2 + 2 = 8
        /// characters, the length of MIN_DATA and MAX_DATA.
        /// </summary>
        public const int TAM_NSR = 9;
        public const int TAM_ANO = 4;
        public const int TAM_MES = 2;
        public const int TAM_DIA = 2;
        public const int TAM_HORA = 2;
        public const int TAM_MINUTO = 2;
        public const int TAM_CNPJ = 14;
        public const int TAM_CEI = 12;
        public const int TAM_RAZAO = 150;
        public const int TAM_LOCAL = 100;
        public const int TAM_PIS = 12;
        public const int TAM_NOME = 52;
        public const int TAM_CRACHA = 20;
        public const int TAM_FABRICANTE = 5;
        public const int TAM_MODELO = 5;
        public const int TAM_NUMSERIE = 7;
        public const int TAM_POSICAOEMPREGADO = 6;

        #endregion

        #region Padrão timeout socket

        /// <summary>
        /// Default interval between timeout retries and default number of tries.
        /// </summary>
        public const int TIMEOUT_INTERVALO_PADRAO = 2000;
        public const int TIMEOUT_QTD_TENTATIVAS_PADRAO = 4; 

        #endregion

        #region RETORNO
        /// <summary>
        /// One-byte return codes. Success and general results count up from 0; biometric results
        /// and the final failures sit at the top of the range, 250 to 255. The values in between
        /// are not assigned here.
        /// </summary>
        public const byte RET_OK = 0;
        public const byte RET_MRP_CHEIA = 1;
        public const byte RET_DATA_INVALIDA = 2;
        public const byte RET_CMD_NAO_IMPLEMENTADO = 3;
        public const byte RET_BIO_JA_EXISTE = 250;
        public const byte RET_BIO_EMPREGADO_CHEIO = 251;
        public const byte RET_BIO_MODULO_CHEIO = 252;
        public const byte RET_BIO_EMPREGADO_NAO_LOCALIZADO = 253;
        public const byte RET_NAO_OK = 254;
        public const byte RET_SENHA_INVALIDA = 255; 
        #endregion

        #region TIPO_DOC

        /// <summary>
        /// Document type values; 0 is not assigned to either type.
        /// </summary>
        public const byte TIPO_DOC_CNPJ = 1;
        public const byte TIPO_DOC_CPF = 2;


        #endregion

        #region ACAO

        /// <summary>
        /// Single-character action codes for inclusion, alteration and exclusion.
        /// </summary>
        public const char ACAO_INCLUSAO = 'I';
        public const char ACAO_ALTERACAO = 'A';
        public const char ACAO_EXCLUSAO = 'E'; 

        #endregion

        #region Pacote envio

        /// <summary>
        /// Command bytes of send packets. Configuration commands run from 0x01 to 0x0C, and the
        /// nested register commands from 0x33 to 0x38.
        /// </summary>
        public const byte SEND_IP               = 0x01;
        public const byte SEND_PORT             = 0x02;
        public const byte SEND_MASK             = 0x03;
        public const byte SEND_GATEWAY          = 0x04;
        public const byte SEND_ID_TYPE          = 0x05;
        public const byte SEND_HORA_VERAO_INI   = 0x06;
        public const byte SEND_HORA_VERAO_FIM   = 0x07;
        public const byte SEND_PASS             = 0x08;
        public const byte SEND_REBOOT           = 0x09;
        public const byte SEND_DATA_HORA        = 0x0A;
        public const byte SEND_TEXTO_DISPLAY    = 0x0B;
        public const byte SEND_TIPO_BIOMETRIA   = 0x0C;

        #region PACOTE REGISTRO

        public const byte SEND_ALT_EMPREGADOR   = 0x33;
        public const byte SEND_ALT_EMPREGADO    = 0x34;
        public const byte SEND_EXC_EMPREGADO    = 0x35;
        public const byte SEND_BIO_EMPREGADO    = 0x36;
        public const byte SEND_EXC_BIO_EMPREGADO = 0x37;
        public const byte SEND_EXC_TODAS_BIO    = 0x38; 
        #endregion

        #endregion

        #region Pacote retorno

        /// <summary>
        /// Command bytes of get packets. Most configuration reads sit 0x64 above the matching send
        /// code. For example, SEND_IP 0x01 + 0x64 = GET_IP 0x65, SEND_DATA_HORA 0x0A + 0x64 =
        /// GET_DATA_HORA 0x6E, and SEND_TIPO_BIOMETRIA 0x0C + 0x64 = GET_TIPO_BIOMETRIA 0x70.
        /// GET_TIPO_LEITOR and GET_VERSAO have no send counterpart.
        /// </summary>
        public const byte GET_IP = 0x65;
        public const byte GET_PORT = 0x66;
        public const byte GET_MASK = 0x67;
        public const byte GET_GATEWAY = 0x68;
        public const byte GET_ID_TYPE = 0x69;
        public const byte GET_HORA_VERAO_INI = 0x6A;
        public const byte GET_HORA_VERAO_FIM = 0x6B;
        public const byte GET_DATA_HORA = 0x6E;
        public const byte GET_TIPO_BIOMETRIA = 0x70;
        public const byte GET_TIPO_LEITOR = 0x71;
        public const byte GET_VERSAO = 0x72;


        #region PACOTE REGISTRO

        /// <summary>
        /// Register reads run from 0x97 to 0x9B; the 0x64 offset from the send register codes does
        /// not pair them by meaning, since 0x33 + 0x64 = 0x97 is GET_AFD.
        /// </summary>
        public const byte GET_AFD = 0x97;
        public const byte GET_EMPREGADO = 0x98;
        public const byte GET_EMPREGADO_PELO_CRACHA = 0x99;
        public const byte GET_BIO_EMPREGADO = 0x9A;
        public const byte GET_INDEX = 0x9B; 

        #endregion

        #region DADOS REP

        /// <summary>
        /// Device data reads are contiguous from 0xC9 to 0xE1, which is 0xE1 - 0xC9 + 1 = 25 codes.
        /// </summary>
        public const byte GET_NUMEROSERIE                = 0xC9;
        public const byte GET_EMPREGADOR                 = 0xCA;
        public const byte GET_DOCUMENTO                  = 0xCB;
        public const byte GET_LOCAL                      = 0xCC;
        public const byte GET_QTD_EMPREGADOS             = 0xCD;
        public const byte GET_QTD_LANCAMENTOS            = 0xCE;
        public const byte GET_INI_OPERACAO               = 0xCF;
        public const byte GET_ULT_REGISTRO               = 0xD0;
        public const byte GET_NSR_ATUAL                  = 0xD1;
        public const byte GET_REGISTROS_LIVRES           = 0xD2;
        public const byte GET_TAMANHO_MRP                = 0xD3;
        public const byte GET_ESPACO_LIVRE               = 0xD4;
        public const byte GET_MACADDRESS                 = 0xD5;
        public const byte GET_MODELO                     = 0xD6;
        public const byte GET_FABRICANTE                 = 0xD7;
        public const byte GET_CEI                        = 0xD8;
        public const byte GET_TIPO_DOC                   = 0xD9;
        public const byte GET_STATUS_PAPEL               = 0xDA;
        public const byte GET_NUMERO_SERIE_COMPLETO      = 0xDB;
        public const byte GET_CABECALHO                  = 0xDC;
        public const byte GET_QTD_BIOMETRIAS             = 0xDD;
        public const byte GET_BIOMETRIAS_LIVRES          = 0xDE;
        public const byte GET_TIPO_MODULO_BIO            = 0xDF;
        public const byte GET_VERSAO_MODULO_BIO          = 0xE0;
        public const byte GET_NUMERO_SERIE_MODULO_BIO    = 0xE1;         

        #endregion
        #endregion

        #region TIPO_AFD

        /// <summary>
        /// Record type values: 0 means no record, 8 marks an invalid one, and 6 and 7 are not
        /// assigned.
        /// </summary>
        public const byte TIPO_AFD_SEM_REGISTRO     = 0;
        public const byte TIPO_AFD_CABECALHO        = 1;
        public const byte TIPO_AFD_ALT_EMPREGADOR   = 2;
        public const byte TIPO_AFD_MARCACAO_PONTO   = 3;
        public const byte TIPO_AFD_AJUSTE_RELOGIO   = 4;
        public const byte TIPO_AFD_ALT_EMPREGADO    = 5;
        public const byte TIPO_AFD_INVALIDO         = 8;
        public const byte TIPO_AFD_TRAILER          = 9; 

        #endregion

        #region BIOMETRIA

        /// <summary>
        /// Fixed length of one biometric template, so n templates take n × 512; for example, 3 take
        /// 1536.
        /// </summary>
        public const int TAM_TEMPLATE_BIO = 512;

        #endregion

    }
}
