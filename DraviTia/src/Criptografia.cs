using System;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.IO;

namespace DraviTia
{
    [GuidAttribute("1E3D87C3-8F81-4B14-8CA8-1833831B8102"),
    ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class Criptografia: ICriptografia
    {
        private const string AesKey = "1111111111111111";
        private const bool debug = false;
        private string AesIV;
        private TextWriter writeFile;
        public Criptografia()
        {
        }
        ~Criptografia()
        {
        }
    
        public void addLog(string msg)
        {
        }
        public string getAesIV()
        {
            return AesIV;      
        }

        public string Encrypt(string text, string p)
        {
            try
            {
                if (p != "PASSWORD_PLACEHOLDER")
                {
                    return "";
                }
                
                AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider();
                //Config the length of vector in key
                aesProvider.BlockSize = 128;
                //Config the length of key
                aesProvider.KeySize = 128;

                //Generate a random vector of 16 digits
                AesIV = "";
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                {
                    byte[] digit = new byte[1];
                    for (int i = 1; i <= 16; i++)
                    {
                        do
                        {
                            rng.GetBytes(digit);
                        } while (digit[0] >= 250);
                        AesIV += (digit[0] % 10).ToString();
                    }
                }

                aesProvider.IV = Encoding.Default.GetBytes(AesIV);
                aesProvider.Key = Encoding.Default.GetBytes(AesKey);
                aesProvider.Mode = CipherMode.CBC;
                aesProvider.Padding = PaddingMode.None;

                //Convert the string to Byte Array
                byte[] textBytes = Encoding.Default.GetBytes(text);

                //Calc the resize of Byte Array
                int srcLength = textBytes.Length;
                int semBlocos = srcLength / 16;
                int rest = srcLength % 16;
                if (rest > 0)
                {
                    rest = 16 - rest;
                    //Resize the Byte Array to match the encrypt requirement
                    Array.Resize(ref textBytes, textBytes.Length + rest);
                }    

                
            
                using(ICryptoTransform crypto = aesProvider.CreateEncryptor())
                {
                    //Encrypt
                    byte[] cipherBytes = crypto.TransformFinalBlock(textBytes, 0, textBytes.Length);

                    //Convert to Byte Array
                    byte[] result = new byte[cipherBytes.Length + AesIV.Length];

                    Array.Copy(cipherBytes, 0, result, 16, cipherBytes.Length);
                    Array.Copy(aesProvider.IV, 0, result, 0, aesProvider.IV.Length);
                
                    // retorna a string criptografada
                    return Encoding.Default.GetString(result);
                }

            }catch
            {
                return "";
            }
        }
        public string DecryptBytes(byte[] text)
        {
            try
            {
                AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider();
                //Config the length of vector in key
                aesProvider.BlockSize = 128;
                //Config the length of key
                aesProvider.KeySize = 128;
                aesProvider.Key = Encoding.Default.GetBytes(AesKey);
                aesProvider.Mode = CipherMode.CBC;
                aesProvider.Padding = PaddingMode.None;

                //Convert the string to Byte Array
                byte[] cipherBytes = text;

                //Create a Byte Array and read the vector from the start of encrypt string
                byte[] aesIV = new byte[16];
                byte[] srcBytes = new byte[cipherBytes.Length - 16];    

                //Faz a copia da IV para utilizar no processo de transformacao
                Array.Copy(cipherBytes, 0, aesIV, 0, 16); 
                //Faz a copia da string somente para o array de saida
                Array.Copy(cipherBytes, 16, srcBytes, 0, cipherBytes.Length - 16);
                //Config the vector in key
                aesProvider.IV = aesIV;

                using(ICryptoTransform decrypto = aesProvider.CreateDecryptor()) 
                {
                    //Decrypt
                    byte[] originalBytes = decrypto.TransformFinalBlock(srcBytes, 0, srcBytes.Length);    
                
                    //Return the result
                    return Encoding.Default.GetString(originalBytes);


                }
            }catch
            {
                return "";
            }
        }

        public static byte[] StringToByteArray(string hex)
        {
                int NumberChars = hex.Length;
                byte[] bytes = new byte[NumberChars / 2];
                for (int i = 0; i < NumberChars; i += 2)
                    bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
                return bytes;
        }

        public static string StringToString(string hex)
        {
            string ret = "";
            int NumberChars = hex.Length;
            for (int i = 0; i < NumberChars; i += 2)
                    ret = ret + Convert.ToChar(Convert.ToByte(hex.Substring(i, 2), 16));
            return ret;
        }

        public string DecryptFromHex(string text)
        {
            try
            {
                AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider();
                //Config the length of vector in key
                aesProvider.BlockSize = 128;
                //Config the length of key
                aesProvider.KeySize = 128;
                aesProvider.Key = Encoding.Default.GetBytes(AesKey);
                aesProvider.Mode = CipherMode.CBC;
                aesProvider.Padding = PaddingMode.None;

                //Convert the string to Byte Array
                byte[] cipherBytes = StringToByteArray(text);

                //Create a Byte Array and read the vector from the start of encrypt string
                byte[] aesIV = new byte[16];
                byte[] srcBytes = new byte[cipherBytes.Length - 16];    

                //Faz a copia da IV para utilizar no processo de transformacao
                Array.Copy(cipherBytes, 0, aesIV, 0, 16); 
                //Faz a copia da string somente para o array de saida
                Array.Copy(cipherBytes, 16, srcBytes, 0, cipherBytes.Length - 16);
                //Config the vector in key
                aesProvider.IV = aesIV;

                using(ICryptoTransform decrypto = aesProvider.CreateDecryptor()) 
                {
                    //Decrypt
                    byte[] originalBytes = decrypto.TransformFinalBlock(srcBytes, 0, srcBytes.Length);    
                
                    //Return the result
                    return Encoding.Default.GetString(originalBytes);


                }
            }catch
            {
                return "";
            }
        }

        public string Decrypt(string text, string p)
        {
            try
            {
                if (p != "PASSWORD_PLACEHOLDER")
                {
                    return "";
                }
                addLog(text);
                AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider();
                //Config the length of vector in key
                aesProvider.BlockSize = 128;
                //Config the length of key
                aesProvider.KeySize = 128;
                aesProvider.Key = Encoding.Default.GetBytes(AesKey);
                aesProvider.Mode = CipherMode.CBC;
                aesProvider.Padding = PaddingMode.None;

                //Convert the string to Byte Array
                byte[] cipherBytes = Encoding.Default.GetBytes(text);

                //Create a Byte Array and read the vector from the start of encrypt string
                byte[] aesIV = new byte[16];
                byte[] srcBytes = new byte[cipherBytes.Length - 16];    

                //Faz a copia da IV para utilizar no processo de transformacao
                Array.Copy(cipherBytes, 0, aesIV, 0, 16); 
                //Faz a copia da string somente para o array de saida
                Array.Copy(cipherBytes, 16, srcBytes, 0, cipherBytes.Length - 16);
                //Config the vector in key
                aesProvider.IV = aesIV;

                using(ICryptoTransform decrypto = aesProvider.CreateDecryptor()) 
                {
                    //Decrypt
                    byte[] originalBytes = decrypto.TransformFinalBlock(srcBytes, 0, srcBytes.Length);    
                
                    //Return the result
                    return Encoding.Default.GetString(originalBytes);


                }
            }catch
            {
                return "";
            }
        }

        public string EncryptRSA(string text, string sKey, string sExp, string p)
        {
            if (p != "PASSWORD_PLACEHOLDER")
            {
                    return "";
            }
            string strKey = "<RSAKeyValue><Modulus>"+sKey+"</Modulus><Exponent>"+sExp+"</Exponent></RSAKeyValue>";

            byte[] plainText = Encoding.Default.GetBytes(text);

            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024))
            {
                try
                {

                    rsa.FromXmlString(strKey);
                    byte[] cipherText = rsa.Encrypt(plainText, false);
                    string sRet = Convert.ToBase64String(cipherText);
                    return sRet;
                }
                catch
                {
                    return "";
                }
                finally
                {
                    rsa.PersistKeyInCsp = false;
                }
            }
        }
    
    }
    [Guid("F554AB7E-5493-40FA-989E-06B5E4035694")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ICriptografia
    {
        String Encrypt(string text, string p);
        String Decrypt(string text, string p);
        String EncryptRSA(string text, string sKey, string sExp, string p);
    }
    
}
