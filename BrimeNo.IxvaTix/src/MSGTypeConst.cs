/*
 * Message class codes; the values overlap, since M01 and R01 are both 1, so a value alone cannot
 * tell classes apart.
 */
namespace BrimeNo.IxvaTix
{
    public struct MSGTypeConst
    {
        //MESSAGE CLASSES
        public const byte M01 = 1;
        public const byte M02 = 2;
        public const byte M03 = 3;
        public const byte M04 = 4;
        public const byte M05 = 5;
        public const byte R00 = 0;
        public const byte R01 = 1;
        public const byte R05 = 5;
    }
}
