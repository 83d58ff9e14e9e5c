// Exemplo: as funções de IxverenREP3 sobre a própria linha de comando.
// Uso: ExemploIxverenREP3 /porta 3000 /nome Fulano
using System;
using IxverenREP3;

static class Program
{
    static void Main(string[] args)
    {
        int i = Functions.getidxParam("/porta");
        Console.WriteLine("/porta no índice " + i);
        string[] p = Environment.GetCommandLineArgs();
        Console.WriteLine("porta = " + Functions.StrToIntDef(i > 0 && i + 1 < p.Length ? p[i + 1] : null, 51400));
        Console.WriteLine("/NOME presente: " + (Functions.getidxParam("/NOME") > 0));
        Console.WriteLine("comparaStr(\"ABC\", \"abc\") = " + Functions.comparaStr("ABC", "abc"));
    }
}
