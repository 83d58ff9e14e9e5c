/*
 * Entry point of the communicator. It reads the command-line switches into the shared Comunicador
 * parameters and builds the form for the chosen operation. For every operation except date
 * adjustment it checks for a pen drive. It then runs the operation either directly (hidden mode)
 * or inside its window. The operation's code becomes the process exit code; an unknown operation
 * or a missing pen drive is logged and returns RETORNO_ERRO_ABRIR_PROTOCOLO.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CYTAFEN.Defs;
using CYTAFEN.Forrm;
using CYTAFEN.Operacoes;

namespace CYTAFEN
{
    static class Program
    {
        /// <summary>
        /// Uso: CYTAFEN /op data|coleta|script /nfr serie [/ip ip /porta n /datahora ddMMyyyyHHmm]
        /// [/timeout s] [/log arquivo] [/senha s] [/arquivo prv] [/coleta pasta] [/pendrive pasta]
        /// [/usb] [/oculto] [/validapis] [/incremental]. Devolve o código da operação.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            ComunicadorParams p = Comunicador.Instance.Parametros;
            string op = "";
            string pendrive = null;
            // Switch names are case-insensitive, and unknown ones are skipped. A switch that takes
            // a value consumes the next argument, which is empty when the switch comes last. For
            // "/op script /nfr 123 /incremental", op is "script", NumeroSerie is "123" and
            // ModoIncremental is true.
            for (int i = 0; i < args.Length; i++)
            {
                string valor = i + 1 < args.Length ? args[i + 1] : "";
                switch (args[i].ToLower())
                {
                    case "/op": op = valor; i++; break;
                    case "/nfr": p.NumeroSerie = valor; i++; break;
                    case "/ip": p.EnderecoIP = valor; i++; break;
                    case "/porta": p.PortaComunicacao = valor; i++; break;
                    case "/datahora": p.DataHora = valor; i++; break;
                    case "/timeout": p.TimeOut = valor; i++; break;
                    case "/log": p.CaminhoLog = valor; i++; break;
                    case "/senha": p.SenhaDados = valor; i++; break;
                    case "/arquivo": p.CaminhoArquivo = valor; i++; break;
                    case "/coleta": p.CaminhoColeta = valor; i++; break;
                    case "/pendrive": pendrive = valor; i++; break;
                    case "/usb": p.ModoUSB = true; break;
                    case "/oculto": p.ModoOculto = true; break;
                    case "/validapis": p.ValidaPIS = true; break;
                    case "/incremental": p.ModoIncremental = true; break;
                }
            }
            // Without /datahora, the date-time parameter becomes empty instead of null.
            p.DataHora = p.DataHora ?? "";

            FormComunicador operacao;
            // An empty or unknown /op value is logged and ends the run before any operation is
            // built.
            switch (op.ToLower())
            {
                case "data": operacao = new AjusteDataHora(); break;
                case "coleta": operacao = new ColetaUSB(); break;
                case "script": operacao = new ScriptSincronizacao(); break;
                default:
                    Comunicador.Instance.LogEventos.AdicionarErro("Operação desconhecida: " + op);
                    return RetornoDefs.RETORNO_ERRO_ABRIR_PROTOCOLO;
            }

            if (!(operacao is AjusteDataHora))
            {
                // O pen drive é a pasta dada em /pendrive ou a primeira unidade removível.
                operacao.UnidadePenDrive = pendrive ?? DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable && d.IsReady)
                    .Select(d => d.RootDirectory.FullName).FirstOrDefault();
                // A /pendrive folder that does not exist fails here in the same way as finding no
                // removable drive.
                if (operacao.UnidadePenDrive == null || !Directory.Exists(operacao.UnidadePenDrive))
                {
                    Comunicador.Instance.LogEventos.AdicionarErro("Pen drive não encontrado.");
                    return RetornoDefs.RETORNO_ERRO_ABRIR_PROTOCOLO;
                }
            }

            // In hidden mode no window or message loop is started. Otherwise Application.Run shows
            // the form, whose Shown handler runs the operation, and returns after the timer closes
            // it, leaving the code in Retorno.
            if (p.ModoOculto)
                return operacao.Executar();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(operacao);
            return operacao.Retorno;
        }
    }
}
