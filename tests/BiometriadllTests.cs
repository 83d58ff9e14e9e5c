/*
 * Each test gets its own reader folder, because xUnit builds a new instance for every test and the
 * constructor points UCBIOBSP_LEITOR at it; leitor.txt, dedoN.bin and cartao.txt written there
 * stand for the reader, the fingers and the card.
 */
using System;
using System.IO;
using System.Linq;
using Biometriadll;
using Xunit;

/// <summary>Through the reader's stand-ins (stubs/UCBioBSP): the folder UCBIOBSP_LEITOR is the reader.</summary>
public class BiometriadllTests
{
    readonly string leitor = Suplente.PastaTemp();

    public BiometriadllTests()
    {
        Environment.SetEnvironmentVariable("UCBIOBSP_LEITOR", leitor);
    }

    [Fact]
    public void Captura_dois_dedos_com_cabecalho_e_marcadores()
    {
        File.WriteAllText(Path.Combine(leitor, "leitor.txt"), "OUTRO;3;0\nFOH02RF;5;0\n");
        byte[] d1 = Enumerable.Range(0, 700).Select(i => (byte)(i % 251)).ToArray();
        byte[] d2 = Enumerable.Range(0, 800).Select(i => (byte)(255 - i % 13)).ToArray();
        File.WriteAllBytes(Path.Combine(leitor, "dedo1.bin"), d1);
        File.WriteAllBytes(Path.Combine(leitor, "dedo6.bin"), d2);
        DateTime antes = DateTime.Now;
        byte[] r = new BiometriaDLL().getBytesBio("1234");
        // Expected layout: a 59-byte header, then for each finger the marker 01 20 03 and an
        // 800-byte template; finger 1 has only 700 bytes and is padded with zeros to 800.
        Assert.Equal(59 + 800 + 3 + 800, r.Length);
        // The header, read with BitConverter, starts with the requested id as an Int32, then 0x41,
        // the current year as Int16 at offset 8, and month and day at 10 and 11.
        Assert.Equal(1234, BitConverter.ToInt32(r, 0));
        Assert.Equal(0x41, r[4]);
        Assert.Equal(antes.Year, BitConverter.ToInt16(r, 8));
        Assert.Equal(new byte[] { (byte)antes.Month, (byte)antes.Day }, r.Skip(10).Take(2));
        Assert.Equal(new byte[] { 0x01, 0x20, 0x03 }, r.Skip(56).Take(3));
        Assert.Equal(d1.Concat(new byte[100]), r.Skip(59).Take(800));
        Assert.Equal(new byte[] { 0x01, 0x20, 0x03 }, r.Skip(859).Take(3));
        Assert.Equal(d2, r.Skip(862));
    }

    [Fact]
    public void Sem_leitor_devolve_null_e_a_mensagem()
    {
        var bio = new BiometriaDLL();
        Assert.Null(bio.getBytesBio("1"));
        Assert.Equal("Hadware não encontrado", bio.msg_erro);
        Assert.Equal("", bio.GetCardNum());
    }

    [Fact]
    public void Numero_do_cartao_em_14_digitos_e_vazio_sem_cartao()
    {
        File.WriteAllText(Path.Combine(leitor, "leitor.txt"), "FOH02RF;5;0\n");
        var bio = new BiometriaDLL();
        Assert.Equal("", bio.GetCardNum());
        File.WriteAllText(Path.Combine(leitor, "cartao.txt"), "01A2B3C4D5\n");
        // The ten hex digits 01A2B3C4D5 are 7024657621 in decimal, padded with zeros on the left
        // to 14 digits.
        Assert.Equal("00007024657621", bio.GetCardNum());
    }
}
