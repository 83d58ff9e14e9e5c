/*
 * Defines the exceptions for failures when talking to the equipment, with messages in Portuguese.
 * One base class carries a message and an optional inner exception. Each derived class has only a
 * parameterless constructor with a fixed message for one failure, so callers can catch a specific
 * failure or the base class.
 */
using System;

namespace CYTAFEN.Exceptions
{
    /// <summary>
    /// Catching this type also catches all seven derived types below.
    /// </summary>
    internal class ComunicadorException : ApplicationException
    {
        public ComunicadorException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying exception as the inner exception, so the original cause stays
        /// available.
        /// </summary>
        public ComunicadorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    internal class TCPTimeoutException : ComunicadorException
    {
        public TCPTimeoutException()
            : base("O tempo limite para recepção da resposta do equipamento expirou.")
        {
        }
    }

    internal class PacoteInvalidoException : ComunicadorException
    {
        public PacoteInvalidoException()
            : base("O REP não pode processar a requisição pois o pacote recebido é inválido.")
        {
        }
    }

    internal class ComandoInvalidoException : ComunicadorException
    {
        /// <summary>
        /// The message has two lines joined by \r\n: the rejection first, then advice to check
        /// whether the equipment is locked.
        /// </summary>
        public ComandoInvalidoException()
            : base(
                "O comando não foi reconhecido pelo equipamento ou este não pode ser executado no modo atual do equipamento.\r\nVerifique se o equipamento está bloqueado. Caso não esteja, verifique se o comando solicitado pode ser executado com o equipamento desbloqueado.")
        {
        }
    }

    internal class ParametroInvalidoException : ComunicadorException
    {
        public ParametroInvalidoException()
            : base("O valor informado para o parâmetro não foi aceito pelo equipamento.")
        {
        }
    }

    internal class LoginNaoEfetuadoException : ComunicadorException
    {
        public LoginNaoEfetuadoException()
            : base("O login não foi efetuado no equipamento.")
        {
        }
    }

    internal class ErroMRPException : ComunicadorException
    {
        public ErroMRPException()
            : base("Erro de MRP.")
        {
        }
    }

    internal class MTCheiaException : ComunicadorException
    {
        public MTCheiaException()
            : base("Memória de trabalho cheia!")
        {
        }
    }
}
