using System;

namespace CYTAFEN.Modelo
{
    /// Classe que representa um registro do tipo 3.
    class RegistroMRPPonto : RegistroMRP
    {
        /// PIS do funcionário.
        public string PIS
        { get; set; }

        /// <summary>
        /// Builds the fixed-width type 3 line: 9-digit NSR, record type, 12-digit date and time,
        /// 12-digit PIS.
        /// </summary>
        public override String GetLinhaAFD()
        {
            string linha = "";
            // NSR 42 becomes "000000042"; NSR must be an integer type for the d9 format.
            linha += string.Format("{0:d9}", NSR);
            linha += "3";
            linha += string.Format("{0:ddMMyyyyHHmm}", DataHoraGravacao);
            // Zero-padding only widens; a PIS longer than 12 characters is kept as is and
            // lengthens the line. A null PIS throws.
            linha += PIS.PadLeft(12, '0');
            return linha;
        }
    }
}
