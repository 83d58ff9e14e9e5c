// Exemplo: lê, altera e insere a configuração Senior no banco que App.config nomeia.
// Uso: ExemploBrimeNoSeniorDA ler
//      ExemploBrimeNoSeniorDA alterar|inserir <habilitada S/N> <porta> <ip> <driverId> <caminhoCer> <envioAutomatico S/N> <gerarLogs S/N>
using System;
using System.Data;
using BrimeNo.IxvaTix;
using BrimeNo.SeniorDA;

static class Program
{
    static int Main(string[] args)
    {
        var da = new SeniorDA();
        if (args[0] == "ler")
        {
            ConfigSenior c = da.PesquisarConfiguracoes();
            Console.WriteLine("InterfaceHabilitada=" + c.HabilitaInterface + " Porta=" + c.Port + " IP=" + c.IP + " DriverID=" + c.DriverId
                + " CaminhoCer=" + c.CaminhoCer + " EnvioAutomatico=" + c.EnvioAutomaticoEventos + " GerarLogs=" + c.GeracaoLogsHabilitado);
            return 0;
        }
        var n = new ConfigSenior
        {
            HabilitaInterface = args[1] == "S", Port = int.Parse(args[2]), IP = args[3], DriverId = int.Parse(args[4]),
            CaminhoCer = args[5], EnvioAutomaticoEventos = args[6] == "S", GeracaoLogsHabilitado = args[7] == "S"
        };
        if (args[0] == "alterar")
        {
            bool ok = da.AlterarConfiguracoes(n);
            Console.WriteLine("AlterarConfiguracoes: " + ok);
            return ok ? 0 : 1;
        }
        Console.WriteLine("InserirConfiguracoes: " + da.InserirConfiguracoes(n, CommandType.Text) + " linha(s)");
        return 0;
    }
}
