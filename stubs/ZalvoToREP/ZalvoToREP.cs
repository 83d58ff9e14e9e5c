// Stand-in: the clock that ZalvoTo's own code talks to over TCP (AES-128-ECB in 16-byte blocks,
// partial blocks padded with 0xFF, 23-byte headers with an XOR checksum), using the same
// ZalvoTo.Constantes. Not the device: it answers each command, taking each record as ZalvoTo.REP
// sends it, from the state it keeps in a folder:
//   relogio.txt, hverao.txt, empregador.txt   what was last sent
//   funcionarios.txt                          PIS;nome;record (hex, as sent)
//   digitais.txt                              PIS;template (hex, 803 bytes)
//   afd.txt                                   AFD lines written by the tester (type 3 = punches)
// A packet that does not decrypt to a valid header (a wrong key) gets no answer: the connection
// is closed. Use: ZalvoToREP <porta> <chave hex 32> <pasta> [fatiado]   (listens on 127.0.0.1 only;
// with fatiado each answer goes out in two TCP segments, the first block 100 ms before the rest)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using C = ZalvoTo.Constantes;

static class ZalvoToREP
{
    static byte[] chave;
    static string pasta;
    static bool fatiado;
    const byte CONCLUIDO = 84, CONTINUAR = 69, NAO_ENCONTRADO = 0x4E, INVALIDO = 0x49;

    static void Main(string[] args)
    {
        chave = Enumerable.Range(0, args[1].Length / 2).Select(i => Convert.ToByte(args[1].Substring(i * 2, 2), 16)).ToArray();
        pasta = args[2];
        fatiado = args.Length > 3 && args[3] == "fatiado";
        Directory.CreateDirectory(pasta);
        var escuta = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        escuta.Start();
        Console.WriteLine("ZalvoToREP em 127.0.0.1:" + args[0]);
        while (true)
            using (TcpClient c = escuta.AcceptTcpClient())
            {
                try { Atender(c.GetStream()); }
                catch (IOException) { }
                catch (Exception ex) { Console.WriteLine(ex); }
            }
    }

    static ICryptoTransform Aes(bool cifrar)
    {
        var a = new AesManaged { Key = chave, Mode = CipherMode.ECB, Padding = PaddingMode.None };
        return cifrar ? a.CreateEncryptor() : a.CreateDecryptor();
    }

    /// Reads n blocks and decrypts them; null at the end of the stream.
    static byte[] Blocos(Stream s, int n)
    {
        byte[] b = new byte[n * C.QTD_BYTES_BLOCO];
        for (int lidos = 0, r; lidos < b.Length; lidos += r)
            if ((r = s.Read(b, lidos, b.Length - lidos)) == 0)
                return null;
        return Aes(false).TransformFinalBlock(b, 0, b.Length);
    }

    static int BlocosPara(int bytes) => (bytes + C.QTD_BYTES_BLOCO - 1) / C.QTD_BYTES_BLOCO;

    /// Each part is encrypted on its own (0xFF up to a whole block), all in one write.
    static void Enviar(Stream s, params byte[][] partes)
    {
        var saida = new List<byte>();
        foreach (byte[] p in partes)
        {
            byte[] b = new byte[BlocosPara(p.Length) * C.QTD_BYTES_BLOCO];
            for (int i = 0; i < b.Length; i++) b[i] = i < p.Length ? p[i] : (byte)255;
            saida.AddRange(Aes(true).TransformFinalBlock(b, 0, b.Length));
        }
        int corte = fatiado ? C.QTD_BYTES_BLOCO : saida.Count;
        s.Write(saida.ToArray(), 0, corte);
        if (corte < saida.Count)
        {
            System.Threading.Thread.Sleep(100);
            s.Write(saida.ToArray(), corte, saida.Count - corte);
        }
    }

    static byte Xor(IEnumerable<byte> b) => b.Aggregate((byte)0, (x, y) => (byte)(x ^ y));

    static byte[] Cabecalho(int comando, byte[] parametro, byte[] tamanho, byte flag)
    {
        var h = new List<byte> { (byte)C.START_PC, 0, 0, 0, 0, (byte)comando };
        h.AddRange(parametro); h.AddRange(tamanho); h.AddRange(new byte[6]); h.Add(flag);
        h.Add(Xor(h)); h.Add((byte)C.END);
        return h.ToArray();
    }

