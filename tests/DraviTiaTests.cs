/*
 * Tests DraviTia's Criptografia. Calls with a wrong password return an empty string, and
 * DecryptBytes reads data laid out as Cifra builds it: a 16-byte IV followed by AES-CBC ciphertext
 * under a fixed key.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using DraviTia;
using Xunit;

public class DraviTiaTests
{
    internal static byte[] Cifra(string texto, string iv)
    {
        byte[] dados = Encoding.ASCII.GetBytes(texto);
        // The text is padded with zero bytes to a multiple of 16 because the cipher runs without
        // padding; 28 bytes become 32.
        Array.Resize(ref dados, (dados.Length + 15) / 16 * 16);
        using (var aes = Aes.Create())
        {
            aes.Mode = CipherMode.CBC; aes.Padding = PaddingMode.None;
            aes.Key = Encoding.ASCII.GetBytes("1111111111111111"); aes.IV = Encoding.ASCII.GetBytes(iv);
            byte[] c = aes.CreateEncryptor().TransformFinalBlock(dados, 0, dados.Length);
            byte[] r = new byte[16 + c.Length];
            Array.Copy(aes.IV, r, 16); Array.Copy(c, 0, r, 16, c.Length);
            return r;
        }
    }

    [Fact]
    public void Senha_errada_recusa_cifrar_e_decifrar()
    {
        var c = new Criptografia();
        Assert.Equal("", c.Encrypt("texto", "errada"));
        Assert.Equal("", c.Decrypt("0123456789012345abcdefghijklmnop", "errada"));
        using (var rsa = new RSACryptoServiceProvider(1024))
        {
            RSAParameters k = rsa.ExportParameters(false);
            Assert.Equal("", c.EncryptRSA("texto", Convert.ToBase64String(k.Modulus), Convert.ToBase64String(k.Exponent), "errada"));
        }
    }

    [Fact]
    public void DecryptBytes_le_o_IV_do_inicio_e_decifra_CBC()
    {
        string r = new Criptografia().DecryptBytes(Cifra("PIS 012345678901 marcacao ok", "8265019374652810"));
        Assert.Equal("PIS 012345678901 marcacao ok", r.TrimEnd('\0'));
        // The zero padding comes back in the result, so its length is 32 and the text is compared
        // after trimming.
        Assert.Equal(32, r.Length);
    }
}
