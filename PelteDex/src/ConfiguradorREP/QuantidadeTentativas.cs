using System;

namespace ConfiguradorREP
{
    /// <summary>
    /// Responsável por manter a quantidade de tentativas no socket
    /// </summary>
    class QuantidadeTentativas
    {
        private const int LIMITE_TENTATIVAS_DEFAULT = 8;
        private Int32 _quantidadeTentativas;
        private Int32 _limiteTentativas = LIMITE_TENTATIVAS_DEFAULT;

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="LimiteTentativas">Quantidade máxima de tentativas para o envio</param>
        public QuantidadeTentativas(Int32 LimiteTentativas)
        {
            _limiteTentativas = LimiteTentativas;
        }

        /// <summary>
        /// Nova tentativa para o envio
        /// </summary>
        public void NovaTentativa()
        {
            // The check comes before the increment. With a limit of 8, calls 1 to 8 pass and the
            // 9th throws; a limit of 0 or less throws on the first call.
            if (_quantidadeTentativas >= _limiteTentativas)
            {
                throw new Exception(string.Format("Não foi possível completar a operação após {0} tentativas", _limiteTentativas));
            }

            _quantidadeTentativas++;
        }
    }
}
