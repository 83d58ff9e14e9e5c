using System;

namespace CYTAFEN.Modelo
{
    /// Registro gravado na MRP do equipamento.
    abstract class RegistroMRP
    {
        /// Número sequencial do registro.
        public int NSR
        { get; set; }

        /// Data e hora da gravação do registro.
        public DateTime DataHoraGravacao
        { get; set; }

        /// Linha do registro no layout do AFD.
        public abstract String GetLinhaAFD();
    }
}
