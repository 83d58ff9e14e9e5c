// Stand-in: the clock that PelteDex.REP talks to over UDP in PelteDex's own framing (sockUDP:
// DLE(10) SOH, a random byte, the password XOR a prime picked by that byte (PelteDex.cFuncoes,
// linked here), 2-byte length, data, DLE ETX, byte sum; the reply without the password), and, on a
// second port, the services protocol ConfiguradorREP reads the firmware versions with. Not the
// device: it answers each command from the state it keeps in a folder (Latin-1 text):
//   config.txt      Nome=valor: the settings as eParamSetConfig/eParamGetConfig name them (Senha,
//                   EnderecoIP, ...), the serial number and the clock's difference to this PC
//   empregador.txt  tipo;documento;CEI;razão social;local
//   empregados.txt  PIS;nome;crachá;biometria (0/1)
//   biometrias.txt  PIS;template (hex, 512 bytes)
//   afd.txt         the record memory, one AFD line each (types 2 to 5): punches (type 3) a tester
//                   writes, and the employer, employee and clock changes it records itself
//   servicos.log    each command number the services port got
// Use: PelteDexREP <pasta> <porta> [<porta services> [app=<código>:<versão>.<revisão>] [boot=v.r]
//      [appcartao=v.r] [bootcartao=v.r]] [semindice]          (127.0.0.1 only)
// The services port answers only the version reads (100-103); semindice answers the index command
// (155) as not implemented.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PelteDex;

static class PelteDexREP
{
    static string pasta;
    static bool semIndice;
    static readonly cFuncoes f = new cFuncoes();
    static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
    static readonly string[] Parametros = { null, "EnderecoIP", "PortaUDP", "MascaraRede", "Roteador", "TipoIdentificacao",
        "InicioHorarioVerao", "FimHorarioVerao", "Senha", "Reiniciar", "AjusteRelogio", "TextoDoDisplay", "TipoBiometria" };

