/*
 * Frames payloads and checks incoming frames. A frame is DLE, SOH, a 2-byte length, the payload,
 * then DLE, ETX and an additive checksum byte. Packing and unpacking pass data through two
 * instance fields: each public method fills one field, runs the private worker and returns the
 * other field. StatusPacote grades a buffer in three stages, so a receiver can tell a foreign
 * buffer from one that is still arriving or one that is damaged.
 */
using System;
using System.Text;
using Galrenix.Infra.Socket.Interfaces;

namespace Galrenix.Infra.Socket
{
    internal class FormatadorPacotesREPServices : IFormatadorPacotes
    {
        private const byte DLE = 0x0A; // o mesmo que 10
        private const byte SOH = 0x01; // start
        private const byte ETX = 0x03; // end
        /// <summary>
        /// Seven framing bytes surround the payload. With 5 payload bytes the frame is 12 bytes
        /// long, with DLE at 9, ETX at 10 and the checksum at 11.
        /// </summary>
        private const int HEADER_FOOTER_LEN = 7;

        private const int POS_DLE1 = 0;
        private const int POS_SOH = 1;
        private const int POS_LEN0 = 2;
        private const int POS_LEN1 = 3;
        private const int POS_DATA = 4;

        /// <summary>
        /// Trailer positions are added to the payload length, so POS_DLE2 having the same value 4
        /// as POS_DATA is consistent: the trailing DLE sits at 4 plus the length.
        /// </summary>
        private const int POS_DLE2 = 4;
        private const int POS_ETX = 5;
        private const int POS_BCC = 6;

        private byte[] _dadosEmpacotados; // dados empacotados
        private byte[] _dadosBrutos; // antes de serem empacotados

        public byte[] EmpacotarDados(byte[] DadosBrutos)
        {
            try
            {
                _dadosBrutos = DadosBrutos;
                EmpacotarDados();

                return _dadosEmpacotados;
            }
            catch
            {
                throw;
            }
        }

