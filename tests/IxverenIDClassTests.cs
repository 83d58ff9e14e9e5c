using System;
using System.IO;
using System.Linq;
using Xunit;

[Collection("Janelas")]
public class IxverenIDClassTests
{
    readonly DispositivoCid d = new DispositivoCid();
    readonly Programa p;

    public IxverenIDClassTests() { p = d.Programa("ixverenIDClass", "ixverenIDClass.exe"); }

    int Rodar(params string[] args) => p.Rodar(new[] { "N", "127.0.0.1", "1818", "0" }.Concat(args).ToArray());

    [Fact]
    public void Data_hora_e_horario_de_verao()
    {
        Rodar("ENVDATAHORA", "01/11/2026", "20/02/2027");
        // Daylight-saving dates arrive as yyyy-MM-dd, and a single "0" disables them.
        Assert.Equal("2026-11-01;2027-02-20", d.Linhas("hverao.txt")[0]);
        Assert.True((DateTime.Now - DateTime.Parse(d.Linhas("relogio.txt")[0])).TotalMinutes < 2);
        Rodar("ENVDATAHORA", "0");
        Assert.Equal("desabilitado", d.Linhas("hverao.txt")[0]);
    }

    [Fact]
    public void Empregador()
    {
        p.Escrever("emp.txt", "12345678000199;Empresa Nova;987654321098;Rua B, 2");
        Rodar("ENVEMPREGADOR", p.Arquivo("emp.txt"));
        // Input order is CNPJ, name, CEI, address; the device line has a 1 after the CNPJ and a
        // trailing separator.
        Assert.Equal(new[] { "12345678000199;1;987654321098;Empresa Nova;Rua B, 2;" }, d.Linhas("empregador.txt"));
    }

    [Fact]
    public void Funcionarios_sem_quebra_na_ultima_linha()
    {
        // The last line has no line break and still arrives.
        File.WriteAllText(p.Arquivo("func.txt"), "I;012345678901;Ana;321;4441;S;111;S\r\nI;012345678902;Bia;322;4442;N;222;N\r\nI;012345678903;Caio;323;4443;N;333;S", Programa.Latin1);
        Rodar("ENVFUNCIONARIO", p.Arquivo("func.txt"));
        // The PIS loses its leading zero. When the last flag is N, as for Bia, the third field is
        // 0 and the fifth is empty; the sixth field's S gives the final 1.
        Assert.Equal(new[] { "12345678901;Ana;321;321;111;4441;1;", "12345678902;Bia;0;322;;4442;0;", "12345678903;Caio;323;323;333;4443;0;" }, d.Linhas("usuarios.txt"));
        File.WriteAllText(p.Arquivo("del.txt"), "E;012345678902;Bia\n");   // LF only
        Rodar("ENVFUNCIONARIO", p.Arquivo("del.txt"));
        Assert.Equal(2, d.Linhas("usuarios.txt").Length);
    }

    [Fact]
    public void Coleta_so_marcacoes_tipo_3()
    {
        // Only type 3 records from NSR 3 are kept, and they overwrite the file passed in.
        Rodar("GETAFD", p.Arquivo("afd.txt"), "3");
        Assert.Equal(new[] { "0000000033131220260816012345678902", "0000000053131220261200012345678901" }, File.ReadAllLines(p.Arquivo("afd.txt")));
    }

    [Fact]
    public void Digitais_restore_backup_e_apaga_usuarios()
    {
        d.Escrever("usuarios.txt", "12345678901;Ana;1;;;0;0;", "12345678903;Caio;3;;;0;0;");
        File.WriteAllText(p.Arquivo("dig.txt"), "12345678901;QUJDRA==\r\n12345678901;RUZHSA==\r\n12345678903;SUpLTA==", Programa.Latin1);
        Rodar("RESTOREDIG", p.Arquivo("dig.txt"));
        Assert.Equal(new[] { "12345678901;QUJDRA==", "12345678901;RUZHSA==", "12345678903;SUpLTA==" }, d.Linhas("templates.txt"));
        Rodar("BACKUPDIG", p.Arquivo("bk.txt"));
        Assert.Equal(d.Linhas("templates.txt"), File.ReadAllLines(p.Arquivo("bk.txt")));
        Rodar("DELFUNC");
        Assert.Empty(d.Linhas("usuarios.txt"));
        Assert.Empty(d.Linhas("templates.txt"));
    }

    [Fact]
    public void Comando_desconhecido_e_login_errado_nao_mudam_o_equipamento()
    {
        d.Escrever("usuarios.txt", "12345678901;Ana;1;;;0;0;");
        Assert.Equal(0, Rodar("XPTO"));
        // Neither the unknown command nor the wrong login returns a nonzero exit code, so the
        // checks below on the device files are what prove nothing changed.
        Assert.Equal(0, Rodar("DELFUNC", "/idclass", "/login", "admin", "/pass", "errada"));
        Assert.Single(d.Linhas("usuarios.txt"));
        Assert.Equal(new[] { "info.txt", "afd.txt", "usuarios.txt" }.OrderBy(x => x), Directory.GetFiles(d.Pasta).Select(Path.GetFileName).OrderBy(x => x));
    }

    [Fact]
    public void Cartao_de_memoria_e_programa_sem_parametros()
    {
        p.Escrever("func.txt", "W;012345678901;Ana;321;4441;S;111;S", "W;012345678902;Bia;322;4442;N;222;N");
        // "U" writes to a chosen folder: usuarios.dat holds the W rows.
        using (var proc = p.Iniciar("U", "0", "0", "0", "ENVFUNCIONARIO", p.Arquivo("func.txt")))
        {
            Programa.EscolherPasta(true);
            Assert.True(proc.WaitForExit(60000));
        }
        using (var u = new BinaryReader(File.OpenRead(p.Arquivo("usuarios.dat"))))
            Assert.Equal(new[] { "Ana", "Bia" }, Controlid.RepCidUsbUserManagement.LerDados(u, null).Select(x => x.Nome));
        // No Digitais.dig exists in the program folder here, and no digitais.dat is written.
        Assert.False(File.Exists(p.Arquivo("digitais.dat")));

        using (var proc = p.Iniciar("sozinho"))
        {
            // With one argument the program shows an error dialog, which must be dismissed before
            // it exits.
            Programa.Teclar("^Erro$", "Return");
            Assert.True(proc.WaitForExit(30000));
        }
    }
}