    static void Main(string[] args)
    {
        pasta = args[0];
        Directory.CreateDirectory(pasta);
        if (!File.Exists(Arq("config.txt")))
            File.WriteAllLines(Arq("config.txt"), new[] { "Senha=0", "EnderecoIP=127.0.0.1", "PortaUDP=" + args[1],
                "MascaraRede=255.255.255.0", "Roteador=127.0.0.1", "TipoIdentificacao=0", "InicioHorarioVerao=00000000000000",
                "FimHorarioVerao=00000000000000", "TipoBiometria=1", "TipoLeitor=1", "TextoDoDisplay=", "DiferencaRelogio=0",
                "NumeroModelo=1", "NumeroFabricante=2", "NumeroSerie=345", "InicioOperacao=" + DateTime.Now.ToString("yyyyMMddHHmmss"),
                "StatusPapel=0", "MacAddress=02-00-00-00-00-01", "TamanhoMRP=4194304", "CapacidadeBiometrias=1000",
                "ModeloBiometrico=1", "VersaoBiometrico=1.0", "NumeroSerieBiometrico=1" });
        List<string> opcoes = args.Skip(2).ToList();
        semIndice = opcoes.Remove("semindice");
        if (opcoes.Count > 0)
        {
            var servicos = new UdpClient(new IPEndPoint(IPAddress.Loopback, int.Parse(opcoes[0])));
            var versoes = opcoes.Skip(1).Select(o => o.Split('=')).ToDictionary(o => o[0], o => o[1]);
            new Thread(() => Servicos(servicos, versoes)) { IsBackground = true }.Start();
        }
        var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, int.Parse(args[1])));
        Console.WriteLine("PelteDexREP em 127.0.0.1:" + args[1]);
        while (true)
        {
            IPEndPoint de = null;
            try
            {
                byte[] r = Atender(udp.Receive(ref de));
                if (r != null)
                    udp.Send(r, r.Length, de);
            }
            catch (SocketException) { }
            catch (Exception ex) { Console.WriteLine(ex); }
        }
    }

    static string Arq(string n) => Path.Combine(pasta, n);
    static List<string> Linhas(string n) => File.Exists(Arq(n)) ? File.ReadAllLines(Arq(n), Latin1).Where(l => l.Trim() != "").ToList() : new List<string>();
    static void Gravar(string n, IEnumerable<string> linhas) => File.WriteAllLines(Arq(n), linhas, Latin1);
    static byte Soma(IEnumerable<byte> b) => (byte)(b.Sum(x => x) % 256);

    static byte[] Quadro(byte[] inicio, byte[] dados)
    {
        var q = new List<byte>(inicio);
        q.AddRange(BitConverter.GetBytes((ushort)dados.Length));
        q.AddRange(dados);
        q.Add(10); q.Add(3);
        q.Add(Soma(q));
        return q.ToArray();
    }

    /// A frame that does not check (markers, length, sum) gets no answer; a wrong password gets status 255.
    static byte[] Atender(byte[] p)
    {
        if (p.Length < 13 || p[0] != 10 || p[1] != 1)
            return null;
        int tam = BitConverter.ToUInt16(p, 7);
        if (p.Length != tam + 12 || p[9 + tam] != 10 || p[10 + tam] != 3 || Soma(p.Take(p.Length - 1)) != p[p.Length - 1])
            return null;
        byte[] d = p.Skip(9).Take(tam).ToArray();
        var cfg = Linhas("config.txt").Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(c => c[0], c => c[1]);
        bool senhaOk = BitConverter.ToUInt32(p, 3) == f.EmbaralharSenha(int.Parse(cfg["Senha"]), p[2]);
        return Quadro(new byte[] { 10, 1, 0 }, senhaOk ? Comando(d, cfg) : new byte[] { d[0], 255 });
    }

    static void Servicos(UdpClient u, Dictionary<string, string> versoes)
    {
        while (true)
        {
            IPEndPoint de = null;
            byte[] p;
            try { p = u.Receive(ref de); } catch (SocketException) { continue; }
            if (p.Length < 7 || p[0] != 10 || p[1] != 1)
                continue;
            File.AppendAllText(Arq("servicos.log"), p[4] + Environment.NewLine);
            string nome = p[4] == 100 ? "boot" : p[4] == 101 ? "app" : p[4] == 102 ? "bootcartao" : p[4] == 103 ? "appcartao" : null;
            if (nome == null)
                continue;
            string v = versoes.TryGetValue(nome, out string x) ? x : nome.StartsWith("app") ? "101:1.16" : "1.2";
            string[] cv = v.Contains(":") ? v.Split(':') : new[] { "0", v };
            string[] vr = cv[1].Split('.');
            byte[] r = Quadro(new byte[] { 10, 1 }, new byte[] { 0, byte.Parse(cv[0]), byte.Parse(vr[0]), byte.Parse(vr[1]) });
            u.Send(r, r.Length, de);
        }
    }

    static string Texto(byte[] d, int i, int n) => f.CopiarByteArrayParaString(d, i, n);
    static string Bcd(byte[] d, int i, int digitos) => f.ConverterBCDParaInt64(d, i, digitos).ToString("D" + digitos);
    static byte[] Bcd(string numero, int digitos)
    {
        byte[] b = new byte[1];
        long.TryParse(f.TirarCaracteresEstranhos(numero), out long v);
        f.ConverterInt64ParaBCD(v, ref b, digitos);
        return b;
    }
    static byte[] Campo(string texto, int n, char enchimento) => Latin1.GetBytes(texto.PadRight(n, enchimento).Substring(0, n));
    static byte[] U16(string v) => BitConverter.GetBytes(ushort.Parse(v));
    static byte[] U32(long v) => BitConverter.GetBytes((uint)v);
    static string Hex(IEnumerable<byte> b) => string.Concat(b.Select(x => x.ToString("X2")));
    static byte[] DeHex(string h) => Enumerable.Range(0, h.Length / 2).Select(i => Convert.ToByte(h.Substring(i * 2, 2), 16)).ToArray();
    static DateTime DataHora(byte[] d, int i) => new DateTime(BitConverter.ToInt16(d, i), d[i + 2], d[i + 3], d[i + 4], d[i + 5], d[i + 6]);
    static DateTime Relogio(Dictionary<string, string> cfg) => DateTime.Now.AddSeconds(long.Parse(cfg["DiferencaRelogio"]));

    /// "yyyyMMddHHmmss" or "ddMMyyyyHHmm" as the device sends it: 2-byte year, month, day, hour, minute[, second].
    static byte[] DataHoraBytes(string s, bool ddMMyyyy)
    {
        string a = ddMMyyyy ? s.Substring(4, 4) + s.Substring(2, 2) + s.Substring(0, 2) + s.Substring(8, 4) : s;
        var b = new List<byte>(BitConverter.GetBytes(short.Parse(a.Substring(0, 4))));
        for (int i = 4; i < a.Length; i += 2)
            b.Add(byte.Parse(a.Substring(i, 2)));
        return b.ToArray();
    }

    static List<string> Registros() => Linhas("afd.txt").Where(l => l.Length >= 22 && l[9] >= '2' && l[9] <= '5').ToList();
    static int Nsr(string l) => int.Parse(l.Substring(0, 9));
    static int Dia(string l) => int.Parse(l.Substring(14, 4) + l.Substring(12, 2) + l.Substring(10, 2));
    static int Dia(byte[] d, int i) => BitConverter.ToInt16(d, i) * 10000 + d[i + 2] * 100 + d[i + 3];

    static void Registrar(char tipo, DateTime quando, string resto)
    {
        List<string> r = Registros();
        int nsr = r.Count == 0 ? 1 : Nsr(r.Last()) + 1;
        File.AppendAllText(Arq("afd.txt"), nsr.ToString("D9") + tipo + quando.ToString("ddMMyyyyHHmm") + resto + Environment.NewLine, Latin1);
    }

    /// One record as command 151 returns it: NSR, type, date and time, then the type's fields.
    static byte[] Registro(string l)
    {
        var r = new List<byte> { 151, 0 };
        r.AddRange(BitConverter.GetBytes(Nsr(l)));
        r.Add((byte)(l[9] - '0'));
        r.AddRange(DataHoraBytes(l.Substring(10, 12), true));
        if (l[9] == '2')
        {
            r.Add((byte)(l[22] - '0'));
            r.AddRange(Bcd(l.Substring(23, 14), 14));
            r.AddRange(Bcd(l.Substring(37, 12), 12));
            r.AddRange(Campo(l.Substring(49), 150, ' '));
            r.AddRange(Campo(l.Length > 199 ? l.Substring(199) : "", 100, ' '));
        }
        else if (l[9] == '3')
            r.AddRange(Bcd(l.Substring(22, 12), 12));
        else if (l[9] == '4')
            r.AddRange(DataHoraBytes(l.Substring(22, 12), true));
        else
        {
            r.Add((byte)l[22]);
            r.AddRange(Bcd(l.Substring(23, 12), 12));
            r.AddRange(Campo(l.Substring(35), 52, ' '));
        }
        return r.ToArray();
    }

    static byte[] Comando(byte[] d, Dictionary<string, string> cfg)
    {
        byte cmd = d[0];
        var resposta = new List<byte> { cmd, 0 };
        List<string> emp = Linhas("empregados.txt"), bios = Linhas("biometrias.txt");
        string pis = (cmd >= 52 && cmd <= 55) || cmd == 154 ? Bcd(d, 1, 12) : "";
        int i = emp.FindIndex(l => l.StartsWith(pis + ";"));
        switch (cmd)
        {
            case 1: case 3: case 4:
                cfg[Parametros[cmd]] = string.Join(".", d.Skip(1).Take(4));
                break;
            case 2:
                cfg[Parametros[cmd]] = BitConverter.ToUInt16(d, 1).ToString();
                break;
            case 5: case 12:
                cfg[Parametros[cmd]] = d[1].ToString();
                break;
            case 6: case 7:
                cfg[Parametros[cmd]] = DataHora(d, 1).ToString("yyyyMMddHHmmss");
                break;
            case 8:
                // Byte 1 is the key, and XOR undoes the scrambling.
                cfg["Senha"] = ((int)f.EmbaralharSenha(BitConverter.ToInt32(d, 2), d[1])).ToString();
                break;
            case 9:
                break;
            case 10:
                DateTime antes = Relogio(cfg), novo = DataHora(d, 1);
                cfg["DiferencaRelogio"] = ((long)Math.Ceiling((novo - DateTime.Now).TotalSeconds)).ToString();
                Registrar('4', antes, novo.ToString("ddMMyyyyHHmm"));
                break;
            case 11:
                cfg["TextoDoDisplay"] = Texto(d, 1, 20).TrimEnd();
                break;
            case 51:
                if (d[1] != 1 && d[1] != 2)
                    return new byte[] { cmd, 254 };
                string doc = Bcd(d, 2, 14), cei = Bcd(d, 9, 12), razao = Texto(d, 15, 150), local = Texto(d, 165, 100);
                Gravar("empregador.txt", new[] { string.Join(";", d[1], doc, cei, razao, local) });
                Registrar('2', Relogio(cfg), d[1] + doc + cei + razao.PadRight(150) + local.PadRight(100));
                return resposta.ToArray();
            case 52:
                string nome = Texto(d, 7, 52), linha = string.Join(";", pis, nome, Texto(d, 59, 20), d[79]);
                Registrar('5', Relogio(cfg), (i < 0 ? "I" : "A") + pis + nome.PadRight(52));
                if (i < 0) emp.Add(linha); else emp[i] = linha;
                Gravar("empregados.txt", emp);
                return resposta.ToArray();
            case 53:
                if (i < 0)
                    return new byte[] { cmd, 253 };
                Registrar('5', Relogio(cfg), "E" + pis + emp[i].Split(';')[1].PadRight(52));
                emp.RemoveAt(i);
                Gravar("empregados.txt", emp);
                Gravar("biometrias.txt", bios.Where(l => !l.StartsWith(pis + ";")));
                return resposta.ToArray();
            case 54:
                string modelo = Hex(d.Skip(7).Take(512));
                byte status = i < 0 ? (byte)253 : bios.Count(l => l.StartsWith(pis + ";")) >= 10 ? (byte)251
                    : bios.Any(l => l.EndsWith(";" + modelo)) ? (byte)250 : bios.Count >= int.Parse(cfg["CapacidadeBiometrias"]) ? (byte)252 : (byte)0;
                if (status == 0)
                    Gravar("biometrias.txt", bios.Concat(new[] { pis + ";" + modelo }));
                return new byte[] { cmd, status };
            case 55:
                if (i < 0)
                    return new byte[] { cmd, 253 };
                Gravar("biometrias.txt", bios.Where(l => !l.StartsWith(pis + ";")));
                return resposta.ToArray();
            case 56:
                Gravar("biometrias.txt", new string[0]);
                return resposta.ToArray();
            case 151:
            {
                int nsr = BitConverter.ToInt32(d, 1);
                int ini = Dia(d, 5), fim = Dia(d, 9);
                string r = Registros().FirstOrDefault(l => Nsr(l) >= nsr && Dia(l) >= ini && Dia(l) <= fim);
                return r == null ? new byte[] { cmd, 0, 0, 0, 0, 0 } : Registro(r);
            }
            case 152:
            {
                // The position asked for is the NSR of the last reply; NSR 0 ends the list.
                int pos = BitConverter.ToInt32(d, 1);
                if (pos >= emp.Count)
                    return new byte[] { cmd, 0, 0, 0, 0, 0 };
                string[] c = emp[pos].Split(';');
                resposta.AddRange(BitConverter.GetBytes(pos + 1));
                resposta.AddRange(Bcd(c[0], 12));
                resposta.AddRange(Campo(c[1], 52, '\0'));
                resposta.AddRange(Campo(c[2], 20, '\0'));
                resposta.Add(byte.Parse(c[3]));
                return resposta.ToArray();
            }
            case 153:
                string cracha = Texto(d, 1, 20);
                string achado = emp.FirstOrDefault(l => cracha != "" && l.Split(';')[2] == cracha);
                return achado == null ? new byte[] { cmd, 254 } : resposta.Concat(Bcd(achado.Split(';')[0], 12)).ToArray();
            case 154:
            {
                if (i < 0)
                    return new byte[] { cmd, 253 };
                List<string> dele = bios.Where(l => l.StartsWith(pis + ";")).ToList();
                return d[7] < dele.Count ? resposta.Concat(DeHex(dele[d[7]].Split(';')[1])).ToArray() : new byte[] { cmd, 254 };
            }
            case 155:
            {
                // The next record whose date differs from the one sent; at the end (254) the last record.
                if (semIndice)
                    return new byte[] { cmd, 3 };
                int nsr = Math.Max(BitConverter.ToInt32(d, 1), 1), data = Dia(d, 5);
                List<string> regs = Registros();
                string r = regs.FirstOrDefault(l => Nsr(l) >= nsr && Dia(l) != data) ?? regs.LastOrDefault();
                if (r == null)
                    return new byte[] { cmd, 254, 0, 0, 0, 0 };
                resposta[1] = Nsr(r) >= nsr && Dia(r) != data ? (byte)0 : (byte)254;
                resposta.AddRange(BitConverter.GetBytes(Nsr(r)));
                resposta.AddRange(DataHoraBytes(r.Substring(10, 8) + "0000", true).Take(4));
                return resposta.ToArray();
            }
            default:
                byte[] valor = Parametro(cmd, cfg, emp.Count, bios.Count);
                return valor == null ? new byte[] { cmd, 3 } : resposta.Concat(valor).ToArray();
        }
        Gravar("config.txt", cfg.Select(c => c.Key + "=" + c.Value));
        return resposta.ToArray();
    }

    /// The value of a parameter read (101-225), as REP.TratarRespostaDeLeitura takes it from byte 2 on.
    static byte[] Parametro(byte cmd, Dictionary<string, string> cfg, int empregados, int biometrias)
    {
        string[] e = Linhas("empregador.txt").Select(l => l.Split(';')).FirstOrDefault() ?? new[] { "0", "0", "0", "", "" };
        List<string> regs = Registros();
        long livre = long.Parse(cfg["TamanhoMRP"]) - regs.Sum(l => l.Length);
        byte[] serie = U16(cfg["NumeroModelo"]).Concat(U16(cfg["NumeroFabricante"])).Concat(U32(long.Parse(cfg["NumeroSerie"]))).ToArray();
        switch (cmd)
        {
            case 101: case 103: case 104: return cfg[Parametros[cmd - 100]].Split('.').Select(byte.Parse).ToArray();
            case 102: return U16(cfg["PortaUDP"]);
            case 105: return new[] { byte.Parse(cfg["TipoIdentificacao"]) };
            case 106: case 107: return DataHoraBytes(cfg[Parametros[cmd - 100]], false);
            case 110: return DataHoraBytes(Relogio(cfg).ToString("yyyyMMddHHmmss"), false);
            case 112: return new[] { byte.Parse(cfg["TipoBiometria"]) };
            case 113: return new[] { byte.Parse(cfg["TipoLeitor"]) };
            case 201: return U32(long.Parse(cfg["NumeroSerie"]));
            case 202: return Latin1.GetBytes(e[3] + "\0");
            case 203: return Bcd(e[1], 14);
            case 204: return Latin1.GetBytes(e[4] + "\0");
            case 205: return U32(empregados);
            case 206: return U32(regs.Count);
            case 207: return DataHoraBytes(cfg["InicioOperacao"], false);
            case 208: return regs.Count == 0 ? new byte[7] : DataHoraBytes(regs.Last().Substring(10, 12), true).Concat(new byte[1]).ToArray();
            case 209: return U32(regs.Count == 0 ? 0 : Nsr(regs.Last()));
            case 210: return U32(livre / 34);
            case 211: return U32(long.Parse(cfg["TamanhoMRP"]));
            case 212: return U32(livre);
            case 213: return cfg["MacAddress"].Split('-').Select(h => Convert.ToByte(h, 16)).ToArray();
            case 214: return U16(cfg["NumeroModelo"]);
            case 215: return U16(cfg["NumeroFabricante"]);
            case 216: return Bcd(e[2], 12);
            case 217: return new[] { byte.Parse(e[0]) };
            case 218: return new[] { byte.Parse(cfg["StatusPapel"]) };
            case 219: return serie;
            case 220: return new[] { byte.Parse(e[0]) }.Concat(Bcd(e[1], 14)).Concat(Bcd(e[2], 12)).Concat(Campo(e[3], 150, '\0')).Concat(serie).ToArray();
            case 221: return U32(biometrias);
            case 222: return U32(long.Parse(cfg["CapacidadeBiometrias"]) - biometrias);
            case 223: return new[] { byte.Parse(cfg["ModeloBiometrico"]) };
            case 224: return Latin1.GetBytes(cfg["VersaoBiometrico"] + "\0");
            case 225: return U32(long.Parse(cfg["NumeroSerieBiometrico"]));
            default: return null;
        }
    }
}
