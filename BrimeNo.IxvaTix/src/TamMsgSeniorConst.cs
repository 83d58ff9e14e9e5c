/*
 * Fixed message lengths for the M02_01 and M03_05 message ids.
 */
namespace BrimeNo.IxvaTix
{
    public struct TamMsgSeniorConst
    {
        public const int M02_01 = 53;
        public const int M03_05 = 21;
    }
}
