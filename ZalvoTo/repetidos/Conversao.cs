/*
 * Static helpers that turn numbers, decimal and hex strings, BCD digits and the current date and
 * time into the byte layouts the device protocol uses, and back again. Most multi-byte values are
 * written big-endian, either by shifting or by reversing BitConverter output. criarPacoteCabecalho
 * assembles a command header ending in an XOR checksum and an end byte. tratarResposta checks a
 * reply's command byte and checksum before reading its status flag. defineTamanhoPacote gives the
 * block-rounded length Criptografia produces, and the hex helpers format bytes for the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZalvoTo
{
    class Conversao
    {

        /// <summary>
        /// Parses two hex digits per byte. An odd length first gets a leading zero, so "ABC"
        /// becomes "0ABC" and yields {0x0A, 0xBC}.
        /// </summary>
        public static byte[] hexStringToByteArray(string hexString)
        {
            if (hexString.Length % 2 != 0)
            {
                hexString = "0" + hexString;
            }

            byte[] data = new byte[hexString.Length / 2];
            for (int index = 0; index < data.Length; index++)
            {
                string byteValue = hexString.Substring(index * 2, 2);
                data[index] = byte.Parse(byteValue, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
            }

            return data;
        }

        /// <summary>
        /// Writes v as size big-endian bytes via its hex text. For example, v = 300 with size 3
        /// gives "12c", padded to "00012c", then {0x00, 0x01, 0x2C}.
        /// </summary>
        public static byte[] longToByteArray(long v, int size)
        {
            String hex_codigo_realizado = Convert.ToString(v, 16);
            hex_codigo_realizado = hex_codigo_realizado.PadLeft(size * 2, '0');
            byte[] bytes = new byte[size];
            
            for (int i = 0, j = 0; i < size; ++i, j += 2)
                bytes[i] = Convert.ToByte(Convert.ToUInt32( hex_codigo_realizado.Substring(j, 2),16));

            return bytes;
        }

        /// <summary>
        /// Parses codigo as a decimal number into three big-endian bytes. Null or empty gives three
        /// zero bytes.
        /// </summary>
        public static byte[] getCodigoArray(string codigo)
        {
            if (!String.IsNullOrEmpty(codigo))
                return longToByteArray(Convert.ToInt64(codigo), 3);
            else
            {
                byte[] array = new byte[3];

                return array;
            }
        }

        /// <summary>
        /// Packs a number into one byte with the tens digit in the high nibble: 42 gives 0x42.
        /// Values above 99 throw.
        /// </summary>
        public static byte DecimalToBcd(int dec)
        {
            if (dec > 99)
            {
                throw new ArgumentOutOfRangeException("dec", "Number is above 99");
            }

            return (byte)(((dec / 10) << 4) + dec % 10);
        }

        /// <summary>
        /// Converte uma string com numero decimal em um vetor de bytes no formato BCD
        /// </summary>
        /// <param name="p">string com o numero decimal</param>
        /// <param name="size">tam do vetor de bytes</param>
        public static byte[] DecToBCD(String p, int size)
        {
            // Left-pads with zeros to two digits per byte, then converts each pair. "1234" with
            // size 3 becomes "001234" and then {0x00, 0x12, 0x34}.
            p = p.PadLeft(size * 2, '0');
            byte[] array = new byte[size];
            int j = 0;
            for (int i = 1; i <= size; i++)
            {
                array[i - 1] = DecimalToBcd(Convert.ToInt32(p.Substring(j, 2)));
                j += 2;
            }
            return array;
        }

        /// <summary>
        /// Copies one character per byte, keeping each char's low 8 bits. Text longer than qdeBytes
        /// is cut off, and shorter text leaves trailing zero bytes.
        /// </summary>
        public static byte[] stringParaBytes(string str, int qdeBytes)
        {
            byte[] bytes = new byte[qdeBytes];

            int i;
            int fimFor = str.Length;
            for (i = 0; i < fimFor && i < qdeBytes; i++)
            {
                bytes[i] = (byte)str[i];
            }

            return bytes;
        }

        /// <summary>
        /// Reads bytes as characters up to the first zero byte or the end of the array, so a
        /// zero-terminated field yields only its text.
        /// </summary>
        public static String bytesASCIIToString(byte[] bytes)
        {
            String codigoASCII = "";
            int tam = bytes.Length;
            int i = 0;
            while (i < tam && bytes[i] != 0)
            {
                char parteCodigo = (char)((bytes[i]) & 0xFF);
                codigoASCII += parteCodigo;
                i++;
            }

            return codigoASCII;
        }

        /// <summary>
        /// Concatenates the arrays in order. Lengths are summed first so the result is allocated
        /// once.
        /// </summary>
        public static byte[] merge(byte[][] arr)
        {
            int qtd = 0;

            for (int i = 0; i < arr.Length; i++)
            {
                qtd += arr[i].Length;
            }

            byte[] arr2 = new byte[qtd];

            int c = 0;
            for (int i = 0; i < arr.Length; i++)
            {
                for (int j = 0; j < arr[i].Length; j++)
                {
                    arr2[c] = arr[i][j];
                    c++;
                }
            }
            return arr2;
        }

        /// <summary>
        /// Expects an even number of hex digits, two per byte; unlike hexStringToByteArray it adds
        /// no leading zero. Criptografia uses it to turn the hash into the AES key.
        /// </summary>
        public static byte[] StringToByteArray(string hex)
        {
            int NumberChars = hex.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }

        /// <summary>
        /// Gives the same result as stringParaBytes: characters past size are dropped and unused
        /// positions stay zero.
        /// </summary>
        public static byte[] stringToByteArray(string s, int size)
        {
            byte[] result = new byte[size];

            for (int i = 0; i < (s.Length); i++)
            {
                if (i < size)
                {
                    result[i] = (byte)s[i];
                }
            }

            return result;
        }

        /// <summary>
        /// On a little-endian host BitConverter gives the least significant byte first. Copying six
        /// bytes and reversing them leaves the low six bytes in big-endian order, so 1 becomes
        /// {0,0,0,0,0,1}.
        /// </summary>
        public static byte[] cpfToByte(string cpf)
        {
            long cpfInt = Convert.ToInt64(cpf);
            byte[] result = new byte[6];

            Array.Copy(BitConverter.GetBytes(cpfInt), result, 6);

            Array.Reverse(result);

            return result;
        }

        /// <summary>
        /// Same as cpfToByte, but keeps five bytes.
        /// </summary>
        public static byte[] ceiToByte(string cpf)
        {
            long cpfInt = Convert.ToInt64(cpf);
            byte[] result = new byte[5];

            Array.Copy(BitConverter.GetBytes(cpfInt), result, 5);

            Array.Reverse(result);

            return result;
        }

        /// <summary>
        /// Reverses BitConverter's bytes to big-endian on a little-endian host, then keeps the last
        /// tamanhoArray of them. 258 with size 2 gives {0x01, 0x02}.
        /// </summary>
        public static byte[] intToByteArray(int valor, int tamanhoArray)
        {

            var returnValue = BitConverter.GetBytes(valor);

            Array.Reverse(returnValue);

            return copyOfRange(returnValue, returnValue.Length - tamanhoArray, returnValue.Length);
        }


        /// <summary>
        /// Reads a big-endian 4-byte or 2-byte value, so {0x01, 0x02} gives 258. Any other length
        /// returns 0.
        /// </summary>
        public static int ByteArrayToint(byte[] array)
        {
            if (array.Length == 4)
                return (array[0] << 24)
                     | ((array[1] & 0xff) << 16)
                     | ((array[2] & 0xff) << 8)
                     | (array[3] & 0xff);
            else if (array.Length == 2)
                return ((array[0] & 0xff) << 8)| (array[1] & 0xff);
            else
                return 0;

        }

        public static int byteToInt(byte valor)
        {
            return valor & (0xFF);
        }

        /// <summary>
        /// Reads one BCD byte as two digits with no leading zero: 0x42 gives "42" and 0x05 gives
        /// "5".
        /// </summary>
        public static String BcdToString(byte bcd)
        {
            int returnValue = 0;

            returnValue *= 100;
            returnValue += 10 * (bcd >> 4);
            returnValue += (bcd & 0x0F);

            return returnValue.ToString();
        }

        /// <summary>
        /// Keeps only the low 16 bits, high byte first, so 258 gives {0x01, 0x02}.
        /// </summary>
        public static byte[] intToByteArray2(int valor)
        {
            byte[] b =
            {
                (byte) ((valor >> 8) & 0xFF),
                (byte) (valor & 0xFF)
            };
            return b;
        }

        /// <summary>
        /// Pads each byte's digits to two so that inner zeros survive: {0x01, 0x05} gives "0105".
        /// </summary>
        public static String BCDtoString(byte[] bcd)
        {
            string lastvalue = "";
            for (int x = 0; x < bcd.Length; x++)
            {
                lastvalue += BcdToString(bcd[x]).PadLeft(2, '0');
            }

            return lastvalue;

        }

        /// <summary>
        /// Combines the first three bytes, read as unsigned values, into a weighted sum using
        /// PESO2, PESO1 and 1. Fewer than three bytes throws.
        /// </summary>
        public static String bytesCodigoToString(byte[] bytes)
        {
            int tam = bytes.Length;
            int[] arrayInt = new int[tam];

            for (int i = 0; i < tam; i++)
            {
                arrayInt[i] = byteToInt(bytes[i]);

            }
            return ((arrayInt[0] * Constantes.PESO2) + (arrayInt[1] * Constantes.PESO1) + arrayInt[2]).ToString();
        }

        /// <summary>
        /// Applies the same weighting over the first five bytes, from PESO4 down to 1.
        /// </summary>
        public static String bytesPISToString(byte[] bytes)
        {
            int tam = bytes.Length;
            int[] arrayInt = new int[tam];

            for (int i = 0; i < tam; i++)
            {
                arrayInt[i] = bytes[i];

            }
            return Convert.ToString((arrayInt[0] * Constantes.PESO4) + (arrayInt[1] * Constantes.PESO3)
                                  + (arrayInt[2] * Constantes.PESO2) + (arrayInt[3] * Constantes.PESO1)
                                  + arrayInt[4]);
        }

        /// <summary>
        /// finalIndex is exclusive, -1 means the end of source, and null gives an empty array. For
        /// example, {1,2,3,4} from 1 to 3 gives {2,3}.
        /// </summary>
        public static byte[] copyOfRange(byte[] source, int startIndex, int finalIndex)
        {
            if (source == null) return new byte[0];
            int len = finalIndex;
            if (len == -1) len = source.Length;
            byte[] res = new byte[len - startIndex];
            int j = 0;
            for (int i = startIndex; i < len; i++)
            {
                res[j] = source[i];
                j++;
            }
            return res;
        }

        /// <summary>
        /// Returns the part of source from index onward: {1,2,3} with index 1 gives {2,3}.
        /// </summary>
        public static byte[] RemoveAt(byte[] source, int index)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (0 > index || index >= source.Length) throw new ArgumentOutOfRangeException("index", index, "index is outside the bounds of source array");

            byte[] dest = new byte[source.Length - index];
            Array.Copy(source, index, dest, 0, dest.Length);
            return dest;
        }


        /// <summary>
        /// Rounds up to the next multiple of the block size, the same length criptografar outputs.
        /// With 16-byte blocks, 20 becomes 32 and 32 stays 32.
        /// </summary>
        public static int defineTamanhoPacote(int tamanhoPacoteOriginal)
        {
            int tamanhoPacote = tamanhoPacoteOriginal;

            //Verifica se é um bloco de 16 bytes, que vai estar multiplicado por 1/2/3/4...
            if (tamanhoPacoteOriginal % Constantes.QTD_BYTES_BLOCO > 0)
            {
                tamanhoPacote += Constantes.QTD_BYTES_BLOCO - (tamanhoPacoteOriginal % Constantes.QTD_BYTES_BLOCO);
            }

            return tamanhoPacote;
        }

        /// <summary>
        /// Compares the reply's byte at INDICE_COMANDO_RETORNO with the expected command code.
        /// </summary>
        private static Boolean validarComando(byte[] pacote, int codigoComandoEsperado)
        {
            if (pacote[Constantes.INDICE_COMANDO_RETORNO] != codigoComandoEsperado)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// XORs every byte before index QTD_BYTES_CABECALHO_DADOS - 2 and compares the result with
        /// the byte at that index. When that constant is the header length, this index holds the
        /// checksum in the layout criarPacoteCabecalho builds.
        /// </summary>
        private static Boolean validarBCC(byte[] pacote)
        {
            byte checksum = 0;
            byte bCC = 0;
            bCC = pacote[Constantes.QTD_BYTES_CABECALHO_DADOS - 2];

            for (int i = 0; i < (Constantes.QTD_BYTES_CABECALHO_DADOS - 2); i++)
            {
                checksum ^= (byte)pacote[i];
            }

            if (bCC == (byte)checksum)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A reply shorter than expected gives 200 when qdeRecebida is -1 and 201 otherwise. A full
        /// reply with the wrong command gives 201, and a checksum mismatch gives 1. Only after both
        /// checks pass is the reply's flag byte passed to setErro.
        /// </summary>
        public static FlagErroComando tratarResposta(int codigoComandoEsperado, byte[] retornoReal, int qdeRecebida, int qdeEsperada)
        {
            FlagErroComando flag = new FlagErroComando();

            if (qdeEsperada <= qdeRecebida)
            {
                if (!validarComando(retornoReal, codigoComandoEsperado))
                {
                    return new FlagErroComando(201);
                }

                if (!validarBCC(retornoReal))
                {
                    return new FlagErroComando(1);
                }

                flag.setErro(retornoReal[Constantes.INDICE_FLAG_RETORNO]);
            }
            else
            {
                if (-1 == qdeRecebida)
                {
                    flag.setErro(200);
                }
                else
                {
                    flag.setErro(201);
                }
            }

            return flag;
        }

        /// <summary>
        /// Writes two uppercase hex digits per byte with no separator: {0x0A, 0xFF} gives "0AFF".
        /// </summary>
        public static String bytesToStringHex(byte[] byteArray)
        {
            String result = "";
            for (int i = 0; i < byteArray.Length; i++)
            {
                result += byteArray[i].ToString("X2");
            }

            return result;


        }

        /// <summary>
        /// Prints and returns the bytes as a labelled list, such as "TX new byte[] { 0A FF }" when
        /// hex is set, or decimal values otherwise.
        /// </summary>
        public static String PrintBytes(byte[] byteArray, bool hex, string envio_ou_recebimento)
        {
            var sb = new StringBuilder(envio_ou_recebimento + " new byte[] { ");

            for (int i = 0; i < byteArray.Length; i++)
            {
                var b = byteArray[i];
                string valor = "";
                if (hex)
                {
                    valor = b.ToString("X2");
                }
                else
                {
                    valor= b.ToString();
                }
                sb.Append(valor);
                if (i < byteArray.Length - 1)
                {
                    sb.Append(" ");
                }
            }

            sb.Append(" }");


            Console.WriteLine(sb.ToString());

            return sb.ToString();
        }

        public static byte[] concatArray(byte[] a1, byte[] a2)
        {
            byte[] rv = new byte[a1.Length + a2.Length];
            a1.CopyTo(rv, 0);
            a2.CopyTo(rv, a1.Length);
            return rv;
        }

        /// <summary>
        /// XOR of all bytes; an empty array gives 0.
        /// </summary>
        public static byte getChecksum(byte[] dados)
        {
            byte checksum = 0;
            for (int i = 0; i < dados.Length; i++)
            {
                checksum ^= dados[i];
            }
            return checksum;
        }

        //Calcula o checksum e adiciona ao dados
        public static byte[] calcularChecksum(byte[] dados)
        {
            // The appended byte equals the XOR of everything before it, so the XOR over the whole
            // returned array is 0.
            byte checksum = 0;
            for (int i = 0; i < dados.Length; i++)
            {
                checksum ^= dados[i];
            }

            dados = concatArray(dados, new byte[] { checksum });

            return dados;
        }

        /// <summary>
        /// Builds the start byte, four zero bytes, the command, parametro, tamanho, cpfPis and
        /// flag, then an XOR checksum of all of those, then end. A null array or any other failure
        /// prints the exception and returns null.
        /// </summary>
        public static byte[] criarPacoteCabecalho(int start, int codigoComando, byte[] parametro, byte[] tamanho, byte[] cpfPis, byte flag, int end)
        {
            try
            {
                byte[] cpf2;
                byte[] dados;
                dados = new byte[] { (byte)start, 0, 0, 0, 0, (byte)codigoComando };
                dados = concatArray(dados, parametro);
                dados = concatArray(dados, tamanho);
                dados = concatArray(dados, cpfPis);
                cpf2 = dados;
                dados = new byte[] { flag };
                dados = concatArray(cpf2, dados);
                // The checksum covers the start byte too. end is appended afterwards, so it is
                // left out of the checksum.
                dados = calcularChecksum(dados);
                cpf2 = dados;
                dados = new byte[] { (byte)end };
                dados = concatArray(cpf2, dados);

                return dados;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Returns the four bytes of intValue, most significant first on a little-endian host: 1
        /// gives {0,0,0,1}.
        /// </summary>
        public static byte[] BigEndian(int intValue)
    {
        byte[] intBytes = BitConverter.GetBytes(intValue);
        Array.Reverse(intBytes);
        return intBytes;
    }

        /// <summary>
        /// Keeps the low 8 bits of each int, so 300 becomes 44.
        /// </summary>
        public static byte[] intArrayToByteArray(int[] array)
        {
            byte[] byteArray = new byte[array.Length];

            for (int i = 0; i < array.Length; i++)
            {
                byteArray[i] = (byte)array[i];
            }

            return byteArray;
        }

        /// <summary>
        /// Fills four bytes from the local clock, each holding a plain binary value, not BCD.
        /// </summary>
        public static byte[] gethorario()
        {
            int[] Dados = new int[4];

        DateTime cdate = DateTime.Now;

        Dados[0] = 0;                             //Zero
        Dados[1] = cdate.Second;                  //Segundos
        Dados[2] = cdate.Minute;                  //Minutos
        Dados[3] = cdate.Hour;                  //Horas
            return intArrayToByteArray(Dados);
        }

        /// <summary>
        /// Packs the local date into four bytes: a zero, the day, then the month in the high nibble
        /// with the year bits above the low eight in the low nibble, then the low eight year bits.
        /// For example, a year of 0x5A3 in month 3 gives 0x35 and 0xA3.
        /// </summary>
        public static byte[] getdata()
        {
            byte[] Dados = new byte[4];
            DateTime cdate = DateTime.Now;

            Dados[0] = 0;
            Dados[1] = BitConverter.GetBytes(cdate.Day)[0];
            string b = Convert.ToString(cdate.Month, 2).PadLeft(4, '0');
            string a = Convert.ToString(cdate.Year, 2);
            // Needs at least eight binary digits in the year, which every year from 128 on has.
            string ret = a.Substring(a.Length - 8);
            a = a.Substring(0, a.Length - ret.Length).PadLeft(4, '0');
            Dados[2] = (byte)Convert.ToInt32(b + a, 2);
            Dados[3] = (byte)Convert.ToInt32(ret, 2);
            
  
            return Dados;

        }

        /// <summary>
        /// Pads to an even length and parses every hex pair, but returns only the first byte: "ABC"
        /// gives 0x0A.
        /// </summary>
        public static byte stringHexToByte(String strHex)
        {
            byte[] bytes;

            while (strHex.Length % 2 != 0)
            {
                strHex = "0" + strHex;
            }

            bytes = Enumerable.Range(0, strHex.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(strHex.Substring(x, 2), 16)).ToArray();

            return bytes[0];
        }
    }
}
