/*
 * Holds one employee's identifiers, credentials, fingerprint templates, action code and message as
 * public fields.
 */
using System.Collections.Generic;

namespace ZalvoTo
{
    public class Funcionario
    {
        public string nome, pis, idbio, cracha, codigoteclado, mestre, senha, verificardigital;
        public List<string> digitais;
        public string acao = "A";
        public string msg = "";

        /// <summary>
        /// Starts digitais empty, not null. Other strings besides verificardigital, acao and msg
        /// start null.
        /// </summary>
        public Funcionario() { digitais = new List<string>(); verificardigital = "00"; }
    }
}
