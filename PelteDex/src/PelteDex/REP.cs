/*
 * Drives a REP device over UDP. Each public operation checks its arguments, packs a command byte
 * and fixed-offset fields into a byte array, and passes it to EnviarDadosSYNC. That method sends
 * the array through the shared sockUDP, checks the reply's status byte, and uses eSentidoDados to
 * pick a parser that turns the binary reply into fixed-width or semicolon-separated text.
 * Multi-record reads (AFD, employees, index, biometric templates) call it in a loop and feed each
 * record to a writer object, chosen by whether the caller gave a file name, a DataTable or
 * separators, then close that writer to return the result. Most methods report failure by storing
 * the exception in ErrorException, logging it and returning false. TimeoutIntervalo and
 * TimeoutQtdTentativas are instance state read by every send; long reads save, widen and restore
 * them, so overlapping calls on one instance would see each other's timeouts.
 */
using System;
using System.Text;
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PelteDex
{
    /// <summary>
    /// COM-visible class with a fixed Guid, ProgId and AutoDual class interface. The DispId values
    /// fix the dispatch numbers of the COM methods. Overloads marked ComVisible(false) serve .NET
    /// callers and return DataTable or byte arrays instead of files and separated strings.
    /// </summary>
    [Guid("8B0EBD60-7499-482d-B1CC-07AFBCEF4231")]
    [ProgId("PelteDex.REP")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class REP : IDisposable
    {
        /// <summary>
        /// Mirrors the log flag for the getter; the setter forwards it to _log, which the
        /// constructor has already switched on.
        /// </summary>
        private bool _gerarArquivoDeLog = true;
        /// <summary>
        /// Kept only to answer the NomeArquivoDeLog getter; the name that takes effect is the one
        /// forwarded to _log.
        /// </summary>
        private string _nomeArquivoLog = string.Empty;
        /// <summary>
        /// Full serial number from the last NumeroSerieCompleto read, done in MapearMRP and
        /// AbrirArquivoAFD; the reply parsers quote it in their error and inconsistency messages.
        /// </summary>
        private string _ultimoNumeroSerieLido = string.Empty;
        /// <summary>
        /// The only UDP channel, built over the same log in the constructor; every request goes
        /// through it from the core EnviarDadosSYNC.
        /// </summary>
        private sockUDP _sock;
        /// <summary>
        /// Daily log that receives the messages of most caught exceptions plus the inconsistency
        /// notes written by the AFD and index parsers.
        /// </summary>
        private cLogDiario _log;
        /// <summary>
        /// Shared helper for BCD conversion, fixed-length string copies, date checks and packet
        /// dumps in messages.
        /// </summary>
        private cFuncoes _funcoes = new cFuncoes();

        /// <summary>
        /// Last failure, set before a method returns false; the COM methods only return true or
        /// false, so callers read this for the reason. Successful calls do not reset it.
        /// </summary>
        public Exception ErrorException { get; set; }

        /// <summary>
        /// Number of send attempts per request, passed to sockUDP together with TimeoutIntervalo;
        /// several long reads overwrite both and later restore the saved pair.
        /// </summary>
        public int TimeoutQtdTentativas { get; set; }

        /// <summary>
        /// Milliseconds per attempt. The pair 2000 ms and 4 tries is what AjustarTimeoutProgressivo
        /// recognises as the defaults it may widen.
        /// </summary>
        public int TimeoutIntervalo { get; set; }

        /// <summary>
        /// Setting this also updates _log, so the change applies to the next log write.
        /// </summary>
        public bool GerarArquivoDeLog 
        {
            get
            {
                return _gerarArquivoDeLog;
            }
            set
            {
                _gerarArquivoDeLog = value;
                _log.GerarArquivoDeLog = _gerarArquivoDeLog;
            }
        }

        /// <summary>
        /// Writes through to _log.NomeArquivo; the getter returns only what was last set here.
        /// </summary>
        public string NomeArquivoDeLog 
        {
            get
            {
                return _nomeArquivoLog;
            }
            set
            {
                _nomeArquivoLog = value;
                _log.NomeArquivo = _nomeArquivoLog;
            }
        }

        /// <summary>
        /// Defaults are 4 tries of 2 seconds each. _log must exist before sockUDP is built with it
        /// and before either log property setter runs, since both setters dereference it.
        /// </summary>
        public REP()
        {
            TimeoutIntervalo = 2 * 1000;
            TimeoutQtdTentativas = 4;

            _log = new cLogDiario();
            _log.GerarArquivoDeLog = true;
            _sock = new sockUDP(_log);
        }

        /// <summary>
        /// Registers an employer. TipoDoc must be 1 (CNPJ) or 2 (CPF), Documento must parse to a
        /// non-zero number after TirarCaracteresEstranhos, and RazaoSocial and Local must be
        /// non-empty. CEI is not checked, so a blank or unparsable CEI is sent as zeros.
        /// </summary>
        [DispId(1)]
        [ComVisible(true)]
        public bool CadastrarEmpregador(string IP, int Porta, int Senha, eTipoDocumento TipoDoc, string Documento, string CEI, string RazaoSocial, string Local)
        {
            try
            {
                if ((byte) TipoDoc != 0x01 && (byte) TipoDoc != 0x02)
                    throw new Exception($"O campo 'TipoDoc' informado [{(byte) TipoDoc}] não é válido!");

                // TryParse leaves 0 on failure, so an unparsable document falls into the zero
                // check below, the same as a literal zero.
                long Doc = 0;
                long.TryParse(_funcoes.TirarCaracteresEstranhos(Documento), out Doc);

                if (Doc == 0)
                    throw new Exception("O campo 'Documento' não pode ser 0 (zero)!");

                long Cei = 0;
                long.TryParse(_funcoes.TirarCaracteresEstranhos(CEI), out Cei);

                if (string.IsNullOrEmpty(RazaoSocial))
                    throw new Exception("O campo 'RazaoSocial' não pode estar em branco!");

                if (string.IsNullOrEmpty(Local))
                    throw new Exception("O campo 'Local' não pode estar em branco!");

                // Layout of the 265 bytes: [0] command, [1] document type, [2-8] 14-digit document
                // as 7 BCD bytes, [9-14] 12-digit CEI as 6 BCD bytes, [15-164] name (150),
                // [165-264] location (100). 165 + 100 = 265.
                byte[] Dados = new byte[265];

                Dados[0] = Defines.SEND_ALT_EMPREGADOR;
                Dados[1] = (byte)TipoDoc;

                // Placeholder passed by ref to ConverterInt64ParaBCD; the copy below takes the
                // first 7 bytes of the array it leaves there.
                byte[] DocAsByteArray = new byte[1];

                _funcoes.ConverterInt64ParaBCD(Doc, ref DocAsByteArray, 14);

                Array.Copy(DocAsByteArray, 0, Dados, 2, 7);

                byte[] CeiAsByteArray = new byte[1];

                _funcoes.ConverterInt64ParaBCD(Cei, ref CeiAsByteArray, 12);

                Array.Copy(CeiAsByteArray, 0, Dados, 9, 6);

                _funcoes.CopiarStringParaByteArray(RazaoSocial, 150, Dados, 15);

                _funcoes.CopiarStringParaByteArray(Local, 100, Dados, 165);

                string Valor = string.Empty;

                // Enviando means no reply payload is parsed, so success depends only on delivery
                // and a status byte of 0.
                return EnviarDadosSYNC(IP, Porta, Senha, Dados, ref Valor, eSentidoDados.Enviando);
            }
            catch (Exception ex)
            {
                // Same pattern in every COM entry point: keep the exception for the caller, log
                // its message and return false.
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Registers or updates an employee by PIS with a 52-byte name, a 20-byte badge code and a
        /// biometric flag. Only PIS (non-zero) and Nome (non-empty) are checked; Cracha goes to
        /// CopiarStringParaByteArray as given.
        /// </summary>
        [DispId(2)]
        [ComVisible(true)]
        public bool CadastrarEmpregado(string IP, int Porta, int Senha, string PIS, string Nome, string Cracha, bool PossuiBiometria)
        {
            try
            {
                long PisAsInt64 = 0;
                long.TryParse(_funcoes.TirarCaracteresEstranhos(PIS), out PisAsInt64);

                if (PisAsInt64 == 0)
                    throw new Exception("O campo 'PIS' não pode ser 0 (zero)!");

                if (string.IsNullOrEmpty(Nome))
                    throw new Exception("O campo 'Nome' não pode estar em branco!");

                // 80 bytes: [0] command, [1-6] PIS as 12 BCD digits, [7-58] name, [59-78] badge,
                // [79] 1 if the employee has biometrics, else 0.
                byte[] Dados = new byte[80];

                Dados[0] = Defines.SEND_ALT_EMPREGADO;

                byte[] PIS_AsByteArray = new byte[1];

                _funcoes.ConverterInt64ParaBCD(PisAsInt64, ref PIS_AsByteArray, 12);

                Array.Copy(PIS_AsByteArray, 0, Dados, 1, 6);

                _funcoes.CopiarStringParaByteArray(Nome, 52, Dados, 7);

                _funcoes.CopiarStringParaByteArray(Cracha, 20, Dados, 59);

                if (PossuiBiometria)
                    Dados[79] = 1;
                else
                    Dados[79] = 0;

                string Valor = string.Empty;

                return EnviarDadosSYNC(IP, Porta, Senha, Dados, ref Valor, eSentidoDados.Enviando);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Deletes an employee by PIS with a 7-byte packet: the command followed by the 6 BCD bytes
        /// of the 12-digit PIS.
        /// </summary>
        [DispId(3)]
        [ComVisible(true)]
        public bool ExcluirEmpregado(string IP, int Porta, int Senha, string PIS)
        {
            try
            {
                long PisAsInt64 = 0;
                long.TryParse(_funcoes.TirarCaracteresEstranhos(PIS), out PisAsInt64);

                if (PisAsInt64 == 0)
                    throw new Exception("O campo 'PIS' não pode ser 0 (zero)!");

                byte[] Dados = new byte[7];

                Dados[0] = Defines.SEND_EXC_EMPREGADO;

                byte[] PIS_AsByteArray = new byte[1];

                _funcoes.ConverterInt64ParaBCD(PisAsInt64, ref PIS_AsByteArray, 12);

                Array.Copy(PIS_AsByteArray, 0, Dados, 1, 6);

                string Valor = string.Empty;

                return EnviarDadosSYNC(IP, Porta, Senha, Dados, ref Valor, eSentidoDados.Enviando);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Writes the whole AFD to ArquivoAFD. A start NSR of 0 and an end of -1 make the first
        /// request ask for NSR 1 with no upper bound, so only the date range limits the output; the
        /// same dates go into the header.
        /// </summary>
        [DispId(4)]
        [ComVisible(true)]
        public bool LerAFD(string IP, int Porta, int Senha, string DataInicial, string DataFinal, string ArquivoAFD)
        {
            try
            {
                DataTable Tabela = null;

                string Lista = null;

                return LerAFD(IP, Porta, Senha, DataInicial, DataFinal, ArquivoAFD, ref Tabela, 0, -1, ref Lista, null, null, DataInicial, DataFinal);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Writes all employees to Arquivo, with an optional header line. A non-null Arquivo makes
        /// the inner reader pick the file writer.
        /// </summary>
        [DispId(5)]
        [ComVisible(true)]
        public bool LerEmpregados(string IP, int Porta, int Senha, string Arquivo, bool AdicionarCabecalho)
        {
            try
            {
                DataTable Tabela = null;

                string Lista = null;

                return LerEmpregados(IP, Porta, Senha, AdicionarCabecalho, Arquivo, ref Tabela, ref Lista, null, null);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Changes one device setting. FormatarDadosEnviarConfiguracao both validates Valor and
        /// builds the packet, and sets ErrorException itself when it refuses. Valor is passed by
        /// ref to the send, but a set reply is not parsed, so it comes back unchanged.
        /// </summary>
        [DispId(6)]
        [ComVisible(true)]
        public bool EnviarConfiguracao(string IP, int Porta, int Senha, eParamSetConfig Parametro, string Valor)
        {
            try
            {
                byte[] Dados = new byte[1];

                if (!FormatarDadosEnviarConfiguracao(Parametro, Valor, ref Dados))
                    return false;

                return EnviarDadosSYNC(IP, Porta, Senha, Dados, ref Valor, eSentidoDados.Enviando);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Reads one setting into Valor as text. The loop rejects integers that are not
        /// eParamGetConfig members, which a COM caller can pass. The bare throw only jumps to the
        /// catch, which reports an unrecognised parameter. Device errors come back as false from
        /// the inner call, which does not throw, so they keep their own message.
        /// </summary>
        [DispId(7)]
        [ComVisible(true)]
        public bool LerConfiguracao(string IP, int Porta, int Senha, eParamGetConfig Parametro, ref string Valor)
        {
            try
            {
                bool ParametroEncontrado = false;

                foreach (var Item in Enum.GetValues(typeof(eParamGetConfig)))
                {
                    if (Parametro == (eParamGetConfig)Item)
                    {
                        ParametroEncontrado = true;

                        break;
                    }
                }

                if (!ParametroEncontrado)
                    throw new Exception();

                return LerConfiguracao(IP, Porta, Senha, (byte)Parametro, ref Valor);
            }
            catch
            {
                ErrorException = new Exception($"Parâmetro de configuração não reconhecido=[{((eParamGetConfig)Parametro).ToString()}]");

                return false;
            }
        }

        /// <summary>
        /// Returns the AFD as one string in Lista, using the given separators. NSR is the last
        /// record the caller already holds, so reading starts at NSR + 1: 0 reads from the first
        /// record and 100 starts at record 101.
        /// </summary>
        [DispId(8)]
        [ComVisible(true)]
        public bool LerAFD_ViaLista(string IP, int Porta, int Senha, string DataInicial, string DataFinal, ref string Lista, int NSR, string SeparadorCampo, string SeparadorRegistro)
        {
            try
            {
                DataTable Tabela = null;

                return LerAFD(IP, Porta, Senha, DataInicial, DataFinal, null, ref Tabela, NSR, -1, ref Lista, SeparadorCampo, SeparadorRegistro, DataInicial, DataFinal);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Returns all employees in Lista. With no file name and a null table, the inner reader
        /// falls through to the list writer.
        /// </summary>
        [DispId(9)]
        [ComVisible(true)]
        public bool LerEmpregados_ViaLista(string IP, int Porta, int Senha, ref string Lista, string SeparadorCampo, string SeparadorRegistro)
        {
            try
            {
                DataTable Tabela = null;

                return LerEmpregados(IP, Porta, Senha, false, null, ref Tabela, ref Lista, SeparadorCampo, SeparadorRegistro);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Writes every readable setting to Arquivo as one line per parameter: the parameter name,
        /// a semicolon and the value.
        /// </summary>
        [DispId(10)]
        [ComVisible(true)]
        public bool LerConfiguracoes(string IP, int Porta, int Senha, string Arquivo, bool AdicionarCabecalho)
        {
            try
            {
                DataTable Tabela = null;

                string Lista = null;

                return LerConfiguracoes(IP, Porta, Senha, Arquivo, AdicionarCabecalho, ref Tabela, ref Lista, null, null);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Same as LerConfiguracoes, but the result comes back in Lista; Arquivo and Tabela are
        /// both null, so the list writer is chosen.
        /// </summary>
        [DispId(11)]
        [ComVisible(true)]
        public bool LerConfiguracoes_ViaLista(string IP, int Porta, int Senha, ref string Lista, string SeparadorCampo, string SeparadorRegistro)
        {
            try
            {
                DataTable Tabela = null;

                string Arquivo = null;

                return LerConfiguracoes(IP, Porta, Senha, Arquivo, false, ref Tabela, ref Lista, SeparadorCampo, SeparadorRegistro);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Looks up the PIS for a badge code with a 21-byte packet: the command plus the 20-byte
        /// badge. An unknown badge still returns true with PIS empty. TratarRespostaDeStatus
        /// accepts status 254 for this command, and the parser then leaves the value blank.
        /// </summary>
        [DispId(12)]
        [ComVisible(true)]
        public bool LerEmpregado_PeloCracha(string IP, int Porta, int Senha, string Cracha, ref string PIS)
        {
            try
            {
                byte[] Pacote = new byte[21];

                Pacote[0] = Defines.GET_EMPREGADO_PELO_CRACHA;

                _funcoes.CopiarStringParaByteArray(Cracha, 20, Pacote, 1);

                string ValorRetorno = string.Empty;

                if (!EnviarDadosSYNC(IP, Porta, Senha, Pacote, ref ValorRetorno, eSentidoDados.LerEmpregado_PeloCracha))
                    return false;

                if (ValorRetorno != string.Empty)
                    PIS = ValorRetorno.Trim();
                else
                    PIS = string.Empty;

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Takes the template as comma-separated decimal byte values. Outer spaces and any leading
        /// or trailing commas are removed before splitting, and each item must parse as 0-255. An
        /// empty string or doubled comma fails the parse. Unlike most public methods, exceptions
        /// here, including a null Biometria, reach the caller instead of becoming false.
        /// </summary>
        [DispId(13)]
        [ComVisible(true)]
        public bool CadastrarBiometria(string IP, int Porta, int Senha, string PIS, string Biometria)
        {
            try
            {
                string[] BiometriaAsStringArray;

                byte[] BiometriaAsByteArray = null;

                int i;

                BiometriaAsStringArray = Biometria.Trim().TrimEnd(',').TrimStart(',').Split(',');

                BiometriaAsByteArray = new byte[BiometriaAsStringArray.Length];

                try
                {
                    for (i = 0; i < BiometriaAsStringArray.Length; i++)
                        BiometriaAsByteArray[i] = byte.Parse(BiometriaAsStringArray[i]);
                }
                catch (Exception ex)
                {
                    throw new Exception("Ocorreu um erro ao tentar converter os dados da biometria. Erro=" + ex.Message);
                }

                return CadastrarBiometriaInterno(IP, Porta, Senha, PIS, BiometriaAsByteArray);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes all templates of one employee; same 7-byte layout as ExcluirEmpregado with a
        /// different command byte.
        /// </summary>
        [DispId(14)]
        [ComVisible(true)]
        public bool ExcluirBiometriasEmpregado(string IP, int Porta, int Senha, string PIS)
        {
            try
            {
                long PisAsInt64 = 0;
                long.TryParse(_funcoes.TirarCaracteresEstranhos(PIS), out PisAsInt64);

                if (PisAsInt64 == 0)
                    throw new Exception("O campo 'PIS' não pode ser 0 (zero)!");

                byte[] Dados = new byte[7];

                Dados[0] = Defines.SEND_EXC_BIO_EMPREGADO;

                byte[] PIS_AsByteArray = new byte[1];

                _funcoes.ConverterInt64ParaBCD(PisAsInt64, ref PIS_AsByteArray, 12);

                Array.Copy(PIS_AsByteArray, 0, Dados, 1, 6);

                string Valor = string.Empty;

                return EnviarDadosSYNC(IP, Porta, Senha, Dados, ref Valor, eSentidoDados.Enviando);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Returns one employee's templates in Lista through the list writer, which receives all
        /// three separators; Quantidade receives how many templates were read, at most 10.
        /// </summary>
        [DispId(15)]
        [ComVisible(true)]
        public bool LerBiometriasEmpregado(string IP, int Porta, int Senha, string PIS, ref int Quantidade, ref string Lista, string SeparadorByte, string SeparadorCampo, string SeparadorRegistro)
        {
            try
            {
                DataTable Tabela = null;

                var vls = new byte[0][];

                return LerBiometriasEmpregado(IP, Porta, Senha, eTipoListaDados.Lista, PIS, ref Tabela, ref Lista, ref Quantidade, ref vls, SeparadorCampo, SeparadorRegistro, SeparadorByte);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Deletes every template on the device with a one-byte command.
        /// </summary>
        [DispId(16)]
        [ComVisible(true)]
        public bool ExcluirTodasBiometrias(string IP, int Porta, int Senha)
        {
            try
            {
                byte[] Pacote = new byte[1];

                Pacote[0] = Defines.SEND_EXC_TODAS_BIO;

                string ValorRetorno = string.Empty;

                return EnviarDadosSYNC(IP, Porta, Senha, Pacote, ref ValorRetorno, eSentidoDados.Enviando);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Writes every employee's templates to Arquivo. The inner reader chooses the writer from
        /// eTipoListaDados.Arquivo, not from which arguments are null.
        /// </summary>
        [DispId(17)]
        [ComVisible(true)]
        public bool LerBiometrias(string IP, int Porta, int Senha, string Arquivo, bool AdicionarCabecalho)
        {
            try
            {
                DataTable Tabela = null;

                string Lista = null;

                int Quantidade = 0;

                var ArrayPIS = new string[0];

                var ArrayBiometria = new byte[0][];

                Tabela = new DataTable();

                return LerBiometrias(IP, Porta, Senha, eTipoListaDados.Arquivo, Arquivo, AdicionarCabecalho, ref Tabela, ref Lista, ref Quantidade, ref ArrayPIS, ref ArrayBiometria, string.Empty, string.Empty, string.Empty);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// List form of LerBiometrias; Quantidade receives the total number of templates across all
        /// employees.
        /// </summary>
        [DispId(18)]
        [ComVisible(true)]
        public bool LerBiometrias_ViaLista(string IP, int Porta, int Senha, ref int Quantidade, ref string Lista, string SeparadorByte, string SeparadorCampo, string SeparadorRegistro)
        {
            try
            {
                DataTable Tabela = null;

                var ArrayPIS = new string[0];

                var ArrayBiometria = new byte[0][];

                Tabela = new DataTable();

                return LerBiometrias(IP, Porta, Senha, eTipoListaDados.Lista, string.Empty, false, ref Tabela, ref Lista, ref Quantidade, ref ArrayPIS, ref ArrayBiometria, SeparadorCampo, SeparadorRegistro, SeparadorByte);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// .NET form that fills a new DataTable; creating it before the call makes AbrirArquivoAFD
        /// choose the table writer. NSR is the last record already held, as in LerAFD_ViaLista.
        /// </summary>
        [ComVisible(false)]
        public bool LerAFD(string IP, int Porta, int Senha, string DataInicial, string DataFinal, ref DataTable Tabela, int NSR)
        {
            try
            {
                string Lista = null;

                Tabela = new DataTable();

                return LerAFD(IP, Porta, Senha, DataInicial, DataFinal, null, ref Tabela, NSR, -1, ref Lista, null, null, DataInicial, DataFinal);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Writes to a file starting after NSRInicial. NSRFinal 0 means no upper bound, because
        /// only positive limits are tested.
        /// </summary>
        [ComVisible(false)]
        public bool LerAFD(string IP, int Porta, int Senha, string DataInicial, string DataFinal, int NSRInicial, string ArquivoAFD)
        {
            try
            {
                string Lista = null;
                DataTable Tabela = null;

                return LerAFD(IP, Porta, Senha, DataInicial, DataFinal, ArquivoAFD, ref Tabela, NSRInicial, 0, ref Lista, null, null, DataInicial, DataFinal);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Reads the closed range NSRInicial..NSRFinal into a file. Subtracting 1 offsets the +1 in
        /// CalcularNSRAtual_LerAFD, so NSRInicial 50 makes the first request for 50; with NSRFinal
        /// 60, the reply for 60 makes the next number 61 and reading stops. The device filter
        /// covers the whole accepted 2010-2099 range; the caller's dates only reach the header.
        /// </summary>
        [ComVisible(false)]
        public bool LerAFD(string IP, int Porta, int Senha, string DataInicial, string DataFinal, int NSRInicial, int NSRFinal, string ArquivoAFD)
        {
            try
            {
                string Lista = null;
                DataTable Tabela = null;

                NSRInicial -= 1;

                return LerAFD(IP, Porta, Senha, "20100101", "20991231", ArquivoAFD, ref Tabela, NSRInicial, NSRFinal, ref Lista, null, null, DataInicial, DataFinal);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Table form of the NSR-range read. Tabela is passed on as given, so the caller must
        /// supply a non-null table for the table writer to be chosen; with null, the list writer is
        /// used instead.
        /// </summary>
        [ComVisible(false)]
        public bool LerAFD(string IP, int Porta, int Senha, string DataInicial, string DataFinal, int NSRInicial, int NSRFinal, ref DataTable Tabela)
        {
            try
            {
                string Lista = null;

                NSRInicial -= 1;

                return LerAFD(IP, Porta, Senha, "20100101", "20991231", null, ref Tabela, NSRInicial, NSRFinal, ref Lista, null, null, DataInicial, DataFinal);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Builds a table pairing NSR values with dates. It reads the serial for later messages,
        /// then checks whether the device answers the index command. If it does, the index is
        /// walked directly. Otherwise the AFD for the NSR range is read into a temporary table and
        /// each row is fed to cMapeamento, so both paths return a table built by cMapeamento.
        /// </summary>
        [ComVisible(false)]
        public bool MapearMRP(string IP, int Porta, int Senha, int NSRInicial, int NSRFinal, ref DataTable Tabela)
        {
            try
            {
                bool Sucesso = true;

                cVerificacaoDados VerificacaoDados = new cVerificacaoDados();

                VerificacaoDados.VerificarREP(IP);

                // Only fills _ultimoNumeroSerieLido for error messages; its return value is not
                // used.
                LerConfiguracao(IP, Porta, Senha, eParamGetConfig.NumeroSerieCompleto, ref _ultimoNumeroSerieLido);

                if (REPSuportaMapeamentoRapido(IP, Porta, Senha))
                {
                    Sucesso = LerMapeamentoModoRapido(IP, Porta, Senha, NSRInicial, NSRFinal, ref Tabela);
                }
                else
                {
                    // A non-null table makes LerAFD choose the table writer; its rows are then
                    // reduced by cMapeamento.gravarRegistro.
                    DataTable TabelaTemp = new DataTable();

                    Sucesso = LerMapeamentoModoLento(IP, Porta, Senha, NSRInicial, NSRFinal, ref TabelaTemp);

                    cMapeamento Mapa = new cMapeamento();

                    foreach (DataRow Linha in TabelaTemp.Rows)
                        Mapa.gravarRegistro(Linha);

                    Tabela = Mapa.getTabela();
                }

                return Sucesso;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// .NET form; the new DataTable makes the inner reader choose the table writer.
        /// </summary>
        [ComVisible(false)]
        public bool LerEmpregados(string IP, int Porta, int Senha, ref DataTable Tabela)
        {
            try
            {
                string Lista = null;

                Tabela = new DataTable();

                return LerEmpregados(IP, Porta, Senha, false, null, ref Tabela, ref Lista, null, null);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// .NET form; the new DataTable makes the inner reader choose the table writer for the
        /// settings.
        /// </summary>
        [ComVisible(false)]
        public bool LerConfiguracoes(string IP, int Porta, int Senha, ref DataTable Tabela)
        {
            try
            {
                string Lista = null;

                Tabela = new DataTable();

                return LerConfiguracoes(IP, Porta, Senha, null, false, ref Tabela, ref Lista, null, null);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Returns every employee's templates as rows of a DataTable, using the DataTable writer
        /// chosen by the enum.
        /// </summary>
        [ComVisible(false)]
        public bool LerBiometrias(string IP, int Porta, int Senha, ref DataTable Tabela)
        {
            try
            {
                string Lista = null;

                int Quantidade = 0;

                var ArrayPIS = new string[0];

                var ArrayBiometria = new byte[0][];

                Tabela = new DataTable();

                return LerBiometrias(IP, Porta, Senha, eTipoListaDados.DataTable, string.Empty, false, ref Tabela, ref Lista, ref Quantidade, ref ArrayPIS, ref ArrayBiometria, string.Empty, string.Empty, string.Empty);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Returns one employee's templates as rows of Tabela; the enum selects the DataTable
        /// writer even if the caller's Tabela is null.
        /// </summary>
        [ComVisible(false)]
        public bool LerBiometriasEmpregado(string IP, int Porta, int Senha, string PIS, ref DataTable Tabela)
        {
            try
            {
                int Quantidade = 0;

                string Lista = null;

                var vls = new byte[0][];

                return LerBiometriasEmpregado(IP, Porta, Senha, eTipoListaDados.DataTable, PIS, ref Tabela, ref Lista, ref Quantidade, ref vls, string.Empty, string.Empty, string.Empty);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Byte-array form of template registration. As with the string form, unexpected exceptions
        /// propagate, while validation and device errors in CadastrarBiometriaInterno come back as
        /// false.
        /// </summary>
        [ComVisible(false)]
        public bool CadastrarBiometria(string IP, int Porta, int Senha, string PIS, byte[] Biometria)
        {
            try
            {
                return CadastrarBiometriaInterno(IP, Porta, Senha, PIS, Biometria);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns up to 10 templates of one employee as raw byte arrays in Biometrias, with their
        /// count in Quantidade. LerBiometrias calls this once per employee.
        /// </summary>
        [ComVisible(false)]
        public bool LerBiometriasEmpregado(string IP, int Porta, int Senha, string PIS, ref int Quantidade, ref byte[][] Biometrias)
        {
            try
            {
                string Lista = null;

                DataTable Tabela = null;

                return LerBiometriasEmpregado(IP, Porta, Senha, eTipoListaDados.ByteArray, PIS, ref Tabela, ref Lista, ref Quantidade, ref Biometrias, string.Empty, string.Empty, string.Empty);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Returns all templates through the byte-array writer, which fills ArrayPIS and
        /// ArrayBiometria when it closes; Quantidade is the total count.
        /// </summary>
        [ComVisible(false)]
        public bool LerBiometrias(string IP, int Porta, int Senha, ref int Quantidade, ref string[] ArrayPIS, ref byte[][] ArrayBiometria)
        {
            try
            {
                DataTable Tabela = null;

                string Lista = string.Empty;

                Tabela = new DataTable();

                return LerBiometrias(IP, Porta, Senha, eTipoListaDados.ByteArray, string.Empty, false, ref Tabela, ref Lista, ref Quantidade, ref ArrayPIS, ref ArrayBiometria, string.Empty, string.Empty, string.Empty);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Tests whether the device supports the index command by asking for NSR 1 with an all-zero
        /// date, under a short budget of 2 s × 8 tries. Support means the reply passes the status
        /// check (0, or 254 for this command) and parses. The caller's timeouts are restored before
        /// either returning or rethrowing.
        /// </summary>
        private bool REPSuportaMapeamentoRapido(string IP, int Porta, int Senha)
        {
            int _timeoutIntervalo = TimeoutIntervalo;
            int _timeoutQtdTentativas = TimeoutQtdTentativas;

            try
            {
                string Retorno = string.Empty;

                byte[] Pacote = MontarMsgLerIndex(1, 0);

                TimeoutIntervalo = 2 * 1000;
                TimeoutQtdTentativas = 2 * 2 * 2;

                bool suporta = EnviarDadosSYNC(IP, Porta, Senha, Pacote, ref Retorno, eSentidoDados.LerIndex);

                VoltarTimeoutAnterior(_timeoutIntervalo, _timeoutQtdTentativas);

                return suporta;
            }
            catch (Exception ex)
            {
                VoltarTimeoutAnterior(_timeoutIntervalo, _timeoutQtdTentativas);

                _log.Adicionar(ex.Message);

                throw ex;
            }
        }

        /// <summary>
        /// Fast path of MapearMRP: widens the timeouts from the device's record count, walks the
        /// index, then restores the caller's timeouts on success and on exception.
        /// </summary>
        private bool LerMapeamentoModoRapido(string IP, int Porta, int Senha, int NSRInicial, int NSRFinal, ref DataTable Tabela)
        {
            int _timeoutIntervalo = TimeoutIntervalo;
            int _timeoutQtdTentativas = TimeoutQtdTentativas;

            try
            {
                if (!AjustarTimeoutProgressivo(IP, Porta, Senha))
                    return false;

                bool Sucesso = LerRegistrosIndex(IP, Porta, Senha, ref Tabela, NSRInicial, NSRFinal);

                VoltarTimeoutAnterior(_timeoutIntervalo, _timeoutQtdTentativas);

                return Sucesso;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                VoltarTimeoutAnterior(_timeoutIntervalo, _timeoutQtdTentativas);

                return false;
            }
        }

        /// <summary>
        /// Slow path: reads AFD records NSRInicial..NSRFinal over the full 2010-2099 date range
        /// into Tabela. The decrement offsets CalcularNSRAtual_LerAFD's increment, so NSRInicial
        /// itself is the first record requested.
        /// </summary>
        private bool LerMapeamentoModoLento(string IP, int Porta, int Senha, int NSRInicial, int NSRFinal, ref DataTable Tabela)
        {
            try
            {
                string Lista = null;

                NSRInicial -= 1;

                if (!LerAFD(IP, Porta, Senha, "20100101", "20991231", null, ref Tabela, NSRInicial, NSRFinal, ref Lista, null, null, "20100101", "20991231"))
                    return false;

                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Walks the device index. Each request carries an NSR and a date; each reply is parsed
        /// into status, NSR and date by TratarRespostaLerIndex. Status 0 with a date records the
        /// pair and asks again from that NSR and date. Status 0 without a usable date asks for the
        /// next NSR. Status 254 ends the walk and records the last date seen. An empty reply or an
        /// NSR past NSRFinal also stops it.
        /// </summary>
        private bool LerRegistrosIndex(string IP, int Porta, int Senha, ref DataTable Tabela, int NSRInicial, int NSRFinal)
        {
            try
            {
                cMapeamento Mapa = new cMapeamento();

                int ValorAtual = 0;
                // QuantidadeRegistros holds the NSR to request next, at least 1 here; 0 ends the
                // loop.
                int QuantidadeRegistros = CalcularNSRAtual_LerIndex(NSRInicial, NSRFinal);

                int ValorAnterior = ValorAtual;
                // The first request uses date 0, which is sent as year, month and day all zero.
                byte[] Msg = MontarMsgLerIndex(QuantidadeRegistros, ValorAtual);

                while (QuantidadeRegistros > 0)
                {
                    string ValorRetorno = string.Empty;

                    if (!EnviarDadosSYNC(IP, Porta, Senha, Msg, ref ValorRetorno, eSentidoDados.LerIndex))
                        return false;

                    if (string.IsNullOrEmpty(ValorRetorno))
                        break;

                    int nsr = LerNsrQueVeioNaResposta_LerIndex(ValorRetorno);

                    if (nsr <= 0)
                        continue;

                    byte status = LerStatusQueVeioNaResposta_LerIndex(ValorRetorno);

                    // ValorAnterior keeps the date in effect before this reply; it is what gets
                    // recorded when the walk passes NSRFinal or reaches the end status.
                    ValorAnterior = ValorAtual;

                    switch (status)
                    {
                        case 0:
                            ValorAtual = LerDataQueVeioNaResposta_LerIndex(ValorRetorno);

                            QuantidadeRegistros = CalcularNSRAtual_LerIndex(nsr, NSRFinal);

                            // A reply without a usable date (parsed as 0) bumps the NSR by one, so
                            // the next request moves past that record instead of repeating it, and
                            // nothing is recorded. Example: nsr 41 with no date and no limit makes
                            // the next request ask for 42.
                            if (ValorAtual == 0 && QuantidadeRegistros != 0)
                                QuantidadeRegistros++;

                            Msg = MontarMsgLerIndex(QuantidadeRegistros, ValorAtual);

                            if (ValorAtual == 0)
                                continue;

                            // Within the limit, or with no limit, the NSR is recorded with the
                            // date just received. Example with NSRFinal 0: a reply with nsr 40 and
                            // date 20100101 records 40 with 20100101.
                            if (NSRFinal <= 0 || NSRFinal >= nsr)
                            {
                                Mapa.gravarRegistro(nsr.ToString(), ValorAtual.ToString());
                                continue;
                            }

                            // Past the limit, the limit itself is recorded with the previous date.
                            // QuantidadeRegistros is already 0 from CalcularNSRAtual_LerIndex, so
                            // the loop ends.
                            if (NSRFinal > 0 && nsr > NSRFinal)
                                Mapa.gravarRegistro(NSRFinal.ToString(), ValorAnterior.ToString());

                            continue;
                        case 254:
                            // End of index. ValorAnterior was set to the current date above and is
                            // not changed in this branch. It is recorded with the reply's NSR when
                            // there is no limit or the limit lies beyond it, otherwise with
                            // NSRFinal.
                            if (NSRFinal <= 0 || NSRFinal > nsr)
                                Mapa.gravarRegistro(nsr.ToString(), ValorAnterior.ToString());
                            else if (NSRFinal > 0)
                                Mapa.gravarRegistro(NSRFinal.ToString(), ValorAnterior.ToString());

                            QuantidadeRegistros = 0;

                            continue;
                        // Any other status sends the same message again.
                        default:
                            continue;
                    }
                }

                // Only reached when the loop ends normally; a failed send returns false and the
                // pairs gathered so far are not returned.
                Tabela = Mapa.getTabela();

                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Extracts the AAAAMMDD date from the string built by TratarRespostaLerIndex. A
        /// 12-character string (a reply whose date was rejected and left empty) gives 0, which
        /// LerRegistrosIndex treats as no date.
        /// </summary>
        private int LerDataQueVeioNaResposta_LerIndex(string Valor)
        {
            try
            {
                /*
                [0-2]   = Status
                [3-11]  = NSR
                [12-19] = AAAAMMDD (Data)
                */

                if (Valor.Length < 20)
                    return 0;

                return int.Parse(Valor.Substring(12, 8));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the 9-byte index request. dataAtual is an AAAAMMDD integer formatted with D8, so
        /// 20100101 gives year 2010, month 1, day 1, and 0 gives all zeros. NSR and year are
        /// written in BitConverter's byte order.
        /// </summary>
        private byte[] MontarMsgLerIndex(int nsrAtual, int dataAtual)
        {
            /*
            [0]    = 155
            [1-4]  = NSR Atual
            [5-6]  = Ano
            [7]    = Mês
            [8]    = Dia
            */

            try
            {
                short anoAtual = 0;

                byte mesAtual = 0;

                byte diaAtual = 0;

                anoAtual = short.Parse(dataAtual.ToString("D8").Substring(0, 4));

                mesAtual = byte.Parse(dataAtual.ToString("D8").Substring(4, 2));

                diaAtual = byte.Parse(dataAtual.ToString("D8").Substring(6, 2));

                byte[] bytes = new byte[9];

                bytes[0] = Defines.GET_INDEX;

                Array.Copy(BitConverter.GetBytes(nsrAtual), 0, bytes, 1, 4);

                Array.Copy(BitConverter.GetBytes(anoAtual), 0, bytes, 5, 2);

                bytes[7] = mesAtual;

                bytes[8] = diaAtual;

                return bytes;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the first three characters as a byte; a short or unparsable string gives 0.
        /// TratarRespostaLerIndex writes the status with D3, so a well-formed string always has
        /// three digits here.
        /// </summary>
        private byte LerStatusQueVeioNaResposta_LerIndex(string Valor)
        {
            try
            {
                byte Retorno = 0;

                if (Valor.Length >= 3)
                {
                    byte.TryParse(Valor.Substring(0, 3), out Retorno);
                }

                return Retorno;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the nine characters after the status; a short or unparsable string gives 0.
        /// </summary>
        private int LerNsrQueVeioNaResposta_LerIndex(string Valor)
        {
            try
            {
                int Retorno = 0;

                if (Valor.Length >= 12)
                {
                    int.TryParse(Valor.Substring(3, 9), out Retorno);
                }

                return Retorno;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the NSR to request in the index walk: values of 0 or less become 1, and anything
        /// past a positive nsrFinal becomes 0 to mark the end. Examples: (0, -1) gives 1, (61, 60)
        /// gives 0, (61, 0) gives 61.
        /// </summary>
        private int CalcularNSRAtual_LerIndex(int nsrAtual, int nsrFinal)
        {
            try
            {
                if (nsrAtual <= 0)
                    nsrAtual = 1;

                if (nsrFinal > 0 && nsrAtual > nsrFinal)
                    nsrAtual = 0;

                return nsrAtual;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Core AFD reader shared by every AFD entry point and the slow mapping path. Order
        /// matters: the dates are checked before anything is opened. The writer is opened next,
        /// reading serial and header under the caller's timeouts, and only then are the timeouts
        /// widened. After the records are read, FecharArquivoAFD returns the output and restores
        /// the saved timeouts. DataInicial and DataFinal filter the request; the ParaCabecalho pair
        /// only goes into the header.
        /// </summary>
        private bool LerAFD(string IP, int Porta, int Senha, string DataInicial, string DataFinal, string ArquivoAFD, ref DataTable Tabela, int NSRInicial, int NSRFinal, ref string Lista, string SeparadorCampo, string SeparadorRegistro, string DataInicialParaCabecalho, string DataFinalParaCabecalho)
        {
            cAFD AFD = null;

            int _timeoutIntervalo = TimeoutIntervalo;
            int _timeoutQtdTentativas = TimeoutQtdTentativas;

            try
            {
                short anoIni = 0;

                short anoFim = 0;

                byte mesIni = 0;

                byte mesFim = 0;

                byte diaIni = 0;

                byte diaFim = 0;

                if (!VerificarDatasLerAFD(DataInicial, DataFinal, ref anoIni, ref mesIni, ref diaIni, ref anoFim, ref mesFim, ref diaFim))
                    return false;

                // Returns false only when the header read fails, with ErrorException already set
                // by that read; no writer exists yet, so nothing needs closing.
                if (!AbrirArquivoAFD(IP, Porta, Senha, ref AFD, ArquivoAFD, ref Tabela, SeparadorCampo, SeparadorRegistro, DataInicialParaCabecalho, DataFinalParaCabecalho))
                    return false;

                if (!AjustarTimeoutProgressivo(IP, Porta, Senha))
                    return false;

                bool Sucesso = LerRegistrosAFD(IP, Porta, Senha, ref AFD, NSRInicial, NSRFinal, anoIni, mesIni, diaIni, anoFim, mesFim, diaFim);

                // The writer is closed even when LerRegistrosAFD returned false, so records
                // already passed to it are still returned through Tabela or Lista.
                FecharArquivoAFD(ref AFD, ref Tabela, ref Lista, _timeoutIntervalo, _timeoutQtdTentativas);

                return Sucesso;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                // AFD may still be null if the failure came before the writer was created;
                // FecharArquivoAFD checks for that.
                FecharArquivoAFD(ref AFD, ref Tabela, ref Lista, _timeoutIntervalo, _timeoutQtdTentativas);

                return false;
            }
        }

        /// <summary>
        /// Lets the writer fill Tabela or Lista, then restores the timeouts that LerAFD saved at
        /// its start.
        /// </summary>
        private void FecharArquivoAFD(ref cAFD AFD, ref DataTable Tabela, ref string Lista, int _timeoutIntervalo, int _timeoutQtdTentativas)
        {
            try
            {
                if (AFD != null)
                    AFD.fechar(ref Tabela, ref Lista);

                VoltarTimeoutAnterior(_timeoutIntervalo, _timeoutQtdTentativas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Requests records one at a time. Each request carries the next NSR and the date filter,
        /// and each reply's NSR is written out and incremented for the next request. The loop ends
        /// on an empty reply (device NSR 0), on a string without a readable NSR, or when the next
        /// NSR passes NSRFinal. A failed send returns false with ErrorException set by the send.
        /// </summary>
        private bool LerRegistrosAFD(string IP, int Porta, int Senha, ref cAFD AFD, int NSRInicial, int NSRFinal, short anoIni, byte mesIni, byte diaIni, short anoFim, byte mesFim, byte diaFim)
        {
            try
            {
                int nsrAtual = CalcularNSRAtual_LerAFD(NSRInicial, NSRFinal);

                byte[] Msg = MontarMsgLerAFD(nsrAtual, anoIni, mesIni, diaIni, anoFim, mesFim, diaFim);

                do
                {
                    string ValorRetorno = string.Empty;

                    if (!EnviarDadosSYNC(IP, Porta, Senha, Msg, ref ValorRetorno, eSentidoDados.LerAFD))
                        return false;

                    if (string.IsNullOrEmpty(ValorRetorno))
                        break;

                    nsrAtual = LerNsrQueVeioNaResposta_LerAFD(ValorRetorno);

                    if (nsrAtual > 0)
                    {
                        GravarRegistroNoAFD(ref AFD, ValorRetorno);

                        nsrAtual = CalcularNSRAtual_LerAFD(nsrAtual, NSRFinal);

                        Msg = MontarMsgLerAFD(nsrAtual, anoIni, mesIni, diaIni, anoFim, mesFim, diaFim);
                    }
                }
                while (nsrAtual > 0);

                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The first nine characters are the D9 NSR written by TratarRespostaLerAFD.
        /// </summary>
        private int LerNsrQueVeioNaResposta_LerAFD(string Valor)
        {
            try
            {
                int Retorno = 0;

                if (Valor.Length >= 9)
                    int.TryParse(Valor.Substring(0, 9), out Retorno);

                return Retorno;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Character 10 is TIPO_REG, a single digit (2-5, or 8 for an unknown type), which tells
        /// the writer how to store the line. Strings shorter than 10 characters are skipped.
        /// </summary>
        private void GravarRegistroNoAFD(ref cAFD AFD, string Valor)
        {
            try
            {
                if (Valor.Length < 10)
                    return;

                byte Tipo = byte.Parse(Valor.Substring(9, 1));

                AFD.gravarRegistro(Tipo, Valor);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 13-byte AFD request. The start year is written byte by byte and the end year with
        /// Array.Copy, both in BitConverter's byte order.
        /// </summary>
        private byte[] MontarMsgLerAFD(int nsrAtual, short anoIni, byte mesIni, byte diaIni, short anoFim, byte mesFim, byte diaFim)
        {
            /*
            [0]    = 151
            [1-4]  = NSR Atual
            [5-6]  = Ano Inicial
            [7]    = Mês Inicial
            [8]    = Dia Inicial
            [9-10] = Ano Final
            [11]   = Mês Final
            [12]   = Dia Final
            */

            try
            {
                byte[] bytes = new byte[13]; // Índice = 12

                bytes[0] = Defines.GET_AFD;

                Array.Copy(BitConverter.GetBytes(nsrAtual), 0, bytes, 1, 4);

                bytes[5] = BitConverter.GetBytes(anoIni)[0];

                bytes[6] = BitConverter.GetBytes(anoIni)[1];

                bytes[7] = mesIni;

                bytes[8] = diaIni;

                Array.Copy(BitConverter.GetBytes(anoFim), 0, bytes, 9, 2);

                bytes[11] = mesFim;

                bytes[12] = diaFim; // Índice = 12 (13ª Posição!)

                return bytes;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Computes the NSR to request after nsrAtual: negatives become 0, then 1 is added. A
        /// result past a positive nsrFinal becomes 0, which stops LerRegistrosAFD. Examples: (-1,
        /// -1) gives 1, (59, 60) gives 60, (60, 60) gives 0.
        /// </summary>
        private int CalcularNSRAtual_LerAFD(int nsrAtual, int nsrFinal)
        {
            try
            {
                if (nsrAtual < 0)
                    nsrAtual = 0;

                nsrAtual++;

                if (nsrFinal > 0 && nsrAtual > nsrFinal)
                    nsrAtual = 0;

                return nsrAtual;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Prepares the AFD writer. It reads the serial into _ultimoNumeroSerieLido (result unused)
        /// and the header text, checks the device through cVerificacaoDados, then picks the writer.
        /// A file name wins over a non-null table, which wins over the list. The writer is opened
        /// with the header and the header dates.
        /// </summary>
        private bool AbrirArquivoAFD(string IP, int Porta, int Senha, ref cAFD AFD, string ArquivoAFD, ref DataTable Tabela, string SeparadorCampo, string SeparadorRegistro, string DataInicialParaCabecalho, string DataFinalParaCabecalho)
        {
            try
            {
                LerConfiguracao(IP, Porta, Senha, eParamGetConfig.NumeroSerieCompleto, ref _ultimoNumeroSerieLido);

                string empregador = "";

                // Parameter 220 returns the header block (document, CEI, company name and serial;
                // see FormatarDadosLerTipoCabecalho). It is not a member of eParamGetConfig, so it
                // is sent as its Defines code. A failure here aborts before any output is created.
                if (!LerConfiguracao(IP, Porta, Senha, Defines.GET_CABECALHO, ref empregador))
                    return false;

                cVerificacaoDados VerificarDados = new cVerificacaoDados();

                VerificarDados.VerificarREP(IP);

                if (ArquivoAFD != null)
                    AFD = new cArqAFD(ArquivoAFD);
                else if (Tabela != null)
                    AFD = new cTabAFD();
                else
                    AFD = new cListaAFD(SeparadorCampo, SeparadorRegistro);

                AFD.abrir(empregador, DataInicialParaCabecalho, DataFinalParaCabecalho);

                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Splits and range-checks each date, then has _funcoes.ValidarData judge the whole
        /// combination; the range checks alone would let day 31 through in any month. Any failure
        /// sets ErrorException and returns false.
        /// </summary>
        private bool VerificarDatasLerAFD(string DataInicial, string DataFinal, ref short anoIni, ref byte mesIni, ref byte diaIni, ref short anoFim, ref byte mesFim, ref byte diaFim)
        {
            try
            {
                if (!SepararCamposData_LerAFD(DataInicial, "Inicial", ref anoIni, ref mesIni, ref diaIni))
                    return false;

                if (!_funcoes.ValidarData(anoIni, mesIni, diaIni, 0, 0, 0))
                {
                    ErrorException = new Exception($"Formato de data inicial inválido=[{diaIni}/{mesIni}/{anoIni}]");

                    return false;
                }

                if (!SepararCamposData_LerAFD(DataFinal, "Final", ref anoFim, ref mesFim, ref diaFim))
                    return false;

                if (!_funcoes.ValidarData(anoFim, mesFim, diaFim, 0, 0, 0))
                {
                    ErrorException = new Exception($"Formato de data final inválido=[{diaFim}/{mesFim}/{anoFim}]");

                    return false;
                }

                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Expects AAAAMMDD with year 2010-2099, month 1-12 and day 1-31. A string shorter than 8
        /// characters makes Substring throw, which reaches LerAFD's catch. tipoData only labels the
        /// error message.
        /// </summary>
        private bool SepararCamposData_LerAFD(string data, string tipoData, ref short ano, ref byte mes, ref byte dia)
        {
            try
            {
                if (!VerificarCampoInt16($"Ano {tipoData}", data.Substring(0, 4), 2010, 2099, ref ano))
                    return false;

                if (!VerificarCampoByte($"Mês {tipoData}", data.Substring(4, 2), 1, 12, ref mes))
                    return false;

                if (!VerificarCampoByte($"Dia {tipoData}", data.Substring(6, 2), 1, 31, ref dia))
                    return false;

                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Restores a timeout pair saved at the start of a long operation; the index probe, the
        /// fast mapping path and the AFD reader all end through here.
        /// </summary>
        private void VoltarTimeoutAnterior(int _timeoutIntervalo, int _timeoutQtdTentativas)
        {
            TimeoutIntervalo = _timeoutIntervalo;

            TimeoutQtdTentativas = _timeoutQtdTentativas;
        }

        /// <summary>
        /// Widens the timeouts for long reads according to the device's current NSR. It acts only
        /// while the interval is still 2000 ms or the tries are still 4; otherwise the caller's own
        /// settings stay. With NsrAtual 60000, Fator is 1 + 60000 / 25000 = 3, giving 15000 ms and
        /// 10 tries. A zero or unreadable count changes nothing. A failed read throws
        /// ErrorException instead of returning false.
        /// </summary>
        private bool AjustarTimeoutProgressivo(string IP, int Porta, int Senha)
        {
            if (TimeoutIntervalo != 2 * 1000 && TimeoutQtdTentativas != (2 * 2))
                return true;

            string qtdeLancamentos = null;

            if (!LerConfiguracao(IP, Porta, Senha, eParamGetConfig.NsrAtual, ref qtdeLancamentos))
                throw ErrorException;

            long qtde = 0;

            long.TryParse(qtdeLancamentos, out qtde);

            if (qtde <= 0)
                return true;

            int Fator = 1 + (int)(qtde / 25000);

            TimeoutIntervalo = 5 * 1000 * Fator;

            TimeoutQtdTentativas = 10;

            return true;
        }

        /// <summary>
        /// Collects all settings as name;value lines, choosing the writer by file, then table, then
        /// list. StatusPapel is read first with 1 s × 8 tries as a reachability check, and its
        /// failure aborts. Every other member is then read with one 2-second try, and those that
        /// fail are left out. TipoIdentificacao is skipped. The caller's timeouts are restored on
        /// both paths.
        /// </summary>
        private bool LerConfiguracoes(string IP, int Porta, int Senha, string Arquivo, bool AdicionarCabecalho, ref DataTable Tabela, ref string Lista, string SeparadorCampo, string SeparadorRegistro)
        {
            int _timeoutIntervalo = TimeoutIntervalo;
            int _timeoutQtdTentativas = TimeoutQtdTentativas;

            cConfiguracoes cfg = null;

            try
            {
                if (Arquivo != null)
                    cfg = new cArqConfiguracoes(Arquivo);
                else if (Tabela != null)
                    cfg = new cTabConfiguracoes();
                else
                    cfg = new cListaConfiguracoes(SeparadorCampo, SeparadorRegistro);

                cfg.Abrir(AdicionarCabecalho);

                string Valor = string.Empty;

                cFuncoes Funcoes = new cFuncoes();

                TimeoutIntervalo = 1 * 1000;
                TimeoutQtdTentativas = 2 * 2 * 2;

                if (!LerConfiguracao(IP, Porta, Senha, eParamGetConfig.StatusPapel, ref Valor))
                    throw ErrorException;

                TimeoutIntervalo = 2 * 1000;
                TimeoutQtdTentativas = 1;

                foreach (var Item in Enum.GetValues(typeof(eParamGetConfig)))
                {
                    eParamGetConfig Param = (eParamGetConfig)Item;

                    if (Param == eParamGetConfig.TipoIdentificacao)
                        continue;

                    if (LerConfiguracao(IP, Porta, Senha, Param, ref Valor))
                        cfg.GravarRegistro($"{((eParamGetConfig)Param).ToString()};{Funcoes.TirarEspacos(Valor)}");
                    else
                        continue;
                }

                TimeoutIntervalo = _timeoutIntervalo;
                TimeoutQtdTentativas = _timeoutQtdTentativas;

                cfg.Fechar(ref Tabela, ref Lista);

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                if (cfg != null)
                    cfg.Fechar(ref Tabela, ref Lista);

                TimeoutIntervalo = _timeoutIntervalo;
                TimeoutQtdTentativas = _timeoutQtdTentativas;

                return false;
            }
        }

        /// <summary>
        /// Pages through employees. Each request carries the NSR from the previous reply, starting
        /// at 0, and each reply is the nsr;pis;name;badge;flag string from
        /// TratarRespostaLerEmpregados. The text after its first seven characters (six-digit NSR
        /// and semicolon) is written. The loop ends on an empty reply or NSR 0, and the writer is
        /// closed on every exit, including a failed send.
        /// </summary>
        private bool LerEmpregados(string IP, int Porta, int Senha, bool AdicionarCabecalho, string Arquivo, ref DataTable Tabela, ref string Lista, string SeparadorCampo, string SeparadorRegistro)
        {
            cCadEmpregados Arq = null;

            try
            {
                int NSR = 0;

                if (Arquivo != null)
                    Arq = new cArqEmpregados(Arquivo);
                else if (Tabela != null)
                    Arq = new cTabEmpregados();
                else
                    Arq = new cListaEmpregados(SeparadorCampo, SeparadorRegistro);

                Arq.Abrir(AdicionarCabecalho);

                // 5 bytes: the command and the 32-bit NSR to continue from.
                byte[] Msg = new byte[5];

                Msg[0] = Defines.GET_EMPREGADO;

                Array.Copy(BitConverter.GetBytes(NSR), 0, Msg, 1, 4);

                string ValorRetorno = string.Empty;

                do
                {
                    ValorRetorno = string.Empty;

                    if (!EnviarDadosSYNC(IP, Porta, Senha, Msg, ref ValorRetorno, eSentidoDados.LerEmpregados))
                    {
                        Arq.Fechar(ref Tabela, ref Lista);

                        return false;
                    }

                    if (ValorRetorno != string.Empty)
                    {
                        // Depends on the D6 NSR field: a reply starting 000012; makes the next
                        // request carry NSR 12.
                        string nsrTemp = ValorRetorno.Substring(0, 6);

                        string regTemp = ValorRetorno.Substring(7);

                        Arq.GravarRegistro(regTemp);

                        int.TryParse(nsrTemp, out NSR);

                        if (NSR == 0)
                            ValorRetorno = string.Empty;
                        else
                            Array.Copy(BitConverter.GetBytes(NSR), 0, Msg, 1, 4);
                    }
                }
                while (ValorRetorno != string.Empty);

                Arq.Fechar(ref Tabela, ref Lista);

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                if (Arq != null)
                    Arq.Fechar(ref Tabela, ref Lista);

                return false;
            }
        }

        /// <summary>
        /// Sends the one-byte read request built by FormatarDadosLerConfiguracao and parses the
        /// reply through TratarRespostaDeLeitura, which picks the format from the code echoed in
        /// the reply. Also used for codes outside eParamGetConfig, such as GET_CABECALHO.
        /// </summary>
        private bool LerConfiguracao(string IP, int Porta, int Senha, byte Parametro, ref string Valor)
        {
            try
            {
                byte[] Pacote = new byte[1];

                if (!FormatarDadosLerConfiguracao(Parametro, ref Pacote))
                    return false;

                return EnviarDadosSYNC(IP, Porta, Senha, Pacote, ref Valor, eSentidoDados.Recebendo);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Registers one template. PIS must parse to non-zero, and the template must be 1 to 512
        /// bytes. The 519-byte packet is the command, 6 BCD bytes of PIS and a 512-byte area; a
        /// shorter template leaves the rest of that area zero.
        /// </summary>
        private bool CadastrarBiometriaInterno(string IP, int Porta, int Senha, string PIS, byte[] Biometria)
        {
            try
            {
                long PisAsInt64 = 0;

                long.TryParse(_funcoes.TirarCaracteresEstranhos(PIS), out PisAsInt64);

                if (PisAsInt64 == 0)
                    throw new Exception("O campo 'PIS' não pode ser 0 (zero)!");

                if (Biometria.Length == 0)
                    throw new Exception("O campo 'Biometria' não pode estar em branco!");

                if (Biometria.Length > 512)
                    throw new Exception("O campo 'Biometria' não pode ser maior do que 512 bytes!");

                byte[] PIS_AsByteArray = new byte[1];

                _funcoes.ConverterInt64ParaBCD(PisAsInt64, ref PIS_AsByteArray, 12);

                byte[] Pacote = new byte[519]; // Biometria começa no índice 7

                Pacote[0] = Defines.SEND_BIO_EMPREGADO;

                Array.Copy(PIS_AsByteArray, 0, Pacote, 1, 6);

                Array.Copy(Biometria, 0, Pacote, 7, Biometria.Length);

                string ValorRetorno = string.Empty;

                return EnviarDadosSYNC(IP, Porta, Senha, Pacote, ref ValorRetorno, eSentidoDados.Enviando);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Reads one employee's templates by sequence number 0, 1, 2 and so on. EnviarDadosSYNC
        /// drops only the echoed command, so the first reply byte is the device status. A status of
        /// 0 means the rest is a template to store; any other value ends the loop. Reading also
        /// stops after 10 templates. Example: two templates followed by status 254 gives Quantidade
        /// 2.
        /// </summary>
        private bool LerBiometriasEmpregado(string IP, int Porta, int Senha, eTipoListaDados Tipo, string PIS, ref DataTable Tabela, ref string Lista, ref int Quantidade, ref byte[][] Biometrias, string SeparadorCampo, string SeparadorRegistro, string SeparadorByte)
        {
            cBiometrias Bio = null;

            // Receives the PIS list from Fechar and is then not used; this method already knows
            // the PIS.
            var vls = new string[0];

            try
            {
                switch (Tipo)
                {
                    case eTipoListaDados.Lista:
                        Bio = new cListaBiometrias(SeparadorCampo, SeparadorRegistro, SeparadorByte);
                        break;
                    case eTipoListaDados.DataTable:
                        Bio = new cTabBiometrias(SeparadorByte);
                        break;
                    case eTipoListaDados.ByteArray:
                        Bio = new cByteArrayBiometrias();
                        break;
                }

                byte SeqBio = 0;

                long PisAsInt64 = 0;

                byte[] PIS_AsByteArray = new byte[1];

                long.TryParse(_funcoes.TirarCaracteresEstranhos(PIS), out PisAsInt64);

                if (PisAsInt64 == 0)
                    throw new Exception("O campo 'PIS' não pode ser 0 (zero)!");

                _funcoes.ConverterInt64ParaBCD(PisAsInt64, ref PIS_AsByteArray, 12);

                // 8 bytes: command, 6 BCD bytes of PIS, and the template sequence number.
                byte[] Pacote = new byte[8];

                Pacote[0] = Defines.GET_BIO_EMPREGADO;

                Array.Copy(PIS_AsByteArray, 0, Pacote, 1, 6);

                Pacote[7] = SeqBio;

                byte[] valorBytes = new byte[1];

                do
                {
                    valorBytes = new byte[1];

                    if (!EnviarDadosSYNC(IP, Porta, Senha, Pacote, ref valorBytes, eSentidoDados.LerBioEmpregado))
                        return false;

                    // In a do-while, continue jumps to the loop condition, which is false for a
                    // non-zero status, so this leaves the loop.
                    if (valorBytes[0x00] != 0x00)
                        continue;

                    byte[] bytesDaBio = new byte[valorBytes.Length - 0x01];

                    Array.Copy(valorBytes, 1, bytesDaBio, 0x00, valorBytes.Length - 0x01);

                    Bio.GravarRegistro(PIS, bytesDaBio);

                    SeqBio++;

                    Pacote[7] = SeqBio;

                    if (SeqBio == 0x0A)
                        break;
                }
                while (valorBytes[0x00] == 0x00);

                Quantidade = SeqBio;

                Bio.Fechar(ref Tabela, ref Lista, ref Quantidade, ref vls, ref Biometrias);

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                if (Bio != null)
                    Bio.Fechar(ref Tabela, ref Lista, ref Quantidade, ref vls, ref Biometrias);

                return false;
            }
        }

        /// <summary>
        /// Reads templates for every employee. The employee list is first read into a DataTable.
        /// Each row's PIS column is then queried through the byte-array form of
        /// LerBiometriasEmpregado, and each template is passed to the writer chosen from Tipo.
        /// Quantidade is the total across employees.
        /// </summary>
        private bool LerBiometrias(string IP, int Porta, int Senha, eTipoListaDados Tipo, string Arquivo, bool AdicionarCabecalho, ref DataTable Tabela, ref string Lista, ref int Quantidade, ref string[] ListaPIS, ref byte[][] Biometrias, string SeparadorCampo, string SeparadorRegistro, string SeparadorByte)
        {
            cBiometrias Bio = null;

            try
            {
                switch (Tipo)
                {
                    case eTipoListaDados.Arquivo:
                        Bio = new cArqBiometrias(Arquivo, AdicionarCabecalho, SeparadorCampo, SeparadorByte);
                        break;
                    case eTipoListaDados.Lista:
                        Bio = new cListaBiometrias(SeparadorCampo, SeparadorRegistro, SeparadorByte);
                        break;
                    case eTipoListaDados.DataTable:
                        Bio = new cTabBiometrias(SeparadorByte);
                        break;
                    case eTipoListaDados.ByteArray:
                        Bio = new cByteArrayBiometrias();
                        break;
                }

                DataTable Empregados = null;
                if (!LerEmpregados(IP, Porta, Senha, ref Empregados))
                    return false;

                string PIS = string.Empty;
                int Total = 0;

                foreach (DataRow Linha in Empregados.Rows)
                {
                    int QuantidadeDeBios = 0;
                    var Lote = new byte[10][]; //Vetor que suporta receber o lote com até 10 registros de biometria

                    PIS = Linha["PIS"].ToString();

                    LerBiometriasEmpregado(IP, Porta, Senha, PIS, ref QuantidadeDeBios, ref Lote);

                    for (int z = 0; z < QuantidadeDeBios; z++)
                        Bio.GravarRegistro(PIS, Lote[z]);
                    Total += QuantidadeDeBios;
                }

                Quantidade = Total;
                Bio.Fechar(ref Tabela, ref Lista, ref Quantidade, ref ListaPIS, ref Biometrias);

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                if (Bio != null)
                    Bio.Fechar(ref Tabela, ref Lista, ref Quantidade, ref ListaPIS, ref Biometrias);

                return false;
            }
        }

        /// <summary>
        /// Turns an index reply into status (3 digits), NSR (9 digits) and date (8 characters)
        /// text. The reply holds [1] status, [2-5] NSR, [6-7] year, [8] month and [9] day. NSR 0
        /// leaves Valor empty, which the walk treats as the end; an invalid date leaves the date
        /// part empty, which the walk treats as no date.
        /// </summary>
        private bool TratarRespostaLerIndex(byte[] Pacote, ref string Valor)
        {
            try
            {
                byte status = TratarRespostaLerIndex_LerStatusRegistro(Pacote);

                int nsr = TratarRespostaLerIndex_LerNsrRegistro(Pacote);

                if (nsr == 0)
                    return true;

                string Data = TratarRespostaLerIndex_LerDataRegistro(Pacote, nsr);

                MeuStringBuilder MinhaString = new MeuStringBuilder();

                MinhaString.Append(status.ToString("D3"), "STATUS");

                MinhaString.Append(nsr.ToString("D" + 9), "NSR");

                MinhaString.Append(Data, "DATA");

                Valor = MinhaString.ToString();

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Needs at least six bytes (status plus the 4-byte NSR); a truncated reply raises an error
        /// quoting the serial and the packet.
        /// </summary>
        private byte TratarRespostaLerIndex_LerStatusRegistro(byte[] Pacote)
        {
            try
            {
                if (Pacote.Length < 2 + 4)
                    throw new Exception($"Ocorreu um erro na resposta (Status) de indexação. REP=[{_ultimoNumeroSerieLido}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                return Pacote[1];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same length rule as the status reader; the NSR is the 32-bit integer at offset 2.
        /// </summary>
        private int TratarRespostaLerIndex_LerNsrRegistro(byte[] Pacote)
        {
            try
            {
                if (Pacote.Length < 2 + 4)
                    throw new Exception($"Ocorreu um erro na resposta (NSR) de indexação. REP=[{_ultimoNumeroSerieLido}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                return BitConverter.ToInt32(Pacote, 2);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns AAAAMMDD, or empty when the reply has fewer than 10 bytes or the date fails
        /// ValidarData. An invalid date is logged but does not fail the read.
        /// </summary>
        private string TratarRespostaLerIndex_LerDataRegistro(byte[] Pacote, int NSR)
        {
            try
            {
                if (Pacote.Length < 10)
                    return string.Empty;

                short ano = BitConverter.ToInt16(Pacote, 6);

                byte mes = Pacote[8];

                byte dia = Pacote[9];

                if (!_funcoes.ValidarData(ano, mes, dia, 0, 0, 0))
                {
                    _log.Adicionar($"Inconsistência nos dados (Data) de indexação. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Valor=[{ano}-{mes}-{dia}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                    return string.Empty;
                }

                StringBuilder strAux = new StringBuilder();

                strAux.Append(ano.ToString("D" + 4));
                strAux.Append(mes.ToString("D" + 2));
                strAux.Append(dia.ToString("D" + 2));

                return strAux.ToString();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Turns an AFD reply into fixed-width text: 9-digit NSR, one-digit type, DDMMAAAA date,
        /// HHMM time, then the fields of that type. NSR 0 leaves Valor empty to end the read. A
        /// type outside 2-5 is reported as 8 and gets no type fields.
        /// </summary>
        private bool TratarRespostaLerAFD(byte[] Pacote, ref string Valor)
        {
            /* RETORNO DO LER AFD:
            + [2-5]    NSR (4 bytes)
            + [6]      Tipo Registro (1 byte)
            + [7-10]   Data (4 bytes)
            + [11-12]  Hora (2 bytes)
            */

            try
            {
                int nsr = TratarRespostaLerAFD_LerNsrRegistro(Pacote);

                if (nsr == 0)
                    return true;

                byte tipoReg = TratarRespostaLerAFD_LerTipoRegistro(Pacote, nsr);

                string Data = TratarRespostaLerAFD_LerDataRegistro(Pacote, nsr);

                string Hora = TratarRespostaLerAFD_LerHoraRegistro(Pacote, nsr);

                string Set = string.Empty;

                switch (tipoReg)
                {
                    case 2:
                        Set = TratarRespostaLerAFD_TratarRegistroTipoAltEmpregador(Pacote, nsr);
                        break;
                    case 3:
                        Set = TratarRespostaLerAFD_TratarRegistroTipoMarcacaoPonto(Pacote, nsr);
                        break;
                    case 4:
                        Set = TratarRespostaLerAFD_TratarRegistroTipoAjusteDataHora(Pacote, nsr);
                        break;
                    case 5:
                        Set = TratarRespostaLerAFD_TratarRegistroTipoAlteracaoEmpregado(Pacote, nsr);
                        break;
                }

                MeuStringBuilder MinhaString = new MeuStringBuilder();

                MinhaString.Append(nsr.ToString("D" + 9), "NSR");

                MinhaString.Append(tipoReg, "TIPO_REG");

                MinhaString.Append(Data, "DATA");

                MinhaString.Append(Hora, "HORA");

                MinhaString.Append(Set);

                Valor = MinhaString.ToString();

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        private int TratarRespostaLerAFD_LerNsrRegistro(byte[] Pacote)
        {
            try
            {
                if (Pacote.Length < 2 + 4)
                    throw new Exception($"Ocorreu um erro na resposta (NSR) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                return BitConverter.ToInt32(Pacote, 2);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Requires 7 bytes. Unknown types are logged and replaced by 8 instead of failing, so the
        /// record is still written.
        /// </summary>
        private byte TratarRespostaLerAFD_LerTipoRegistro(byte[] Pacote, int NSR)
        {
            try
            {
                if (Pacote.Length < 2 + 4 + 1)
                    throw new Exception($"Ocorreu um erro na resposta (TipoReg) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}] Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                byte tipo = Pacote[6];

                if (tipo < 2 || tipo > 5)
                {
                    _log.Adicionar($"Inconsistência nos dados (TipoReg) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Valor=[{tipo}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                    tipo = 8; // Registro de tipo inválido!
                }

                return tipo;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Date at [7-8] year, [9] month and [10] day, returned day first (DDMMAAAA), unlike the
        /// AAAAMMDD of the index reply. A bad date is only logged; its digits are still returned.
        /// </summary>
        private string TratarRespostaLerAFD_LerDataRegistro(byte[] Pacote, int NSR)
        {
            try
            {
                if (Pacote.Length < 2 + 4 + 1 + 4)
                    throw new Exception($"Ocorreu um erro na resposta (Data) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                short ano = BitConverter.ToInt16(Pacote, 7);

                byte mes = Pacote[9];

                byte dia = Pacote[10];

                if (!_funcoes.ValidarData(ano, mes, dia, 0, 0, 0))
                    _log.Adicionar($"Inconsistência nos dados (Data) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Valor=[{ano}-{mes}-{dia}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                StringBuilder strAux = new StringBuilder();

                strAux.Append(dia.ToString("D" + 2));
                strAux.Append(mes.ToString("D" + 2));
                strAux.Append(ano.ToString("D" + 4));

                string Retorno = strAux.ToString();

                return Retorno;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Time at [11] hour and [12] minute. A fixed valid date is passed so that ValidarData
        /// judges only hour and minute. A bad value is logged and still returned.
        /// </summary>
        private string TratarRespostaLerAFD_LerHoraRegistro(byte[] Pacote, int NSR)
        {
            try
            {
                if (Pacote.Length < 2 + 4 + 1 + 4 + 2)
                    throw new Exception($"Ocorreu um erro na resposta (Hora) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                byte hora = Pacote[11];

                byte minuto = Pacote[12];

                if (!_funcoes.ValidarData(2001, 1, 1, hora, minuto, 0))
                    _log.Adicionar($"Inconsistência nos dados (Hora) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Valor=[{hora}-{minuto}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                StringBuilder strAux = new StringBuilder();

                strAux.Append(hora.ToString("D" + 2));
                strAux.Append(minuto.ToString("D" + 2));

                string Retorno = strAux.ToString();

                return Retorno;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Employer change (type 2) needs 277 bytes: [13] document type, [14-20] 14-digit document,
        /// [21-26] 12-digit CEI, [27-176] name (150), [177-276] location (100). Field problems are
        /// logged, not fatal. Name and location are padded back to full width, so every record of
        /// this type has the same length.
        /// </summary>
        private string TratarRespostaLerAFD_TratarRegistroTipoAltEmpregador(byte[] Pacote, int NSR)
        {
            try
            {
                if (Pacote.Length < 277)
                    throw new Exception($"Ocorreu um erro na resposta (Empregador) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                byte tipoDoc = Pacote[13];

                if (!tipoDoc.Equals((byte)1) && !tipoDoc.Equals((byte)2))
                    _log.Adicionar($"Inconsistência nos dados (TipoDoc) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Valor=[{tipoDoc}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                string Documento = _funcoes.FormatarDocumentoBCDComoString(Pacote, 14, 14);

                if (!_funcoes.ValidarDocumentoBCDSoComNumeros(Pacote, 14, 14))
                    _log.Adicionar($"Inconsistência nos dados (CNPJ/CPF) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Valor=[{Documento}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                string CEI = _funcoes.FormatarDocumentoBCDComoString(Pacote, 21, 12);

                if (!_funcoes.ValidarDocumentoBCDSoComNumeros(Pacote, 21, 12))
                    _log.Adicionar($"Inconsistência nos dados (CEI) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Valor=[{CEI}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                string Empregador = _funcoes.CopiarByteArrayParaString(Pacote, 27, 150);

                string Local = _funcoes.CopiarByteArrayParaString(Pacote, 177, 100);

                MeuStringBuilder MinhaString = new MeuStringBuilder();

                MinhaString.Append(tipoDoc, "TIPO_DOC");

                MinhaString.Append(Documento, "CNPJ");

                MinhaString.Append(CEI, "CEI");

                MinhaString.Append(Empregador.PadRight(150, ' '), "RAZAO");

                MinhaString.Append(Local.PadRight(100, ' '), "LOCAL");

                string Retorno = MinhaString.ToString();

                return Retorno;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Punch record (type 3): 12-digit PIS at [13-18], so 19 bytes are required.
        /// </summary>
        private string TratarRespostaLerAFD_TratarRegistroTipoMarcacaoPonto(byte[] Pacote, int NSR)
        {
            try
            {
                if (Pacote.Length < 19)
                    throw new Exception($"Ocorreu um erro na resposta (MarcacaoPonto) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                string PIS = _funcoes.FormatarDocumentoBCDComoString(Pacote, 13, 12);

                if (!_funcoes.ValidarDocumentoBCDSoComNumeros(Pacote, 13, 12))
                    _log.Adicionar($"Inconsistência nos dados (PIS) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Valor=[{PIS}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                MeuStringBuilder MinhaString = new MeuStringBuilder();

                MinhaString.Append(PIS, "PIS");

                string Retorno = MinhaString.ToString();

                return Retorno;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Clock adjustment (type 4): the earlier date and time at [13-14] year, [15] month, [16]
        /// day, [17] hour and [18] minute, output as DDMMAAAA and HHMM.
        /// </summary>
        private string TratarRespostaLerAFD_TratarRegistroTipoAjusteDataHora(byte[] Pacote, int NSR)
        {
            try
            {
                if (Pacote.Length < 19)
                    throw new Exception($"Ocorreu um erro na resposta (AjusteHorario) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                short anoAnterior = BitConverter.ToInt16(Pacote, 13);

                byte mesAnterior = Pacote[15];

                byte diaAnterior = Pacote[16];

                byte horaAnterior = Pacote[17];

                byte minutoAnterior = Pacote[18];

                if (!_funcoes.ValidarData(anoAnterior, mesAnterior, diaAnterior, horaAnterior, minutoAnterior, 0))
                    _log.Adicionar($"Inconsistência nos dados (Data/Hora) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Valor=[{anoAnterior}-{mesAnterior}-{diaAnterior}-{horaAnterior}-{minutoAnterior}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                StringBuilder strDataAnterior = new StringBuilder();

                strDataAnterior.Append(diaAnterior.ToString("D" + 2));
                strDataAnterior.Append(mesAnterior.ToString("D" + 2));
                strDataAnterior.Append(anoAnterior.ToString("D" + 4));

                StringBuilder strHoraAnterior = new StringBuilder();

                strHoraAnterior.Append(horaAnterior.ToString("D" + 2));
                strHoraAnterior.Append(minutoAnterior.ToString("D" + 2));

                MeuStringBuilder MinhaString = new MeuStringBuilder();

                MinhaString.Append(strDataAnterior.ToString(), "DATA_AJUST");

                MinhaString.Append(strHoraAnterior.ToString(), "HORA_AJUST");

                string Retorno = MinhaString.ToString();

                return Retorno;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Employee change (type 5) needs 72 bytes: [13] action character, expected to be I, A or
        /// E; [14-19] PIS; [20-71] name, padded back to 52.
        /// </summary>
        private string TratarRespostaLerAFD_TratarRegistroTipoAlteracaoEmpregado(byte[] Pacote, int NSR)
        {
            try
            {
                if (Pacote.Length < 72)
                    throw new Exception($"Ocorreu um erro na resposta (AlteracaoEmpregado) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                char acao = (char)Pacote[13];

                if (!acao.Equals('I') && !acao.Equals('A') && !acao.Equals('E'))
                    _log.Adicionar($"Inconsistência nos dados (Acao) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Valor=[{acao}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                string PIS = _funcoes.FormatarDocumentoBCDComoString(Pacote, 14, 12);

                if (!_funcoes.ValidarDocumentoBCDSoComNumeros(Pacote, 14, 12))
                    _log.Adicionar($"Inconsistência nos dados (PIS) de leitura de AFD. REP=[{_ultimoNumeroSerieLido}], NSR=[{NSR}], Valor=[{PIS}], Pacote=[{_funcoes.PacoteToString(Pacote)}]");

                string Nome = _funcoes.CopiarByteArrayParaString(Pacote, 20, 52);

                MeuStringBuilder MinhaString = new MeuStringBuilder();

                MinhaString.Append(acao, "TIPO_OPR");

                MinhaString.Append(PIS, "PIS");

                MinhaString.Append(Nome.PadRight(52, ' '), "NOME");

                string Retorno = MinhaString.ToString();

                return Retorno;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Needs at least 85 bytes; a shorter reply throws inside and comes back as false. The NSR
        /// is written with six digits because LerEmpregados cuts it back out of the first six
        /// characters and skips the semicolon.
        /// </summary>
        private bool TratarRespostaLerEmpregados(byte[] Pacote, ref string Valor)
        {
            /* RETORNO DO LER EMPREGADOS:
            + [2-5]    NSR (4 bytes)
            + [6-11]   PIS (em BCD)
            + [12-63]  NOME_EMP
            + [64-83]  CODIGO_BAR
            + [84]     FLAG_BYTE_DEF [0=Empregado sem biometria][1=Empregado possui biometria].
            */

            try
            {
                int nsr = System.BitConverter.ToInt32(Pacote, 2);

                if (nsr == 0)
                    return true;

                long PisAsInt64 = _funcoes.ConverterBCDParaInt64(Pacote, 6, 12);

                string Nome = _funcoes.CopiarByteArrayParaString(Pacote, 12, 52);

                string CodigoBarras = _funcoes.CopiarByteArrayParaString(Pacote, 64, 20);

                byte FlagBiometria = Pacote[84];

                Valor = string.Format("{0};{1};{2};{3};{4}",
                           nsr.ToString("D" + 6),
                           PisAsInt64.ToString("D" + 12),
                           Nome,
                           CodigoBarras,
                           FlagBiometria);

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Status 254 (accepted for this command by TratarRespostaDeStatus) and PIS 0 both mean no
        /// match and leave Valor untouched, so the caller gets an empty string.
        /// </summary>
        private bool TratarRespostaLerEmpregado_PeloCracha(byte[] Pacote, ref string Valor)
        {
            try
            {
                if (Pacote[1] == 254)
                    return true;

                long PisAsInt64 = _funcoes.ConverterBCDParaInt64(Pacote, 2, 12);

                if (PisAsInt64 == 0)
                    return true;

                Valor = PisAsInt64.ToString("D" + 12);

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// The reply echoes the requested parameter code in byte 0, and the value starts at byte 2.
        /// Codes 220 and 114 are not in eParamGetConfig and are matched by their Defines names.
        /// Any code not handled here returns true and leaves Valor unchanged.
        /// </summary>
        private bool TratarRespostaDeLeitura(byte[] Pacote, ref string Valor)
        {
            /* RETORNO DO LER CONFIG:
            + [0]      CODIGO DO PARAM LIDO
            + [2-...]  VALOR PARAM LIDO (VARIÁVEL)
            */

            try
            {
                byte Param;

                try
                {
                    Param = Pacote[0];
                }
                catch
                {
                    ErrorException = new Exception($"Tipo de resposta não reconhecida. Comando=[{Pacote[0]}]");

                    return false;
                }

                // Decoding groups: IP bytes, 16-bit values, single bytes, date-time,
                // zero-terminated text, MAC address, BCD of 14 or 12 digits, 32-bit counters,
                // sizes in KiB, the 17-digit serial, the header block and the version pair.
                switch (Param)
                {
                    case (byte)eParamGetConfig.EnderecoIP:
                    case (byte)eParamGetConfig.MascaraRede:
                    case (byte)eParamGetConfig.Roteador:
                        return FormatarDadosLerTipoIP(Pacote, ref Valor);
                    case (byte)eParamGetConfig.PortaUDP:
                    case (byte)eParamGetConfig.NumeroModelo:
                    case (byte)eParamGetConfig.NumeroFabricante:
                        return FormatarDadosLerTipoUInt16(Pacote, ref Valor);
                    case (byte)eParamGetConfig.TipoIdentificacao:
                    case (byte)eParamGetConfig.TipoBiometria:
                    case (byte)eParamGetConfig.TipoLeitor:
                    case (byte)eParamGetConfig.TipoDocumento:
                    case (byte)eParamGetConfig.StatusPapel:
                    case (byte)eParamGetConfig.ModeloBiometrico:
                        return FormatarDadosLerTipoByte(Pacote, ref Valor);
                    case (byte)eParamGetConfig.InicioHorarioVerao:
                    case (byte)eParamGetConfig.FimHorarioVerao:
                    case (byte)eParamGetConfig.HorarioAtual:
                    case (byte)eParamGetConfig.InicioOperacao:
                    case (byte)eParamGetConfig.UltimoRegistro:
                        return FormatarDadosLerTipoDataHora(Pacote, ref Valor);
                    case (byte)eParamGetConfig.Empregador:
                    case(byte)eParamGetConfig.Local:
                    case(byte)eParamGetConfig.VersaoBiometrico:
                        return FormatarDadosLerTipoString(Pacote, ref Valor);
                    case (byte)eParamGetConfig.MacAddress:
                        return FormatarDadosLerTipoMacAddress(Pacote, ref Valor);
                    case (byte)eParamGetConfig.Documento:
                        return FormatarDadosLerTipoBCD(Pacote, 14, ref Valor);
                    case (byte)eParamGetConfig.CEI:
                        return FormatarDadosLerTipoBCD(Pacote, 12, ref Valor);
                    case (byte)eParamGetConfig.NumeroSerie:
                    case (byte)eParamGetConfig.QtdeEmpregados:
                    case (byte)eParamGetConfig.QtdeLancamentos:
                    case (byte)eParamGetConfig.NsrAtual:
                    case (byte)eParamGetConfig.RegistrosLivres:
                    case (byte)eParamGetConfig.QtdeBiometrias:
                    case (byte)eParamGetConfig.BiometriasLivres:
                    case (byte)eParamGetConfig.NumeroSerieBiometrico:
                        return FormatarDadosLerTipoUInt32(Pacote, ref Valor);
                    case (byte)eParamGetConfig.TamanhoMRP:
                    case (byte)eParamGetConfig.EspacoLivre:
                        return FormatarDadosLerTipoTamanho(Pacote, ref Valor);
                    case (byte)eParamGetConfig.NumeroSerieCompleto:
                        return FormatarDadosLerTipoNumeroSerieCompleto(Pacote, ref Valor);
                    case Defines.GET_CABECALHO:
                        return FormatarDadosLerTipoCabecalho(Pacote, ref Valor);
                    case Defines.GET_VERSAO:
                        return FormatarDadosLerTipoVersaoRevisao(Pacote, ref Valor);
                    default:
                        return true;
                }
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// The read packet is just the parameter code; the TipoIdentificacao rule below is the only
        /// check.
        /// </summary>
        private bool FormatarDadosLerConfiguracao(byte Parametro, ref byte[] Dados)
        {
            try
            {
                if (Parametro == (byte)eParamGetConfig.TipoIdentificacao)
                {
                    // Reading TipoIdentificacao is refused only when this assembly is named
                    // PELTEDEX; the set path uses the opposite rule (allowed only under FORREP).
                    if (Assembly.GetExecutingAssembly().GetName().Name.ToUpper().Equals("PELTEDEX"))
                    {
                        ErrorException = new Exception("O parâmetro [TipoIdentificacao] não deve mais ser utilizado!");

                        return false;
                    }
                }

                Dados = new byte[1];

                Dados[0] = Parametro;
            }
            catch (Exception)
            {
                ErrorException = new Exception($"Parâmetro inválido. Parâmetro=[{Parametro.ToString()}]");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Bytes 2-5 as dotted decimal.
        /// </summary>
        private bool FormatarDadosLerTipoIP(byte[] Dados, ref string Valor)
        {
            try
            {
                Valor = $"{Dados[2]}.{Dados[3]}.{Dados[4]}.{Dados[5]}";

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Bytes 2-7 as six two-digit uppercase hex groups joined by dashes.
        /// </summary>
        private bool FormatarDadosLerTipoMacAddress(byte[] Dados, ref string Valor)
        {
            try
            {
                Valor = $"{Dados[2].ToString("X2")}-{Dados[3].ToString("X2")}-{Dados[4].ToString("X2")}-{Dados[5].ToString("X2")}-{Dados[6].ToString("X2")}-{Dados[7].ToString("X2")}";

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Unsigned 16-bit value at offset 2, in BitConverter's byte order.
        /// </summary>
        private bool FormatarDadosLerTipoUInt16(byte[] Dados, ref string Valor)
        {
            try
            {
                Valor = BitConverter.ToUInt16(Dados, 2).ToString();

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// 17-digit serial: model (5 digits), manufacturer (5) and sequence (7), taken from [2-3],
        /// [4-5] and [6-9]. This is the text kept in _ultimoNumeroSerieLido.
        /// </summary>
        private bool FormatarDadosLerTipoNumeroSerieCompleto(byte[] Pacote, ref string Valor)
        {
            try
            {
                ushort Modelo = BitConverter.ToUInt16(Pacote, 2);

                ushort Fabricante = BitConverter.ToUInt16(Pacote, 4);

                uint SNSequ = BitConverter.ToUInt32(Pacote, 6);

                StringBuilder NSerieCompl = new StringBuilder();

                NSerieCompl.Append(Modelo.ToString("D" + 5));
                NSerieCompl.Append(Fabricante.ToString("D" + 5));
                NSerieCompl.Append(SNSequ.ToString("D" + 7));

                Valor = NSerieCompl.ToString();

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Header reply of at least 174 bytes: [2] document type, [3-9] 14-digit document, [10-15]
        /// 12-digit CEI, [16-165] name, [166-173] model, manufacturer and sequence. With a
        /// one-digit type the output is 1 + 14 + 12 + 150 + 5 + 5 + 7 = 194 characters, ending in
        /// the same serial format as NumeroSerieCompleto.
        /// </summary>
        private bool FormatarDadosLerTipoCabecalho(byte[] Pacote, ref string Valor)
        {
            try
            {
                byte TipoDoc = Pacote[2];

                long doc = _funcoes.ConverterBCDParaInt64(Pacote, 3, 14);

                long cei = _funcoes.ConverterBCDParaInt64(Pacote, 10, 12);

                string temp = _funcoes.CopiarByteArrayParaString(Pacote, 16, 150);

                ushort Modelo = BitConverter.ToUInt16(Pacote, 166);

                ushort Fabricante = BitConverter.ToUInt16(Pacote, 168);

                uint SNSequ = BitConverter.ToUInt32(Pacote, 170);

                StringBuilder strRetorno = new StringBuilder();

                strRetorno.Append(TipoDoc);
                strRetorno.Append(doc.ToString("D14"));
                strRetorno.Append(cei.ToString("D12"));
                strRetorno.Append(temp.PadRight(150, ' '));
                strRetorno.Append(Modelo.ToString("D" + 5));
                strRetorno.Append(Fabricante.ToString("D" + 5));
                strRetorno.Append(SNSequ.ToString("D" + 7));

                Valor = strRetorno.ToString();

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Unsigned 32-bit counter at offset 2.
        /// </summary>
        private bool FormatarDadosLerTipoUInt32(byte[] Dados, ref string Valor)
        {
            try
            {
                Valor = BitConverter.ToUInt32(Dados, 2).ToString();

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Converts bytes to KiB, rounding down, but never reports a non-zero size as 0: 4096 gives
        /// 4, 1500 gives 1, 500 gives 1, 0 gives 0.
        /// </summary>
        private bool FormatarDadosLerTipoTamanho(byte[] Dados, ref string Valor)
        {
            try
            {
                uint Tamanho = BitConverter.ToUInt32(Dados, 2);

                uint Retorno = Tamanho / 1024;

                if (Tamanho > 0 && Retorno == 0)
                    Retorno = 1;

                Valor = Retorno.ToString();

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Decodes Tamanho BCD digits from offset 2 and pads with leading zeros, so a document that
        /// starts with zeros keeps all 14 (or 12) digits.
        /// </summary>
        private bool FormatarDadosLerTipoBCD(byte[] Dados, byte Tamanho, ref string Valor)
        {
            try
            {
                long Retorno = _funcoes.ConverterBCDParaInt64(Dados, 2, Tamanho);

                Valor = Retorno.ToString().PadLeft(Tamanho, '0');

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Two bytes as two-digit fields: 1 and 5 give 0105.
        /// </summary>
        private bool FormatarDadosLerTipoVersaoRevisao(byte[] Dados, ref string Valor)
        {
            try
            {
                Valor = Dados[2].ToString().PadLeft(2, '0');

                Valor += Dados[3].ToString().PadLeft(2, '0');

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Byte at offset 2 in decimal.
        /// </summary>
        private bool FormatarDadosLerTipoByte(byte[] Dados, ref string Valor)
        {
            try
            {
                Valor = Dados[2].ToString();

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// 14-character AAAAMMDDHHMMSS: signed 16-bit year at [2-3], then month, day, hour, minute
        /// and second. This is the same shape FormatarDadosEnviarTipoDataHora accepts.
        /// </summary>
        private bool FormatarDadosLerTipoDataHora(byte[] Dados, ref string Valor)
        {
            try
            {
                Valor = BitConverter.ToInt16(Dados, 2).ToString().PadLeft(4, '0')
                    + Dados[4].ToString().PadLeft(2, '0')
                    + Dados[5].ToString().PadLeft(2, '0')
                    + Dados[6].ToString().PadLeft(2, '0')
                    + Dados[7].ToString().PadLeft(2, '0')
                    + Dados[8].ToString().PadLeft(2, '0');

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Text from offset 2 up to the first zero byte or the end of the reply; each byte becomes
        /// the char with the same code (0-255).
        /// </summary>
        private bool FormatarDadosLerTipoString(byte[] Dados, ref string Valor)
        {
            try
            {
                StringBuilder strAux = new StringBuilder();

                for (int i = 2; i < Dados.Length; i++)
                {
                    if (Dados[i] == 0)
                        break;

                    strAux.Append((char)Dados[i]);
                }

                Valor = strAux.ToString();

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Validates Valor for the parameter and builds the set packet, whose first byte is the
        /// eParamSetConfig value itself. Reiniciar carries no data. Any parameter not listed is
        /// refused with a message.
        /// </summary>
        private bool FormatarDadosEnviarConfiguracao(eParamSetConfig Parametro, string Valor, ref byte[] Dados)
        {
            try
            {
                switch (Parametro)
                {
                    case eParamSetConfig.EnderecoIP:
                    case eParamSetConfig.MascaraRede:
                    case eParamSetConfig.Roteador:
                        if (!FormatarDadosEnviarTipoIP(Valor, ref Dados, Parametro))
                            return false;

                        break;
                    case eParamSetConfig.PortaUDP:
                        if (!FormatarDadosEnviarTipoUInt16(Valor, ref Dados, Parametro))
                            return false;
                        break;
                    case eParamSetConfig.Senha:
                        if (!FormatarDadosEnviarTipoSenha(Valor, ref Dados, Parametro))
                            return false;
                        break;
                    case eParamSetConfig.InicioHorarioVerao:
                    case eParamSetConfig.FimHorarioVerao:
                    case eParamSetConfig.AjusteRelogio:
                        if (!FormatarDadosEnviarTipoDataHora(Valor, ref Dados, Parametro))
                            return false;
                        break;
                    case eParamSetConfig.Reiniciar:
                        // The literal 9 equals eParamSetConfig.Reiniciar; renumbering the enum
                        // would not change this byte.
                        Dados = new byte[1] { 9 };
                        break;
                    case eParamSetConfig.TipoIdentificacao:
                        if (Assembly.GetExecutingAssembly().GetName().Name.ToUpper().Equals("FORREP"))
                        {
                            if (!FormatarDadosEnviarTipoByte(Valor, ref Dados, Parametro))
                                return false;
                        }
                        else
                        {
                            ErrorException = new Exception("O parâmetro [TipoIdentificacao] não deve mais ser utilizado!");

                            return false;
                        }
                        break;
                    case eParamSetConfig.TextoDoDisplay:
                        if (!FormatarDadosEnviarTipoString(Valor, ref Dados, Parametro, 20))
                            return false;
                        break;
                    case eParamSetConfig.TipoBiometria:
                        if (!FormatarDadosEnviarTipoByte(Valor, ref Dados, Parametro))
                            return false;
                        break;
                    default:
                        ErrorException = new Exception($"Parâmetro de configuração não reconhecido=[{Parametro.ToString()}]");

                        return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// 5 bytes: the parameter code and the four address bytes.
        /// </summary>
        private bool FormatarDadosEnviarTipoIP(string Valor, ref byte[] Dados, eParamSetConfig Tipo)
        {
            try
            {
                byte[] ip_as_byte_array = new byte[1];

                if (!IPv4Valido(Valor, ref ip_as_byte_array))
                    return false;

                Dados = new byte[5];

                Dados[0] = (byte)Tipo;

                Array.Copy(ip_as_byte_array, 0, Dados, 1, 4);

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// 6 bytes: the code, a key byte from ByteRandomico seeded with the current millisecond,
        /// and the 32-bit password after EmbaralharSenha with that key. The password must be 0 to
        /// Int32.MaxValue, so negatives are refused.
        /// </summary>
        private bool FormatarDadosEnviarTipoSenha(string Valor, ref byte[] Dados, eParamSetConfig Tipo)
        {
            try
            {
                Int32 Senha = 0;

                if (!VerificarCampoInt32(Tipo.ToString(), Valor, 0, Int32.MaxValue, ref Senha))
                    return false;

                Dados = new byte[6];

                Dados[0] = (byte)Tipo;

                Dados[1] = new cFuncoes().ByteRandomico(DateTime.Now.Millisecond); // Chave

                UInt32 SenhaEmbaralhada = new cFuncoes().EmbaralharSenha(Senha, Dados[1]);

                Array.Copy(BitConverter.GetBytes(SenhaEmbaralhada), 0, Dados, 2, 4);

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// 3 bytes: the code and the 16-bit value. TryParse already limits the value to 0-65535;
        /// the extra rule refuses port 0.
        /// </summary>
        private bool FormatarDadosEnviarTipoUInt16(string Valor, ref byte[] Dados, eParamSetConfig Tipo)
        {
            try
            {
                UInt16 Resultado = 0;

                if (!VerificarCampoUInt16(Tipo.ToString(), Valor, 0, 0xFFFF, ref Resultado))
                    return false;

                if (Tipo == eParamSetConfig.PortaUDP && Resultado == 0)
                {
                    ErrorException = new Exception($"Porta UDP inválida=[{Valor}]");

                    return false;
                }

                Dados = new byte[3];

                Dados[0] = (byte)Tipo;

                Array.Copy(BitConverter.GetBytes(Resultado), 0, Dados, 1, 2);

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// 2 bytes: the code and a value from 0 to 255.
        /// </summary>
        private bool FormatarDadosEnviarTipoByte(string Valor, ref byte[] Dados, eParamSetConfig Tipo)
        {
            try
            {
                byte Resultado = 0;

                if (!VerificarCampoByte(Tipo.ToString(), Valor, 0, 0xFF, ref Resultado))
                    return false;

                Dados = new byte[2];

                Dados[0] = (byte)Tipo;

                Dados[1] = Resultado;

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Tamanho + 1 bytes. The value is padded with spaces to Tamanho first, so a short
        /// TextoDoDisplay fills its 20 bytes with spaces.
        /// </summary>
        private bool FormatarDadosEnviarTipoString(string Valor, ref byte[] Dados, eParamSetConfig Tipo, int Tamanho)
        {
            try
            {
                Dados = new byte[Tamanho + 1];

                Dados[0] = (byte)Tipo;

                _funcoes.CopiarStringParaByteArray(Valor.PadRight(Tamanho, ' '), Tamanho, Dados, 1);

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Accepts exactly 14 characters, AAAAMMDDHHMMSS, with year 2010-2099. Each field is
        /// range-checked, then building a DateTime rejects dates that do not exist, such as day 31
        /// in a 30-day month. The 8-byte packet is the code, 16-bit year, month, day, hour, minute
        /// and second.
        /// </summary>
        private bool FormatarDadosEnviarTipoDataHora(string Valor, ref byte[] Dados, eParamSetConfig Tipo)
        {
            try
            {
                if (Valor.Length != 14)
                {
                    ErrorException = new Exception($"Formato/tamanho de data inválido=[{Valor}]");

                    return false;
                }

                Int16 ano = 0;

                byte mes = 0;

                byte dia = 0;

                byte hora = 0;

                byte minuto = 0;

                byte segundo = 0;

                if (!VerificarCampoInt16("Ano", Valor.Substring(0, 4), 2010, 2099, ref ano))
                    return false;

                if (!VerificarCampoByte("Mes", Valor.Substring(4, 2), 1, 12, ref mes))
                    return false;

                if (!VerificarCampoByte("Dia", Valor.Substring(6, 2), 1, 31, ref dia))
                    return false;

                if (!VerificarCampoByte("Hora", Valor.Substring(8, 2), 0, 23, ref hora))
                    return false;

                if (!VerificarCampoByte("Minuto", Valor.Substring(10, 2), 0, 59, ref minuto))
                    return false;

                // For daylight-saving start and end, the last two characters must be present but
                // are ignored, and 0 seconds is sent.
                if (Tipo == eParamSetConfig.InicioHorarioVerao || Tipo == eParamSetConfig.FimHorarioVerao)
                    segundo = 0;
                else
                {
                    if (!VerificarCampoByte("Segundo", Valor.Substring(12, 2), 0, 59, ref segundo))
                        return false;
                }

                // Built only to show the values in the error message below.
                StringBuilder strDataHora = new StringBuilder();

                strDataHora.Append(dia);
                strDataHora.Append("/");
                strDataHora.Append(mes);
                strDataHora.Append("/");
                strDataHora.Append(ano);
                strDataHora.Append(" ");
                strDataHora.Append(hora);
                strDataHora.Append(":");
                strDataHora.Append(minuto);
                strDataHora.Append(":");
                strDataHora.Append(segundo);

                try
                {
                    DateTime DataTest = new DateTime(ano, mes, dia, hora, minuto, segundo);
                }
                catch (Exception)
                {
                    ErrorException = new Exception($"Formato de data inválido=[{strDataHora.ToString()}]");

                    return false;
                }

                Dados = new byte[8];

                Dados[0] = (byte)Tipo;

                Array.Copy(BitConverter.GetBytes(ano), 0, Dados, 1, 2);

                Dados[3] = mes;

                Dados[4] = dia;

                Dados[5] = hora;

                Dados[6] = minuto;

                Dados[7] = segundo;

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// The four VerificarCampo helpers share one rule: TryParse, then an inclusive range check.
        /// On either failure ErrorException names the field and Retorno is left unchanged. They do
        /// not log.
        /// </summary>
        private bool VerificarCampoByte(string Campo, string Valor, byte Minimo, byte Maximo, ref byte Retorno)
        {
            byte Temp;

            if (!byte.TryParse(Valor, out Temp))
            {
                ErrorException = new Exception($"{Campo} inválido=[{Valor}]");

                return false;
            }

            if (Temp < Minimo || Temp > Maximo)
            {
                ErrorException = new Exception($"Valor para {Campo} inválido=[{Valor}]. Valores válidos entre {Minimo.ToString()} e {Maximo.ToString()}.");

                return false;
            }

            Retorno = Temp;

            return true;
        }

        private bool VerificarCampoInt16(string Campo, string Valor, Int16 Minimo, Int16 Maximo, ref Int16 Retorno)
        {
            Int16 Temp;

            if (!Int16.TryParse(Valor, out Temp))
            {
                ErrorException = new Exception($"{Campo} inválido=[{Valor}]");

                return false;
            }

            if (Temp < Minimo || Temp > Maximo)
            {
                ErrorException = new Exception($"Valor para {Campo} inválido=[{Valor}]. Valores válidos entre {Minimo.ToString()} e {Maximo.ToString()}.");

                return false;
            }

            Retorno = Temp;

            return true;
        }

        private bool VerificarCampoUInt16(string Campo, string Valor, UInt16 Minimo, UInt16 Maximo, ref UInt16 Retorno)
        {
            UInt16 Temp;

            if (!UInt16.TryParse(Valor, out Temp))
            {
                ErrorException = new Exception($"{Campo} inválido=[{Valor}]");

                return false;
            }

            if (Temp < Minimo || Temp > Maximo)
            {
                ErrorException = new Exception($"Valor para {Campo} inválido=[{Valor}]. Valores válidos entre {Minimo.ToString()} e {Maximo.ToString()}.");

                return false;
            }

            Retorno = Temp;

            return true;
        }

        /// <summary>
        /// Used for the password with the range 0 to Int32.MaxValue.
        /// </summary>
        private bool VerificarCampoInt32(string Campo, string Valor, Int32 Minimo, Int32 Maximo, ref Int32 Retorno)
        {
            Int32 Temp;

            if (!Int32.TryParse(Valor, out Temp))
            {
                ErrorException = new Exception($"{Campo} inválido=[{Valor}]");

                return false;
            }

            if (Temp < Minimo || Temp > Maximo)
            {
                ErrorException = new Exception($"Valor para {Campo} inválido=[{Valor}]. Valores válidos entre {Minimo.ToString()} e {Maximo.ToString()}.");

                return false;
            }

            Retorno = Temp;

            return true;
        }

        /// <summary>
        /// Core send. sockUDP packs Dados with the password, sends it using the current timeout
        /// pair and returns the reply in ResultadoSYNC. The status byte is checked first, then
        /// Sentido picks the parser. For LerBioEmpregado the reply is returned raw minus its first
        /// byte (the echoed command), so the status lands at index 0 of ValorBytes. Enviando takes
        /// the default branch and parses nothing.
        /// </summary>
        private bool EnviarDadosSYNC(string IP, int Porta, int Senha, byte[] Dados, ref string ValorString, ref byte[] ValorBytes, eSentidoDados Sentido)
        {
            try
            {
                byte NumeroSequencial = 0;

                byte[] ResultadoSYNC = new byte[1];

                if (!_sock.EmpacotarEnviarDados(IP, Porta, Dados, Senha, ref NumeroSequencial, ref ResultadoSYNC, TimeoutIntervalo, TimeoutQtdTentativas))
                    return false;

                if (TratarRespostaDeStatus(ResultadoSYNC))
                {
                    switch (Sentido)
                    {
                        case eSentidoDados.Recebendo:
                            return TratarRespostaDeLeitura(ResultadoSYNC, ref ValorString);
                        case eSentidoDados.LerAFD:
                            return TratarRespostaLerAFD(ResultadoSYNC, ref ValorString);
                        case eSentidoDados.LerIndex:
                            return TratarRespostaLerIndex(ResultadoSYNC, ref ValorString);
                        case eSentidoDados.LerEmpregados:
                            return TratarRespostaLerEmpregados(ResultadoSYNC, ref ValorString);
                        case eSentidoDados.LerEmpregado_PeloCracha:
                            return TratarRespostaLerEmpregado_PeloCracha(ResultadoSYNC, ref ValorString);
                        case eSentidoDados.LerBioEmpregado:
                            ValorBytes = new byte[ResultadoSYNC.Length - 1];
                            Array.Copy(ResultadoSYNC, 1, ValorBytes, 0, ResultadoSYNC.Length - 1);
                            return true;
                        default:
                            return true;
                    }
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                // This log line names the device by IP and port, unlike most other log entries.
                _log.Adicionar($"REP {IP}:{Porta}. Erro={ErrorException.Message}");

                return false;
            }
        }

        /// <summary>
        /// String-result form; the byte output is discarded.
        /// </summary>
        private bool EnviarDadosSYNC(string IP, int Porta, int Senha, byte[] Dados, ref string Valor, eSentidoDados Sentido)
        {
            try
            {
                byte[] valorBytes = new byte[1];

                return EnviarDadosSYNC(IP, Porta, Senha, Dados, ref Valor, ref valorBytes, Sentido);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Byte-result form, used only for template reads; the string output is discarded.
        /// </summary>
        private bool EnviarDadosSYNC(string IP, int Porta, int Senha, byte[] Dados, ref byte[] Valor, eSentidoDados Sentido)
        {
            try
            {
                string ValorAsString = string.Empty;

                return EnviarDadosSYNC(IP, Porta, Senha, Dados, ref ValorAsString, ref Valor, Sentido);
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Reply byte 0 echoes the command and byte 1 is the status. 0 is success; other known
        /// codes become specific messages and return false. The meaning of 254 depends on the
        /// command. For the badge lookup, template read and index commands it is let through, and
        /// their parsers read it as not found or end of data. For the listed set commands it
        /// becomes a specific error.
        /// </summary>
        private bool TratarRespostaDeStatus(byte[] Pacote)
        {
            byte status = Pacote[1];

            switch (status)
            {
                case 0:
                    return true;
                case 0xff:
                    ErrorException = new Exception("A senha informada não confere com a senha do REP.");
                    break;
                case 2:
                    ErrorException = new Exception("O REP está com uma data inválida.");
                    break;
                case 1:
                    ErrorException = new Exception("A Memória de Registro de Ponto (MRP) está cheia.");
                    break;
                case 251:
                    ErrorException = new Exception("O empregado já atingiu o limite de biometrias por pessoa.");
                    break;
                case 253:
                    ErrorException = new Exception("O empregado informado não existe no REP.");
                    break;
                case 250:
                    ErrorException = new Exception("A biometria informada já existe no REP.");
                    break;
                case 252:
                    ErrorException = new Exception("O REP atingiu a capacidade máxima de biometrias.");
                    break;
                case 254:
                    switch (Pacote[0])
                    {
                        case Defines.SEND_ALT_EMPREGADOR:
                            ErrorException = new Exception("Os dados do Empregador são inválidos.");
                            break;
                        case Defines.SEND_ALT_EMPREGADO:
                            ErrorException = new Exception("A Memória de Trabalho (MT) está cheia ou os dados do Empregado são inválidos.");
                            break;
                        case Defines.SEND_BIO_EMPREGADO:
                            ErrorException = new Exception("Erro no envio de biometria.");
                            break;
                        case Defines.SEND_EXC_TODAS_BIO:
                            ErrorException = new Exception("Ocorreu um erro na exclusão de todas as biometrias.");
                            break;
                        case Defines.GET_EMPREGADO_PELO_CRACHA:
                        case Defines.GET_BIO_EMPREGADO:
                        case Defines.GET_INDEX:
                            return true;
                        default:
                            ErrorException = new Exception($"Erro desconhecido. Código={status}:{Pacote[0]}");
                            break;
                    }
                    break;
                case 3:
                    ErrorException = new Exception($"Comando não implementado. Comando={Pacote[0]}");
                    break;
                default:
                    ErrorException = new Exception($"Erro desconhecido. Código={status}");
                    break;
            }

            return false;
        }

        private bool IPv4Valido(string IP, ref string IP_AS_String)
        {
            try
            {
                byte[] IP_AS_Byte = new byte[1];

                if (!IPv4Valido(IP, ref IP_AS_Byte))
                    return false;

                StringBuilder IPAsString = new StringBuilder();

                IPAsString.Append(IP_AS_Byte[0]);
                IPAsString.Append(".");
                IPAsString.Append(IP_AS_Byte[1]);
                IPAsString.Append(".");
                IPAsString.Append(IP_AS_Byte[2]);
                IPAsString.Append(".");
                IPAsString.Append(IP_AS_Byte[3]);

                IP_AS_String = IPAsString.ToString();

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        /// <summary>
        /// Requires four dot-separated parts, each parsing as 0-255; on success IP_AS_Byte holds
        /// the four bytes in order.
        /// </summary>
        private bool IPv4Valido(string IP, ref byte[] IP_AS_Byte)
        {
            try
            {
                string[] IPAsStringArray = IP.Split('.');

                if (IPAsStringArray.Length != 4)
                {
                    ErrorException = new Exception($"Endereço IP inválido=[{IP}]");

                    return false;
                }

                IP_AS_Byte = new byte[4];

                for (int i = 0; i < 4; i++)
                {
                    if (!byte.TryParse(IPAsStringArray[i], out IP_AS_Byte[i]))
                    {
                        ErrorException = new Exception($"Endereço IP inválido=[{IP}]");

                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorException = ex;

                _log.Adicionar(ErrorException.Message);

                return false;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Read parameter codes. Each value is sent as the single request byte and echoed in reply
        /// byte 0, where TratarRespostaDeLeitura matches it. Enum.GetValues over this type drives
        /// both the membership check in LerConfiguracao and the full dump in LerConfiguracoes.
        /// Codes between members, such as 220, are not part of that dump.
        /// </summary>
        [ComVisible(true)]
        public enum eParamGetConfig
        {
            /// <summary>
            /// Implicit members count up from the last explicit value, so inserting or moving a
            /// member changes the byte sent for every member after it.
            /// </summary>
            EnderecoIP = 101,
            PortaUDP,
            MascaraRede,
            Roteador,
            TipoIdentificacao,
            InicioHorarioVerao,
            FimHorarioVerao,
            HorarioAtual = 110,
            TipoBiometria = 112,
            TipoLeitor,
            NumeroSerie = 201,
            Empregador,
            Documento,
            Local,
            QtdeEmpregados,
            QtdeLancamentos,
            InicioOperacao,
            UltimoRegistro,
            NsrAtual,
            RegistrosLivres,
            TamanhoMRP,
            EspacoLivre,
            MacAddress,
            NumeroModelo,
            NumeroFabricante,
            CEI,
            TipoDocumento,
            StatusPapel,
            NumeroSerieCompleto,
            QtdeBiometrias = 221,
            BiometriasLivres,
            ModeloBiometrico,
            VersaoBiometrico,
            NumeroSerieBiometrico
        }

        /// <summary>
        /// Set parameter codes 1-12. The value is byte 0 of every set packet, and Reiniciar (9) is
        /// also written as a literal in FormatarDadosEnviarConfiguracao.
        /// </summary>
        [ComVisible(true)]
        public enum eParamSetConfig
        {
            EnderecoIP = 1,
            PortaUDP,
            MascaraRede,
            Roteador,
            TipoIdentificacao,
            InicioHorarioVerao,
            FimHorarioVerao,
            Senha,
            Reiniciar,
            AjusteRelogio,
            TextoDoDisplay,
            TipoBiometria,
        }

        /// <summary>
        /// Values 1 and 2 are the only document types CadastrarEmpregador accepts; the byte is sent
        /// as it is.
        /// </summary>
        [ComVisible(true)]
        public enum eTipoDocumento
        {
            /// <summary>
            /// CNPJ.
            /// </summary>
            CNPJ = 1,

            /// <summary>
            /// CPF.
            /// </summary>
            CPF
        }

        /// <summary>
        /// Selects which parser EnviarDadosSYNC applies to a successful reply; Enviando parses
        /// nothing.
        /// </summary>
        private enum eSentidoDados
        {
            Enviando = 1,
            Recebendo,
            LerAFD,
            LerEmpregados,
            LerEmpregado_PeloCracha,
            LerBioEmpregado,
            LerIndex
        }

        /// <summary>
        /// Selects the biometric writer in LerBiometrias and LerBiometriasEmpregado; Arquivo is
        /// handled only by LerBiometrias.
        /// </summary>
        private enum eTipoListaDados
        {
            Arquivo = 1,
            Lista,
            DataTable,
            ByteArray
        }
    }
}
