/*
 * Wraps a firmware image held as a byte array. The constructor derives all of its values once: how
 * many 512-byte blocks the image needs, a 16-bit XOR of the whole image, and three header bytes
 * read at an offset that each subclass supplies. Subclasses add only that offset and the three
 * command bytes used to start a transfer, send a block and commit it. PegarBloco then hands out
 * the image as zero-padded 512-byte blocks.
 */
using System;
using ConfiguradorREP.Interfaces;

namespace ConfiguradorREP
{
    internal abstract class Dados : IDados
    {
        /// <summary>
        /// Header positions are relative to the constructor's offset, so with offset 768 the code,
        /// version and revision come from indexes 771, 772 and 774.
        /// </summary>
        protected const short POS_CODIGO = 3;

        protected const short POS_VERSAO  = 4;

        protected const short POS_REVISAO = 6;

        protected const short TAM_BLOCO = 512;

        private byte _codigo;

        private byte _versao;

        private byte _revisao;

        private short _qtdBlocos;

        private UInt16 _xor;

        protected byte[] _dados = new byte[0];

        /// <summary>
        /// _dados must be assigned first, because all three calculations read it.
        /// </summary>
        public Dados(byte[] Dados, short OffSet)
        {
            _dados = Dados;

            CalcularQtdBlocos();

            LerPropriedades(OffSet);

            CalcularXOR();
        }

        private void CalcularXOR()
        {
            // Folds the image as consecutive 16-bit words in BitConverter byte order. A trailing
            // odd byte is skipped: a 5-byte image XORs the words at 0 and 2 and leaves out byte 4.
            for (int i = 0; i < _dados.Length; i += 2)
            {
                if (_dados.Length <= i + 1)
                    return;

                _xor ^= BitConverter.ToUInt16(_dados, i);
            }
        }

        private void LerPropriedades(short OffSet)
        {
            // If the image is too short to reach the revision byte, all three header values stay
            // 0.
            if (_dados.Length < (OffSet + POS_REVISAO + 1))
                return;

            _codigo = _dados[OffSet + POS_CODIGO];
            _versao = _dados[OffSet + POS_VERSAO];
            _revisao = _dados[OffSet + POS_REVISAO];
        }

        private void CalcularQtdBlocos()
        {
            // Rounds up, so 1300 bytes give 2 full blocks plus 1 partial block, which is 3.
            _qtdBlocos = (short)(_dados.Length / 512);
            if (_dados.Length % 512 > 0)
                _qtdBlocos++;
        }

        public byte[] PegarBloco(short NumBloco)
        {
            // The returned array is always 512 bytes long. For a partial last block only the
            // remaining bytes are copied and the rest stays zero; block 2 of a 1300-byte image
            // copies 276 bytes from index 1024.
            int inicio = NumBloco * 512;
            int tam = 512;

            if ((inicio + 512) > _dados.Length)
            {
                tam = (_dados.Length - inicio);
            }

            byte[] retorno = new byte[512];
            Array.Copy(_dados, inicio, retorno, 0, tam);
            return retorno;
        }

        /// <summary>
        /// These setters discard the assigned value, so the properties only report what the
        /// constructor derived.
        /// </summary>
        public byte Codigo
        {
            get { return _codigo; }
            set { }
        }
        public byte Versao
        {
            get { return _versao; }
            set { }
        }
        public byte Revisao
        {
            get { return _revisao; }
            set { }
        }
        public short QtdBlocos
        {
            get { return _qtdBlocos; }
            set { }
        }
        public UInt16 XOR
        {
            get { return _xor; }
            set { }
        }
        public int Length
        {
            get
            {
                return _dados.Length;
            }
            set { }
        }

        public abstract byte ComandoInicioDeTransacao
        {
            get;
            set;
        }
        public abstract byte ComandoEnvioDeBloco
        {
            get;
            set;
        }
        public abstract byte ComandoFinalDeTransacao
        {
            get;
            set;
        }
    }
}
