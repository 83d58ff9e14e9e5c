/*
 * Brings a device on port 10004 up to minimum firmware levels. It first reads the running
 * application's version; only when that is too old does it check, in order, the bootloader stored
 * in the device, then the bootloader and application on its card, uploading embedded resource
 * images where they fall short. If every stage succeeds, the device is restarted and the code
 * waits a fixed ten seconds, then polls with a long retry budget until the application answers
 * again. All steps share one Configurador created per VerificarREP call, and its communicator's
 * retry settings are changed between stages.
 */
using System;
using ConfiguradorREP;
using System.Threading;

namespace PelteDex
{
    internal class cVerificacaoDados
    {
        /// <summary>
        /// These are minimum levels. A lower version fails, and an equal version fails only with a
        /// lower revision, so application 1.15 is refused while 1.16 and 2.0 pass.
        /// </summary>
        private const int VERSAO_APP = 1;
        private const int REVISAO_APP = 16;

        private const int VERSAO_BOOTLOADER = 1;
        private const int REVISAO_BOOTLOADER = 2;

        private const int PORTA_SERVICES = 10004;
        /// <summary>
        /// Application codes read from the device. EnviarDados maps each one to an embedded image,
        /// and any other code means nothing is uploaded.
        /// </summary>
        private const int CODIGO_APP = 100;
        private const int CODIGO_APPBIO = 101;
        private const int CODIGO_APP_REF = 120;
        private const int CODIGO_APPBIO_REF = 121;

        /// <summary>
        /// Values are in milliseconds. After a restart, EsperarBoot pauses 10000 ms in 500 ms
        /// sleeps, then EsperarRetornoREP allows 40 tries 1000 ms apart for the application to
        /// answer.
        /// </summary>
        private const int INTERVALO_PARA_BOOT = 10000;
        private const int TEMPO_SLEEP = 500;
        private const int QTD_TENTATIVAS_VERIFICACAO_INICIAL = 4;
        private const int INTERVALO_TENTATIVAS_VERIFICACAO_INICIAL = 500;
        private const int QTD_TENTATIVAS = 8;
        private const int INTERVALO_TENTATIVAS = 1000;
        private const int QTD_TENTATIVAS_RETORNO_REP = 40;
        private const int INTERVALO_TENTATIVAS_RETORNO_REP = 1000;


        private ConfiguradorREP.Configurador _config;

        internal void VerificarREP(string IP)
        {
            try
            {
                // Dispose is called on both the normal path and the exception path before the
                // exception is rethrown.
                _config = new Configurador(IP, PORTA_SERVICES);

                VerificarTudo();

                _config.Dispose();
            }
            catch (Exception)
            {
                if (_config != null)
                    _config.Dispose();

                throw;
            }
        }

