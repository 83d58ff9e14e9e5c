using System;
using System.Linq;
using System.Text;

namespace PelteDex
{
    class cFuncoes
    {
        /// <summary>
        /// Vetor de números primos
        /// </summary>
        /// <param name="Posicao">Posição do número na tabela de primos</param>
        /// <returns></returns>
        private uint NumeroPrimo(byte Posicao)
        {
            // The table has 256 entries so that every value of a byte index maps to an entry.
            uint[] tabelaPrimos = new uint[256] { 
                101287, 101293, 101323, 101333, 101341, 101347, 101359, 101363, 101377, 101383,
                101399, 101411, 101419, 101429, 101449, 101467, 101477, 101483, 101489, 101501,
                101503, 101513, 101527, 101531, 101533, 101537, 101561, 101573, 101581, 101599,
                101603, 101611, 101627, 101641, 101653, 101663, 101681, 101693, 101701, 101719,
                101723, 101737, 101741, 101747, 101749, 101771, 101789, 101797, 101807, 101833,
                101837, 101839, 101863, 101869, 101873, 101879, 101891, 101917, 101921, 101929,
                101939, 101957, 101963, 101977, 101987, 101999, 102001, 102013, 102019, 102023,
                102031, 102043, 102059, 102061, 102071, 102077, 102079, 102101, 102103, 102107,
                102121, 102139, 102149, 102161, 102181, 102191, 102197, 102199, 102203, 102217,
                102229, 102233, 102241, 102251, 102253, 102259, 102293, 102299, 102301, 102317,
                102329, 102337, 102359, 102367, 102397, 102407, 102409, 102433, 102437, 102451,
                102461, 102481, 102497, 102499, 102503, 102523, 102533, 102539, 102547, 102551,
                102559, 102563, 102587, 102593, 102607, 102611, 102643, 102647, 102653, 102667,
                102673, 102677, 102679, 102701, 102761, 102763, 102769, 102793, 102797, 102811,
                102829, 102841, 102859, 102871, 102877, 102881, 102911, 102913, 102929, 102931,
                102953, 102967, 102983, 103001, 103007, 103043, 103049, 103067, 103069, 103079,
                103087, 103091, 103093, 103099, 103123, 103141, 103171, 103177, 103183, 103217,
                103231, 103237, 103289, 103291, 103307, 103319, 103333, 103349, 103357, 103387,
                103391, 103393, 103399, 103409, 103421, 103423, 103451, 103457, 103471, 103483,
                103511, 103529, 103549, 103553, 103561, 103567, 103573, 103577, 103583, 103591,
                103613, 103619, 103643, 103651, 103657, 103669, 103681, 103687, 103699, 103703,
                103723, 103769, 103787, 103801, 103811, 103813, 103837, 103841, 103843, 103867,
                103889, 103903, 103913, 103919, 103951, 103963, 103967, 103969, 103979, 103981,
                103991, 103993, 103997, 104003, 104009, 104021, 104033, 104047, 104053, 104059,
                104087, 104089, 104107, 104113, 104119, 104123, 104147, 104149, 104161, 104173,
                104179, 104183, 104207, 104231, 104233, 104239 };

            // Posicao is a byte, so it always falls in 0..255 and this lookup cannot go out of
            // range.
            return tabelaPrimos[Posicao];
        }

        /// <summary>
        /// Embaralhar a senha utilizando o operador XOR
        /// </summary>
        /// <param name="Senha"></param>
        /// <param name="Indexador"></param>
        /// <returns></returns>
        public uint EmbaralharSenha(int Senha, byte Indexador)
        {
            // A negative Senha keeps its two's-complement bits here, so -1 becomes 0xFFFFFFFF
            // before the XOR.
            uint valor = (uint)Senha;
            uint resultado = valor ^ NumeroPrimo(Indexador);
            return resultado;
        }

        /// <summary>
        /// Retorna um byte randomico
        /// </summary>
        /// <returns></returns>
        public byte ByteRandomico()
        {
            try
            {
                System.Random random = new Random();
                byte ret = 0;
                // Next(0, 0xff) excludes its upper bound, so the value is always in 0..254 and
                // always fits in a byte.
                if (!byte.TryParse(random.Next(0, 0xff).ToString(), out ret))
                    return 128;
                else
                    return ret;
            }
            catch (Exception)
            {
                return 127;
            }
        }

        /// <summary>
        /// retorna um branco randomico a partir do seed
        /// </summary>
        /// <param name="Seed"></param>
        /// <returns></returns>
        public byte ByteRandomico(int Seed)
        {
            try
            {
                // The same Seed always produces the same byte.
                System.Random random = new Random(Seed);
                byte ret = 0;
                if (!byte.TryParse(random.Next(0, 0xff).ToString(), out ret))
                    return 128;
                else
                    return ret;
            }
            catch (Exception)
            {
                return 127;
            }
        }

