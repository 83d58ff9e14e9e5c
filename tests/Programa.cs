using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

/// <summary>
/// Runs one of the project's Windows Forms programs as a user starts it: under Mono, on the
/// tests' X display (with a window manager), from a private copy of its build folder, so that
/// the files it writes beside itself (log, REP\Status.txt, Digitais.dig) belong to one test.
/// </summary>
sealed class Programa
{
    public static readonly Encoding Latin1 = Encoding.GetEncoding(1252);
    public readonly string Pasta;
    readonly string _exe;
    public readonly Dictionary<string, string> Ambiente = new Dictionary<string, string>();

    public Programa(string projeto, string exe)
    {
        Pasta = Suplente.PastaTemp();
        foreach (string f in Directory.GetFiles(Path.Combine(Suplente.Raiz, projeto, "bin", "Debug")))
            if (f.EndsWith(".exe") || f.EndsWith(".dll") || f.EndsWith(".config"))
                File.Copy(f, Path.Combine(Pasta, Path.GetFileName(f)));
        _exe = Path.Combine(Pasta, exe);
        Ambiente["MONO_IOMAP"] = "all";
        Ambiente["HOME"] = Pasta;
    }

    public Process Iniciar(params string[] args)
    {
        var psi = new ProcessStartInfo("mono", "\"" + _exe + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
        { UseShellExecute = false, WorkingDirectory = Pasta };
        foreach (var kv in Ambiente)
            psi.EnvironmentVariables[kv.Key] = kv.Value;
        return Process.Start(psi);
    }

    /// <summary>Runs to the end (the programs close themselves) and returns the exit code.</summary>
    public int Rodar(params string[] args)
    {
        using (Process p = Iniciar(args))
        {
            if (!p.WaitForExit(90000))
            {
                p.Kill();
                throw new TimeoutException("o programa não terminou: " + string.Join(" ", args));
            }
            return p.ExitCode;
        }
    }

    public string Arquivo(string nome) => Path.Combine(Pasta, nome);

    public string Ler(string nome) => File.Exists(Arquivo(nome)) ? File.ReadAllText(Arquivo(nome), Latin1) : "";

    public void Escrever(string nome, params string[] linhas) =>
        File.WriteAllText(Arquivo(nome), string.Join("\r\n", linhas) + "\r\n", Latin1);

    /// <summary>Waits for a window with this title on the tests' display and sends it keys.</summary>
    public static readonly string[] PastaPessoal = { "Down", "Down", "Down", "Down", "Down", "Down", "Down", "Down", "Return" };
    public static void Teclar(string janela, params string[] teclas)
    {
        for (int i = 0; i < 60; i++)
        {
            string id = Saida("xdotool", "search --name \"" + janela + "\"").Trim().Split('\n')[0];
            if (id != "")
            {
                Thread.Sleep(1000);
                Saida("xdotool", "windowactivate --sync " + id);
                foreach (string t in teclas)
                {
                    Saida("xdotool", "key " + t);
                    Thread.Sleep(300);
                }
                return;
            }
            Thread.Sleep(500);
        }
        throw new TimeoutException("janela não apareceu: " + janela);
    }

    static string Saida(string cmd, string args)
    {
        var p = Process.Start(new ProcessStartInfo(cmd, args) { UseShellExecute = false, RedirectStandardOutput = true });
        string s = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return s;
    }
}
