using System.Windows.Forms;

namespace InneREPPlus
{
    /// <summary>
    /// Mensagens ao usuário. Pergunta devolve a resposta, que os chamadores comparam com
    /// DialogResult.Yes.
    /// </summary>
    public static class FuncoesGallania
    {
        public static void Informa(string msg)
        {
            MessageBox.Show(msg, "Informação", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult Pergunta(string msg)
        {
            return MessageBox.Show(msg, "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }
    }
}
