// Exemplo: carrega as configurações de smart card de um ou mais arquivos.
// Uso: ExemploConfigTeltevel <arquivo> [arquivo...]
using System;
using ConfigTeltevel;

static class Program
{
    static int Main(string[] args)
    {
        int rc = 0;
        foreach (string arquivo in args)
        {
            var s = new SmartCardStruct();
            try
            {
                s.getSmartCardStructToFile(arquivo);
                Console.WriteLine(arquivo + ": setor " + s.SmartCardSector + ", bloco " + s.SmartCardBlockNumber + ", offset " + s.SmartCardOffset
                    + ", dígitos " + s.SmartCardMaxDigitCount + ", chave " + s.SmartCardEncryptedKey);
            }
            catch (Exception ex)
            {
                Console.WriteLine(arquivo + ": " + ex.Message);
                rc = 1;
            }
        }
        return rc;
    }
}
