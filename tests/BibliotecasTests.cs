using System;
using System.IO;
using ConfigTeltevel;
using DraviTia;
using IxverenREP3;
using Melvefen;
using Xunit;

public class BibliotecasTests
{
    [Fact]
    public void Melvefen_coleta_o_AFD_parcial_e_marca_a_coleta()
    {
        string pasta = Suplente.PastaTemp(), arq = Path.Combine(pasta, "registros.txt");
        File.WriteAllLines(arq, new[] { "0000000013131220260815012345678901", "0000000023131220260816012345678902" });
        int porta = Suplente.PortaLivre();
        using (new Suplente("MelvefenREP", porta + " \"" + arq + "\""))
        {
            string ip = "127.0.0.1:" + porta;
            string[] r = ColetorMelvefen.getAFDParcial(ip, 5);
            Assert.Equal("OK", r[0]);
            // A collection returns its records joined by CRLF, with no line break after the last
            // one.
            Assert.Equal("0000000013131220260815012345678901\r\n0000000023131220260816012345678902", r[1]);
            File.AppendAllLines(arq, new[] { "0000000033131220260817012345678901" });
            // With a record added since the last collection, the test expects the confirmation to
            // be refused; the next collection then returns only that new record, and after a
            // confirmation the following collection is empty.
            Assert.NotEqual("OK", ColetorMelvefen.confirmaColeta(ip));
            Assert.Equal("0000000033131220260817012345678901", ColetorMelvefen.getAFDParcial(ip, 5)[1]);
            Assert.Equal("OK", ColetorMelvefen.confirmaColeta(ip));
            Assert.Equal("", ColetorMelvefen.getAFDParcial(ip, 5)[1]);
        }
        string[] falha = ColetorMelvefen.getAFDParcial("127.0.0.1:" + porta, 2);
        Assert.StartsWith("Falha na captura", falha[0]);
        Assert.Equal("", falha[1]);

        // A page without the records' text area (an error page) is no collection.
        var http = new System.Net.HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + porta + "/");
        http.Start();
        var pagina = System.Threading.Tasks.Task.Run(() =>
        {
            var ctx = http.GetContext();
            byte[] b = System.Text.Encoding.ASCII.GetBytes("<html><body>" + new string(' ', 1000) + "Erro interno</body></html>");
            ctx.Response.OutputStream.Write(b, 0, b.Length);
            ctx.Response.Close();
        });
        string[] semRegistros = ColetorMelvefen.getAFDParcial("127.0.0.1:" + porta, 5);
        pagina.Wait();
        http.Stop();
        Assert.StartsWith("Falha na captura", semRegistros[0]);
        Assert.Equal("", semRegistros[1]);
    }

    [Fact]
    public void ConfigTeltevel_carrega_o_arquivo_e_mantem_os_valores_se_falta()
    {
        string arq = Path.Combine(Suplente.PastaTemp(), "smart.cfg");
        File.WriteAllLines(arq, new[] { "Setor=3", "Bloco=1", "OffSet=4", "QtdDigitos=8", "ChaveCriptografia=A1B2C3D4E5F6" });
        var s = new SmartCardStruct();
        s.getSmartCardStructToFile(arq);
        Assert.Equal(new object[] { (short)3, (short)1, (short)4, (short)8, "A1B2C3D4E5F6" },
            new object[] { s.SmartCardSector, s.SmartCardBlockNumber, s.SmartCardOffset, s.SmartCardMaxDigitCount, s.SmartCardEncryptedKey });
        // A missing file throws an IOException and leaves the values loaded before unchanged.
        Assert.ThrowsAny<IOException>(() => s.getSmartCardStructToFile(arq + ".nao"));
        Assert.Equal((short)3, s.SmartCardSector);
    }

    [Fact]
    public void DraviTia_DecryptFromHex_decodifica_o_hex()
    {
        byte[] dados = DraviTiaTests.Cifra("Marcacao 0815", "1234567890123456");
        string hex = BitConverter.ToString(dados).Replace("-", "");
        Assert.Equal("Marcacao 0815", new Criptografia().DecryptFromHex(hex).TrimEnd('\0'));
    }

    [Fact]
    public void IxverenREP3_funcoes_de_parametro()
    {
        // The test runner's own path is at index 0 of the command line; the upper-cased path is
        // expected to still be found there, and an absent argument gives -1.
        Assert.Equal(0, Functions.getidxParam(Environment.GetCommandLineArgs()[0].ToUpperInvariant()));
        Assert.Equal(-1, Functions.getidxParam("/naoexiste"));
        Assert.Equal(42, Functions.StrToIntDef("42", 7));
        // 3000000000 is above int.MaxValue, so the default 7 comes back instead of a parsed value.
        Assert.Equal(7, Functions.StrToIntDef("3000000000", 7));
        Assert.True(Functions.comparaStr("/NFR", "/nfr"));
    }
}
