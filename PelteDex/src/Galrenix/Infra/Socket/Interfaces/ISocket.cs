/*
 * Disposable socket contract that sends bytes through a pluggable packet formatter and raises an
 * event for data it receives.
 */
using System;

namespace Galrenix.Infra.Socket.Interfaces
{
    internal interface ISocket : IDisposable
    {
        void ConfigurarFormatadorDePacotes(IFormatadorPacotes FormatadorDePacotes);

        bool EnviarDados(byte[] Dados);

        event EventHandler<DadosRecebidosEventArgs> OnDadosRecebidos;
    }
}
