/*
 * Base form for one communicator operation. Subclasses implement ExecutarOperacao, and Executar
 * runs it and keeps its code in Retorno. When the form is shown, it runs the operation on the UI
 * thread and then closes itself. The protected helpers update the label, progress bar and status
 * list, and pump messages so the window repaints during the work.
 */
using System;
using System.Windows.Forms;

namespace CYTAFEN.Forrm
{
    /// <summary>
    /// Janela de uma operação do comunicador: mostra o progresso e os avisos enquanto
    /// ExecutarOperacao roda e fecha-se sozinha depois. Sem janela (modo oculto), o programa chama
    /// Executar direto.
    /// </summary>
    abstract partial class FormComunicador : Form
    {
        /// <summary>
        /// Status kinds for AdicionarStatus: alert and error lines get a prefix, and any other
        /// value gets none.
        /// </summary>
        public const int STATUS_INFO = 0;
        public const int STATUS_ALERTA = 1;
        public const int STATUS_ERRO = 2;

        /// Raiz do pen drive usado pelas operações USB.
        public string UnidadePenDrive { get; set; }

        /// Código devolvido pela operação.
        public int Retorno { get; private set; }

        protected FormComunicador()
        {
            InitializeComponent();
        }

        protected abstract int ExecutarOperacao();

        /// <summary>
        /// The code is kept in Retorno so Program can read it after Application.Run returns; in
        /// hidden mode Program uses the return value directly.
        /// </summary>
        public int Executar()
        {
            Retorno = ExecutarOperacao();
            return Retorno;
        }

        /// <summary>
        /// DoEvents lets the window paint before the blocking operation starts. The timer, set to
        /// 3000 ms in the designer, then closes the form.
        /// </summary>
        private void FormComunicador_Shown(object sender, EventArgs e)
        {
            Application.DoEvents();
            Executar();
            timerFechar.Enabled = true;
        }

        private void timerFechar_Tick(object sender, EventArgs e)
        {
            Close();
        }

        protected void AtribuirTextoProgresso(string texto, int codigo)
        {
            lblProgresso.Text = texto;
            Application.DoEvents();
        }

        /// <summary>
        /// The bar is reset to zero so a new maximum starts from empty.
        /// </summary>
        protected void AtribuirProgressoMaximo(int maximo)
        {
            pbProgresso.Maximum = maximo;
            pbProgresso.Value = 0;
        }

        /// <summary>
        /// The value is clamped to the maximum: with Maximum 10, a value of 12 shows as 10.
        /// </summary>
        protected void AtribuirProgresso(int valor)
        {
            pbProgresso.Value = Math.Min(valor, pbProgresso.Maximum);
            Application.DoEvents();
        }

        protected void IncrementarProgresso(int passo)
        {
            AtribuirProgresso(pbProgresso.Value + passo);
        }

        protected void AdicionarStatus(string texto, int tipo, int codigo)
        {
            lstStatus.Items.Add((tipo == STATUS_ERRO ? "Erro: " : tipo == STATUS_ALERTA ? "Alerta: " : "") + texto);
            Application.DoEvents();
        }

        /// <summary>
        /// The current progress text is logged as context, so the log shows which step was running
        /// when the exception occurred.
        /// </summary>
        protected void ExibirMensagemErro(Exception ex)
        {
            AdicionarStatus(ex.Message, STATUS_ERRO, 0);
            Comunicador.Instance.LogEventos.AdicionarExcecao(lblProgresso.Text, ex);
        }

        /// <summary>
        /// The code is written as four hex digits, so 20481 appears as 0x5001.
        /// </summary>
        protected void ExibirMensagemErro(int codigo)
        {
            AdicionarStatus(string.Format("Falha na comunicação com o equipamento (código 0x{0:X4}).", codigo), STATUS_ERRO, codigo);
        }

        /// <summary>
        /// The error is also logged, with the current progress text appended.
        /// </summary>
        protected void AtribuirTextoErro(string texto, int codigo)
        {
            lblErro.Text = string.Format("{0} (0x{1:X4})", texto, codigo);
            Comunicador.Instance.LogEventos.AdicionarErro(lblErro.Text + " - " + lblProgresso.Text);
        }
    }
}
