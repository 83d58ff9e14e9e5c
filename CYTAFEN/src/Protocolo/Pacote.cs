using System;
using System.IO;

namespace CYTAFEN.Protocolo
{
    /// <summary>
    /// Pacote trocado com o equipamento. O layout não está no código de origem; este é o mais
    /// simples que os chamadores precisam: 1 byte de comando, 2 bytes de tamanho (big-endian) e os
    /// dados. Uma resposta de erro traz o comando com o bit 0x80 ligado e o código do erro em
    /// Dados[0].
    /// </summary>
    class Pacote
    {
        public const byte ERRO = 0x80;

        public byte Comando { get; set; }

        public byte[] Dados { get; set; } = new byte[0];

        public byte[] ToBytes()
        {
            byte[] b = new byte[3 + Dados.Length];
            b[0] = Comando;
            b[1] = (byte)(Dados.Length >> 8);
            b[2] = (byte)Dados.Length;
            Array.Copy(Dados, 0, b, 3, Dados.Length);
            return b;
        }

        /// Lê um pacote do fluxo; o fim do fluxo antes do pacote completo é um pacote inválido.
        public static Pacote Ler(Stream s)
        {
            byte[] cab = LerBytes(s, 3);
            return new Pacote { Comando = cab[0], Dados = LerBytes(s, (cab[1] << 8) | cab[2]) };
        }

        private static byte[] LerBytes(Stream s, int n)
        {
            byte[] b = new byte[n];
            for (int lidos = 0, r; lidos < n; lidos += r)
                if ((r = s.Read(b, lidos, n - lidos)) == 0)
                    throw new Exceptions.PacoteInvalidoException();
            return b;
        }
    }
}
