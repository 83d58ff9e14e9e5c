/*
 * Byte-level encoding helpers for a binary device protocol. They turn numbers, digit strings,
 * identifiers, dates and times into fixed-width big-endian, BCD or ASCII fields and back.
 * criarPacoteCabecalho joins header fields and appends an XOR checksum (BCC) and an end byte,
 * while tratarResposta checks a reply's command code and BCC before reading its status flag into a
 * FlagErroComando. Sizes, indices and place-value weights come from Constantes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

namespace ZalvoTo
{
    class Conversao
    {


       /// <summary>
       /// Converts hex text to bytes, two digits per byte, in big-endian order. An odd-length
       /// string gets a leading 0, so "ABC" becomes 0x0A 0xBC; invalid digits make byte.Parse
       /// throw.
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
                data[index] = byte.Parse(byteValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            return data;
        }


        /// <summary>
        /// Writes v as a fixed-size big-endian field by formatting it as hex and zero-padding to
        /// 2*size digits. For example, v=300 and size=3 give "00012c", then {0x00,0x01,0x2C}. v
        /// must fit in size bytes, because only the first 2*size digits of a longer string are
        /// read.
        /// </summary>
        public static byte[] longToByteArray(long v, int size)
            {
            string hex = Convert.ToString(v, 16);

            hex = hex.PadLeft(size * 2, '0');

            byte[] retInt = new byte[size];


            for (int i = 0, j = 0; i < size; i++, j += 2)
            {

                retInt[i] = Convert.ToByte(hex.Substring(j, 2), 16);

            }



            return retInt;
        }


      /// <summary>
      /// Encodes a decimal code string as a 3-byte big-endian value, e.g. "70000" gives 0x01 0x11
      /// 0x70. A null or empty code gives three zero bytes, and non-digit text makes
      /// Convert.ToInt64 throw.
      /// </summary>
      public static byte[] getCodigoArray(string codigo)
        {
            if (!String.IsNullOrEmpty(codigo))
                return Conversao.longToByteArray(Convert.ToInt64(codigo), 3);
            else
            {
                return new byte[3];
            }
        }



        /// <summary>
        /// Packs a two-digit number as BCD with the tens in the high nibble: 47 gives
        /// (4&lt;&lt;4)+7 = 0x47. Values above 99 throw.
        /// </summary>
        public static byte DecimalToBcd(int dec)
        {
            if (dec > 99)
            {
                throw new ArgumentOutOfRangeException("dec", "Number is above 99");
            }
            return (byte)((dec / 10 << 4) + dec % 10);
        }

        /// <summary>
        /// Left-pads p with zeros to 2*size digits and packs each digit pair into one BCD byte,
        /// most significant first. For example, p="1234" with size=3 gives "001234", then
        /// {0x00,0x12,0x34}. Non-digit characters make Convert.ToInt32 throw.
        /// </summary>
        public static byte[] DecToBCD(string p, int size)
        {
            p = p.PadLeft(size * 2, '0');

            byte[] b = new byte[size];

            int j = 0;

            for (int i = 1; i <= size; i++)
            {
                b[i - 1] = Conversao.DecimalToBcd(Convert.ToInt32(p.Substring(j, 2)));
                j = j + 2;

            }

            return b;
        }
      


    


     /// <summary>
     /// Copies characters into a zero-filled buffer of exactly qdeBytes and drops any beyond that,
     /// so "AB" with 4 gives {0x41,0x42,0,0}. Each char is cast to byte, which keeps only its low 8
     /// bits.
     /// </summary>
     public static byte[] stringParaBytes(string str , int qdeBytes)
     {
         byte[] bytes = new byte[qdeBytes];
         int len, i;

         len = str.Length;
            int   ate = len - 1;
         for (i = 0; i <= ate && i < qdeBytes; i++) bytes[i] = (byte)str[i];
         return bytes;

     }

      /// <summary>
      /// Inverse of stringParaBytes: reads bytes as chars U+0000 to U+00FF up to the first zero
      /// byte or the end, so trailing zero padding is dropped.
      /// </summary>
      public static string bytesASCIIToString(byte[] bytes)
     {
         StringBuilder s = new StringBuilder();

         int i;

         int qtole = bytes.Length;

         for (i = 0; ( i < qtole ) && ( bytes[i] != 0 );  i++) {

             char ch = (char)(bytes[i]);
             s.Append(ch);
         }
         return s.ToString();

     }


     /// <summary>
     /// Copies the arrays in order into one new array; every inner array must be non-null.
     /// </summary>
     public static byte[] merge(byte[][] arr)
     {
         // Get total size of final array.
         int totalSize = 0;
         for (int i = 0; i < arr.Length; i++)
             totalSize += arr[i].Length;

         // Create the final array with the total size.
         byte[] retorno = new byte[totalSize];

         int currentIndex = 0;

         // Loops through our multi-dimensional-array.
         for (int i = 0; i < arr.Length; i++)
         {
             // Loop through each inner-array.
             for (int j = 0; j < arr[i].Length; j++)
             {
                 // Appends each value to our final array.
                 retorno[currentIndex] = arr[i][j];
                 currentIndex++;
             }
         }

         // Return final byte[].
         return retorno;
     }
     /// <summary>
     /// Unlike hexStringToByteArray, this adds no padding: an odd length makes the last Substring
     /// throw. Criptografia builds its AES key from the hash string through this method.
     /// </summary>
     public static byte[] StringToByteArray(String hex)
     {
         //transforma a string hexadecimal em um vetor de bytes

         int NumberChars = hex.Length;
         byte[] bytes = new byte[NumberChars / 2];
         for (int i = 0; i < NumberChars; i += 2)
             bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
         return bytes;
     }



     /// <summary>
     /// Same result as stringParaBytes: characters past size are ignored, and unused positions stay
     /// zero.
     /// </summary>
     public static byte[] stringToByteArray(String s, int size)
     {
         byte[] bytes = new byte[size];

         for (int i = 0; i < s.Length; i++)
         {
             if (i < size)
             {
                 bytes[i] = (byte)s[i];
             }
         }

         return bytes;


     }

     /// <summary>
     /// Takes the low 6 bytes of the 64-bit little-endian form and reverses them, giving a 6-byte
     /// big-endian field, e.g. 1 gives {0,0,0,0,0,1}. Values above 2^48-1 lose their high bytes.
     /// </summary>
     public static byte[] cpfToByte(string cpf)
     {

         Int64 value = Convert.ToInt64(cpf);
         byte[] bt = new byte[6];


         System.Array.Copy(BitConverter.GetBytes(value), bt, 6);
         Array.Reverse(bt);

         return bt;

     }


     /// <summary>
     /// Same scheme as cpfToByte but with 5 bytes, which holds values up to 2^40-1.
     /// </summary>
     public static byte[] ceiToByte(string cpf)
     {

         Int64 value = Convert.ToInt64(cpf);
         byte[] bt = new byte[5];


         System.Array.Copy(BitConverter.GetBytes(value), bt, 5);
         Array.Reverse(bt);

         return bt;

     }

     /// <summary>
     /// Reverses BitConverter's little-endian output into big-endian order, then keeps the last
     /// tamanhoArray bytes. For example, valor=258 with tamanhoArray=2 gives {0x01,0x02};
     /// tamanhoArray must be between 0 and 4.
     /// </summary>
     public static byte[] intToByteArray(int valor, int tamanhoArray)
     {
         //converte um inteiro para byte array

         byte[] a = BitConverter.GetBytes(valor);
         Array.Reverse(a);


         return copyOfRange(a, a.Length - tamanhoArray, a.Length);

     }


     /// <summary>
     /// transforma um valor de 4 ou 2 bytes em inteiro normal
     /// </summary>
     /// <param name="array"></param>
     /// <returns></returns>
     public static int ByteArrayToint(byte[] array)
     {

         // Decodes 4 or 2 bytes as big-endian; any other length returns 0, the same as an encoded
         // zero. With 4 bytes, a first byte of 0x80 or more sets the sign bit, so the result is
         // negative.
         if (array.Length == 4)
             return (array[0] << 24) | ((array[1] & 0xFF) << 16) | ((array[2] & 0xFF) << 8) | (array[3] & 0xFF);
         else
             if (array.Length == 2)
                 return (((array[0] & 0xFF) << 8) | (array[1] & 0xFF));
             else
                 return 0;

     }


     public static int byteToInt(byte valor)
     {
         //Transforma um byte em int
         return valor & 0xFF;

     }

     /// <summary>
     /// High nibble is tens and low nibble is units, so 0x47 gives "47" and 0x05 gives "5" without
     /// a leading zero. Nibbles above 9 are not rejected: 0x1A gives "20".
     /// </summary>
     public static  string BcdToString(byte bcd)
     {   

         int result = 0;
         result *= 100;
         result += 10 * (bcd >> 4);
         result += bcd & 0x0F;
         return result.ToString();
     }

     /// <summary>
     /// Returns the low 16 bits as two big-endian bytes; higher bits are dropped, e.g. 0x12345
     /// gives {0x23,0x45}.
     /// </summary>
     public static byte[] intToByteArray2(int valor)
     {
         //converte um inteiro para byte array


         byte[] a = new byte[2];
         a[0] = (byte)((valor >> 8) & 0xFF);
         a[1] = (byte)(valor & 0xFF);
         return a;

     }

     /// <summary>
     /// Pads each byte's digits to two, so 0x05 0x12 gives "0512"; this reverses DecToBCD,
     /// including its leading zeros.
     /// </summary>
     public static string BCDtoString(byte[] bcd)
     {
         string result = "";

         for (int i = 0; i < bcd.Length; i++)
         {
             result += BcdToString(bcd[i]).PadLeft(2, '0');
         }
         return result;

     }


   /// <summary>
   /// Rebuilds a decimal code from the first three bytes as a positional sum weighted by
   /// Constantes.PESO2 and PESO1. Arrays shorter than three bytes throw.
   /// </summary>
   public static string bytesCodigoToString(byte[] bytes)
        {
            
            int n = bytes.Length;
            int[] bintpar = new int[n];

            for (int i = 0; i < n; i++)
            {
                bintpar[i] =  Conversao.byteToInt(bytes[i]);
            }

            return ( (bintpar[0] * Constantes.PESO2)  
                                  +  (bintpar[1] * Constantes.PESO1) 
                                  + bintpar[2]).ToString();

        }



   /// <summary>
   /// Five-byte variant that weights bytes 0 to 4 with PESO4 down to PESO1 plus units. Shorter
   /// arrays throw.
   /// </summary>
   public static string bytesPISToString(byte[] bytes)
   {

       int n = bytes.Length;
       int[] bintpar = new int[n];

       for (int i = 0; i < n; i++)
       {
           bintpar[i] = bytes[i];
       }

       return Convert.ToString((bintpar[0] * Constantes.PESO4) +
                                         (bintpar[1] * Constantes.PESO3) +
                                         (bintpar[2] * Constantes.PESO2) +
                                         (bintpar[3] * Constantes.PESO1) +
                                         bintpar[4]);

   }  

        /// <summary>
        /// Returns source[startIndex, finalIndex) as a new array, with -1 meaning "to the end" and
        /// a null source giving an empty array. For example, ({1,2,3,4}, 1, 3) gives {2,3}. A
        /// finalIndex below startIndex makes the size negative and throws.
        /// </summary>
        public static byte[] copyOfRange(byte[] source, int startIndex, int finalIndex)
        {
            //obtem uma parte de um array de bytes

            if (source == null)
                return new byte[0];

            int _finalIndex = finalIndex;

            if (_finalIndex == -1)
              _finalIndex =source.Length;

            byte[] destination = new byte[_finalIndex - startIndex];
            int k = 0;
            for (int i = startIndex; i < _finalIndex; i++)
            {
                destination[k] = source[i];
                k++;
            }

            return destination;
        }

        public static byte[] RemoveAt(byte[] source, int index)
        {

            if (source == null)
                throw new ArgumentNullException("source");
            if ((0 > index) || (index >= source.Length))
                throw new ArgumentOutOfRangeException("index", index,
                    "index is outside the bounds of source array");
            byte[] dest = new byte[source.Length - index];
            Array.Copy(source, index, dest, 0, dest.Length);
            return dest;
        }


        /// <summary>
        /// Rounds a length up to the next multiple of the block size and leaves exact multiples
        /// alone: 20 gives 32, 32 stays 32, 0 stays 0. Criptografia.criptografar applies the same
        /// rounding to its output.
        /// </summary>
        public static int defineTamanhoPacote(int tamanhoPacoteOriginal)
        {
            int tamVetor = tamanhoPacoteOriginal;

            if ((tamanhoPacoteOriginal % Constantes.QTD_BYTES_BLOCO) > 0)
            {
                tamVetor = tamVetor + (Constantes.QTD_BYTES_BLOCO - (tamanhoPacoteOriginal % 16));
            }

            return tamVetor;
        }


       
        /// <summary>
        /// The packet must reach Constantes.INDICE_COMANDO_RETORNO, or the indexing throws.
        /// </summary>
        private  static bool validarComando(byte[] pacote, int codigoComandoEsperado)
        {

            if (pacote[Constantes.INDICE_COMANDO_RETORNO] != codigoComandoEsperado)
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// The stored BCC sits second from the end of the header, at QTD_BYTES_CABECALHO_DADOS - 2,
        /// and is checked against the XOR of every byte before it. This matches
        /// criarPacoteCabecalho's layout of checksum followed by one end byte.
        /// </summary>
        private static bool validarBCC(byte[] pacote)
        {
            byte bccValidar = 0x00;
            byte bcc = 0x00;

            bcc = pacote[Constantes.QTD_BYTES_CABECALHO_DADOS - 2];

            for (int i = 0; i < (Constantes.QTD_BYTES_CABECALHO_DADOS - 2); i++)
            {
                bccValidar = (byte)(bccValidar ^ pacote[i]);
            }

            if (bcc == bccValidar)
            {
                return true;
            }
            else
            {
                return false;
            }

        }


        /// <summary>
        /// Checks run in order. Too few bytes gives 200 when qdeRecebida is -1 and 201 otherwise; a
        /// wrong command code gives 201; a BCC mismatch gives 1; otherwise the device's flag byte
        /// becomes the result. retornoReal is indexed only once the counts pass, so a null reply
        /// must come with a count below qdeEsperada.
        /// </summary>
        public static FlagErroComando tratarResposta( int codigoComandoEsperado, byte[] retornoReal, int qdeRecebida, int qdeEsperada)
        {
            FlagErroComando fce = new FlagErroComando();

            if (qdeEsperada <= qdeRecebida)
            {
                if (!Conversao.validarComando(retornoReal, codigoComandoEsperado))
                {
                    return new FlagErroComando(201);
                }

                // validacao do BCC
                if (!Conversao.validarBCC(retornoReal))
                {
                    return new FlagErroComando(1);
                }

                // ok
                fce.setErro(retornoReal[Constantes.INDICE_FLAG_RETORNO]);
            }
            else
            {
                if (-1 == qdeRecebida)
                {
                    fce.setErro(200);
                }
                else
                {
                    // Retornado null por algum motivo
                    fce.setErro(201);
                }

            }
            return fce;
        }

        /// <summary>
        /// Produces uppercase hex with two digits per byte and no separators, e.g. {0x0A,0xFF}
        /// gives "0AFF"; StringToByteArray reverses it.
        /// </summary>
        public static string bytesToStringHex(byte[] byteArray)
        {
            string str = "";
            for (int i = 0; i < byteArray.Length; i++)
                str += byteArray[i].ToString("X2");

            return str;
        }



        /// <summary>
        /// Formats the bytes as a labelled array literal, prints it to the console and returns it.
        /// For example, ({1,255}, true, "TX") gives "TX new byte[] { 01 FF }".
        /// </summary>
        public static string PrintBytes(byte[] byteArray , bool hex, string envio_ou_recebimento)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(envio_ou_recebimento +" new byte[] { ");
            for (int i = 0; i < byteArray.Length; i++)
            {
                string s = "";
                if (hex)
                {
                    s = byteArray[i].ToString("X2");
                }
                else
                {
                    s = byteArray[i].ToString();
                }
                sb.Append(s);

                if (i < byteArray.Length - 1)
                {
                    sb.Append(" ");
                }
            }
            sb.Append(" }");
            System.Console.WriteLine(sb.ToString());

           return sb.ToString();
        
        }


        /// <summary>
        /// Returns a new array holding a1 followed by a2; neither may be null.
        /// </summary>
        public static byte[] concatArray(byte[] a1, byte[] a2)
        {

            byte[] a3 = new byte[a1.Length + a2.Length];


            a1.CopyTo(a3, 0);

            a2.CopyTo(a3, a1.Length);

            return a3;

        }


        /// <summary>
        /// XOR of all bytes, or 0 for an empty array; e.g. {0x02,0x10,0x13} gives 0x12 and then
        /// 0x01.
        /// </summary>
        public static  byte getChecksum(byte[] dados)
        {
          byte  bcc = 0x00;

            for (int i = 0; i < dados.Length; i++)
            {
                bcc = (byte)(bcc ^ dados[i]);
            }

          return bcc;

        }

        /// <summary>
        /// Computes the same XOR as getChecksum and returns a new array with it appended; the input
        /// array is left unchanged.
        /// </summary>
        public static byte[] calcularChecksum(byte[] dados)
        {
           
            byte bcc = 0x00;

            for (int i = 0; i < dados.Length; i++)
            {
                bcc = (byte)(bcc ^ dados[i]);
            }

            dados = concatArray(dados, new byte[] { bcc });

            return dados;

        }


        /// <summary>
        /// Header layout: start byte, four zero bytes, command code, then parametro, tamanho and
        /// cpfPis as passed, the flag, the XOR of everything so far, and the end byte. start and
        /// codigoComando keep only their low 8 bits. A null field makes concatArray throw, which
        /// returns null.
        /// </summary>
        public static byte[] criarPacoteCabecalho(int start, int codigoComando, byte[] parametro, byte[] tamanho, byte[] cpfPis, byte flag, int end)  {

            //Metodo que cria o cabeçalho a ser enviado para o equipamento
            try
            {

                byte[] pacote = new byte[]{(byte) start,0,0,0,0  , (byte)codigoComando};
                pacote = concatArray(pacote, parametro);
                pacote = concatArray(pacote, tamanho);
                pacote = concatArray(pacote, cpfPis);
                pacote = concatArray(pacote, new byte[] { flag });
                pacote = calcularChecksum(pacote);
               pacote = concatArray(pacote, new byte[] { (byte)end });

                return pacote;


            }
            catch (Exception ex)
            {
                  Console.WriteLine(ex.ToString());
                 return null;

            }
        }
        



        /// <summary>
        /// Método para converter um int para um array de bytes seguindo o Big Endian
        /// </summary>
        /// <param name="intValue"></param>
        /// <returns></returns>
        public static byte[] BigEndian(int intValue)
        {
            // Always returns 4 bytes, most significant first, e.g. 258 gives {0,0,1,2}; the
            // reversal assumes BitConverter is little-endian.
            byte[] intBytes = BitConverter.GetBytes(intValue);
            Array.Reverse(intBytes);
            return intBytes;
        }




        /// <summary>
        /// Keeps only the low 8 bits of each int.
        /// </summary>
        public static byte[] intArrayToByteArray(int[] array)
        {
            byte[] bytes = new byte[array.Length];
            for (var i = 0; i < array.Length; i++)
            {
                bytes[i] = (byte)(array[i]);
            }
            return bytes;
        }



        /// <summary>
        /// Current local time as {0, seconds, minutes, hours}, each a plain binary value rather
        /// than BCD, so 14:05:09 gives {0, 9, 5, 14}.
        /// </summary>
        public static byte[] gethorario()
        {
            int[] hhmmss = new int[4];
            DateTime obDate = System.DateTime.Now;

            hhmmss[0] = 0;
            hhmmss[1] = obDate.Second;
            hhmmss[2] = obDate.Minute;
            hhmmss[3] = obDate.Hour;



            return intArrayToByteArray(hhmmss);



        }

        /// <summary>
        /// Layout is {0, day, month&lt;&lt;4 | year&gt;&gt;8, year &amp; 0xFF}. Both halves come
        /// from binary strings: month 3 and year 2000 (0x7D0) give 0x37 and 0xD0. Years need at
        /// least 8 binary digits for the Substring.
        /// </summary>
        public static byte[] getdata()
        {


            byte[] hhmmss = new byte[4];

            DateTime obDate = System.DateTime.Now;

            hhmmss[0] = 0;
            hhmmss[1] = BitConverter.GetBytes(obDate.Day)[0];

            string pmes = Convert.ToString(obDate.Month, 2).PadLeft(4, '0');
            string pano = Convert.ToString(obDate.Year, 2);
            string fano = pano.Substring(pano.Length - 8);
            pano = pano.Substring(0, pano.Length - fano.Length).PadLeft(4, '0');


            hhmmss[2] = (byte)Convert.ToInt32((pmes + pano), 2);
            hhmmss[3] = (byte)Convert.ToInt32(fano, 2);


            return hhmmss;


        }



        /// <summary>
        /// Left-pads odd-length hex with 0, parses every pair and returns only the first byte, so
        /// "ABC" becomes "0ABC", which gives 0x0A.
        /// </summary>
        public static byte stringHexToByte(string strHex)
        {

            while (strHex.Length % 2 != 0)
                strHex = "0" + strHex;


            byte[] bytes = Enumerable.Range(0, strHex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(strHex.Substring(x, 2), 16))
                             .ToArray();
            return bytes[0];


        }


    }
}
