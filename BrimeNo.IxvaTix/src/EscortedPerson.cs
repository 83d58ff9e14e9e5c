using System;
using System.Linq;
using System.Text;

namespace BrimeNo.IxvaTix
{
    /// <summary>
    /// An escorted person identified by a fixed 23-byte field.
    /// </summary>
    public class EscortedPerson
    {
        private string _escortedPersonId;

        public EscortedPerson() { }
        /// <summary>
        /// At least 23 bytes are needed; the text is read in order, as the person's own ID.
        /// Encoding.Default is the system ANSI code page, so the decoded text depends on the host.
        /// Trim removes padding spaces.
        /// </summary>
        public EscortedPerson(ref byte[] dadosEscortedPerson)
        {
            _escortedPersonId = Encoding.Default.GetString(dadosEscortedPerson, 0, 23).Trim();
            Ferramentas.DeslocaBufferResposta(ref dadosEscortedPerson, 23);
        }

        public string EscortedPersonId
        {
            get { return this._escortedPersonId; }
            set { this._escortedPersonId = value; }
        }
    }
}
