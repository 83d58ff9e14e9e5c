/*
 * Encrypts and decrypts buffers of any length with AES in ECB mode, one block at a time, using a
 * key given as a hex string and converted by Conversao.StringToByteArray. criptografar and
 * descriptografar split a buffer into QTD_BYTES_BLOCO chunks, pass each chunk to encrypt or
 * decrypt, and append the results. The output length is therefore the input length rounded up to a
 * whole block. A final partial block is filled with 0xFF before it is transformed. Comunicacao
 * runs every outgoing buffer and every reply through these two methods with the same hash.
 */
using System;
using System.Security.Cryptography;

namespace ZalvoTo
{
    class Criptografia
    {
        /// <summary>
        /// With 16-byte blocks, 20 input bytes make one full block plus a second block of four
        /// bytes and twelve 0xFF bytes, giving 32 bytes of output. Empty input gives an empty
        /// array.
        /// </summary>
        public static byte[] criptografar(byte[] bufferNaoCriptografado, string hash)
        {
            int posicaoBufferNaoCript = 0;
            int qtdeRetorno = bufferNaoCriptografado.Length;
            int qtdeBufferCript = qtdeRetorno;

            if (qtdeRetorno % Constantes.QTD_BYTES_BLOCO > 0)
            {
                qtdeBufferCript += Constantes.QTD_BYTES_BLOCO - (qtdeRetorno % Constantes.QTD_BYTES_BLOCO);
            }

            byte[] bufferCriptografado = new byte[qtdeBufferCript];
            // This block buffer is reused for every block. Each full block overwrites all its
            // positions, and the 0xFF fill does the same for the last partial block.
            byte[] tempBufferNaoCriptografado = new byte[Constantes.QTD_BYTES_BLOCO];

            byte[] tempBufferCriptografado;
            int posBufferCript = 0;

            for (int i = 0; i < qtdeRetorno; i++)
            {
                tempBufferNaoCriptografado[posicaoBufferNaoCript] = bufferNaoCriptografado[i];
                posicaoBufferNaoCript++;

                if (posicaoBufferNaoCript == Constantes.QTD_BYTES_BLOCO)
                {
                    posicaoBufferNaoCript = 0;

                    tempBufferCriptografado = Criptografia.encrypt(tempBufferNaoCriptografado, hash);
                    for (int j = 0; j < tempBufferCriptografado.Length; j++)
                    {
                        bufferCriptografado[posBufferCript] = tempBufferCriptografado[j];
                        posBufferCript++;

                    }

                }
            }

            // Only a leftover partial block reaches here, so a length that is an exact multiple of
            // the block size adds no extra block.
            if (posicaoBufferNaoCript > 0)
            {
                while (posicaoBufferNaoCript < Constantes.QTD_BYTES_BLOCO)
                {
                    tempBufferNaoCriptografado[posicaoBufferNaoCript] = 0xFF;
                    posicaoBufferNaoCript++;
                }

                posicaoBufferNaoCript = 0;

                tempBufferCriptografado = Criptografia.encrypt(tempBufferNaoCriptografado, hash);
                for (int j = 0, i = posBufferCript; j < tempBufferCriptografado.Length; j++, i++)
                {
                    try {
                        bufferCriptografado[i] = tempBufferCriptografado[j];

                    }catch( Exception e)
                    {
                        Console.WriteLine(e.ToString());
                    }
                }
            }

            return bufferCriptografado;
        }

        /// <summary>
        /// With PaddingMode.None, plain must be a whole number of AES blocks, and the key must
        /// decode to 16, 24 or 32 bytes, that is 32, 48 or 64 hex digits. Otherwise the library
        /// throws.
        /// </summary>
        public static byte[] encrypt(byte[] plain, string hash)
        {
            AesManaged crypt = new AesManaged();

            crypt.Key = ZalvoTo.Conversao.StringToByteArray(hash);
            crypt.Mode = CipherMode.ECB;
            crypt.Padding = PaddingMode.None;

            System.Security.Cryptography.ICryptoTransform cTransform = crypt.CreateEncryptor();

            byte[] cipher = cTransform.TransformFinalBlock(plain, 0, plain.Length);
            cTransform.Dispose();
            crypt.Dispose();


            return cipher;
        }

        /// <summary>
        /// The inverse of encrypt, with the same key rules; here plain holds ciphertext.
        /// </summary>
        public static byte[] decrypt(byte[] plain, string hash)
        {
            AesManaged crypt = new AesManaged();

            crypt.Key = ZalvoTo.Conversao.StringToByteArray(hash);
            crypt.Mode = CipherMode.ECB;
            crypt.Padding = PaddingMode.None;

            System.Security.Cryptography.ICryptoTransform cTransform = crypt.CreateDecryptor();

            byte[] cipher = cTransform.TransformFinalBlock(plain, 0, plain.Length);
            cTransform.Dispose();
            crypt.Dispose();

            return cipher;
        }

        /// <summary>
        /// Mirrors criptografar: it decrypts each full block and returns a buffer rounded up to a
        /// whole block. Any 0xFF fill the sender added therefore stays at the end of the result.
        /// </summary>
        public static byte[] descriptografar(byte[] bufferCriptografado, string hash)
        {
            int posicaoBufferNaoCript = 0;
            int qtdeRetorno = bufferCriptografado.Length;
            int qtdeBufferCript = qtdeRetorno;

            if (qtdeRetorno % Constantes.QTD_BYTES_BLOCO > 0)
            {
                qtdeBufferCript += Constantes.QTD_BYTES_BLOCO - (qtdeRetorno % Constantes.QTD_BYTES_BLOCO);
            }

            byte[] bufferNaoCriptografado = new byte[qtdeBufferCript];
            byte[] tempBufferCriptografado = new byte[Constantes.QTD_BYTES_BLOCO];

            byte[] tempBufferNaoCriptografado;
            int posBufferNaoCript = 0;
            
            for (int i = 0; i < qtdeRetorno; i++)
            {
                tempBufferCriptografado[posicaoBufferNaoCript] = bufferCriptografado[i];
                posicaoBufferNaoCript++;

                if (posicaoBufferNaoCript == Constantes.QTD_BYTES_BLOCO)
                {
                    posicaoBufferNaoCript = 0;

                    tempBufferNaoCriptografado = decrypt(tempBufferCriptografado, hash);
                    for (int j = 0; j < tempBufferNaoCriptografado.Length; j++)
                    {
                        bufferNaoCriptografado[posBufferNaoCript] = tempBufferNaoCriptografado[j];
                        posBufferNaoCript++;

                    }

                }
            }

            if (posicaoBufferNaoCript > 0)
            {
                while (posicaoBufferNaoCript < Constantes.QTD_BYTES_BLOCO)
                {
                    tempBufferCriptografado[posicaoBufferNaoCript] = 0xFF;
                    posicaoBufferNaoCript++;
                }

                posicaoBufferNaoCript = 0;

                tempBufferNaoCriptografado = decrypt(tempBufferCriptografado, hash);
                for (int j = 0, i = posBufferNaoCript; j < tempBufferNaoCriptografado.Length; j++, i++)
                {
                    try
                    {
                        bufferNaoCriptografado[i] = tempBufferNaoCriptografado[j];

                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                    }
                }
            }

            return bufferNaoCriptografado;
        }

    }
    }
