// Stand-in: the clock that CYTAFEN's InterfaceNT talks to over TCP, in the plain packet layout of
// CYTAFEN.Protocolo.Pacote (1 byte command, 2 bytes length big-endian, data). Not the device: it
// keeps its clock in <pasta>/relogio.txt and answers the date-and-time command (0x01: day, month,
// year in 2 bytes, hour, minute, second) with status 0, or 1 for a date it does not take;
// any other command gets the error reply 0x80|command with code 2 (invalid command).
// Use: CYTAFENREP <porta> <pasta>   (listens on 127.0.0.1 only)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

static class CYTAFENREP
{
    static void Main(string[] args)
    {
        var escuta = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        string pasta = args[1];
        Directory.CreateDirectory(pasta);
        escuta.Start();
        Console.WriteLine("CYTAFENREP em 127.0.0.1:" + args[0]);
        while (true)
            using (TcpClient c = escuta.AcceptTcpClient())
            {
                NetworkStream s = c.GetStream();
                try
                {
                    while (true)
                    {
                        byte[] cab = Ler(s, 3);
                        if (cab == null)
                            break;
                        byte[] dados = Ler(s, (cab[1] << 8) | cab[2]);
                        byte[] resposta;
                        if (cab[0] == 0x01 && dados.Length == 7)
                            resposta = new byte[] { 0x01, 0, 1, GravarRelogio(pasta, dados) };
                        else
                            resposta = new byte[] { (byte)(cab[0] | 0x80), 0, 1, 2 };
                        s.Write(resposta, 0, resposta.Length);
                    }
                }
                catch (IOException)
                {
                }
            }
    }

    static byte GravarRelogio(string pasta, byte[] d)
    {
        try
        {
            var dt = new DateTime((d[2] << 8) | d[3], d[1], d[0], d[4], d[5], d[6]);
            if (dt.Year < 2000)
                return 1;
            File.WriteAllText(Path.Combine(pasta, "relogio.txt"), dt.ToString("yyyy-MM-dd HH:mm:ss"));
            return 0;
        }
        catch (ArgumentOutOfRangeException)
        {
            return 1;
        }
    }

    static byte[] Ler(Stream s, int n)
    {
        byte[] b = new byte[n];
        for (int lidos = 0, r; lidos < n; lidos += r)
            if ((r = s.Read(b, lidos, n - lidos)) == 0)
                return null;
        return b;
    }
}
