// Exemplo: captura as digitais de um empregado ou lê o número do cartão de proximidade.
// Uso: ExemploBiometriadll <id> <arquivo>   grava o que getBytesBio devolve (ou mostra msg_erro)
//      ExemploBiometriadll cartao           mostra GetCardNum
using System;
using System.IO;
using Biometriadll;

static class Program
{
    static int Main(string[] args)
    {
        IBiometria bio = new BiometriaDLL();
        if (args[0] == "cartao")
        {
            string n = bio.GetCardNum();
            Console.WriteLine(n == "" ? "Nenhum cartão lido" : "Cartão: " + n);
            return n == "" ? 1 : 0;
        }
        byte[] dados = bio.getBytesBio(args[0]);
        if (dados == null)
        {
            Console.WriteLine("Falha: " + bio.msg_erro);
            return 1;
        }
        File.WriteAllBytes(args[1], dados);
        Console.WriteLine(dados.Length + " bytes gravados em " + args[1]);
        return 0;
    }
}
