/*
 * Encrypts and decrypts device traffic with AES in ECB mode, one block at a time, using a key made
 * from a hex string by Conversao.StringToByteArray. criptografar and descriptografar split a
 * buffer into block-size chunks and pass each to encrypt or decrypt. A short final chunk is filled
 * with 0xFF, so the output is the input length rounded up to a whole block. Comunicacao applies
 * both with the same hash in each direction.
 */
using System;
using System.Security.Cryptography;

namespace ZalvoTo
{
    class Criptografia
    {

  
  
	    /// <summary>
        /// Método para Criptografar um pacote, com base no Array de Bytes original recebido
	    /// </summary>
	    /// <param name="bufferNaoCriptografado"></param>
	    /// <returns></returns>
        public static byte[] criptografar(byte[] bufferNaoCriptografado, string hash)
	    {
		    int tamBufferNaoCriptografado = 0;
		    int qtdBytesDisponiveis;

            qtdBytesDisponiveis = 0;

            int i;
            int bufferNaoCriptografadoLength;
            int currentIndex;
            byte[] bufferCriptografado;
            byte[] bufferIntermediario;
            byte[] returnCrypto;

            bufferNaoCriptografadoLength = bufferNaoCriptografado.Length;
		    tamBufferNaoCriptografado = bufferNaoCriptografado.Length;
		    int tamBufferCriptografadoAux = tamBufferNaoCriptografado;
		    // Output size is the input rounded up to a whole block: 20 bytes give 32, 32 give 32,
		    // and an empty input returns an empty array.
		    if(tamBufferNaoCriptografado % 16 > 0) {
			    tamBufferCriptografadoAux += Constantes.QTD_BYTES_BLOCO - (tamBufferNaoCriptografado % 16);
		    }
		    bufferCriptografado = new Byte[tamBufferCriptografadoAux];
		    bufferIntermediario = new Byte[Constantes.QTD_BYTES_BLOCO];

            currentIndex = 0;

		    // Bytes are staged in bufferIntermediario and encrypted each time it fills. Reusing
		    // the array works because a full block overwrites every slot.
		    for(i = 0;i<bufferNaoCriptografadoLength;i++)
            {
			    qtdBytesDisponiveis++;
			    bufferIntermediario[qtdBytesDisponiveis-1] = (bufferNaoCriptografado[i]);
			    if(qtdBytesDisponiveis == Constantes.QTD_BYTES_BLOCO)
                {
				    qtdBytesDisponiveis = 0;
				    returnCrypto = encrypt(bufferIntermediario, hash);
				    for(int z=0; z<returnCrypto.Length; z++)
					    {
					    bufferCriptografado[currentIndex] = returnCrypto[z];
                        currentIndex++;
                        }
			    }
		    }

		    // The remaining slots of a partial last block are filled with 0xFF, so 20 bytes
		    // encrypt as one 16-byte block plus 4 data bytes and 12 bytes of 0xFF. descriptografar
		    // returns that filler too, so the real length has to come from the packet contents.
		    if(qtdBytesDisponiveis > 0)
            {
			    while( qtdBytesDisponiveis < Constantes.QTD_BYTES_BLOCO)
                {
				    qtdBytesDisponiveis++;
				    bufferIntermediario[qtdBytesDisponiveis-1] = 255;
			    }
			
			    qtdBytesDisponiveis = 0;
                returnCrypto = encrypt(bufferIntermediario, hash);

			    int j=0;
			    int k=currentIndex;
			    while(j < returnCrypto.Length)
			        {
                    try
                    {
                        bufferCriptografado[k] = returnCrypto[j];
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                    }
                    j++;
			        k++;
                    }				
		    }
		
		    return bufferCriptografado;
	    }	
	
