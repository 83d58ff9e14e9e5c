/*
 * One resource status code, PAPEL_ACABOU, with byte value 0.
 */
namespace BrimeNo.IxvaTix
{
    public struct ResourceBoninaPapel
    {
        public const byte PAPEL_ACABOU = 0;
    }
}
