/*
 * Runs the InneREPPlus and PrineZo programs end to end against a clock kept as a folder of text
 * files. RelogioInner creates a temporary clock folder holding info.txt and five AFD punch
 * records, and builds a Programa whose environment points INNERREP_DISPOSITIVOS at that folder's
 * root. Each test writes input files, runs the program with command-line switches, then checks
 * what the clock folder, the program's own files or its log now hold. Window tests start the
 * program, drive it by window title and screen coordinates, and wait for it to exit before reading
 * results. Both classes are in the "Janelas" xUnit collection, so their tests run one at a time
 * rather than in parallel.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

/// <summary>A clock of the Sdk_Inner_Rep stand-in: its folder, with the tester's info and punch records.</summary>
sealed class RelogioInner
{
    /// <summary>
    /// The programs are given this root, not Pasta; the clock's files sit one folder below it, in
    /// the folder named by nome.
    /// </summary>
    public readonly string Raiz = Suplente.PastaTemp();
    public readonly string Pasta;
    public const string Serial = "00004003650012345";

    public RelogioInner(string nome = "127.0.0.1")
    {
        Pasta = Path.Combine(Raiz, nome);
        Directory.CreateDirectory(Pasta);
        File.WriteAllLines(Path.Combine(Pasta, "info.txt"), new[] { "serial=" + Serial, "impressora1=1", "impressora2=0", "firmware=1.2.3", "modelo_bio=Suprema", "status=Normal", "papel=6" });
        // Each line is a 9-digit NSR, a 1-digit record type, a ddMMyyyy date, an HHmm time and,
        // for type 3, a 12-digit PIS. For example, the second line is NSR 2, type 3, 13/12/2026
        // 08:15, PIS 012345678901. The collection tests expect only NSR 2, 3 and 5, which are the
        // type 3 lines.
        File.WriteAllLines(Path.Combine(Pasta, "afd.txt"), new[] { "0000000011131220260700000000000000", "0000000023131220260815012345678901",
            "0000000033131220260816012345678902", "0000000044131220260900", "0000000053131220261200012345678901" });
    }

    /// <summary>
    /// A missing file reads as an empty array, so Assert.Empty also passes for a file the program
    /// never created.
    /// </summary>
    public string[] Linhas(string nome) => File.Exists(Path.Combine(Pasta, nome)) ? File.ReadAllLines(Path.Combine(Pasta, nome)) : new string[0];

    public void Escrever(string nome, params string[] linhas) => File.WriteAllLines(Path.Combine(Pasta, nome), linhas);

    public Programa Programa(string projeto, string exe)
    {
        var p = new Programa(projeto, exe);
        // Only the child program's environment gets the root here; a test that builds the SDK
        // in-process must set the variable itself.
        p.Ambiente["INNERREP_DISPOSITIVOS"] = Raiz;
        return p;
    }

    /// <summary>
    /// The /bio window: receive from the clock, save the grid to bio.xml in the program's folder,
    /// then cancel a load and a second save (which leave the file as it is), close.
    /// </summary>
    public static string ReceberESalvar(Programa p, params string[] args)
    {
        using (var proc = p.Iniciar(args))
        {
            global::Programa.Clicar("^Gerenciamento Biom.*trico$", 124, 25);        // Receber do Equipamento
            global::Programa.Clicar("^Gerenciamento Biom.*trico$", 557, 25);        // Salvar em arquivo
            global::Programa.Digitar("^Salvar arquivo de templates", "bio.xml");
            global::Programa.Teclar("^Salvar arquivo de templates", "Return");
            Thread(2000);
            global::Programa.Teclar(null, "Return");                                  // the "saved" message
            // The saved XML is read before the file is blanked so the caller can check its
            // content.
            string xml = File.ReadAllText(p.Arquivo("bio.xml"));
            // Blanking the file lets the final assertion prove that the cancelled load and the
            // cancelled second save did not rewrite it.
            File.WriteAllText(p.Arquivo("bio.xml"), "");
            global::Programa.Clicar("^Gerenciamento Biom.*trico$", 294, 25);        // Carregar do Arquivo
            global::Programa.Teclar("^Carregar arquivo de templates", "Escape");
            global::Programa.Clicar("^Gerenciamento Biom.*trico$", 557, 25);        // Salvar em arquivo
            global::Programa.Teclar("^Salvar arquivo de templates", "Escape");
            Thread(2000);
            global::Programa.Teclar("^Gerenciamento Biom.*trico$", "alt+F4");
            Assert.True(proc.WaitForExit(60000));
            Assert.Equal("", File.ReadAllText(p.Arquivo("bio.xml")));
            return xml;
        }
    }

    /// <summary>
    /// Fixed pauses give the window time to finish receiving or saving before the next keystroke
    /// arrives.
    /// </summary>
    static void Thread(int ms) => System.Threading.Thread.Sleep(ms);
}

[Collection("Janelas")]
public class InneREPPlusTests
{
    readonly RelogioInner r = new RelogioInner();
    readonly Programa p;
    /// <summary>
    /// The /nfr value must equal the clock's serial; Numero_de_fabricacao_diferente_nao_coleta
    /// shows that a different value stops collection.
    /// </summary>
    static readonly string[] Conexao = { "/ip", "127.0.0.1", "/chave", "0000000000000000", "/cpf", "12345678901", "/nfr", RelogioInner.Serial };

    public InneREPPlusTests()
    {
        p = r.Programa("InneREPPlus", "InneREPPlus.exe");
        Directory.CreateDirectory(p.Arquivo("dados"));
        // The employer and employee files are written in Programa.Latin1 because of the accented
        // names, which later come back correct when the clock files are read as ordinary text.
        File.WriteAllLines(p.Arquivo("dados/Empregador.top"), new[] { "1;12345678000199;123456789012;Empresa Ação Ltda;Rua das Flores, 10" }, Programa.Latin1);
        File.WriteAllLines(p.Arquivo("dados/Empregados.top"), new[] { "José da Silva Sauro Junior;012345678901;123;S;12;N;;i", "Maria;012345678902;124;N;4321;S;;i",
            "Pedro;012345678903;125;N;1111;S;;e", "Curto;012345678904;126;N;1111;N;x" }, Programa.Latin1);
        File.WriteAllLines(p.Arquivo("dados/Config.top"), new[] { "1234;;", "01/11/2026;20/02/2027", "0;4;7" });
        // Each line holds a badge, a PIS and two templates. Badge 125's PIS does not match
        // Pedro's, and its "!!!" template is not Base64.
        File.WriteAllLines(p.Arquivo("dados/funcionarios.dig"), new[] { "123;012345678901;QUJDRA==;RUZHSA==", "124;012345678902;SUpLTA==;", "125;012345678909;!!!;" });
    }

    /// <summary>
    /// Every run starts with the shared connection switches, and the switches given here are
    /// appended after them.
    /// </summary>
    int Rodar(params string[] args) => p.Rodar(Conexao.Concat(args).ToArray());
    string Log() => p.Log("IxverenInnnerREP_");

    [Fact]
    public void Funcionarios_substituem_a_lista_e_digitais_seguem()
    {
        // An employee already on the clock shows that /func replaces the whole list rather than
        // adding to it.
        r.Escrever("empregados.txt", "099999999999;Antigo;9;;9;Antigo;0000;N;");
        Rodar("/func", p.Arquivo("dados"), "/modbio", "0", "2");
        // Only the "i" rows with enough fields arrive, so Pedro ("e") and Curto are absent. The
        // short name is cut to 16 characters without accents, or padded to 16 with spaces, and a
        // password of "12" becomes "0012".
        Assert.Equal(new[] { "012345678901;José da Silva Sauro Junior;123;;123;Jose da Silva Sa;0012;N;", "012345678902;Maria;124;;124;Maria           ;4321;S;" },
            r.Linhas("empregados.txt"));
        // Maria's empty second template is filled with her first template.
        Assert.Equal(new[] { "012345678901;QUJDRA==;RUZHSA==", "012345678902;SUpLTA==;SUpLTA==" }, r.Linhas("biometria.txt"));
        // Badge 125 fails on its template, while the other badges are still processed.
        Assert.Contains("Erro Crachá: 125 Erro no tamanho da string do template.", Log());
        Assert.Contains("Crachá: 124 Processado com sucesso!", Log());
    }

    [Fact]
    public void Empregador_configuracoes_e_formato_de_cartao()
    {
        Rodar("/emp", p.Arquivo("dados"));
        Assert.Equal(new[] { "1;12345678000199;123456789012;Empresa Ação Ltda;Rua das Flores, 10" }, r.Linhas("empregador.txt"));
        Rodar("/config", p.Arquivo("dados"));
        string[] c = r.Linhas("config.txt");
        Assert.Contains("senha_coacao=1234", c);
        Assert.Contains("inicio_horario_verao=01/11/2026 00:00", c);
        // The fixed-width date gains a 00:00 time when written to config.txt.
        Assert.Contains("formato_proximidade=01 02 03 04 05 06 07 08 09 10 11 12 13 14 15 16", c);
        // A later /cart run changes config.txt again and adds formato_barras and digitos_fixos. A
        // first field of 3 is accepted, while 9 in the run below is rejected and logged.
        Rodar("/cart", "3;2;5");
        c = r.Linhas("config.txt");
        Assert.Contains("formato_barras=01 02 03 04 05 06 07 08 09 10 11 12 13 14 15 16 01", c);
        Assert.Contains("digitos_fixos=2", c);
        Rodar("/cart", "9;2;5");
        Assert.Contains("Erro nas configurações informadas", Log());
    }

    [Fact]
    public void Coleta_AFD_relogio_e_exclusao_de_todos()
    {
        // "/afd 2" keeps only type 3 records from NSR 2 onward, so NSR 1 (type 1) and NSR 4 (type
        // 4) are dropped.
        Rodar("/afd", "2");
        Assert.Equal(new[] { "0000000023131220260815012345678901", "0000000033131220260816012345678902", "0000000053131220261200012345678901" },
            File.ReadAllLines(p.Arquivo("AFD.txt")));
        Rodar("/data");
        // /data writes the clock time, which must parse and lie within two minutes of now.
        Assert.True((DateTime.Now - DateTime.Parse(r.Linhas("relogio.txt")[0])).TotalMinutes < 2);
        r.Escrever("empregados.txt", "012345678901;Ana;1;;1;Ana;0000;N;");
        // /delfunc leaves empregados.txt present but empty, so Linhas returns no lines.
        Rodar("/delfunc");
        Assert.Empty(r.Linhas("empregados.txt"));
    }

    [Fact]
    public void Numero_de_fabricacao_diferente_nao_coleta()
    {
        // The full switch list is spelled out here so that /nfr can carry a serial the clock does
        // not have.
        p.Rodar("/ip", "127.0.0.1", "/chave", "0000000000000000", "/cpf", "12345678901", "/nfr", "999", "/afd", "1");
        // ReadAllLines throws if the file is missing, so this assertion checks that AFD.txt is
        // created and stays empty.
        Assert.Empty(File.ReadAllLines(p.Arquivo("AFD.txt")));
        Assert.Contains("O número de Fabrição informado não confere com o do REP.", Log());
    }

    [Fact]
    public void Janela_de_dados_do_REP_mostra_o_relogio()
    {
        // The employer is sent first so the data window has a company name, CNPJ and address to
        // show.
        Rodar("/emp", p.Arquivo("dados"));
        using (var proc = p.Iniciar(Conexao.Concat(new[] { "/info" }).ToArray()))
        {
            // Closing the /info window only proves that it opens under the title "Dados do REP".
            // The label checks run in this process, below.
            Programa.Teclar("^Dados do REP$", "alt+F4");
            Assert.True(proc.WaitForExit(60000));
        }
        // The environment variable is set on the test process so the SDK object built next finds
        // the same clock folder.
        Environment.SetEnvironmentVariable("INNERREP_DISPOSITIVOS", r.Raiz);
        var sdk = new Sdk_Inner_Rep.InnerRepPlusSDK();
        sdk.DefinirParametrosComunicacao("12345678901", "127.0.0.1", "0000000000000000");
        using (Form f = new InneREPPlus.frmDadosREP(sdk))
        {
            // The labels are private fields read by reflection. GetField returns null for a
            // renamed field, which makes GetValue throw.
            string Rotulo(string nome) => ((Label)typeof(InneREPPlus.frmDadosREP).GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)).Text;
            Assert.Equal("Empresa Ação Ltda", Rotulo("lbrazao"));
            Assert.Equal("12345678000199", Rotulo("lbcnpj"));
            Assert.Equal("Rua das Flores, 10", Rotulo("lbendereco"));
            Assert.Equal("Impressora com papel nível 3", Rotulo("lbimpressora"));
            Assert.Equal(RelogioInner.Serial, Rotulo("lblNumSerie"));
            Assert.Equal("Suprema", Rotulo("lblModeloBiometrico"));
        }
    }

    [Fact]
    public void Gerenciador_biometrico_recebe_e_salva_e_getdig_grava_Digitais()
    {
        // The clock's biometric records are keyed by PIS here; the second record has no second
        // template.
        r.Escrever("biometria.txt", "012345678901;QUJDRA==;RUZHSA==", "012345678902;SUpLTA==;");
        string xml = RelogioInner.ReceberESalvar(p, Conexao.Concat(new[] { "/bio" }).ToArray());
        Assert.Contains("<PIS>012345678901</PIS>", xml);
        Assert.Contains("<Template2>RUZHSA==</Template2>", xml);
        Assert.Contains("<Template>SUpLTA==</Template>", xml);
        Rodar("/getdig");
        // /getdig writes every record with a trailing separator and leaves the empty second
        // template empty, unlike /func, which copies the first template into it.
        Assert.Equal(new[] { "012345678901;QUJDRA==;RUZHSA==;", "012345678902;SUpLTA==;;" }, File.ReadAllLines(p.Arquivo("Digitais.dig")));
    }

    [Fact]
    public void USB_gera_os_arquivos_RB1_na_pasta_escolhida()
    {
        // "/ip USB" writes files to a chosen folder instead of contacting the clock folder.
        using (var proc = p.Iniciar("/ip", "USB", "/nfr", RelogioInner.Serial, "/cpf", "12345678901", "/config", p.Arquivo("dados"), "/modbio", "1", "2"))
        {
            Programa.EscolherPasta(false);
            // Polls up to 60 times at 500 ms, about 30 seconds, until the biometric file, which
            // the checks below read last, appears.
            for (int i = 0; i < 60 && !File.Exists(p.Arquivo("BASE_IMPORTA_BIO_N2_01_REP_" + RelogioInner.Serial + ".RB1")); i++)
                System.Threading.Thread.Sleep(500);
            Programa.Teclar("Inner REP Plus 1.0.00$", "alt+F4");   // USB mode does not close by itself
            Assert.True(proc.WaitForExit(60000));
        }
        string Rb1(string tipo) => File.ReadAllText(p.Arquivo("BASE_IMPORTA_" + tipo + "_REP_" + RelogioInner.Serial + ".RB1"));
        Assert.Contains("012345678902;Maria;124;", Rb1("EMPREGADOS"));
        Assert.Contains("12345678000199", Rb1("EMPRESA"));
        Assert.Contains("inicio_horario_verao=01/11/2026 00:00", Rb1("CONFIG"));
        Assert.Contains("012345678901;QUJDRA==;RUZHSA==", Rb1("BIO_N2_01"));
        // USB mode sends nothing to the clock folder, so empregados.txt stays empty.
        Assert.Empty(r.Linhas("empregados.txt"));
    }

    [Fact]
    public void REP_conecta_na_porta_local()
    {
        // The free port names a second clock folder, REP_<port>, under a new root that only this
        // run uses.
        int porta = Suplente.PortaLivre();
        var rep = new RelogioInner("REP_" + porta);
        File.Copy(Path.Combine(r.Pasta, "info.txt"), Path.Combine(rep.Pasta, "info.txt"), true);
        p.Ambiente["INNERREP_DISPOSITIVOS"] = rep.Raiz;
        // "/ip REP" is paired with /porta and /tempo, and the single relogio.txt line shows the
        // program reached the clock named by that port.
        p.Rodar("/ip", "REP", "/porta", porta.ToString(), "/tempo", "3", "/chave", "0000000000000000", "/cpf", "12345678901", "/data");
        Assert.Single(rep.Linhas("relogio.txt"));
    }
}

[Collection("Janelas")]
public class PrineZoTests
{
    readonly RelogioInner r = new RelogioInner();
    readonly Programa p;

    public PrineZoTests()
    {
        p = r.Programa("PrineZo", "PrineZo.exe");
        Directory.CreateDirectory(p.Arquivo("dados"));
        // The employer line has an extra last field, which does not reach empregador.txt.
        File.WriteAllLines(p.Arquivo("dados/Empregador.top"), new[] { "1;12345678000199;123456789012;Empresa Ação Ltda;12345678901" });
        File.WriteAllLines(p.Arquivo("dados/Config.top"), new[] { "1234;5678;2" });
        // Curto has only two fields, and Pedro's PIS has two digits.
        File.WriteAllLines(p.Arquivo("dados/Empregados.top"), new[] { "José da Silva Sauro Junior;012345678901;123;S;0101;N", "Maria;012345678902;124;N;01;S", "Curto;1", "Pedro;12;125;N;0000;N" });
    }

    string Log() => p.Log("IxverenInnnerREP_");

    [Fact]
    public void Dados_empregador_configuracao_e_empregados_juntos()
    {
        p.Rodar("/desc", "Teste", "/ip", "127.0.0.1", "/chave", "", "/dados", p.Arquivo("dados"));
        Assert.Equal(new[] { "1;12345678000199;123456789012;Empresa Ação Ltda;" }, r.Linhas("empregador.txt"));
        Assert.Contains("permissoes_menu=00 00 00 00 00 00 00 00 00 00 00 12 13 14 15 16", r.Linhas("config.txt"));
        // José's name is cut to 16 characters but keeps its accent. Maria's password "01" arrives
        // as 1111. The two S/N flags come out in reverse input order: "S…N" becomes "N;S".
        Assert.Equal(new[] { "012345678901;José da Silva Sauro Junior;123;;0101;José da Silva Sa;;N;S", "012345678902;Maria;124;;1111;Maria           ;;S;N" },
            r.Linhas("empregados.txt"));
        Assert.Contains("Pedro;12;125;N;0000;N Erro no PIS", Log());
        Assert.Contains("Dados atualizados com sucesso!", Log());
    }

    [Fact]
    public void Coleta_relogio_e_papel_na_ordem_da_linha_de_comando()
    {
        // Three switches in one run: "/afd 3" keeps type 3 records from NSR 3 (NSR 3 and 5), /data
        // sets the clock, and /papel logs each printer.
        p.Rodar("/ip", "127.0.0.1", "/chave", "", "/nfr", RelogioInner.Serial, "/afd", "3", "/data", "/papel");
        Assert.Equal(new[] { "0000000033131220260816012345678902", "0000000053131220261200012345678901" }, File.ReadAllLines(p.Arquivo("AFD.txt")));
        Assert.Single(r.Linhas("relogio.txt"));
        // impressora1=1 in info.txt gives "Com papel", and impressora2=0 gives "Sem papel".
        Assert.Contains("Impressora 1: Com papel", Log());
        Assert.Contains("Impressora 2: Sem papel", Log());
        p.Rodar("/ip", "127.0.0.1", "/chave", "", "/nfr", "999", "/afd", "1");
        Assert.Empty(File.ReadAllLines(p.Arquivo("AFD.txt")));
    }

    [Fact]
    public void Chave_errada_nao_fala_com_o_relogio()
    {
        // Appending a chave line to the clock's info makes the run with /chave "" fail, so nothing
        // reaches relogio.txt.
        File.AppendAllLines(Path.Combine(r.Pasta, "info.txt"), new[] { "chave=1234567890123456" });
        p.Rodar("/ip", "127.0.0.1", "/chave", "", "/data", "/papel");
        Assert.Empty(r.Linhas("relogio.txt"));
        Assert.Contains("Erro de comunicação", Log());
    }

    [Fact]
    public void Gerenciador_biometrico_recebe_os_templates_do_relogio()
    {
        r.Escrever("biometria.txt", "123;QUJDRA==;RUZHSA==", "124;SUpLTA==;");
        string xml = RelogioInner.ReceberESalvar(p, "/ip", "127.0.0.1", "/chave", "", "/bio");
        // Here the records are keyed by card number, padded to 16 digits. _x0020_ is the XML
        // escape for a space in an element name.
        Assert.Contains("<Cartão>0000000000000123</Cartão>", xml);
        Assert.Contains("<Template_x0020_2>RUZHSA==</Template_x0020_2>", xml);
        Assert.Contains("<Template_x0020_1>SUpLTA==</Template_x0020_1>", xml);
    }

    [Fact]
    public void Gerenciador_biometrico_exclui_do_relogio_e_envia_de_volta()
    {
        // 9,999,999,999 is above Int32.MaxValue, 2,147,483,647.
        r.Escrever("biometria.txt", "9999999999;QUJDRA==;RUZHSA==");   // a card number past Int32
        string[] excluido;
        using (var proc = p.Iniciar("/ip", "127.0.0.1", "/chave", "", "/bio"))
        {
            Programa.Clicar("^Gerenciamento Biom.*trico$", 124, 25);        // Receber do Equipamento
            Programa.Clicar("^Gerenciamento Biom.*trico$", 876, 68);        // Marcar Todos
            Programa.Clicar("^Gerenciamento Biom.*trico$", 341, 61);        // Excluir do Equipamento
            System.Threading.Thread.Sleep(2000);
            // The clock's records are captured between the delete and the send: they must be empty
            // here, and then match the original line once sent back, so the large card number
            // survives the round trip.
            excluido = r.Linhas("biometria.txt");
            Programa.Clicar("^Gerenciamento Biom.*trico$", 774, 25);        // Enviar para o Equipamento
            System.Threading.Thread.Sleep(3000);
            Programa.Teclar("^Gerenciamento Biom.*trico$", "alt+F4");
            Assert.True(proc.WaitForExit(60000));
        }
        Assert.Empty(excluido);
        Assert.Equal(new[] { "9999999999;QUJDRA==;RUZHSA==" }, r.Linhas("biometria.txt"));
    }
}