	/// <summary>
    /// Método para obter um array de bytes criptografado
	/// </summary>
	/// <param name="plain"></param>
	/// <param name="hash"></param>
	/// <returns></returns>
        public static byte[] encrypt(byte[] plain , string hash)
       {
           byte[] encrypt;

            // A new AesManaged is created for every block. The key length selects AES-128, 192 or
            // 256, so hash must be 32, 48 or 64 hex digits or setting Key throws. ECB with no
            // padding needs plain to be whole 16-byte blocks, which criptografar guarantees.
            AesManaged rm = new AesManaged();

            rm.Key = Conversao.StringToByteArray(hash);

            rm.Mode = CipherMode.ECB;

            rm.Padding = PaddingMode.None;

            System.Security.Cryptography.ICryptoTransform cTransform = rm.CreateEncryptor();
          
            encrypt = cTransform.TransformFinalBlock(plain, 0, plain.Length);
            cTransform.Dispose();
            rm.Dispose();


            return  encrypt;

       }

        /// <summary>
        /// Método para obter um array de bytes descriptografado
        /// </summary>
        /// <param name="plain"></param>
        /// <param name="hash"></param>
        /// <returns></returns>
        public static byte[] decrypt(byte[] plain, string hash)
        {
            byte[] encrypt;

            // Mirrors encrypt using CreateDecryptor, with the same key and length requirements.
            AesManaged rm = new AesManaged();

            rm.Key = Conversao.StringToByteArray(hash);

            rm.Mode = CipherMode.ECB;

            rm.Padding = PaddingMode.None;

            System.Security.Cryptography.ICryptoTransform cTransform = rm.CreateDecryptor();

            encrypt = cTransform.TransformFinalBlock(plain, 0, plain.Length);
            cTransform.Dispose();
            rm.Dispose();


            return encrypt;

        }


        public static byte[] descriptografar(byte[] bufferCriptografado, string hash)
        {

            int tamBufferCriptografado = 0;
            int qtdBytesDisponiveis;

            qtdBytesDisponiveis = 0;

            int i;
            int bufferCriptografadoLength;
            int currentIndex;
            byte[] bufferDescriptografado;
            byte[] bufferIntermediario;
            byte[] returnCrypto;

            bufferCriptografadoLength = bufferCriptografado.Length;
            tamBufferCriptografado = bufferCriptografado.Length;
            int tamBufferDescriptografadoAux = tamBufferCriptografado;
            // A received length that is not a whole number of blocks has its tail filled with 0xFF
            // and decrypted, which yields bytes unrelated to anything sent. Envia_e_recebe reads
            // until its total is a multiple of the block size, so normally no tail remains.
            if (tamBufferCriptografado % Constantes.QTD_BYTES_BLOCO > 0)
            {
                tamBufferDescriptografadoAux += Constantes.QTD_BYTES_BLOCO - (tamBufferCriptografado % 16);
            }
            bufferDescriptografado = new Byte[tamBufferDescriptografadoAux];
            bufferIntermediario = new Byte[Constantes.QTD_BYTES_BLOCO];

            currentIndex = 0;

            for (i = 0; i < bufferCriptografadoLength; i++)
            {
                qtdBytesDisponiveis++;
                bufferIntermediario[qtdBytesDisponiveis - 1] = (bufferCriptografado[i]);
                if (qtdBytesDisponiveis == Constantes.QTD_BYTES_BLOCO)
                {
                    qtdBytesDisponiveis = 0;
                    returnCrypto = decrypt(bufferIntermediario, hash );
                    for (int z = 0; z < returnCrypto.Length; z++)
                    {
                        bufferDescriptografado[currentIndex] = returnCrypto[z];
                        currentIndex++;
                    }
                }
            }

            if (qtdBytesDisponiveis > 0)
            {
                while (qtdBytesDisponiveis < Constantes.QTD_BYTES_BLOCO)
                {
                    qtdBytesDisponiveis++;
                    bufferIntermediario[qtdBytesDisponiveis - 1] = 255;
                }

                qtdBytesDisponiveis = 0;
                returnCrypto = decrypt(bufferIntermediario, hash );

                int j = 0;
                int k = currentIndex;
                while (j < returnCrypto.Length)
                {
                    try
                    {
                        bufferDescriptografado[k] = returnCrypto[j];
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                    }
                    j++;
                    k++;
                }
            }


            return bufferDescriptografado;
        }

	    
    }
}