    static byte[] Int4(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
    static long DeLong(byte[] b, int i, int n) { long v = 0; for (int k = 0; k < n; k++) v = (v << 8) | b[i + k]; return v; }
    static int DeInt(byte[] b, int i, int n) => (int)DeLong(b, i, n);
    static string Bcd(byte[] b, int i, int n) => string.Concat(Enumerable.Range(i, n).Select(k => (b[k] >> 4).ToString() + (b[k] & 15).ToString()));
    static string Ascii(byte[] b, int i, int n) => new string(b.Skip(i).Take(n).TakeWhile(x => x != 0).Select(x => (char)x).ToArray());
    static string Hex(IEnumerable<byte> b) => string.Concat(b.Select(x => x.ToString("X2")));
    static byte[] DeHex(string h) => Enumerable.Range(0, h.Length / 2).Select(i => Convert.ToByte(h.Substring(i * 2, 2), 16)).ToArray();
    static string Arq(string n) => Path.Combine(pasta, n);
    static List<string> Linhas(string n) => File.Exists(Arq(n)) ? File.ReadAllLines(Arq(n)).Where(l => l.Trim() != "").ToList() : new List<string>();

    static void Atender(NetworkStream s)
    {
        string pendente = null;
        while (true)
        {
            byte[] h = Blocos(s, 2);
            if (h == null || h[0] != C.START_PC || h[22] != C.END || Xor(h.Take(21)) != h[21])
                return;
            int cmd = h[C.INDICE_COMANDO_RETORNO];
            byte flag = h[C.INDICE_FLAG_RETORNO];
            if (cmd == C.ENVIAR_DATA_HORA)
            {
                // getdata: 0, dia, mês << 4 | ano >> 8, ano; gethorario: 0, segundo, minuto, hora.
                byte[] d = h.Skip(6).Take(4).ToArray(), t = h.Skip(10).Take(4).ToArray();
                try
                {
                    var dt = new DateTime(((d[2] & 15) << 8) | d[3], d[2] >> 4, d[1], t[3], t[2], t[1]);
                    File.WriteAllText(Arq("relogio.txt"), dt.ToString("yyyy-MM-dd HH:mm:ss"));
                    Enviar(s, Cabecalho(cmd, new byte[4], new byte[4], CONCLUIDO));
                }
                catch (ArgumentOutOfRangeException)
                {
                    Enviar(s, Cabecalho(cmd, new byte[4], new byte[4], INVALIDO));
                }
            }
            else if (cmd == C.ENVIAR_HORARIO_VERAO)
            {
                File.WriteAllText(Arq("hverao.txt"), Hex(h.Skip(6).Take(8)));
                Enviar(s, Cabecalho(cmd, new byte[4], new byte[4], CONCLUIDO));
            }
            else if (cmd == C.LER_HORARIO_VERAO)
            {
                byte[] v = DeHex(File.Exists(Arq("hverao.txt")) ? File.ReadAllText(Arq("hverao.txt")).Trim() : new string('0', 16));
                Enviar(s, Cabecalho(cmd, v.Take(4).ToArray(), v.Skip(4).ToArray(), CONCLUIDO));
            }
            else if ((cmd == C.ENVIAR_EMPREGADOR || cmd == C.ENVIAR_FUNCIONARIO) && flag != CONTINUAR)
            {
                // First header: 87 announces a record to write, 120 one to delete.
                pendente = cmd + "/" + flag;
                Enviar(s, Cabecalho(cmd, new byte[4], new byte[4], CONCLUIDO));
            }
            else if ((cmd == C.ENVIAR_EMPREGADOR || cmd == C.ENVIAR_FUNCIONARIO) && pendente != null)
            {
                int tamanho = DeInt(h, C.INDICE_INICIO_TAMANHO, 4);
                byte[] resto = Blocos(s, BlocosPara(C.QTD_BYTES_CABECALHO_DADOS + tamanho + 1) - 2);
                byte[] dados = h.Concat(resto).Skip(C.QTD_BYTES_CABECALHO_DADOS).ToArray();
                Enviar(s, Cabecalho(cmd, new byte[4], new byte[4], Gravar(pendente, dados, h[21])));
                pendente = null;
            }
            else if (cmd == C.LER_FUNCIONARIO)
                LerFuncionarios(s, cmd);
            else if (cmd == C.LER_MARCACAO)
            {
                LerMarcacoes(s, cmd, DeInt(h, C.INDICE_INICIO_PARAMETRO, 4));
                return;
            }
            else if (cmd == C.LER_DIGITAL)
                LerDigitais(s, cmd, Bcd(h, 6, 6));
            else if (cmd == C.ENVIAR_DIGITAL)
                ReceberDigitais(s, cmd, Bcd(h, 14, 6), h[9]);
            else
                Enviar(s, Cabecalho(cmd, new byte[4], new byte[4], INVALIDO));
        }
    }

    /// The record's checksum: XOR of the data, the header's checksum and the end byte.
    static bool ChecksumOk(byte[] dados, int n, byte checksumCabecalho) =>
        dados[n] == Xor(dados.Take(n).Concat(new[] { checksumCabecalho, (byte)C.END }));

    static byte Gravar(string pendente, byte[] dados, byte checksumCabecalho)
    {
        if (pendente.StartsWith(C.ENVIAR_EMPREGADOR + "/"))
        {
            // tipo, CPF/CNPJ (6), CEI (5), razão social (150), endereço (100), CPF (6).
            if (!ChecksumOk(dados, 268, checksumCabecalho))
                return 1;
            File.WriteAllText(Arq("empregador.txt"), string.Join(";", dados[0], DeLong(dados, 1, 6), DeLong(dados, 7, 5),
                Ascii(dados, 12, 150), Ascii(dados, 162, 100), DeLong(dados, 262, 6)), Encoding.GetEncoding(1252));
            return CONCLUIDO;
        }
        string pis = Bcd(dados, C.INDICE_PIS_FUNCIONARIO, C.TAMANHO_PIS_FUNCIONARIO);
        List<string> func = Linhas("funcionarios.txt");
        bool excluir = pendente.EndsWith("/120");
        if (!ChecksumOk(dados, excluir ? 97 : 91, checksumCabecalho))
            return 1;
        int antes = func.Count;
        func.RemoveAll(l => l.StartsWith(pis + ";"));
        if (excluir && func.Count == antes)
            return NAO_ENCONTRADO;
        if (!excluir)
            func.Add(pis + ";" + Ascii(dados, 0, C.TAMANHO_NOME_FUNCIONARIO) + ";" + Hex(dados.Take(91)));
        File.WriteAllLines(Arq("funcionarios.txt"), func);
        if (excluir)
            File.WriteAllLines(Arq("digitais.txt"), Linhas("digitais.txt").Where(l => !l.StartsWith(pis + ";")));
        return CONCLUIDO;
    }

    /// Header with the count and the first record; each acknowledgement (69) gets the next, the last one a closing header.
    static void LerFuncionarios(NetworkStream s, int cmd)
    {
        List<string> func = Linhas("funcionarios.txt");
        Func<int, byte[]> registro = i =>
        {
            byte[] p = new byte[C.QTD_BYTES_FUNCIONARIO];
            Cabecalho(cmd, Int4(func.Count), new byte[4], CONTINUAR).CopyTo(p, 0);
            DeHex(func[i].Split(';')[2]).CopyTo(p, C.QTD_BYTES_CABECALHO_DADOS);
            return p;
        };
        byte[] cab = Cabecalho(cmd, Int4(func.Count), new byte[4], func.Count > 0 ? CONTINUAR : NAO_ENCONTRADO);
        if (func.Count == 0)
        {
            Enviar(s, cab);
            return;
        }
        Enviar(s, cab, registro(0));
        while (true)
        {
            byte[] ack = Blocos(s, 2);
            if (ack == null)
                return;
            int atual = DeInt(ack, 8, 2);
            if (ack[C.INDICE_FLAG_RETORNO] == 150)
                Enviar(s, registro(atual - 1));
            else if (atual < func.Count)
                Enviar(s, registro(atual));
            else
            {
                Enviar(s, Cabecalho(cmd, Int4(func.Count), new byte[4], CONCLUIDO));
                return;
            }
        }
    }

    /// Punches from the NSR asked for, in packets numbered 1..N; after the last acknowledgement the connection closes.
    static void LerMarcacoes(NetworkStream s, int cmd, int nsrInicial)
    {
        var marcacoes = Linhas("afd.txt").Where(l => l.Length >= 34 && l[9] == '3' && int.Parse(l.Substring(0, 9)) >= nsrInicial).ToList();
        if (marcacoes.Count == 0)
        {
            Enviar(s, Cabecalho(cmd, Int4(0), new byte[4], NAO_ENCONTRADO));
            return;
        }
        int total = (marcacoes.Count + C.TAMANHO_PACOTE_MARCACOES - 1) / C.TAMANHO_PACOTE_MARCACOES;
        Func<int, byte[]> pacote = k =>
        {
            var p = new List<byte>(Cabecalho(cmd, new[] { (byte)(total >> 8), (byte)total, (byte)(k >> 8), (byte)k }, new byte[4], CONTINUAR));
            foreach (string l in marcacoes.Skip((k - 1) * C.TAMANHO_PACOTE_MARCACOES).Take(C.TAMANHO_PACOTE_MARCACOES))
            {
                int nsr = int.Parse(l.Substring(0, 9)), ano = int.Parse(l.Substring(14, 4));
                long pis = long.Parse(l.Substring(22, 12));
                p.AddRange(Int4(nsr));
                p.AddRange(Int4(nsr));
                p.AddRange(Enumerable.Range(0, 5).Select(i => (byte)(pis >> (8 * (4 - i)))));
                p.AddRange(new[] { byte.Parse(l.Substring(10, 2)), byte.Parse(l.Substring(12, 2)), (byte)(ano >> 8), (byte)ano,
                    byte.Parse(l.Substring(18, 2)), byte.Parse(l.Substring(20, 2)) });
            }
            return p.ToArray();   // Enviar pads with 0xFF, which the driver's reading keeps apart from the records

        };
        Enviar(s, Cabecalho(cmd, Int4(marcacoes.Count), new byte[4], CONCLUIDO), pacote(1));
        while (true)
        {
            byte[] ack = Blocos(s, 2);
            if (ack == null)
                return;
            int atual = DeInt(ack, 8, 2);
            if (atual >= total)
                return;
            Enviar(s, pacote(atual + 1));
        }
    }

    static void LerDigitais(NetworkStream s, int cmd, string pis)
    {
        var digitais = Linhas("digitais.txt").Where(l => l.StartsWith(pis + ";")).Select(l => DeHex(l.Split(';')[1])).ToList();
        Func<int, byte[]> pacote = i =>
        {
            byte[] p = new byte[C.QTD_BYTES_DIGITAL];
            Cabecalho(cmd, new byte[] { 0, (byte)digitais.Count, 0, (byte)(i + 1) }, new byte[4], CONTINUAR).CopyTo(p, 0);
            digitais[i].CopyTo(p, C.QTD_BYTES_CABECALHO_DADOS);
            return p;
        };
        byte[] cab = Cabecalho(cmd, new byte[] { 0, 0, 0, (byte)digitais.Count }, new byte[4], CONCLUIDO);
        if (digitais.Count == 0)
        {
            Enviar(s, cab);
            return;
        }
        Enviar(s, cab, pacote(0));
        for (int i = 1; i < digitais.Count; i++)
        {
            if (Blocos(s, 2) == null)
                return;
            Enviar(s, pacote(i));
        }
    }

    /// The first header comes in three blocks; each template then comes split as ZalvoTo.REP.EnviaDigital sends it.
    static void ReceberDigitais(NetworkStream s, int cmd, string pis, int quantidade)
    {
        if (Blocos(s, 1) == null)
            return;
        Enviar(s, Cabecalho(cmd, new byte[4], new byte[4], CONCLUIDO));
        List<string> digitais = Linhas("digitais.txt");
        if (quantidade > 0)
            digitais.RemoveAll(l => l.StartsWith(pis + ";"));
        for (int i = 1; i <= quantidade; i++)
        {
            byte[] h = new byte[C.QTD_BYTES_CABECALHO_DADOS], corpo;
            if (i == 1)
            {
                byte[] b1 = Blocos(s, 1), b2 = Blocos(s, 2);
                if (b1 == null || b2 == null) return;
                h[0] = b1[14]; h[1] = b1[15];
                Array.Copy(b2, 0, h, 2, 21);
                int tam = DeInt(h, C.INDICE_INICIO_TAMANHO, 4);
                corpo = b2.Concat(Blocos(s, BlocosPara(21 + tam + 1) - 2)).Skip(21).Take(tam + 1).ToArray();
            }
            else
            {
                byte[] b1 = Blocos(s, 1);
                if (b1 == null) return;
                Array.Copy(b1, 0, h, 0, 16);
                int tam = DeInt(h, C.INDICE_INICIO_TAMANHO, 4);
                byte[] b2 = Blocos(s, BlocosPara(7 + tam + 1));
                Array.Copy(b2, 0, h, 16, 7);
                corpo = b2.Skip(7).Take(tam + 1).ToArray();
            }
            bool ok = corpo.Length == C.QTD_BYTES_TEMPLATES + 1 && ChecksumOk(corpo, C.QTD_BYTES_TEMPLATES, h[21]);
            if (ok)
                digitais.Add(pis + ";" + Hex(corpo.Take(C.QTD_BYTES_TEMPLATES)));
            Enviar(s, Cabecalho(cmd, new byte[4], new byte[4], ok ? CONTINUAR : (byte)1));
        }
        File.WriteAllLines(Arq("digitais.txt"), digitais);
    }
}
