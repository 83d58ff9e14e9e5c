/*
 * Thin wrapper over StringBuilder that accumulates text. The Tag argument of the two-argument
 * Append has no effect on the result.
 */
using System.Linq;
using System.Text;

namespace PelteDex
{
    internal class MeuStringBuilder
    {
        StringBuilder _sb = new StringBuilder();

        public void Append(object Texto, string Tag)
        {
            _sb.Append(Texto);
        }

        public void Append(object Texto)
        {
            _sb.Append(Texto);
        }

        public override string ToString()
        {
            return _sb.ToString();
        }
    }
}
