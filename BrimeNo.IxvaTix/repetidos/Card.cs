/*
 * Pairs a 64-bit card identifier with a one-byte technology code; nothing here parses a buffer.
 */
using System;

namespace BrimeNo.IxvaTix
{
    public class Card
    {

        private Int64 _cardID = 0;
        private Byte _technology = 0;

        public Int64 CardID
        {
            get { return _cardID; }
            set { _cardID = value; }
        }

        public Byte Technology
        {
            get { return _technology; }
            set { _technology = value; }
        }

    }
}
