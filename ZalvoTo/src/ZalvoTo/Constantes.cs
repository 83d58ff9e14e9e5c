namespace ZalvoTo
{
    /// <summary>
    /// Constantes do protocolo do relógio (cabeçalho de 23 bytes, blocos AES de 16, registros).
    /// Os tamanhos e índices seguem o que o código monta e lê. Os bytes de início e fim e os nove
    /// códigos de comando não se deduzem do código: são valores distintos escolhidos aqui, e o
    /// suplente do equipamento (stubs/ZalvoToREP) usa esta mesma classe.
    /// </summary>
    public static class Constantes
    {
        public const int QTD_BYTES_BLOCO = 16;
        public const int QTD_BYTES_CABECALHO_DADOS = 23;
        public const int QTD_BYTES_CABECALHO_CRIPTOGRAFADO = 32;

        // Cabeçalho: início, 4 bytes livres, comando, parâmetro (4), tamanho (4), CPF/PIS (6),
        // flag, checksum, fim.
        public const int INDICE_COMANDO_RETORNO = 5;
        public const int INDICE_INICIO_PARAMETRO = 6;
        public const int INDICE_FIM_PARAMETRO = 9;
        public const int INDICE_INICIO_TAMANHO = 10;
        public const int INDICE_FIM_TAMANHO = 13;
        public const int INDICE_FLAG_RETORNO = 20;

        public const int PESO1 = 256;
        public const int PESO2 = 65536;
        public const long PESO3 = 16777216L;
        public const long PESO4 = 4294967296L;

        // Escolhidos aqui (não vêm do código).
        public const int START_PC = 0xA5;
        public const int END = 0x5A;
        public const int ENVIAR_DATA_HORA = 0x31;
        public const int ENVIAR_HORARIO_VERAO = 0x32;
        public const int LER_HORARIO_VERAO = 0x33;
        public const int ENVIAR_EMPREGADOR = 0x34;
        public const int ENVIAR_FUNCIONARIO = 0x35;
        public const int LER_FUNCIONARIO = 0x36;
        public const int LER_MARCACAO = 0x37;
        public const int LER_DIGITAL = 0x38;
        public const int ENVIAR_DIGITAL = 0x39;

        // Funcionário, como enviado: nome, PIS (BCD), id biométrico, cartão, código, mestre, senha
        // (BCD), verificar 1:N; o pacote lido tem o cabeçalho e esses dados.
        public const int TAMANHO_NOME_FUNCIONARIO = 52;
        public const int TAMANHO_PIS_FUNCIONARIO = 6;
        public const int TAMANHO_ID_BIO = 4;
        public const int TAMANHO_CARTAO_FUNCIONARIO = 20;
        public const int TAMANHO_CODIGO_FUNCIONARIO = 3;
        public const int TAMANHO_SENHA_FUNCIONARIO = 3;
        public const int INDICE_NOME_FUNCIONARIO = 0;
        public const int INDICE_PIS_FUNCIONARIO = 52;
        public const int INDICE_ID_BIO = 58;
        public const int INDICE_CARTAO_FUNCIONARIO = 62;
        public const int INDICE_CODIGO_FUNCIONARIO = 82;
        public const int INDICE_MESTRE_FUNCIONARIO = 85;
        public const int INDICE_SENHA_FUNCIONARIO = 86;
        public const int INDICE_VERIFICAR_1_PRA_N = 89;
        public const int QTD_BYTES_FUNCIONARIO = 128;

        // Marcação: evento (4), NSR (4), PIS (5), dia, mês, ano (2), hora, minuto.
        public const int QTD_BYTES_MARCACAO = 19;
        public const int TAMANHO_PACOTE_MARCACOES = 50;
        public const int QTD_BYTES_PACOTES_MARCACOES = 976;

        // Digital: 3 bytes fixos e o template de 800 bytes (duas metades de 400).
        public const int INDICE_QTD_DIGITAIS_A_SEREM_LIDAS = 9;
        public const int QTD_BYTES_FIXOS_DIGITAL = 3;
        public const int QTD_BYTES_PRIMEIRA_TEMPLATE = 403;
        public const int QTD_BYTES_TEMPLATES = 803;
        public const int QTD_BYTES_DIGITAL = 832;
    }
}
