// Exemplo: chama o REP da PelteDex para um serviço e mostra o resultado ou o ErrorException.
// Uso: ExemploPelteDex <ip> <porta> <senha> <opção> [valores]
//   empregador <CNPJ|CPF> <documento> <CEI> <razão social> <local>
//   empregado <PIS> <nome> <crachá> <S|N> | excluirempregado <PIS> | cracha <crachá> | empregados [arquivo]
//   biometria <PIS> <b1,b2,...|@arquivo> | biometrias <PIS> | todasbiometrias [arquivo]
//   excluirbiometrias <PIS> | excluirtodasbiometrias
//   afd <AAAAMMDD inicial> <AAAAMMDD final> <arquivo> | afdnsr <AAAAMMDD> <AAAAMMDD> <NSR inicial> <NSR final> <arquivo>
//   afdlista <AAAAMMDD inicial> <AAAAMMDD final> <último NSR lido> | mapa <NSR inicial> <NSR final>
//   config <eParamGetConfig> | configs [arquivo] | enviar <eParamSetConfig> <valor>
using System;
using System.Data;
using System.IO;
using PelteDex;

static class Program
{
    static int Main(string[] a)
    {
        string ip = a[0], s = "";
        int porta = int.Parse(a[1]), senha = int.Parse(a[2]), n = 0;
        DataTable t = null;
        var rep = new REP { GerarArquivoDeLog = false };
        bool ok;
        switch (a[3])
        {
            case "empregador": ok = rep.CadastrarEmpregador(ip, porta, senha, (REP.eTipoDocumento)Enum.Parse(typeof(REP.eTipoDocumento), a[4]), a[5], a[6], a[7], a[8]); break;
            case "empregado": ok = rep.CadastrarEmpregado(ip, porta, senha, a[4], a[5], a[6], a[7] == "S"); break;
            case "excluirempregado": ok = rep.ExcluirEmpregado(ip, porta, senha, a[4]); break;
            case "cracha": ok = rep.LerEmpregado_PeloCracha(ip, porta, senha, a[4], ref s); break;
            case "empregados": ok = a.Length > 4 ? rep.LerEmpregados(ip, porta, senha, a[4], true) : rep.LerEmpregados_ViaLista(ip, porta, senha, ref s, ";", "\n"); break;
            case "biometria":
                ok = a[5].StartsWith("@") ? rep.CadastrarBiometria(ip, porta, senha, a[4], File.ReadAllBytes(a[5].Substring(1)))
                    : rep.CadastrarBiometria(ip, porta, senha, a[4], a[5]);
                break;
            case "biometrias": ok = rep.LerBiometriasEmpregado(ip, porta, senha, a[4], ref n, ref s, ",", ";", "\n"); break;
            case "todasbiometrias": ok = a.Length > 4 ? rep.LerBiometrias(ip, porta, senha, a[4], true) : rep.LerBiometrias_ViaLista(ip, porta, senha, ref n, ref s, ",", ";", "\n"); break;
            case "excluirbiometrias": ok = rep.ExcluirBiometriasEmpregado(ip, porta, senha, a[4]); break;
            case "excluirtodasbiometrias": ok = rep.ExcluirTodasBiometrias(ip, porta, senha); break;
            case "afd": ok = rep.LerAFD(ip, porta, senha, a[4], a[5], a[6]); break;
            case "afdnsr": ok = rep.LerAFD(ip, porta, senha, a[4], a[5], int.Parse(a[6]), int.Parse(a[7]), a[8]); break;
            case "afdlista": ok = rep.LerAFD_ViaLista(ip, porta, senha, a[4], a[5], ref s, int.Parse(a[6]), ";", "\n"); break;
            case "mapa": ok = rep.MapearMRP(ip, porta, senha, int.Parse(a[4]), int.Parse(a[5]), ref t); break;
            case "config": ok = rep.LerConfiguracao(ip, porta, senha, (REP.eParamGetConfig)Enum.Parse(typeof(REP.eParamGetConfig), a[4]), ref s); break;
            case "configs": ok = a.Length > 4 ? rep.LerConfiguracoes(ip, porta, senha, a[4], true) : rep.LerConfiguracoes_ViaLista(ip, porta, senha, ref s, ";", "\n"); break;
            case "enviar": ok = rep.EnviarConfiguracao(ip, porta, senha, (REP.eParamSetConfig)Enum.Parse(typeof(REP.eParamSetConfig), a[4]), a[5]); break;
            default: Console.WriteLine("Opção desconhecida: " + a[3]); return 2;
        }
        if (!ok)
        {
            Console.WriteLine("ERRO: " + rep.ErrorException?.Message);
            return 1;
        }
        Console.WriteLine("OK" + (n > 0 ? " " + n : ""));
        if (s != "")
            Console.WriteLine(s);
        if (t != null)
            foreach (DataRow r in t.Rows)
                Console.WriteLine(string.Join(";", r.ItemArray));
        return 0;
    }
}