        private void VerificarTudo()
        {
            try
            {
                // Each stage either returns early or continues, so Reiniciar is reached only when
                // the running app was too old and both the bootloader and the card's app are now
                // acceptable or have been uploaded.
                if (VerificarAppAtual())
                {
                    // atualizado
                    return;
                }

                // se o app da REP NÃO estiver correto, verifica o BootLoader
                if (!VerificarBootLoader())
                {
                    // sem bootloader válido, não continua
                    return;
                }

                // verifica o app que está no cartão
                if (!VerificarAppCartao())
                {
                    // app no cartão inválido, também não continua
                    return;
                }

                //se passou por todas as verificações, está tudo necessário ok
                if (_config.Reiniciar())
                {
                    // The wait and the poll run only when Reiniciar reports success.
                    EsperarBoot();
                    EsperarRetornoREP();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private bool VerificarAppAtual()
        {
            // The first read gets a short budget of 4 tries at 500 ms. If the read reports
            // failure, this method returns true, and VerificarTudo stops as if nothing needed
            // updating.
            AjustarTimeOut(QTD_TENTATIVAS_VERIFICACAO_INICIAL, INTERVALO_TENTATIVAS_VERIFICACAO_INICIAL);

            if (!_config.LerConfiguracaoApp())
                return true;

            // Sets the normal budget of 8 tries at 1000 ms, which stays in force for the later
            // stages.
            AjustarTimeOut(QTD_TENTATIVAS, INTERVALO_TENTATIVAS);

            return VerificarDadosAppAtual(); // is app valid?
        }

        private bool VerificarBootLoader()
        {
            _config.LerConfiguracaoBootLoader();

            // bootloader stored in rep, is it valid?
            if (!VerificarDadosBootLoaderAtual())
            {
                // no, is there a valid bootloader on the card?
                if (!VerificarBootLoaderCartao())
                    return false; // no - everything stops

                // if there's, write it on rep
                _config.EscreverBootLoader();
            }
            return true; // if is already valid or is valid has written
        }

        private bool VerificarBootLoaderCartao()
        {
            _config.LerConfiguracaoBootLoaderNoCartao();

            // If the card's bootloader is too old, the embedded BootLoader image is uploaded. A
            // failed upload makes VerificarBootLoader return false, which stops the whole process.
            if (!VerificarDadosBootLoaderCartao())
            {
                if (!EnviarDadosBootLoader())
                {

                    return false;
                }
            }
            return true;
        }

        private bool VerificarAppCartao()
        {
            // it reads the card data of the app
            _config.LerConfiguracaoAppNoCartao();

            // is app valid on card?
            if (!VerificarDadosAppCartao())
            {
                // no, send the app stored in this program
                if (!EnviarDados())
                {
                    return false;
                }
            }

            return true; // could write everything we need
        }

        /// <summary>
        /// Changes the shared communicator, so the new values apply to every later call until they
        /// are set again.
        /// </summary>
        private void AjustarTimeOut(int QtdTentativas, int IntervaloTentativas)
        {
            _config.Comunicador.QtdTentativas = QtdTentativas;
            _config.Comunicador.IntervaloTentativas = IntervaloTentativas;
        }

        private void EsperarRetornoREP()
        {
            try
            {
                _config.Comunicador.IntervaloTentativas = INTERVALO_TENTATIVAS_RETORNO_REP;
                _config.Comunicador.QtdTentativas = QTD_TENTATIVAS_RETORNO_REP;

                // The application read is used only as a wait. With 40 tries at 1000 ms it keeps
                // retrying while the device restarts, and the result is discarded.
                _config.LerConfiguracaoApp();
            }
            catch
            {
                throw;
            }
        }

        private void EsperarBoot()
        {
            // Blocks the calling thread for about INTERVALO_PARA_BOOT milliseconds, checking every
            // TEMPO_SLEEP.
            DateTime ultimaData = DateTime.Now;

            while (!VerificarTimeOut(ultimaData, INTERVALO_PARA_BOOT))
            {
                Thread.Sleep(TEMPO_SLEEP);
            }
        }

        private bool EnviarDados()
        {
            ConfiguradorREP.Interfaces.IDados dados;

            // pegar o código para saber qual app deve ser enviado
            switch (_config.CodigoApp)
            {
                case CODIGO_APP:
                    dados = new ConfiguradorREP.DadosApp(Properties.Resources.App);
                    break;

                case CODIGO_APPBIO:
                    dados = new DadosApp(Properties.Resources.AppBio);
                    break;

                case CODIGO_APP_REF:
                    dados = new DadosApp(Properties.Resources.AppRef);
                    break;

                case CODIGO_APPBIO_REF:
                    dados = new DadosApp(Properties.Resources.AppBioRef);
                    break;

                default:
                    return false;
            }

            // Upload success is whatever Configurador.EnviarDados reports.
            return _config.EnviarDados(dados);
        }

        private bool EnviarDadosBootLoader()
        {
            ConfiguradorREP.Interfaces.IDados dados = new DadosBootLoader(Properties.Resources.BootLoader);

            return _config.EnviarDados(dados);
        }

        private bool VerificarDadosAppAtual()
        {
            try
            {
                if (_config.VersaoApp < VERSAO_APP)
                    return false;

                if (_config.VersaoApp == VERSAO_APP && _config.RevisaoApp < REVISAO_APP)
                    return false;

                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        private bool VerificarDadosAppCartao()
        {
            try
            {
                if (_config.VersaoAppNoCartao < VERSAO_APP)
                    return false;

                if (_config.VersaoAppNoCartao == VERSAO_APP && _config.RevisaoAppNoCartao < REVISAO_APP)
                    return false;

                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        private bool VerificarDadosBootLoaderAtual()
        {
            try
            {
                if (_config.VersaoBootLoader < VERSAO_BOOTLOADER)
                    return false;

                if (_config.VersaoBootLoader == VERSAO_BOOTLOADER && _config.RevisaoBootLoader < REVISAO_BOOTLOADER)
                    return false;

                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        private bool VerificarDadosBootLoaderCartao()
        {
            try
            {
                if (_config.VersaoBootLoaderNoCartao < VERSAO_BOOTLOADER)
                    return false;

                if (_config.VersaoBootLoaderNoCartao == VERSAO_BOOTLOADER && _config.RevisaoBootLoaderNoCartao < REVISAO_BOOTLOADER)
                    return false;

                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        private bool VerificarTimeOut(DateTime UltimaData, int TimeOut)
        {
            try
            {
                // A zero timeout counts as already expired. Otherwise the timeout expires once the
                // current time passes UltimaData plus TimeOut milliseconds.
                if (TimeOut == 0)
                    return true;

                if (System.DateTime.Now.CompareTo(UltimaData.AddMilliseconds((Double)TimeOut)) > 0)
                    return true;

                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
