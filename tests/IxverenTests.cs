/*
 * Runs Ixveren against a device kept as a folder named <ip>_<port> under a temporary root, passed
 * to the program through CONTROLID_DISPOSITIVOS. DispositivoCid seeds the folder with a serial,
 * paper-roll sizes and five AFD records. Each test writes input files to the program's folder,
 * runs a command with network mode, address, port and a trailing "0", then compares the device
 * files and the log. Memory-card tests drive a folder dialog and read the binary output with
 * RepCidUsbUserManagement.LerDados.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

/// <summary>A device of the Controlid stand-in: its folder, with the tester's info and punch records.</summary>
sealed class DispositivoCid
{
    public readonly string Raiz = Suplente.PastaTemp();
    public readonly string Pasta;

    public DispositivoCid(int porta = 1818)
    {
        // The port is part of the folder name, so a command to another port, such as 1919, finds
        // no device.
        Pasta = Path.Combine(Raiz, "127.0.0.1_" + porta);
        Directory.CreateDirectory(Pasta);
        // restante_bobina=1234 is reported in Status.txt as "123,40 metros".
        File.WriteAllLines(Path.Combine(Pasta, "info.txt"), new[] { "serial=00014003750012345", "tamanho_bobina=3000", "restante_bobina=1234" });
        File.WriteAllLines(Path.Combine(Pasta, "afd.txt"), new[] { "0000000011131220260700000000000000", "0000000023131220260815012345678901",
            "0000000033131220260816012345678902", "0000000044131220260900", "0000000053131220261200012345678901" });
    }

    public string[] Linhas(string nome) => File.Exists(Path.Combine(Pasta, nome)) ? File.ReadAllLines(Path.Combine(Pasta, nome)) : new string[0];

    public void Escrever(string nome, params string[] linhas) => File.WriteAllLines(Path.Combine(Pasta, nome), linhas);

    public Programa Programa(string projeto, string exe)
    {
        var p = new Programa(projeto, exe);
        p.Ambiente["CONTROLID_DISPOSITIVOS"] = Raiz;
        return p;
    }
}

[Collection("Janelas")]
public class IxverenTests
{
    readonly DispositivoCid d = new DispositivoCid();
    readonly Programa p;

    public IxverenTests() { p = d.Programa("Ixveren", "Ixveren.exe"); }

    string Log() => p.Log("IxverenControlID_");

    /// <summary>
    /// Maria's RFID field is empty; the last S/N flag decides whether the code and the seventh
    /// field are kept.
    /// </summary>
    static readonly string[] Funcionarios = { "I;012345678901;José da Silva;123;5551;S;999;S", "I;012345678902;Maria;124;;N;888;N", "I;012345678903;Pedro;125;7777;N;777;S" };

    [Fact]
    public void Status_e_coleta_de_AFD_a_partir_do_NSR()
    {
        Assert.Equal(0, p.Rodar("N", "127.0.0.1", "1818", "0", "GETAFD", p.Arquivo("afd.txt"), "2", "/desc", "Teste"));
        Assert.Equal(new[] { "0000000023131220260815012345678901", "0000000033131220260816012345678902", "0000000053131220261200012345678901" },
            File.ReadAllLines(p.Arquivo("afd.txt")));
        // The five AFD lines give "Registros:5", and the device has no usuarios.txt, hence 0
        // employees. The file is read as Latin1 because of "Funcionários".
        Assert.Equal(new[] { "Registros:5", "Bobina:123,40 metros", "Funcionários:0" }, File.ReadAllLines(p.Arquivo("REP/Status.txt"), Programa.Latin1));
        // The count of 3 matches the three type 3 records from NSR 2.
        Assert.Contains("Foram coletados 3 registros", Log());
    }

    [Fact]
    public void Data_hora_e_horario_de_verao()
    {
        p.Rodar("N", "127.0.0.1", "1818", "0", "ENVDATAHORA", "01/11/2026", "20/02/2027");
        Assert.True((DateTime.Now - DateTime.Parse(d.Linhas("relogio.txt")[0])).TotalMinutes < 2);
        Assert.Equal("2026-11-01;2027-02-20", d.Linhas("hverao.txt")[0]);
        p.Rodar("N", "127.0.0.1", "1818", "0", "ENVDATAHORA", "0");
        Assert.Equal("desabilitado", d.Linhas("hverao.txt")[0]);
    }

    [Fact]
    public void Empregador_da_primeira_linha()
    {
        p.Escrever("emp.txt", "12345678000199;123456789012;Empresa Ação Ltda;Rua A, 1;X1", "99999999999999;0;Outra;Rua;X");
        p.Rodar("N", "127.0.0.1", "1818", "0", "ENVEMPREGADOR", p.Arquivo("emp.txt"));
        // Only the first line is sent, and its extra last field "X1" is dropped.
        Assert.Equal(new[] { "12345678000199;1;123456789012;Empresa Ação Ltda;Rua A, 1;" }, d.Linhas("empregador.txt"));
        Assert.Contains("Empregador atualizado com sucesso!", Log());
    }

    [Fact]
    public void Funcionarios_incluidos_excluidos_e_digitais_restauradas()
    {
        p.Escrever("func.txt", Funcionarios);
        // Digitais.dig in the program folder is read during ENVFUNCIONARIO, and its templates
        // reach templates.txt.
        p.Escrever("Digitais.dig", "12345678901;QUJDRA==", "12345678902;RUZHSA==");
        p.Rodar("N", "127.0.0.1", "1818", "0", "ENVFUNCIONARIO", p.Arquivo("func.txt"));
        // Maria still gets added despite the invalid RFID: her last flag is N, so the code becomes
        // 0, the seventh field becomes empty, and the RFID becomes 0.
        Assert.Equal(new[] { "12345678901;José da Silva;123;999;123;5551;1;", "12345678902;Maria;0;;124;0;0;", "12345678903;Pedro;125;777;125;7777;0;" },
            d.Linhas("usuarios.txt"));
        Assert.Equal(new[] { "12345678901;QUJDRA==", "12345678902;RUZHSA==" }, d.Linhas("templates.txt"));
        Assert.Contains("colaborador Maria código RFID inválido.", Log());

        // The second row names a PIS the device does not have, so it is logged while Pedro's row
        // still deletes him.
        File.WriteAllText(p.Arquivo("del.txt"), "E;012345678903;Pedro\nE;099999999999;Ninguém\n", Programa.Latin1);   // LF only
        p.Rodar("N", "127.0.0.1", "1818", "0", "ENVFUNCIONARIO", p.Arquivo("del.txt"));
        Assert.Equal(2, d.Linhas("usuarios.txt").Length);
        Assert.Contains("Erro ao excluir colaborador 099999999999", Log());

        // An X in the PIS makes the whole update fail and get logged.
        p.Escrever("ruim.txt", "I;01234567890X;Errado;1;1;N;1;N");
        p.Rodar("N", "127.0.0.1", "1818", "0", "ENVFUNCIONARIO", p.Arquivo("ruim.txt"));
        Assert.Contains("Erro ao atualizar dados dos Funcionários", Log());
    }

    [Fact]
    public void Digitais_backup_recebimento_e_restore()
    {
        d.Escrever("usuarios.txt", "12345678901;Ana;1;;;0;0;", "12345678902;Bia;2;;;0;0;");
        // PIS 555 is not a user, so its template is logged and skipped.
        p.Escrever("dig.txt", "12345678901;QUJDRA==", "12345678901;RUZHSA==", "12345678902;SUpLTA==", "555;QUJD");
        p.Rodar("N", "127.0.0.1", "1818", "0", "RESTOREDIG", p.Arquivo("dig.txt"));
        Assert.Equal(new[] { "12345678901;QUJDRA==", "12345678901;RUZHSA==", "12345678902;SUpLTA==" }, d.Linhas("templates.txt"));
        Assert.Contains("Erro ao enviar digital para o colaborador 555", Log());

        p.Rodar("N", "127.0.0.1", "1818", "0", "BACKUPDIG", p.Arquivo("bk.txt"));
        Assert.Equal(d.Linhas("templates.txt"), File.ReadAllLines(p.Arquivo("bk.txt")));
        // RECEBEDIG writes the device's templates to Digitais.dig in the program folder.
        p.Rodar("N", "127.0.0.1", "1818", "0", "RECEBEDIG");
        Assert.Equal(d.Linhas("templates.txt"), File.ReadAllLines(p.Arquivo("Digitais.dig")));
    }

    [Fact]
    public void Apaga_todos_os_usuarios_e_NF_diferente_nao_envia_nada()
    {
        d.Escrever("usuarios.txt", "12345678901;Ana;1;;;0;0;", "12345678902;Bia;2;;;0;0;");
        // A /nf serial that differs from the device's serial deletes no one, and the log shows the
        // number given.
        p.Rodar("N", "127.0.0.1", "1818", "0", "DELFUNC", "/nf", "00014003750099999");
        Assert.Equal(2, d.Linhas("usuarios.txt").Length);
        Assert.Contains("Número informado: 00014003750099999", Log());
        // The matching serial deletes everyone, and the run still exits with 0.
        Assert.Equal(0, p.Rodar("N", "127.0.0.1", "1818", "0", "DELFUNC", "/nf", "00014003750012345", "/silient"));
        Assert.Empty(d.Linhas("usuarios.txt"));
        Assert.Contains("Exclusão de funcionários concluída.", Log());
    }

    [Fact]
    public void Faces_restore_backup_e_remocao()
    {
        d.Escrever("usuarios.txt", "12345678901;Ana;1;;;0;0;", "12345678902;Bia;2;;;0;0;");
        // The third row's PIS 777 is not a user, leaving two stored faces.
        p.Escrever("faces.txt", "12345678901;Ana;01/12/2026;QUJDRA==", "12345678902;Bia;02/12/2026;RUZHSA==", "777;X;02/12/2026;RUZHSA==");
        p.Rodar("N", "127.0.0.1", "1818", "0", "RESTOREFACES", p.Arquivo("faces.txt"), "/idclass");
        Assert.Equal(2, d.Linhas("faces.txt").Length);
        Assert.Contains("Colaborador X erro ao enviar face Usuário 777 não cadastrado.", Log());
        p.Rodar("N", "127.0.0.1", "1818", "0", "BACKUPFACES", p.Arquivo("fbk.txt"), "/idclass");
        // The backup keeps only PIS and template, without name or date.
        Assert.Equal(new[] { "12345678901;QUJDRA==", "12345678902;RUZHSA==" }, File.ReadAllLines(p.Arquivo("fbk.txt")));
        p.Rodar("N", "127.0.0.1", "1818", "0", "REMOVEFACESID", "12345678902", "/idclass");
        Assert.Single(d.Linhas("faces.txt"));
        // A second removal of the same face fails and is logged.
        p.Rodar("N", "127.0.0.1", "1818", "0", "REMOVEFACESID", "12345678902", "/idclass");
        Assert.Contains("Falha ao remover face: Usuário 12345678902 sem face cadastrada.", Log());
        p.Rodar("N", "127.0.0.1", "1818", "0", "BACKUPFACESID", p.Arquivo("fbk1.txt"), "12345678901", "/idclass");
        Assert.Equal(new[] { "12345678901;QUJDRA==" }, File.ReadAllLines(p.Arquivo("fbk1.txt")));
    }

    [Fact]
    public void Cartao_de_memoria_grava_usuarios_e_digitais_na_pasta_escolhida_e_cancelar_encerra()
    {
        // The E row is not written: only the two W rows reach usuarios.dat.
        p.Escrever("func.txt", "W;012345678901;José da Silva;123;5551;S;999;S", "W;012345678902;Maria;124;0;N;888;N", "E;012345678903;Pedro;125;7777;N;777;S");
        p.Escrever("Digitais.dig", "12345678901;QUJDRA==");
        using (var proc = p.Iniciar("U", "0", "0", "0", "ENVFUNCIONARIO", p.Arquivo("func.txt")))
        {
            Programa.EscolherPasta(true);
            Assert.True(proc.WaitForExit(60000));
        }
        using (var u = new BinaryReader(File.OpenRead(p.Arquivo("usuarios.dat"))))
        using (var g = new BinaryReader(File.OpenRead(p.Arquivo("digitais.dat"))))
        {
            var lidos = Controlid.RepCidUsbUserManagement.LerDados(u, g);
            Assert.Equal(new[] { "José da Silva", "Maria" }, lidos.Select(x => x.Nome));
            Assert.Equal(new[] { 123u, 0u }, lidos.Select(x => x.Codigo));
            // José's single fingerprint comes back as the decoded bytes of the Base64 template in
            // Digitais.dig.
            Assert.Equal(Convert.FromBase64String("QUJDRA=="), lidos[0].Digitais.Single());
        }
        using (var proc = p.Iniciar("U", "0", "0", "0", "ENVFUNCIONARIO", p.Arquivo("func.txt")))
        {
            // Escape in the folder dialog makes the program exit without writing.
            Programa.Teclar("^Browse For Folder$", "Escape");
            Assert.True(proc.WaitForExit(30000));
        }
    }

    [Fact]
    public void Parametros_de_menos_e_equipamento_que_nao_responde()
    {
        // Too few arguments return 0, and the log must not contain "Index", which would point to
        // an out-of-range argument read. No Status.txt is written.
        Assert.Equal(0, p.Rodar("N", "127.0.0.1", "1818"));
        Assert.DoesNotContain("Index", Log());
        Assert.False(File.Exists(p.Arquivo("REP/Status.txt")));
        // No device folder exists for port 1919, so the connection fails and is logged.
        p.Rodar("N", "127.0.0.1", "1919", "0", "DELFUNC");
        Assert.Contains("Erro ao conectar em 127.0.0.1:1919", Log());
    }
}