        public byte[] DesempacotarDados(byte[] DadosEmpacotados)
        {
            try
            {
                _dadosEmpacotados = DadosEmpacotados;
                // When the worker returns early (null input or a status other than OK),
                // _dadosBrutos is left unassigned and the caller gets whatever it held before,
                // which is null on a new instance.
                DesempacotarDados();

                return _dadosBrutos;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The checks run from the cheapest to the fullest: header bytes, then declared length
        /// against buffer size, then trailer and checksum. The first failure decides the status.
        /// </summary>
        public eStatusPacote StatusPacote(byte[] DadosEmpacotados)
        {
            if (!PacoteEstaConsistente(DadosEmpacotados))
                return eStatusPacote.Inconsistente;

            if (!PacoteEstaCompleto(DadosEmpacotados))
                return eStatusPacote.Incompleto;

            if (!PacoteEstaCorreto(DadosEmpacotados))
                return eStatusPacote.ComErro;

            return eStatusPacote.OK;
        }

        private void EmpacotarDados()
        {
            try
            {
                if (_dadosBrutos == null)
                    return;

                // COMPRIMENTO FORMATADO DO PACOTE QUE VAI ENVIAR
                short tamanhoPacote = (short)_dadosBrutos.Length;

                // The frame is the payload length plus 7 bytes.
                _dadosEmpacotados = new byte[tamanhoPacote + HEADER_FOOTER_LEN];

                // 0
                _dadosEmpacotados[0] = DLE;
                // 1
                _dadosEmpacotados[1] = SOH;

                // The length is cast to short and written as two bytes in BitConverter order at
                // indexes 2 and 3.
                _dadosEmpacotados[2] = BitConverter.GetBytes(tamanhoPacote)[0];
                _dadosEmpacotados[3] = BitConverter.GetBytes(tamanhoPacote)[1];

                // 4 - dados
                Array.Copy(_dadosBrutos, 0, _dadosEmpacotados, 4, tamanhoPacote);

                // acrescentar o final
                // 4 + tamPacote
                _dadosEmpacotados[4 + tamanhoPacote] = DLE;
                // 5 + tamPacote
                _dadosEmpacotados[5 + tamanhoPacote] = ETX;

                // 6 + tamPacote
                _dadosEmpacotados[6 + tamanhoPacote] = CalcularBCC(_dadosEmpacotados);
            }
            catch
            {
                throw;
            }
        }

        private void DesempacotarDados()
        {
            try
            {
                if (_dadosEmpacotados == null)
                    return;

                // SE NÃO ESTIVER OK PARE O ALGORITMO
                if (StatusPacote(_dadosEmpacotados) != eStatusPacote.OK)
                    return;

                // Tamanho dos dados
                short tamDados = BitConverter.ToInt16(_dadosEmpacotados, 2);

                _dadosBrutos = new byte[tamDados];
                Array.Copy(_dadosEmpacotados, 4, _dadosBrutos, 0, tamDados);
            }
            catch
            {
                throw;
            }
        }

        private bool PacoteEstaConsistente(byte[] DadosEmpacotados)
        {
            try
            {
                if (DadosEmpacotados.Length < HEADER_FOOTER_LEN)
                    return false;

                if (DadosEmpacotados[POS_DLE1] != DLE)
                    return false;

                if (DadosEmpacotados[POS_SOH] != SOH)
                    return false;

                return true;
            }
            catch
            {
                throw;
            }
        }

        private bool PacoteEstaCompleto(byte[] DadosEmpacotados)
        {
            try
            {
                if (DadosEmpacotados.Length < HEADER_FOOTER_LEN)
                    return false;

                // Only the declared length decides completeness, so a buffer longer than the frame
                // still counts as complete.
                short tamDados = BitConverter.ToInt16(DadosEmpacotados, 2);

                if (DadosEmpacotados.Length < (HEADER_FOOTER_LEN + tamDados))
                    return false;

                return true;
            }
            catch
            {
                throw;
            }
        }

        private bool PacoteEstaCorreto(byte[] DadosEmpacotados)
        {
            try
            {
                if (DadosEmpacotados.Length < HEADER_FOOTER_LEN)
                    return false;

                if (DadosEmpacotados[POS_DLE1] != DLE)
                    return false;

                if (DadosEmpacotados[POS_SOH] != SOH)
                    return false;

                short tamDados = BitConverter.ToInt16(DadosEmpacotados, 2); // length no index 2

                if (DadosEmpacotados.Length < (HEADER_FOOTER_LEN + tamDados))
                    return false;

                if (DadosEmpacotados[POS_DATA + tamDados] != DLE)
                    return false;

                if (DadosEmpacotados[POS_ETX + tamDados] != ETX)
                    return false;

                // When the buffer is exactly one frame, the recomputed value is the sum of every
                // byte before the checksum byte.
                if (DadosEmpacotados[POS_BCC + tamDados] != CalcularBCC(DadosEmpacotados))
                    return false;

                return true;
            }
            catch
            {
                throw;
            }
        }

        private byte CalcularBCC(byte[] Pacote)
        {
            // Sums from index 0 up to, but not including, Length - 1, so the final byte is left
            // out. During packing that byte is the still-empty checksum slot.
            return CalcularBCC(Pacote, 0, Pacote.Length - 1);
        }

        private byte CalcularBCC(byte[] Pacote, int PosicaoFinal)
        {
            return CalcularBCC(Pacote, 0, PosicaoFinal);
        }

        private byte CalcularBCC(byte[] Pacote, int PosicaoInicial, int PosicaoFinal)
        {
            try
            {
                // A null buffer gives checksum 0 instead of an exception.
                if (Pacote == null)
                    return 0;

                int byteBcc = 0;

                // The end index is exclusive and is also capped at the array length.
                for (int i = PosicaoInicial; (i < PosicaoFinal && i < Pacote.Length); i++)
                {
                    byteBcc += Pacote[i];
                }

                // Keeps the low 8 bits of the sum, so bytes adding up to 300 give 44.
                byteBcc = byteBcc % 256;

                return (byte)byteBcc;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
