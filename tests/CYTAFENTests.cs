using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;

[Collection("Janelas")]
public class CYTAFENTests
{
    const string Serie = "00004003730012345";
    readonly Programa p = new Programa("CYTAFEN", "CYTAFEN.exe");
    readonly string pen = Suplente.PastaTemp();

    int Rodar(params string[] args) => p.Rodar(new[] { "/nfr", Serie, "/log", p.Arquivo("log.txt") }.Concat(args).ToArray());
    string Log() => File.ReadAllText(p.Arquivo("log.txt"), Encoding.UTF8);

    [Fact]
    public void Ajusta_data_e_hora_do_relogio()
    {
        int porta = Suplente.PortaLivre();
        string rep = Suplente.PastaTemp();
        using (new Suplente("CYTAFENREP", porta + " \"" + rep + "\""))
        {
            // /datahora is read as ddMMyyyyHHmm: 010220241530 becomes 1 February 2024 15:30.
            Assert.Equal(0, Rodar("/op", "data", "/ip", "127.0.0.1", "/porta", porta.ToString(), "/datahora", "010220241530"));
            Assert.Equal("2024-02-01 15:30:00", File.ReadAllText(Path.Combine(rep, "relogio.txt")));
            // Day 32 and month 13 make the date invalid; the run still succeeds, logs the
            // rejection and sets the clock to the current time.
            Assert.Equal(0, Rodar("/op", "data", "/ip", "127.0.0.1", "/porta", porta.ToString(), "/datahora", "321320241530", "/oculto"));
            Assert.True((DateTime.Now - DateTime.Parse(File.ReadAllText(Path.Combine(rep, "relogio.txt")))).TotalMinutes < 2);
            Assert.Contains("A data 321320241530 não é válida", Log());
        }
        Assert.NotEqual(0, Rodar("/op", "data", "/ip", "127.0.0.1", "/porta", porta.ToString(), "/timeout", "2", "/oculto"));
        Assert.Contains("Não foi possível conectar ao equipamento", Log());

        var mudo = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, porta);   // accepts, never answers
        mudo.Start();
        try { Rodar("/op", "data", "/ip", "127.0.0.1", "/porta", porta.ToString(), "/timeout", "2", "/oculto"); }
        finally { mudo.Stop(); }
        Assert.Contains("TCPTimeoutException: O tempo limite para recepção da resposta do equipamento expirou.", Log());
    }

    [Fact]
    public void Coleta_os_AFD_do_pen_drive_e_pasta_invalida_nao_move_nada()
    {
        foreach (string n in new[] { "CD-AFD0001000123012345.txt", "CD-AFD0002000123012345.txt", "CD-AFD0002000123099999.txt" })
            File.WriteAllText(Path.Combine(pen, n), n);
        // A destination that does not exist makes the run fail before any file leaves the pen
        // drive.
        Assert.NotEqual(0, Rodar("/op", "coleta", "/pendrive", pen, "/coleta", p.Arquivo("naoexiste"), "/oculto"));
        Assert.Equal(3, Directory.GetFiles(pen).Length);
        Assert.Contains("A pasta de destino da coleta não existe.", Log());

        string destino = Suplente.PastaTemp();
        Assert.Equal(0, Rodar("/op", "coleta", "/pendrive", pen, "/coleta", destino));
        Assert.Equal(new[] { "CD-AFD0001000123012345.txt", "CD-AFD0002000123012345.txt" }, Directory.GetFiles(destino).Select(Path.GetFileName).OrderBy(x => x));
        // The file whose name ends in 99999, rather than in 12345 as the serial does, is not
        // collected.
        Assert.Equal(new[] { "CD-AFD0002000123099999.txt" }, Directory.GetFiles(pen).Select(Path.GetFileName));
        Assert.Contains("2 arquivos coletados", Log());

        File.WriteAllText(Path.Combine(pen, "CD-AFD0003000123012345.txt"), "x");
        Assert.NotEqual(0, Rodar("/op", "coleta", "/pendrive", pen, "/coleta", "/proc", "/oculto"));   // /proc takes no new file
        Assert.True(File.Exists(Path.Combine(pen, "CD-AFD0003000123012345.txt")));
        Assert.Contains("1 de 1 arquivos não foram coletados.", Log());
    }

    [Fact]
    public void Script_de_sincronizacao_inclui_depois_so_as_diferencas_e_repete_as_nao_gravadas()
    {
        string prv = p.Arquivo("func.prv");
        // Each line holds four ;-separated fields; the packets put the second field first, and the
        // empty line gives no packet.
        File.WriteAllLines(prv, new[] { "1234567890123456;12345678901;José;SIM", "2234567890123456;22345678901;Maria;NAO", "" }, Programa.Latin1);
        string[] args = { "/op", "script", "/pendrive", pen, "/arquivo", prv, "/usb", "/incremental", "/oculto" };
        Assert.Equal(0, Rodar(args));
        Assert.Equal(new[] { "21|12345678901;1234567890123456;José;SIM", "21|22345678901;2234567890123456;Maria;NAO" }, Pacotes());

        File.WriteAllLines(prv, new[] { "1234567890123456;12345678901;José Alterado;SIM", "3234567890123456;32345678901;Novo;NAO" }, Programa.Latin1);
        Assert.Equal(0, Rodar(args));
        // The second run sends only differences: 23 for the line that vanished, 22 for the changed
        // name and 21 for the new line.
        Assert.Equal(new[] { "23|22345678901;2234567890123456;Maria;NAO", "22|12345678901;1234567890123456;José Alterado;SIM", "21|32345678901;3234567890123456;Novo;NAO" }, Pacotes());

        File.AppendAllLines(prv, new[] { "4234567890123456;42345678901;Outro;SIM" }, Programa.Latin1);
        string sinc = Path.Combine(pen, "SINC-" + Serie + ".dat");
        File.Delete(sinc);
        Directory.CreateDirectory(sinc);   // the pen drive refuses the script
        Assert.NotEqual(0, Rodar(args));
        Directory.Delete(sinc);
        // After the failed write, the next run sends Outro again as a new line, so a difference
        // that was never written is not taken as sent.
        Assert.Equal(0, Rodar(args));
        Assert.Equal(new[] { "21|42345678901;4234567890123456;Outro;SIM" }, Pacotes());
    }

    string[] Pacotes()
    {
        byte[] b = File.ReadAllBytes(Path.Combine(pen, "SINC-" + Serie + ".dat"));
        var r = new System.Collections.Generic.List<string>();
        // Each packet is a type byte, a two-byte big-endian length and that many Latin-1 bytes; a
        // header 21 00 25 means a 37-byte payload, and the next packet starts 40 bytes further on.
        for (int i = 0; i < b.Length; i += 3 + ((b[i + 1] << 8) | b[i + 2]))
            r.Add(b[i].ToString("X2") + "|" + Programa.Latin1.GetString(b, i + 3, (b[i + 1] << 8) | b[i + 2]));
        return r.ToArray();
    }

    [Fact]
    public void Linha_AFD_de_marcacao()
    {
        Assembly a = Assembly.LoadFrom(p.Arquivo("CYTAFEN.exe"));
        object r = Activator.CreateInstance(a.GetType("CYTAFEN.Modelo.RegistroMRPPonto"), true);
        r.GetType().GetProperty("NSR").SetValue(r, 42);
        r.GetType().GetProperty("DataHoraGravacao").SetValue(r, new DateTime(2026, 12, 13, 8, 15, 0));
        r.GetType().GetProperty("PIS").SetValue(r, "12345678901");
        // The line is the nine-digit NSR 000000042, type 3, date 13122026, time 0815 and the PIS
        // padded to twelve digits.
        Assert.Equal("0000000423131220260815012345678901", r.GetType().GetMethod("GetLinhaAFD").Invoke(r, null));
    }
}
