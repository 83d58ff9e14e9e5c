// Stand-in for the vendor SDK Sdk_Inner_Rep (InnerRepSdk, used by PrineZo); see Relogio.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Sdk_Inner_Rep
{
    /// <summary>
    /// Stands in for a time-clock library with no device: the IP given to
    /// DefineParametrosComunicacao only picks a folder under Relogio.Raiz, and the Envia,
    /// SolicitaRegistroDoNsr, SolicitaStatusPapel and GerenciamentoBio calls read and write plain
    /// files there through Relogio. Each of those calls returns TimeOut when that folder is missing
    /// or holds a key other than the one given. The employer, settings, employee list and biometric
    /// list stay in memory until sent. GerenciamentoBio operations 1 to 3 answer Aguardando on the
    /// first call and do the work on the next call with the same operation. A collection answers 1
    /// on the first RecebeStatusLeitura poll after SolicitaRegistroDoNsr and looks up the record on
    /// the next poll.
    /// </summary>
    public class InnerRepSdk
    {
        public enum ComandoRetorno { OK = 0, ErroNaoIdentificado = 1, TimeOut = 2, Repouso = 3, Aguardando = 4 }

        // PrineZo and InneREPPlus name the same codes differently; both names are here.
        public enum CadastroEmpregador
        {
            ErroCei = 1, ErroCnpjCpf = 2, ErroConversao = 3, ErroRazaoSocial = 4, ErroTipoIdentificador = 5,
            trEMPREGADOR_NA = ErroCei, trEMPREGADOR_NR = ErroCnpjCpf, trEMPREGADOR_NE = ErroConversao,
            trEMPREGADOR_NM = ErroRazaoSocial, trEMPREGADOR_LG = ErroTipoIdentificador
        }

        public enum InclusaoEmpregado
        {
            ErroCartao = 1, ErroCartaoRepetido = 2, ErroConversao = 3, ErroLimiteEmpregadosExcedido = 4, ErroNome = 5,
            ErroNomeExibicao = 6, ErroPis = 7, ErroPisRepetido = 8, ErroSenha = 9, ErroTipoTeclado = 10, ErroVerificaBiometria = 11,
            trCEINaoConfere = ErroCartao, trNumeroCartaoRepetido = ErroCartaoRepetido, trErroConversao = ErroConversao,
            trLimiteEmpregadosAtingido = ErroLimiteEmpregadosExcedido, trNomeIncorreto = ErroNome, trNomeDisplayIncorreto = ErroNomeExibicao,
            trPISNaoConfere = ErroPis, trPISRepetido = ErroPisRepetido, trSenhaNaoConfere = ErroSenha,
            trOpcaoTecladoIncorreta = ErroTipoTeclado, trCadastroBiometriaIncorreto = ErroVerificaBiometria
        }

        public enum ConfigInnerRep
        {
            ErroConversao = 1, ErroFormatoCartao = 2, ErroInformacoesEmpregador = 3, ErroSenhaRep = 4, ErroSenhaTecnico = 5, ErrChaveComunicacao = 6
        }

        public enum InclusaoUsuarioListaBio
        {
            ERRO_CARTAO = 1, CARTAO_REPETIDO = 2, ERRO_CONVERSAO = 3, ERRO_LIMITE_USUARIO = 4, USUARIO_LISTA_LIMITE = 5,
            BIO_INVALIDA = 6, ERRO_TEMPLATE1 = 7, ERRO_TEMPLATE2 = 8
        }

        internal const int LimiteEmpregados = 5000;
        internal const int LimiteListaBio = 100;

        readonly Relogio relogio = new Relogio();
        string[] empregador;
        Dictionary<string, string> configuracao;
        readonly List<string> empregados = new List<string>();
        int modeloBio;
        readonly List<string[]> listaBio = new List<string[]>();   // id, template1, template2, resultado
        int posicaoBio;
        int bioPendente;

        static string Id(string cartao)
        {
            return cartao.TrimStart('0') == "" ? "0" : cartao.TrimStart('0');
        }

        public int DefineParametrosComunicacao(string ip, string chave)
        {
            IPAddress a;
            if (ip == null || !IPAddress.TryParse(ip, out a) || chave == null || chave.Length != 16)
                return (int)ComandoRetorno.ErroNaoIdentificado;
            relogio.Pasta = System.IO.Path.Combine(Relogio.Raiz, ip);
            relogio.Chave = chave;
            return (int)ComandoRetorno.OK;
        }

        public int EnviaRelogio()
        {
            if (!relogio.Responde)
                return (int)ComandoRetorno.TimeOut;
            relogio.Gravar("relogio.txt", new[] { DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
            return (int)ComandoRetorno.OK;
        }

        public int ConfiguraEmpregador(string razaoSocial, string documento, string cei, int tipo)
        {
            if (tipo != 1 && tipo != 2)
                return (int)CadastroEmpregador.ErroTipoIdentificador;
            if (!Relogio.SoDigitos(documento, tipo == 1 ? 14 : 11, tipo == 1 ? 14 : 11))
                return (int)CadastroEmpregador.ErroCnpjCpf;
            if (!Relogio.SoDigitos(cei, 0, 12))
                return (int)CadastroEmpregador.ErroCei;
            if (string.IsNullOrEmpty(razaoSocial) || razaoSocial.Length > 150)
                return (int)CadastroEmpregador.ErroRazaoSocial;
            empregador = new[] { tipo.ToString(), documento, cei, razaoSocial, "" };
            return 0;
        }

        public int ConfiguraInnerRep(string cpfCnpj, string senhaGestor, string senhaRep, string senhaTecnico, string permissoesMenu)
        {
            if (!Relogio.SoDigitos(cpfCnpj, 11, 14))
                return (int)ConfigInnerRep.ErroInformacoesEmpregador;
            if (!Relogio.SoDigitos(senhaRep, 1, 8) || !Relogio.SoDigitos(senhaGestor, 1, 8))
                return (int)ConfigInnerRep.ErroSenhaRep;
            if (!Relogio.SoDigitos(senhaTecnico, 1, 8))
                return (int)ConfigInnerRep.ErroSenhaTecnico;
            string[] p = (permissoesMenu ?? "").Split(' ');
            if (p.Length != 16 || p.Any(x => !Relogio.SoDigitos(x, 2, 2)))
                return (int)ConfigInnerRep.ErroConversao;
            configuracao = new Dictionary<string, string>
            {
                { "cpf_responsavel", cpfCnpj }, { "senha_gestor", senhaGestor }, { "senha_rep", senhaRep },
                { "senha_tecnico", senhaTecnico }, { "permissoes_menu", permissoesMenu }
            };
            return 0;
        }

        public void LimpaListaEmpregados()
        {
            empregados.Clear();
        }

        public int IncluiEmpregadoLista(string nome, string pis, string cartao, string nomeExibicao, bool verificaBiometria, string opcaoTeclado, bool matricula)
        {
            int r = ValidaEmpregado(empregados, nome, pis, cartao, nomeExibicao);
            if (r != 0)
                return r;
            if (opcaoTeclado == null || opcaoTeclado.Length != 4 || opcaoTeclado.Any(c => c != '0' && c != '1'))
                return (int)InclusaoEmpregado.ErroTipoTeclado;
            empregados.Add(string.Join(";", pis, nome, cartao, "", opcaoTeclado, nomeExibicao, "", matricula ? "S" : "N", verificaBiometria ? "S" : "N"));
            return 0;
        }

        internal static int ValidaEmpregado(List<string> lista, string nome, string pis, string cartao, string nomeExibicao)
        {
            if (lista.Count >= LimiteEmpregados)
                return (int)InclusaoEmpregado.ErroLimiteEmpregadosExcedido;
            if (!Relogio.SoDigitos(pis, 11, 12))
                return (int)InclusaoEmpregado.ErroPis;
            if (lista.Any(l => l.Split(';')[0].TrimStart('0') == pis.TrimStart('0')))
                return (int)InclusaoEmpregado.ErroPisRepetido;
            if (!Relogio.SoDigitos(cartao, 1, 20))
                return (int)InclusaoEmpregado.ErroCartao;
            if (lista.Any(l => Id(l.Split(';')[2]) == Id(cartao)))
                return (int)InclusaoEmpregado.ErroCartaoRepetido;
            if (string.IsNullOrWhiteSpace(nome) || nome.Length > 52 || nome.Contains(";"))
                return (int)InclusaoEmpregado.ErroNome;
            if (nomeExibicao == null || nomeExibicao.Length > 16 || nomeExibicao.Contains(";"))
                return (int)InclusaoEmpregado.ErroNomeExibicao;
            return 0;
        }

        public int EnviaConfiguracoes()
        {
            if (!relogio.Responde)
                return (int)ComandoRetorno.TimeOut;
            if (empregador != null)
                relogio.Gravar("empregador.txt", new[] { string.Join(";", empregador) });
            if (configuracao != null)
                relogio.GravarValores("config.txt", configuracao);
            relogio.Gravar("empregados.txt", empregados);
            return (int)ComandoRetorno.OK;
        }

        public int SolicitaRegistroDoNsr(int nsr)
        {
            if (!relogio.Responde)
                return (int)ComandoRetorno.TimeOut;
            relogio.SolicitarRegistro(nsr);
            return 0;
        }

        public int RecebeStatusLeitura()
        {
            return relogio.StatusColeta();
        }

        public string LeNumeroSerialDoInnerRep()
        {
            return relogio.Info("serial", "");
        }

        public int RecebeResultadoLeitura()
        {
            return relogio.RegistroLido == null ? 1 : 0;
        }

        public string LeLinhaDoRegistro()
        {
            return relogio.RegistroLido ?? "";
        }

        int papel1, papel2;

        public int SolicitaStatusPapel()
        {
            if (!relogio.Responde)
                return (int)ComandoRetorno.TimeOut;
            papel1 = int.Parse(relogio.Info("impressora1", "1"));
            papel2 = int.Parse(relogio.Info("impressora2", "2"));
            return 0;
        }

        public int LeStatusImpressora1()
        {
            return papel1;
        }

        public int LeStatusImpressora2()
        {
            return papel2;
        }

        public void DefineModeloBio(int modelo)
        {
            modeloBio = modelo;
        }

        public void LimpaListaBio()
        {
            listaBio.Clear();
            posicaoBio = 0;
            bioPendente = 0;
        }

        /// <summary>
        /// 1 sends the list's templates, 2 reads the templates of the list's ids, 3 deletes the
        /// list's ids, 4 lists every id on the clock. 1 to 3 run on the clock: the first call
        /// answers 4 (waiting) and a later one 0 when done.
        /// </summary>
        public int GerenciamentoBio(int operacao)
        {
            if (!relogio.Responde)
                return (int)ComandoRetorno.TimeOut;
            if (operacao == 4)
            {
                listaBio.Clear();
                listaBio.AddRange(relogio.ListaBiometrias());
                return 0;
            }
            if (bioPendente != operacao)
            {
                bioPendente = operacao;
                return (int)ComandoRetorno.Aguardando;
            }
            bioPendente = 0;
            List<int> r;
            if (operacao == 1)
                r = relogio.GravarBiometrias(listaBio.Select(i => new[] { i[0], i[1], i[2] }).ToList());
            else if (operacao == 3)
                r = relogio.ExcluirBiometrias(listaBio.Select(i => i[0]).ToList());
            else if (operacao == 2)
                r = relogio.LerTemplates(listaBio);
            else
                return (int)ComandoRetorno.ErroNaoIdentificado;
            for (int k = 0; k < r.Count; k++)
                listaBio[k][3] = r[k].ToString();
            return 0;
        }

        public int LeituraTamanhoListaBio()
        {
            return listaBio.Count;
        }

        public int DefinePosicaoLeituraListaBio(int posicao)
        {
            if (posicao < 0 || (posicao >= listaBio.Count && posicao != 0))
                return 1;
            posicaoBio = posicao;
            return 0;
        }

        string[] ItemBio => posicaoBio < listaBio.Count ? listaBio[posicaoBio] : new[] { "", "", "", "0" };

        public string LeIdBiometria()
        {
            return ItemBio[0];
        }

        public string LeTemplate1()
        {
            return ItemBio[1];
        }

        public string LeTemplate2()
        {
            return ItemBio[2];
        }

        public int LeResultadoId()
        {
            return int.Parse(ItemBio[3]);
        }

        public int IncluiIdUsuarioNaListaBio(string id)
        {
            if (!Relogio.SoDigitos(id, 1, 20))
                return (int)InclusaoUsuarioListaBio.ERRO_CARTAO;
            if (listaBio.Count >= LimiteListaBio)
                return (int)InclusaoUsuarioListaBio.USUARIO_LISTA_LIMITE;
            listaBio.Add(new[] { Id(id), "", "", "0" });
            return 0;
        }

        public int IncluiUsuarioListaBio(string cartao, string template1, string template2)
        {
            if (!Relogio.SoDigitos(cartao, 1, 20))
                return (int)InclusaoUsuarioListaBio.ERRO_CARTAO;
            if (listaBio.Any(i => i[0] == Id(cartao)))
                return (int)InclusaoUsuarioListaBio.CARTAO_REPETIDO;
            if (listaBio.Count >= LimiteListaBio)
                return (int)InclusaoUsuarioListaBio.USUARIO_LISTA_LIMITE;
            if (modeloBio <= 0)
                return (int)InclusaoUsuarioListaBio.BIO_INVALIDA;
            if (!Relogio.TemplateValido(template1))
                return (int)InclusaoUsuarioListaBio.ERRO_TEMPLATE1;
            if (template2 != "" && !Relogio.TemplateValido(template2))
                return (int)InclusaoUsuarioListaBio.ERRO_TEMPLATE2;
            listaBio.Add(new[] { Id(cartao), template1, template2, "0" });
            return 0;
        }
    }
}
