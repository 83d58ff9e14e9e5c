// Exemplo: coleta o AFD parcial de um relógio e marca a coleta.
// Uso: ExemploMelvefen <ip[:porta]> [timeout em segundos]
using System;
using Melvefen;

static class Program
{
    static int Main(string[] args)
    {
        string[] r = ColetorMelvefen.getAFDParcial(args[0], args.Length > 1 ? int.Parse(args[1]) : 10);
        Console.WriteLine("status: " + r[0]);
        if (r[0] != "OK") return 1;
        Console.WriteLine(r[1]);
        string c = ColetorMelvefen.confirmaColeta(args[0]);
        Console.WriteLine("confirmaColeta: " + c);
        return c == "OK" ? 0 : 1;
    }
}
