/*
 * Byte codes 1 to 3 naming which device resource a status refers to.
 */
namespace BrimeNo.IxvaTix
{
    public struct ResourceType
    {
        public const byte MEMORIA_LIVRE = 1;
        public const byte BATERIA = 2;
        public const byte BOBINA_PAPEL = 3;
    }
}
