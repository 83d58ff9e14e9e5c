/*
 * Holds one card record decoded from a byte buffer whose multi-byte fields are big-endian. Each
 * parsing constructor reads its fields in order from index 0 of the caller's array. It reverses
 * each multi-byte field in place so BitConverter reads it correctly on a little-endian machine.
 * After each field it calls Ferramentas.DeslocaBufferResposta, so on return the caller's variable
 * points just past the card and the next record can be parsed from index 0.
 */
using System;

namespace BrimeNo.IxvaTix
{
    public class Card
    {
        UInt64 _cardID;
        byte _technology;
        byte _situation;
        byte _cardType;
        UInt64 _startValidity;
        UInt64 _endValidity;

        public Card()
        {
        }
        /// <summary>
        /// Short form that reads 9 bytes: an 8-byte ID and a 1-byte technology. Situation, CardType
        /// and both validity values stay zero. A buffer shorter than 9 bytes throws.
        /// </summary>
        public Card(ref byte[] dadosCartao)
        {
            // The reversal happens in place, so the caller's original array keeps these 8 bytes
            // reversed even after the variable has moved past them. Example: wire bytes 00 00 00
            // 00 00 00 01 02 become 02 01 00 00 00 00 00 00 and read as 258.
            Array.Reverse(dadosCartao, 0, 8);
            _cardID = (BitConverter.ToUInt64(dadosCartao, 0));
            Ferramentas.DeslocaBufferResposta(ref dadosCartao, 8);

            _technology = dadosCartao[0];
            Ferramentas.DeslocaBufferResposta(ref dadosCartao, 1);
        }
        /// <summary>
        /// Full form that reads 27 bytes in this order: ID (8), technology, situation and card type
        /// (1 each), then start and end validity (8 each, big-endian). Which overload is called
        /// decides the layout; the boolean's value does not.
        /// </summary>
        public Card(ref byte[] dadosCartao, bool entidadeCompleta)
        {

            Array.Reverse(dadosCartao, 0, 8);
            _cardID = (BitConverter.ToUInt64(dadosCartao, 0));
            Ferramentas.DeslocaBufferResposta(ref dadosCartao, 8);

            _technology = dadosCartao[0];
            Ferramentas.DeslocaBufferResposta(ref dadosCartao, 1);

            _situation = dadosCartao[0];
            Ferramentas.DeslocaBufferResposta(ref dadosCartao, 1);

            _cardType = dadosCartao[0];
            Ferramentas.DeslocaBufferResposta(ref dadosCartao, 1);

            // Both validity values are kept as raw unsigned 64-bit numbers; no date conversion
            // happens here.
            Array.Reverse(dadosCartao, 0, 8);
            _startValidity = BitConverter.ToUInt64(dadosCartao, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosCartao, 8);

            Array.Reverse(dadosCartao, 0, 8);
            _endValidity = BitConverter.ToUInt64(dadosCartao, 0);
            Ferramentas.DeslocaBufferResposta(ref dadosCartao, 8);
        }

        /// <summary>
        /// Retorna o Número do Cartão.
        /// </summary>
        public UInt64 CardID
        {
            get
            {
                return _cardID;
            }
            set
            {
                _cardID = value;
            }
        }

        /// <summary>
        /// Retorna a Tecnologia do Cartão.
        /// </summary>
        public byte Technology
        {
            get
            {
                return _technology;
            }
            set
            {
                _technology = value;
            }
        }

        /// <summary>
        /// Retorna a Situação do Cartão (Quando entidade completa).
        /// </summary>
        public byte Situation
        {
            get
            {
                return _situation;
            }
            set
            {
                _situation = value;
            }
        }

        /// <summary>
        /// Retorna o Tipo do Cartão (Quando entidade completa).
        /// </summary>
        public byte CardType
        {
            get
            {
                return _cardType;
            }
            set
            {
                _cardType = value;
            }
        }

        /// <summary>
        /// Retorna a Data de Inicio de Validade do Cartão (Quando entidade completa).
        /// </summary>
        public UInt64 StartValidity
        {
            get
            {
                return _startValidity;
            }
            set
            {
                _startValidity = value;
            }
        }

        /// <summary>
        /// Retorna a Data de Fim de Validade do Cartão (Quando entidade completa).
        /// </summary>
        public UInt64 EndValidity
        {
            get
            {
                return _endValidity;
            }
            set
            {
                _endValidity = value;
            }
        }
    }
}
