/*
 * Plain data holder for one employee. Sincronizador fills it from a PRV row, and FactoryPacotes
 * turns it into a packet.
 */
namespace CYTAFEN.Modelo
{
    /// Funcionário da lista do equipamento.
    class Funcionario
    {
        public string Cracha
        { get; set; }

        public string Pis
        { get; set; }

        public string Nome
        { get; set; }

        public bool UtilizaLeitorBio
        { get; set; }

        public string IdBiometria
        { get; set; }
    }
}
