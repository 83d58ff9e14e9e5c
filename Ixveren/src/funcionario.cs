/*
 * Field-only record with no behaviour; callers fill and read its public fields directly.
 */
using System;

namespace Ixveren
{
    public class funcionario
    {
        public long PIS;
        public String nome;
        public String senha;
        public int codigo;
        public String barras;
        public int rfId;
        public byte privilegio;
    }
}
