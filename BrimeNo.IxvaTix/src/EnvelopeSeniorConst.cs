/*
 * Protocol version number, kept as byte constant 5.
 */
namespace BrimeNo.IxvaTix
{
    public struct EnvelopeSeniorConst
    {
        public const byte PROTOCOL_VERSION = 5;
    }
}
