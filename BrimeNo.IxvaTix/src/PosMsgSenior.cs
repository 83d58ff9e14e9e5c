/*
 * Byte offsets of message number, type and id, plus header length 8.
 */
namespace BrimeNo.IxvaTix
{
    public struct PosMsgSenior
    {
        public const byte MSG_NUMBER = 4;
        public const byte MSG_TYPE = 5;
        public const byte MSG_ID = 6;
        public const byte MSG_HEADER_LEN = 8;
    } 
}
