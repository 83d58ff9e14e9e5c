/*
 * Carries the source IP, port and bytes of received data to event handlers. Values can only be set
 * through the constructor, because the property setters discard assignments; the byte array is
 * kept by reference.
 */
using System;

namespace Galrenix.Infra.Socket.Interfaces
{
    internal class DadosRecebidosEventArgs : EventArgs
    {
        public string IP
        {
            get { return _ip; }
            set { }
        }

        private string _ip = String.Empty;

        private int _porta = 0;

        public int Porta
        {
            get { return _porta; }
            set { }
        }
        private byte[] _dados = new byte[] { };

        public byte[] Dados
        {
            get { return _dados; }
            set { }
        }

        public DadosRecebidosEventArgs(string IP, int Porta, byte[] Dados)
        {
            this._ip = IP;
            this._porta = Porta;
            this._dados = Dados;
        }
    }
}
