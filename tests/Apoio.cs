using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

/// <summary>Starts a stand-in from stubs/ under Mono for one test and stops it afterwards.</summary>
sealed class Suplente : IDisposable
{
    public static readonly string Raiz = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", ".."));
    readonly Process _p;

    public Suplente(string nome, string args)
    {
        _p = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Raiz, "stubs", nome, "bin", "Debug", nome + ".exe") + "\" " + args)
        { UseShellExecute = false, RedirectStandardOutput = true });
        _p.StandardOutput.ReadLine();   // each stand-in prints one line once it listens
    }

    public static int PortaLivre()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int p = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return p;
    }

    public static string PastaTemp()
    {
        string d = Path.Combine(Path.GetTempPath(), "ixveren-teste-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(d);
        return d;
    }

    public void Dispose()
    {
        try { _p.Kill(); _p.WaitForExit(5000); } catch { }
    }
}
