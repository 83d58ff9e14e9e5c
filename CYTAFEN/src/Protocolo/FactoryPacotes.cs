/*
 * Builds request packets for the device: setting the date and time, and including, changing or
 * removing an employee, each with its command byte and payload.
 */
using System;
using System.Text;
using CYTAFEN.Modelo;

namespace CYTAFEN.Protocolo
{
    /// <summary>
    /// Monta os pacotes de requisição (layout em Pacote).
    /// </summary>
    static class FactoryPacotes
    {
        /// <summary>
        /// Command bytes. Sincronizador also writes them in hex into a row's Comando column, so
        /// 0x21 is stored as "21".
        /// </summary>
        public const byte CMD_GRAVAR_DATA_HORA = 0x01;
        public const byte CMD_INCLUIR_FUNCIONARIO = 0x21;
        public const byte CMD_ALTERAR_FUNCIONARIO = 0x22;
        public const byte CMD_EXCLUIR_FUNCIONARIO = 0x23;

        /// Dados: dia, mês, ano (2 bytes), hora, minuto, segundo.
        public static Pacote GetPacoteGravarDataHora(DateTime dataHora)
        {
            // The year takes two bytes, high byte first; each of the other fields fits in one
            // byte.
            return new Pacote
            {
                Comando = CMD_GRAVAR_DATA_HORA,
                Dados = new byte[] { (byte)dataHora.Day, (byte)dataHora.Month, (byte)(dataHora.Year >> 8), (byte)dataHora.Year,
                    (byte)dataHora.Hour, (byte)dataHora.Minute, (byte)dataHora.Second }
            };
        }

        /// Dados: "PIS;Crachá;Nome;SIM|NAO" em 1252.
        public static Pacote GetPacoteFuncionario(byte comando, Funcionario funcionario)
        {
            // For Pis "123", Cracha "7", Nome "A" and biometrics on, the text is "123;7;A;SIM".
            string texto = string.Join(";", funcionario.Pis, funcionario.Cracha, funcionario.Nome, funcionario.UtilizaLeitorBio ? "SIM" : "NAO");
            return new Pacote { Comando = comando, Dados = Encoding.GetEncoding(1252).GetBytes(texto) };
        }
    }
}
