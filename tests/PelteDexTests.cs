/*
 * Tests the PelteDex REP library against the PelteDexREP stub process, which keeps its state as
 * text files (afd.txt, empregador.txt, biometrias.txt, config.txt, servicos.log) in a per-test
 * temp folder that the asserts read directly. Each test builds a fresh folder, a seeded 12-punch
 * AFD and a stub on a free port, then calls REP methods and checks both their return values and
 * the stub's files. Ligar can restart the stub with other options mid-test, and Dispose stops it.
 * The last test reaches an internal UDP socket type through reflection.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using PelteDex;
using Xunit;
using G = PelteDex.REP.eParamGetConfig;
using S = PelteDex.REP.eParamSetConfig;

/// PelteDex.REP against stubs/PelteDexREP; its services port is the fixed 10004 the library uses.
[Collection("PelteDex")]
public class PelteDexTests : IDisposable
{
    const string IP = "127.0.0.1";
    /// <summary>
    /// Each test instance gets its own folder and port, so the stub's state files and listener are
    /// never shared between tests.
    /// </summary>
    readonly string pasta = Suplente.PastaTemp();
    readonly int porta = Suplente.PortaLivre();
    readonly REP r = new REP();
    /// <summary>
    /// The running stub process; Ligar replaces it, so it is not readonly.
    /// </summary>
    Suplente rep;

    /// <summary>
    /// Each AFD line is NSR(9), type 3, ddMMyyyy, HHmm and PIS(12); e.g. i=12 gives NSR 000000012,
    /// day 10+11/4=12, hour 8+12%3=8, minute 84%60=24, PIS 012345678900, which the ViaLista test
    /// later reads back.
    /// </summary>
    public PelteDexTests()
    {
        // 12 punches, four a day from 10/12/2025 to 12/12/2025.
        File.WriteAllLines(Path.Combine(pasta, "afd.txt"), Enumerable.Range(1, 12).Select(i =>
            string.Format("{0:D9}3{1}122025{2:D2}{3:D2}{4:D12}", i, 10 + (i - 1) / 4, 8 + i % 3, i * 7 % 60, 12345678900 + i % 3)));
        r.NomeArquivoDeLog = Path.Combine(pasta, "PelteDex.txt");
        Ligar("10004");
    }

    public void Dispose() => rep.Dispose();

    /// <summary>
    /// Disposes the previous stub first so its port is free before the new one binds the same port.
    /// </summary>
    void Ligar(string opcoes)
    {
        rep?.Dispose();
        // Stub arguments are the quoted folder, the port and the option string, which starts with
        // the services port.
        rep = new Suplente("PelteDexREP", "\"" + pasta + "\" " + porta + " " + opcoes);
    }

    /// <summary>
    /// The stub writes Windows-1252 text, so accented names only compare equal when read with
    /// Programa.Latin1.
    /// </summary>
    string[] Estado(string nome) => File.ReadAllLines(Path.Combine(pasta, nome), Programa.Latin1);
    string Arquivo(string nome) => Path.Combine(pasta, nome);

    string Ler(G parametro)
    {
        string v = null;
        // Password 0 is the stub's default; the assert message carries the library's error text
        // when the read fails.
        Assert.True(r.LerConfiguracao(IP, porta, 0, parametro, ref v), r.ErrorException?.Message);
        return v;
    }

    void Ok(bool resultado) => Assert.True(resultado, r.ErrorException?.Message);

    /// <summary>
    /// Errors are matched on the exact message text of ErrorException, not only on the false
    /// result.
    /// </summary>
    void Erro(bool resultado, string mensagem)
    {
        Assert.False(resultado);
        Assert.Equal(mensagem, r.ErrorException.Message);
    }

    [Fact]
    public void Empregador_gravado_lido_de_volta_e_senha_errada()
    {
        // The document is stored without punctuation ("12.345.678/0001-99" becomes 12345678000199)
        // and CNPJ is written as type 1.
        Ok(r.CadastrarEmpregador(IP, porta, 0, REP.eTipoDocumento.CNPJ, "12.345.678/0001-99", "123456789012", "Empresa Ação Ltda", "Rua A, 1"));
        Assert.Equal(new[] { "1;12345678000199;123456789012;Empresa Ação Ltda;Rua A, 1" }, Estado("empregador.txt"));
        Assert.Equal(new[] { "Empresa Ação Ltda", "12345678000199", "123456789012", "Rua A, 1", "1" },
            new[] { G.Empregador, G.Documento, G.CEI, G.Local, G.TipoDocumento }.Select(Ler));
        // The employer record is appended after the 12 seeded punches, as NSR 13 with record type
        // 2.
        Assert.StartsWith("0000000132", Estado("afd.txt").Last());
        Erro(r.CadastrarEmpregador(IP, porta, 99, REP.eTipoDocumento.CPF, "123.456.789-01", "", "Outra", "Rua B"),
            "A senha informada não confere com a senha do REP.");
        // A rejected password appends nothing: the AFD keeps its 13 lines.
        Assert.Equal(13, Estado("afd.txt").Length);
        // The CEI argument is limited to 12 digits; the 13-digit value is refused.
        Erro(r.CadastrarEmpregador(IP, porta, 0, REP.eTipoDocumento.CNPJ, "12.345.678/0001-99", "1234567890123", "Outra", "Rua B"),
            "O número 1234567890123 tem mais de 12 dígitos.");
    }

    [Fact]
    public void Empregados_incluidos_lidos_pelo_cracha_e_excluidos()
    {
        // Punctuation in the PIS is stripped, giving 012345678901.
        Ok(r.CadastrarEmpregado(IP, porta, 0, "012.34567.89-01", "José da Silva", "1001", true));
        Ok(r.CadastrarEmpregado(IP, porta, 0, "012345678902", "Maria", "1002", false));
        // Registering an existing PIS again updates it in place: the list keeps one Maria entry,
        // with the new name and badge 1003.
        Ok(r.CadastrarEmpregado(IP, porta, 0, "012345678902", "Maria Souza", "1003", false));
        string lista = null, pis = null;
        Ok(r.LerEmpregados_ViaLista(IP, porta, 0, ref lista, ",", "|"));
        Assert.Equal("012345678901,José da Silva,1001,1|012345678902,Maria Souza,1003,0", lista);
        Ok(r.LerEmpregados(IP, porta, 0, Arquivo("lidos.txt"), true));
        Assert.Equal(new[] { "2", "1;012345678901;José da Silva;1001;1", "1;012345678902;Maria Souza;1003;0" }, Estado("lidos.txt"));
        DataTable t = null;
        Ok(r.LerEmpregados(IP, porta, 0, ref t));
        Assert.Equal("Maria Souza", t.Rows[1]["Nome"]);
        Ok(r.LerEmpregado_PeloCracha(IP, porta, 0, "1003", ref pis));
        Assert.Equal("012345678902", pis);
        // A badge no longer in use (1002 was replaced) succeeds and returns an empty PIS instead
        // of failing.
        Ok(r.LerEmpregado_PeloCracha(IP, porta, 0, "1002", ref pis));
        Assert.Equal("", pis);
        Ok(r.ExcluirEmpregado(IP, porta, 0, "012345678901"));
        Erro(r.ExcluirEmpregado(IP, porta, 0, "012345678901"), "O empregado informado não existe no REP.");
        // Substring(22) drops NSR(9), type(1) and the 12-digit date and time, leaving the
        // operation letter, PIS and padded name; I, A and E mark include, change and delete.
        Assert.Equal(new[] { "I012345678901José da Silva", "I012345678902Maria", "A012345678902Maria Souza", "E012345678901José da Silva" },
            Estado("afd.txt").Skip(12).Select(l => l.Substring(22).TrimEnd()));
    }

    [Fact]
    public void Biometrias_gravadas_lidas_em_cada_forma_e_excluidas()
    {
        Ok(r.CadastrarEmpregado(IP, porta, 0, "012345678901", "José", "1", true));
        Ok(r.CadastrarEmpregado(IP, porta, 0, "012345678902", "Maria", "2", true));
        // Three distinct 512-byte templates: a counts 0..255 twice, b is a reversed and c is a XOR
        // 0x55.
        byte[] a = Enumerable.Range(0, 512).Select(i => (byte)i).ToArray(), b = Enumerable.Reverse(a).ToArray(), c = a.Select(x => (byte)(x ^ 0x55)).ToArray();
        Ok(r.CadastrarBiometria(IP, porta, 0, "012345678901", a));
        // The string overload takes the template as comma-separated decimal bytes.
        Ok(r.CadastrarBiometria(IP, porta, 0, "012345678901", string.Join(",", b)));
        Ok(r.CadastrarBiometria(IP, porta, 0, "012345678902", c));
        // A template already stored is refused even when it is sent for a different employee.
        Erro(r.CadastrarBiometria(IP, porta, 0, "012345678902", a), "A biometria informada já existe no REP.");
        Erro(r.CadastrarBiometria(IP, porta, 0, "099999999999", "1,2,3"), "O empregado informado não existe no REP.");

        int n = 0;
        byte[][] bios = null;
        Ok(r.LerBiometriasEmpregado(IP, porta, 0, "012345678901", ref n, ref bios));
        Assert.Equal(2, n);
        // Only the first two entries of the returned array are compared, matching n.
        Assert.Equal(new[] { a, b }, bios.Take(2));
        string lista = null;
        // Byte separator ".", PIS separator ";", record separator "|"; Maria has one template, so
        // there is no "|".
        Ok(r.LerBiometriasEmpregado(IP, porta, 0, "012345678902", ref n, ref lista, ".", ";", "|"));
        Assert.Equal("012345678902;" + string.Join(".", c), lista);
        DataTable t = new DataTable();
        Ok(r.LerBiometriasEmpregado(IP, porta, 0, "012345678901", ref t));
        Assert.Equal(2, t.Rows.Count);

        n = 0;
        Ok(r.LerBiometrias_ViaLista(IP, porta, 0, ref n, ref lista, ",", ";", "|"));
        Assert.Equal(3, n);
        Assert.Equal(new[] { "012345678901;" + string.Join(",", a), "012345678901;" + string.Join(",", b), "012345678902;" + string.Join(",", c) }, lista.Split('|'));
        Ok(r.LerBiometrias(IP, porta, 0, Arquivo("bios.txt"), true));
        // The file begins with a line "4" followed by one PIS;bytes line per template, four lines
        // in all.
        Assert.Equal(new[] { "4", "1;012345678901;" + string.Join(",", a) }, Estado("bios.txt").Take(2));
        Assert.Equal(4, Estado("bios.txt").Length);
        Ok(r.LerBiometrias(IP, porta, 0, ref t));
        Assert.Equal(3, t.Rows.Count);
        string[] todosPis = null;
        Ok(r.LerBiometrias(IP, porta, 0, ref n, ref todosPis, ref bios));
        Assert.Equal(new[] { "012345678901", "012345678901", "012345678902" }, todosPis);
        Assert.Equal(c, bios[2]);

        Ok(r.ExcluirBiometriasEmpregado(IP, porta, 0, "012345678901"));
        // Deleting José's two templates leaves only Maria's line in the stub's state.
        Assert.Single(Estado("biometrias.txt"));
        Erro(r.ExcluirBiometriasEmpregado(IP, porta, 0, "099999999999"), "O empregado informado não existe no REP.");
        Ok(r.ExcluirTodasBiometrias(IP, porta, 0));
        // After all templates are removed, reading an employee still succeeds, with a count of 0.
        Ok(r.LerBiometriasEmpregado(IP, porta, 0, "012345678902", ref n, ref bios));
        Assert.Equal(0, n);
    }

    [Fact]
    public void AFD_em_arquivo_com_cabecalho_e_trailer_por_data_e_por_NSR()
    {
        Ok(r.CadastrarEmpregador(IP, porta, 0, REP.eTipoDocumento.CNPJ, "12345678000199", "", "Empresa", "Local"));
        Ok(r.LerAFD(IP, porta, 0, "20251211", "20251212", Arquivo("afd1.txt")));
        string[] afd = Estado("afd1.txt");
        // Days 11 and 12 hold NSRs 5 to 12, so the file is a header, 8 punches and a trailer.
        Assert.Equal(10, afd.Length);
        Assert.Equal(232, afd[0].Length);
        Assert.StartsWith("000000000" + "1" + "1" + "12345678000199" + "000000000000" + "Empresa", afd[0]);
        // The first 220 header characters end with the serial number, then the start and end dates
        // as ddMMyyyy.
        Assert.EndsWith("00001000020000345" + "11122025" + "12122025", afd[0].Substring(0, 220));
        Assert.Equal(Estado("afd.txt").Skip(4).Take(8), afd.Skip(1).Take(8));
        // The trailer's third counter is the 8 type-3 punches; the other counters are zero.
        Assert.Equal("999999999" + "000000000" + "000000008" + "000000000" + "000000000" + "9", afd[9]);

        // The NSR range 5..8 narrows the date range to 4 records, the first four punches of day
        // 11.
        Ok(r.LerAFD(IP, porta, 0, "20251210", "20251213", 5, 8, Arquivo("afd2.txt")));
        Assert.Equal(Estado("afd.txt").Skip(4).Take(4), Estado("afd2.txt").Skip(1).Take(4));
        string lista = null;
        Ok(r.LerAFD_ViaLista(IP, porta, 0, "20251210", "20991231", ref lista, 11, ";", "|"));
        // Starting at NSR 11, element [1] is NSR 12, which splits into NSR, type, date, HHmm and
        // PIS as traced in the constructor.
        Assert.Equal("000000012;3;12122025;0824;012345678900", lista.Split('|')[1]);
        // NSR 13 is the type 2 employer record written at the start of this test.
        Assert.StartsWith("000000013;2;", lista.Split('|')[2]);
        DataTable t = null;
        Ok(r.LerAFD(IP, porta, 0, "20251210", "20251210", ref t, 0));
        Assert.Equal(6, t.Rows.Count);

        // Month 13 is rejected before any output file is created.
        Erro(r.LerAFD(IP, porta, 0, "20261310", "20261312", Arquivo("afd3.txt")), "Valor para Mês Inicial inválido=[13]. Valores válidos entre 1 e 12.");
        Assert.False(File.Exists(Arquivo("afd3.txt")));
    }

    [Fact]
    public void Mapa_de_NSR_por_data_pelo_indice_e_sem_ele()
    {
        DataTable t = null;
        Ok(r.MapearMRP(IP, porta, 0, 0, 0, ref t));
        // With 0,0 the map lists the first NSR of each day plus the last NSR, 12.
        Assert.Equal(new[] { "1=20251210", "5=20251211", "9=20251212", "12=20251212" }, t.Rows.Cast<DataRow>().Select(l => l[0] + "=" + l[1]));
        // A bounded range keeps its own ends, 3 and 6, and the day boundary at 5.
        Ok(r.MapearMRP(IP, porta, 0, 3, 6, ref t));
        Assert.Equal(new[] { "3=20251210", "5=20251211", "6=20251211" }, t.Rows.Cast<DataRow>().Select(l => l[0] + "=" + l[1]));

        Ligar("10004 semindice");
        // A stub started with "semindice" returns every NSR in the range as a 9-digit value
        // instead of the day boundaries.
        Ok(r.MapearMRP(IP, porta, 0, 3, 6, ref t));
        Assert.Equal(new[] { "000000003=20251210", "000000004=20251210", "000000005=20251211", "000000006=20251211" },
            t.Rows.Cast<DataRow>().Select(l => l[0] + "=" + l[1]));
        // After the run without the index, the library's retry settings read 2000 and 4.
        Assert.Equal(2000, r.TimeoutIntervalo);
        Assert.Equal(4, r.TimeoutQtdTentativas);
    }

    [Fact]
    public void Configuracoes_enviadas_e_lidas_de_volta()
    {
        Ok(r.EnviarConfiguracao(IP, porta, 0, S.EnderecoIP, "10.0.0.5"));
        Ok(r.EnviarConfiguracao(IP, porta, 0, S.MascaraRede, "255.255.0.0"));
        Ok(r.EnviarConfiguracao(IP, porta, 0, S.Roteador, "10.0.0.1"));
        Ok(r.EnviarConfiguracao(IP, porta, 0, S.PortaUDP, "3001"));
        Ok(r.EnviarConfiguracao(IP, porta, 0, S.InicioHorarioVerao, "20261101000000"));
        Ok(r.EnviarConfiguracao(IP, porta, 0, S.FimHorarioVerao, "20270215000000"));
        Ok(r.EnviarConfiguracao(IP, porta, 0, S.TipoBiometria, "2"));
        Ok(r.EnviarConfiguracao(IP, porta, 0, S.TextoDoDisplay, "Bom dia"));
        Ok(r.EnviarConfiguracao(IP, porta, 0, S.AjusteRelogio, "20261213080000"));
        Ok(r.EnviarConfiguracao(IP, porta, 0, S.Reiniciar, ""));
        Assert.Equal(new[] { "10.0.0.5", "255.255.0.0", "10.0.0.1", "3001", "20261101000000", "20270215000000", "2" },
            new[] { G.EnderecoIP, G.MascaraRede, G.Roteador, G.PortaUDP, G.InicioHorarioVerao, G.FimHorarioVerao, G.TipoBiometria }.Select(Ler));
        // HorarioAtual reflects the clock adjustment sent above, down to the minute.
        Assert.StartsWith("2026121308000", Ler(G.HorarioAtual));
        Assert.Contains("TextoDoDisplay=Bom dia", Estado("config.txt"));
        // The clock adjustment is recorded in the AFD, ending with the new time as ddMMyyyyHHmm.
        Assert.EndsWith("131220260800", Estado("afd.txt").Last());
        // 31 February is rejected, and the message shows the parsed components without zero
        // padding.
        Erro(r.EnviarConfiguracao(IP, porta, 0, S.AjusteRelogio, "20260231080000"), "Formato de data inválido=[31/2/2026 8:0:0]");
        Erro(r.EnviarConfiguracao(IP, porta, 0, S.TipoIdentificacao, "1"), "O parâmetro [TipoIdentificacao] não deve mais ser utilizado!");

        string lista = null;
        Ok(r.LerConfiguracoes_ViaLista(IP, porta, 0, ref lista, "=", "|"));
        Assert.Contains("NumeroSerieCompleto=00001000020000345", lista.Split('|'));
        // NsrAtual is 13: the 12 seeded punches plus the clock-adjustment record.
        Assert.Contains("NsrAtual=13", lista.Split('|'));
        Ok(r.LerConfiguracoes(IP, porta, 0, Arquivo("cfg.txt"), true));
        Assert.Contains("QtdeLancamentos;13", Estado("cfg.txt"));
        DataTable t = null;
        Ok(r.LerConfiguracoes(IP, porta, 0, ref t));
        Assert.Equal(lista.Split('|').Length, t.Rows.Count);

        // Once the password changes, calls with password 0 fail and 4321 is required.
        Ok(r.EnviarConfiguracao(IP, porta, 0, S.Senha, "4321"));
        Erro(r.ExcluirTodasBiometrias(IP, porta, 0), "A senha informada não confere com a senha do REP.");
        Ok(r.ExcluirTodasBiometrias(IP, porta, 4321));
    }

    [Fact]
    public void Verificacao_do_firmware_antes_do_AFD()
    {
        Ok(r.LerAFD(IP, porta, 0, "20251210", "20251212", Arquivo("afd1.txt")));
        // A plain AFD read issues only service 101 to the stub's services port.
        Assert.Equal(new[] { "101" }, Estado("servicos.log"));

        // An application older than 1.16 has the bootloader and the card's copy checked; an
        // application code with no built-in image stops the update, and the AFD is still read.
        Ligar("10004 app=7:1.15 appcartao=1.15");
        // The log is deleted so that only the services used by the next read are compared.
        File.Delete(Arquivo("servicos.log"));
        Ok(r.LerAFD(IP, porta, 0, "20251210", "20251212", Arquivo("afd1.txt")));
        Assert.Equal(new[] { "101", "100", "103" }, Estado("servicos.log"));
        // The AFD is still read in full: a header, the 12 punches and a trailer.
        Assert.Equal(14, Estado("afd1.txt").Length);
    }

    [Fact]
    public void Socket_UDP_segue_recebendo_depois_de_uma_porta_fechada()
    {
        // The services socket (internal): a send to a closed port is refused, and a reply to the
        // next send still arrives.
        int fechada = Suplente.PortaLivre();
        // SocketUDP is internal to the library, so it is reached by name and built through a
        // non-public constructor taking the IP and port.
        Type t = typeof(REP).Assembly.GetType("Galrenix.Infra.Socket.SocketUDP");
        var s = (IDisposable)Activator.CreateInstance(t, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { IP, fechada }, null);
        var recebido = new System.Threading.ManualResetEventSlim();
        EventInfo ev = t.GetEvent("OnDadosRecebidos");
        // CreateDelegate with a first argument binds recebido to Sinalizar's first parameter, so
        // the static method fits the event's (object, EventArgs) handler shape.
        ev.AddEventHandler(s, Delegate.CreateDelegate(ev.EventHandlerType, recebido, typeof(PelteDexTests).GetMethod("Sinalizar", BindingFlags.Static | BindingFlags.NonPublic)));
        MethodInfo enviar = t.GetMethod("EnviarDados");
        using (s)
        {
            enviar.Invoke(s, new object[] { new byte[] { 1 } });
            // The pause lets the first datagram to the unbound port be refused before the echo
            // socket binds that port.
            System.Threading.Thread.Sleep(500);
            using (var eco = new UdpClient(new IPEndPoint(IPAddress.Loopback, fechada)))
            {
                eco.Client.ReceiveTimeout = 5000;
                enviar.Invoke(s, new object[] { new byte[] { 2 } });
                IPEndPoint de = null;
                eco.Receive(ref de);
                // The reply goes back to the endpoint the datagram came from, which is the
                // socket's own local port.
                eco.Send(new byte[] { 3 }, 1, de);
                Assert.True(recebido.Wait(5000));
            }
        }
    }

    /// <summary>
    /// Sets the event passed as the bound first argument; the sender and args are ignored.
    /// </summary>
    static void Sinalizar(System.Threading.ManualResetEventSlim recebido, object origem, EventArgs e) => recebido.Set();
}
