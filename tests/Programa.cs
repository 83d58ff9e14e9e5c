using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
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

    /// <summary>The day's log file beside the program (UTF-8).</summary>
    public string Log(string prefixo) =>
        string.Concat(Directory.GetFiles(Pasta, prefixo + "*.log").Select(f => File.ReadAllText(f, Encoding.UTF8)));

    public void Escrever(string nome, params string[] linhas) =>
        File.WriteAllText(Arquivo(nome), string.Join("\r\n", linhas) + "\r\n", Latin1);

    /// <summary>Waits for a window whose title matches the pattern (anchor it: every control is a window) on the tests' display.</summary>
    public static string Janela(string titulo)
    {
        for (int i = 0; i < 120; i++)
        {
            string id = Saida("xdotool", "search --name \"" + titulo + "\"").Trim().Split('\n')[0];
            if (id != "")
            {
                Thread.Sleep(1000);
                Saida("xdotool", "windowactivate --sync " + id);
                return id;
            }
            Thread.Sleep(500);
        }
        throw new TimeoutException("janela não apareceu: " + titulo);
    }

    /// <summary>
    /// Picks "Personal" (HOME, here the test's folder) in the folder dialog: the last node when it is
    /// rooted at My Computer, the second when rooted at the Desktop. A click on the tree's blank
    /// area gives it the keyboard first.
    /// </summary>
    public static void EscolherPasta(bool ultimaPasta)
    {
        Clicar("^Browse For Folder$", 150, 250);
        if (ultimaPasta)
            Teclar(null, "End", "Return");
        else
            Teclar(null, "Home", "Down", "Return");
    }

    /// <summary>Sends keys to the window (xdotool key names); with no title, to the window that has the focus.</summary>
    public static void Teclar(string titulo, params string[] teclas)
    {
        if (titulo != null)
            Janela(titulo);
        foreach (string t in teclas)
        {
            Saida("xdotool", "key " + t);
            Thread.Sleep(300);
        }
    }

    /// <summary>Clicks at a point of the window, relative to its top left corner.</summary>
    public static void Clicar(string titulo, int x, int y)
    {
        Saida("xdotool", "mousemove --window " + Janela(titulo) + " " + x + " " + y + " click 1");
        Thread.Sleep(1000);
    }

    public static void Digitar(string titulo, string texto)
    {
        Janela(titulo);
        Saida("xdotool", "type --delay 30 \"" + texto + "\"");
    }

    static string Saida(string cmd, string args)
    {
        var p = Process.Start(new ProcessStartInfo(cmd, args) { UseShellExecute = false, RedirectStandardOutput = true });
        string s = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return s;
    }
}
