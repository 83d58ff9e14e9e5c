/*
 * Runs ZalvoTo.exe through Programa against the ZalvoToREP stub, which keeps its state in a
 * per-test folder seeded with 120 AFD records. Each command goes on the command line after the IP,
 * port, a fixed 11-digit number and the key; the results are checked in output files, the stub's
 * state files and the program's daily log. RodarFatiado starts a second stub on the same folder
 * that splits each answer into two TCP segments.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

[Collection("Janelas")]
public class ZalvoToTests : IDisposable
{
    const string Chave = "000102030405060708090A0B0C0D0E0F";
    readonly Programa p = new Programa("ZalvoTo", "ZalvoTo.exe");
    readonly string rep = Suplente.PastaTemp();
    readonly int porta = Suplente.PortaLivre();
    readonly Suplente relogio;

    public ZalvoToTests()
    {
        // Every tenth record is type 4, the rest type 3, with minute 800+i%59 and PIS
        // 12345678900+i%7; e.g. i=5 gives 0805 and PIS 012345678905.
        File.WriteAllLines(Path.Combine(rep, "afd.txt"), Enumerable.Range(1, 120).Select(i =>
            i % 10 == 0 ? string.Format("{0:D9}4131220260900", i) : string.Format("{0:D9}3131220260{1:D3}{2:D12}", i, 800 + i % 59, 12345678900 + i % 7)));
        relogio = new Suplente("ZalvoToREP", porta + " " + Chave + " \"" + rep + "\"");
    }

    public void Dispose() => relogio.Dispose();

    /// <summary>
    /// Fixed arguments come first: IP, port, a fixed 11-digit number and the key; the command
    /// follows.
    /// </summary>
    int Rodar(params string[] args) => p.Rodar(new[] { "127.0.0.1", porta.ToString(), "12345678901", Chave }.Concat(args).ToArray());

    /// <summary>Against a stand-in on the same folder that sends each answer in two TCP segments.</summary>
    int RodarFatiado(params string[] args)
    {
        int porta2 = Suplente.PortaLivre();
        // The extra stub shares the state folder, so what one command writes the other reads.
        using (new Suplente("ZalvoToREP", porta2 + " " + Chave + " \"" + rep + "\" fatiado"))
            return p.Rodar(new[] { "127.0.0.1", porta2.ToString(), "12345678901", Chave }.Concat(args).ToArray());
    }
    string Log() => p.Log("IxverenZalvoTo_");
    string[] Estado(string nome) => File.ReadAllLines(Path.Combine(rep, nome), Programa.Latin1);

    [Fact]
    public void Coleta_marcacoes_em_pacotes_a_partir_do_NSR()
    {
        Rodar("COLETAR", "/cp", p.Arquivo("coleta.txt"), "/desc", "Teste", "5");
        string[] linhas = File.ReadAllLines(p.Arquivo("coleta.txt"));
        // NSRs 5..120 are 116 records; dropping the 12 type-4 ones (10, 20, …, 120) leaves 104.
        Assert.Equal(104, linhas.Length);
        Assert.Equal("5;0000000053131220260805012345678905", linhas[0]);
        // 120 is type 4, so the last punch is 119: minute 800+119%59=801, PIS suffix 119%7=0.
        Assert.Equal("119;0000001193131220260801012345678900", linhas.Last());
        Assert.Contains("Registros coletados: 104", Log());
    }

    [Fact]
    public void Data_e_hora_chave_errada_e_sem_equipamento()
    {
        Rodar("DATAHORA");
        // The stub stores the time it received; within two minutes of now counts as the current
        // time having been sent.
        Assert.True((DateTime.Now - DateTime.Parse(Estado("relogio.txt")[0])).TotalMinutes < 2);
        Assert.Contains("Data e hora atualizados com sucesso!", Log());
        File.Delete(Path.Combine(rep, "relogio.txt"));
        // A different key gets no answer and the clock file is not written.
        p.Rodar("127.0.0.1", porta.ToString(), "12345678901", "FFFF0102030405060708090A0B0C0D0E", "DATAHORA");
        Assert.False(File.Exists(Path.Combine(rep, "relogio.txt")));
        Assert.Contains("Erro ao receber dados: Sem resposta do equipamento.", Log());
        // A fresh free port has no listener, so the connection itself fails.
        p.Rodar("127.0.0.1", Suplente.PortaLivre().ToString(), "12345678901", Chave, "DATAHORA");
        Assert.Contains("Erro ao conectar ao equipamento", Log());
    }

    [Fact]
    public void Horario_de_verao_gravado_e_lido()
    {
        Rodar("HVERAO");
        Assert.Equal("00011FFF00011FFF", Estado("hverao.txt")[0]);
        Assert.Contains("Horário de verão início: 01/01/4095", Log());
    }

    [Fact]
    public void Empregador()
    {
        p.Escrever("emp.txt", "12345678000199;123456789012;Empresa Ação Ltda;Rua A, 1");
        Rodar("EMPREGADOR", p.Arquivo("emp.txt"));
        // Type 1 is added in front of the file's fields and the fixed 11-digit number at the end.
        Assert.Equal(new[] { "1;12345678000199;123456789012;Empresa Ação Ltda;Rua A, 1;12345678901" }, Estado("empregador.txt"));
        Assert.Contains("Empregador atualizado com sucesso!", Log());
    }

    [Fact]
    public void Funcionarios_incluidos_lidos_de_volta_e_excluidos()
    {
        p.Escrever("func.txt", "W;01234567890X;Errado;1;1;N;1;N", "W;012345678901;José da Silva;123;5551;S;1234;S", "W;012345678902;Maria;124;5552;N;888;N",
            "W;012345678903;Longo;125;123456789012345678901;N;1;N");
        Rodar("FUNCIONARIOS", p.Arquivo("func.txt"));
        // The PIS containing X is rejected by the device, and the error is logged with the name.
        Assert.Contains("Errado Erro ao atualizar dados", Log());
        RodarFatiado("RECEBERFUNC", p.Arquivo("lidos.txt"));
        // Read back, the 21-digit field is cut to its first 20 digits, the numeric field is padded
        // to six digits, and the last field reads S.
        Assert.Equal(new[] { "W;012345678901;José da Silva;123;5551;S;001234;S", "W;012345678902;Maria;0;5552;N;000888;S",
            "W;012345678903;Longo;0;12345678901234567890;N;000001;S" },
            File.ReadAllLines(p.Arquivo("lidos.txt"), Programa.Latin1));
        p.Escrever("del.txt", "E;012345678902;Maria;124;5552;N;888;N", "E;012345678903;Longo;1;1;N;1;N", "E;099999999999;Ninguém;1;1;N;1;N");
        Rodar("FUNCIONARIOS", p.Arquivo("del.txt"));
        Assert.Single(Estado("funcionarios.txt"));
        Assert.Contains("Maria Excluído com sucesso!", Log());
        // An unknown PIS fails with device error 0x4E, which the program logs with the name.
        Assert.Contains("Ninguém Erro ao excluir: Erro do equipamento 0x4E.", Log());
    }

    [Fact]
    public void Digitais_enviadas_e_lidas_de_volta()
    {
        var r = new Random(1);
        // The fixed seed makes the 800 random hex bytes the same on each run; both lines belong to
        // the same PIS.
        string[] digitais = Enumerable.Range(0, 2).Select(k => "012345678901;012003" + string.Concat(Enumerable.Range(0, 800).Select(i => r.Next(256).ToString("X2")))).ToArray();
        File.WriteAllLines(p.Arquivo("dig.txt"), digitais);
        Rodar("ENVIARDIGITAIS", p.Arquivo("dig.txt"));
        RodarFatiado("LERDIGITAIS", p.Arquivo("lidas.txt"), "012345678901");
        Assert.Equal(digitais, File.ReadAllLines(p.Arquivo("lidas.txt")));
        Assert.Contains("2 digital(is) enviadas(s).", Log());
    }
}
