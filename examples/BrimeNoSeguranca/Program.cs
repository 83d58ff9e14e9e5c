// Exemplo: instala um operador como principal da thread e verifica papéis.
// Uso: ExemploBrimeNoSeguranca <operador> <grupo,grupo...> <papel> [papel...]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BrimeNo.Framework.Seguranca.Bi;

static class Program
{
    static void Main(string[] args)
    {
        var grupos = args[1].Split(',').Select((g, i) => new { g, i }).ToDictionary(x => x.i + 1, x => x.g);
        var anterior = Principal.SetSegurancaPrincipal(grupos, new List<string> { args[0] }, 0x3, 0x1, 0, 0);
        var p = (Principal)Thread.CurrentPrincipal;
        Console.WriteLine("Operador: " + p.Identity.Name + " (" + p.Identity.AuthenticationType + ")");
        foreach (string papel in args.Skip(2))
            Console.WriteLine(papel + ": " + (p.IsInRole(papel) ? "sim" : "não"));
        Principal.RestoreSecurityPrincipal(anterior);
    }
}
