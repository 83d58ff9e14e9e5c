// Exemplo: Encrypt com um p errado é recusado; o que fica atrás dessa verificação roda por
// DecryptBytes e DecryptFromHex.
// Uso: ExemploDraviTia <p> <texto>          tenta Encrypt com esse p
//      ExemploDraviTia hex <IV+cifra em hex> decifra com DecryptFromHex
using System;
using DraviTia;

static class Program
{
    static int Main(string[] args)
    {
        var c = new Criptografia();
        if (args[0] == "hex")
        {
            Console.WriteLine("DecryptFromHex: " + c.DecryptFromHex(args[1]).TrimEnd('\0'));
            Console.WriteLine("DecryptBytes:   " + c.DecryptBytes(Criptografia.StringToByteArray(args[1])).TrimEnd('\0'));
            return 0;
        }
        string r = c.Encrypt(args[1], args[0]);
        Console.WriteLine(r == "" ? "Encrypt recusado (p inválido)" : "Encrypt: " + r.Length + " caracteres");
        return r == "" ? 1 : 0;
    }
}