        /// <summary>
        /// Converte o valor do inteiro e copia para o ByteArray
        /// </summary>
        /// <param name="numero"></param>
        /// <param name="byteArray"></param>
        /// <param name="Posicao"></param>
        public void CopiarIntParaByteArray(object numero, byte[] byteArray, int Posicao)
        {
            try
            {
                byte[] enderecoBytes = null;
                // The runtime type name picks the width: a byte is widened to short and takes 2
                // bytes, Int16 takes 2, Int32 and UInt32 take 4, and Int64 takes 8. Any other type
                // throws.
                switch (numero.GetType().Name.ToUpper())
                {
                    case "BYTE":
                        enderecoBytes = BitConverter.GetBytes((short)((byte)numero));
                        break;
                    case "INT16":
                        enderecoBytes = BitConverter.GetBytes((short)numero);
                        break;
                    case "INT32":
                        enderecoBytes = BitConverter.GetBytes((int)numero);
                        break;
                    case "INT64":
                        enderecoBytes = BitConverter.GetBytes((long)numero);
                        break;
                    case "UINT32":
                        enderecoBytes = BitConverter.GetBytes((uint)numero);
                        break;
                    default:
                        throw new Exception(string.Format("Tipo de dados {0} não suportado!", numero.GetType().Name));
                }

                // Byte order follows BitConverter. byteArray needs room for the full width from
                // Posicao, or Array.Copy throws.
                Array.Copy(enderecoBytes, 0, byteArray, Posicao, enderecoBytes.Length);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Converte o texto preenchendo com brancos até o final
        /// </summary>
        /// <param name="texto"></param>
        /// <param name="Tamanho"></param>
        /// <param name="byteArray"></param>
        /// <param name="Posicao"></param>
        public void CopiarStringParaByteArray(string texto, int Tamanho, byte[] byteArray, int Posicao)
        {
            try
            {
                for (int i = 0; i < Tamanho; i++)
                {
                    // Copying stops at whichever comes first: Tamanho, the end of the text or the
                    // end of the array. Positions past the text keep whatever they held before.
                    if (i >= texto.Length || Posicao + i >= byteArray.Length)
                        break;

                    // The cast keeps only the low 8 bits of each character.
                    byteArray[Posicao + i] = (byte)(Convert.ToChar(texto.Substring(i, 1)));
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Converte o ByteArray em uma string até a primeira ocorrencia de zero
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="Posicao"></param>
        /// <param name="Tamanho"></param>
        /// <returns></returns>
        public string CopiarByteArrayParaString(byte[] byteArray, int Posicao, int Tamanho)
        {
            System.Text.StringBuilder resultado = new System.Text.StringBuilder();

            for (int i = Posicao; i < Posicao + Tamanho; i++)
            {
                // Reading stops at the first zero byte or at the end of the array, whichever comes
                // first.
                if (i >= byteArray.Length || byteArray[i] == 0)
                    break;

                // Each byte becomes the character with the same code, 0..255.
                resultado.Append(((char)byteArray[i]).ToString());
            }

            return resultado.ToString();
        }

        /// <summary>
        /// Retorna a data atual de formato aaaammdd
        /// </summary>
        /// <returns></returns>
        public string FormatarDataAAAAMMDD()
        {
            return FormatarDataAAAAMMDD(DateTime.Now);
        }

        /// <summary>
        /// Converte a data entrada para o formato aaaammdd
        /// </summary>
        /// <param name="campo">Data no formato de entrada</param>
        /// <returns></returns>
        public string FormatarDataAAAAMMDD(object campo)
        {
            if (campo is string)
            {
                string data = (string)campo;
                // Only the length is checked. The characters are taken by position as DD/MM/AAAA
                // and reordered into AAAAMMDD, and the separators are never inspected.
                if (data.Length != 10)
                    throw new System.Exception("Data no formato errado! Utilize String no formato DD/MM/AAAA");

                return data.Substring(6, 4) + data.Substring(3, 2) + data.Substring(0, 2);
            }
            else if (campo is DateTime)
            {
                DateTime data = (DateTime)campo;
                // The year is not padded, so years below 1000 give fewer than 8 characters.
                return data.Year.ToString() + data.Month.ToString().PadLeft(2, '0') + data.Day.ToString().PadLeft(2, '0');
            }
            else
            {
                throw new System.Exception("Tipo da variável informada não reconhecido. Utilize String no formato DD/MM/AAAA ou uma variável do tipo DateTime!");
            }
        }

        /// <summary>
        /// Retorna a hora atual
        /// </summary>
        /// <returns></returns>
        public string FormatarHoraHHMMSS()
        {
            return FormatarHoraHHMMSS(DateTime.Now, "");
        }

        /// <summary>
        /// Retorna a hora atual usando o separador informado
        /// </summary>
        /// <param name="Separador">Caracter de separação de hora, minutos e segundos</param>
        /// <returns></returns>
        public string FormatarHoraHHMMSS(string Separador)
        {
            return FormatarHoraHHMMSS(DateTime.Now, Separador);
        }

        /// <summary>
        /// Converte o objeto informado em uma string de formato HHMMSS, como string ou no formato nativo de data,
        /// usando o separador informado
        /// </summary>
        /// <param name="Campo">Hora no formato de entrada</param>
        /// <param name="Separador">Caracter de separação de hora, minutos e segundos</param>
        /// <returns></returns>
        public string FormatarHoraHHMMSS(object Campo, string Separador)
        {
            if (Campo is string)
            {
                string hora = (string)Campo;
                if (hora.Length != 8)
                    throw new System.Exception("Hora no formato errado! Utilize String no formato HH:MM:SS");

                // The substrings are strings, so the {0:00} format does not pad them. The
                // two-character pieces at positions 0, 3 and 6 are copied as they are, and the
                // separators in the input are not checked.
                return string.Format("{0:00}{3}{1:00}{3}{2:00}", hora.Substring(0, 2), hora.Substring(3, 2), hora.Substring(6, 2), Separador);
            }
            else if (Campo is DateTime)
            {
                DateTime hora = (DateTime)Campo;
                return string.Format("{0:00}{3}{1:00}{3}{2:00}", hora.Hour, hora.Minute, hora.Second, Separador);
            }
            else
            {
                throw new System.Exception("Tipo da variável informada não reconhecido. Utilize String no formato HH:MM:SS ou uma variável do tipo DateTime!");
            }
        }

        /// <summary>
        /// Elimina os caracteres não desejados na informação
        /// </summary>
        /// <param name="Valor"></param>
        /// <returns></returns>
        public string TirarEspacos(string Valor)
        {
            try
            {
                string valor = Valor.Trim();

                // Everything from the first NUL onward is dropped, and the rest trimmed again.
                if (valor.IndexOf('\0') >= 0)
                    valor = valor.Substring(0, valor.IndexOf('\0'));

                return valor.Trim();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Elimina os caracteres diferentes de números da entrada
        /// </summary>
        /// <param name="numero"></param>
        /// <returns></returns>
        public string TirarCaracteresEstranhos(string numero)
        {
            try
            {
                StringBuilder retorno = new StringBuilder();

                foreach (char item in numero)
                {
                    if (item >= '0' && item <= '9')
                        retorno.Append(item);
                }

                return retorno.ToString();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Converte int64 em bcd
        /// </summary>
        /// <param name="int64Documento"></param>
        /// <param name="bcdDocumento"></param>
        /// <param name="Tamanho"></param>
        public void ConverterInt64ParaBCD(Int64 int64Documento, ref byte[] bcdDocumento, int Tamanho)
        {
            try
            {
                // The number is zero-padded to Tamanho digits. For example, 1234 with Tamanho 6
                // gives "001234", which becomes the bytes 0x00 0x12 0x34. A negative value makes
                // byte.Parse throw on the '-' character; a number longer than Tamanho is refused.
                string doc = int64Documento.ToString().PadLeft(Tamanho, '0');
                if (doc.Length > Tamanho)
                    throw new Exception("O número " + doc + " tem mais de " + Tamanho.ToString() + " dígitos.");
                byte[] numDoc = new byte[Tamanho];
                int i;
                for (i = 0; i < Tamanho; i++)
                {
                    numDoc[i] = byte.Parse(doc.Substring(i, 1));
                }

                // Tamanho counts digits, so an odd Tamanho drops the last digit.
                bcdDocumento = new byte[Tamanho / 2];
                int d = 0;
                for (i = 0; i < (Tamanho / 2); i++)
                {
                    // The first digit of each pair goes into the high nibble.
                    d = (numDoc[i * 2] * 16) + numDoc[(i * 2) + 1];
                    bcdDocumento[i] = byte.Parse(d.ToString());
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Converte BCD em int64
        /// </summary>
        /// <param name="bcdDocumento"></param>
        /// <param name="Posicao"></param>
        /// <param name="Tamanho"></param>
        /// <returns></returns>
        public Int64 ConverterBCDParaInt64(byte[] bcdDocumento, int Posicao, int Tamanho)
        {
            try
            {
                // Tamanho arrives as a digit count and is halved to a byte count. For example, the
                // bytes 0x12 0x34 with Tamanho 4 give 1234.
                Tamanho = Tamanho / 2;

                StringBuilder valor = new StringBuilder();
                for (int i = Posicao; i < Posicao + Tamanho; i++)
                {
                    int digito = bcdDocumento[i];
                    valor.Append(digito / 16);
                    valor.Append(digito % 16);
                }

                // Int64.Parse throws if the digits overflow Int64.
                return Int64.Parse(valor.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Valida se a data está correta
        /// </summary>
        /// <param name="ano"></param>
        /// <param name="mes"></param>
        /// <param name="dia"></param>
        /// <param name="hora"></param>
        /// <param name="minuto"></param>
        /// <param name="segundo"></param>
        /// <returns></returns>
        public bool ValidarData(short ano, byte mes, byte dia, byte hora, byte minuto, byte segundo)
        {
            DateTime data;
            
            try
            {
                // The DateTime constructor throws on any out-of-range component, and that is
                // reported as false.
                data = new DateTime(ano, mes, dia, hora, minuto, segundo);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Verifica se o BCD só contém números
        /// </summary>
        /// <param name="bcdDocumento"></param>
        /// <param name="posicao"></param>
        /// <param name="tamanho"></param>
        /// <returns></returns>
        public bool ValidarDocumentoBCDSoComNumeros(byte[] bcdDocumento, int posicao, int tamanho)
        {
            try
            {
                tamanho /= 2;

                for (int i = posicao; i < posicao + tamanho; i++)
                {
                    int digito = bcdDocumento[i];
                    // Both nibbles of each byte must be 0..9.
                    if (digito / 16 > 9) return false;
                    if (digito % 16 > 9) return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Converte o documento em formato BCD para o documento formatado como string
        /// </summary>
        /// <param name="bcdDocumento">BCD para conversão</param>
        /// <param name="posicao">Posição inicial onde o documento inicia</param>
        /// <param name="tamanho">Tamanho em bytes</param>
        /// <returns></returns>
        public string FormatarDocumentoBCDComoString(byte[] bcdDocumento, int posicao, int tamanho)
        {
            try
            {
                StringBuilder doc = new StringBuilder();
                tamanho /= 2;

                for (int i = posicao; i < posicao + tamanho; i++)
                {
                    Int32 digito = bcdDocumento[i];
                    Int32 bcd1 = digito / 16;
                    Int32 bcd2 = digito % 16;

                    // Nibbles 10..15 are written as lowercase hex letters, so the byte 0x3F gives
                    // "3f".
                    doc.Append(ValorEmHex(bcd1));
                    doc.Append(ValorEmHex(bcd2));
                }

                return doc.ToString().PadRight(tamanho, ' ');
            }
            catch
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Valor em Hex do bcd
        /// O BCD guarda mais valores do que o numero 9, como o número 316, vai em BCD o valor digital 0x03 0f16.
        /// Somente os valores de 0x0a até 0x0f estão fora os demais continuam iguais.
        /// </summary>
        /// <param name="Valor"></param>
        /// <returns></returns>
        private string ValorEmHex(Int32 Valor)
        {
            switch (Valor)
            {
                case 10:
                    return "a";
                case 11:
                    return "b";
                case 12:
                    return "c";
                case 13:
                    return "d";
                case 14:
                    return "e";
                case 15:
                    return "f";
                default:
                    return Valor.ToString();
            }
        }

        /// <summary>
        /// Converte os bytes BCD em string
        /// </summary>
        /// <param name="pacote">Byte array no formato bcd</param>
        /// <param name="posicao">Posição onde começa o conteúdo bcd</param>
        /// <param name="tamanho">Tamanho do bcd em bytes</param>
        /// <returns></returns>
        public string FormatarBytesBCDEmString(byte[] pacote, int posicao, int tamanho)
        {
            try
            {
                // tamanho is in digits. The output lists the decimal value of each byte, so 0x12
                // 0x34 gives "18, 52".
                tamanho /= 2;
                StringBuilder dados = new StringBuilder();

                for (int i = 0; i < tamanho; i++)
                {
                    if (dados.Length > 0)
                        dados.Append(", ");

                    dados.Append(pacote[posicao + i]);
                }
                return dados.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Every byte is followed by ';', so {1, 255} gives "1;255;".
        /// </summary>
        public string PacoteToString(byte[] Pacote)
        {
            StringBuilder Dados = new StringBuilder();

            foreach (byte b in Pacote)
            {
                Dados.Append(string.Format("{0};", b));
            }

            return Dados.ToString();
        }
    }
}
