/*
 * Turns fixed-width AFD records into one delimited string: each accepted record is cut into fields
 * at fixed offsets, each field is trimmed, fields are joined by the field separator and records by
 * the record separator. The base class writes the header through gravarRegistro during abrir, and
 * fechar appends the trailer built from the counts before handing the whole string out through
 * Lista. The offsets for each type match those cTabAFD uses for its columns.
 */
using System;
using System.Text;

namespace PelteDex
{
    class cListaAFD : cAFD
    {
        /// <summary>
        /// Holds the whole output; whether it is empty decides if a record separator goes before
        /// the next record.
        /// </summary>
        private StringBuilder _lista = new StringBuilder();

        private string _separadorCampo = ";";
        private string _separadorRegistro = "|";
		
		public cListaAFD(string separadorCampo, string separadorRegistro)
        {
			try
            {
				// Only an empty string keeps the default separator; null is stored as given.
				if (separadorCampo != "")
				{
					this._separadorCampo = separadorCampo;
				}
				
				if (separadorRegistro != "")
				{
					this._separadorRegistro = separadorRegistro;
				}
            }
            catch
            {
                throw;
            }
		}

        public override bool gravarRegistro(byte tipoReg, string registro)
        {
            try
            { 
            if (!this.ehUmTipoValido(tipoReg))
            {
                return true;
            }

            // The record separator is appended before the type switch, so a type that passes
            // ehUmTipoValido but has no case below would leave a dangling separator and go
            // uncounted; keep the switch and that check in step.
            if (!this._lista.ToString().Equals(""))
            {
                this._lista.Append(this._separadorRegistro);
            }
            switch (tipoReg)
            {
                //cabecalho
                case (byte)tipo_registro_AFD.tipo_registro_cabecalho:
                    // These slices need at least 232 characters, which montarCabecalho yields for
                    // a 194-character cabecalho and a one-character type; a shorter record throws
                    // ArgumentOutOfRangeException after the separator and the earlier fields are
                    // already in _lista.
                    this._lista.Append(registro.Substring(0, 9).Trim()); //9=NSR
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(9, 1).Trim()); //1=Tipo
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(10, 1).Trim()); //1=TipoExportacao
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(11, 14).Trim()); //14=EmpCNPJ
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(25, 12).Trim()); //12=EmpCEI
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(37, 150).Trim()); //150=EmpNome
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(187, 17).Trim()); //17=EquiSerial
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(204, 8).Trim()); //8=DataInicial
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(212, 8).Trim()); //8=DataFinal
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(220, 8).Trim()); //8=Data
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(228, 4).Trim()); //4=Hora
                    break;

                //marcação de ponto - incluído em 25/01/2011
                //Tipo 2:  <NSR><Tipo>00000000<NumPIS>0000<Data><Hora>.

                case (byte)tipo_registro_AFD.tipo_registro_marcacao_ponto:
                    // Needs at least 299 characters (199 + 100); a shorter record fails partway,
                    // leaving the fields already appended in _lista.
                    _lista.Append(registro.Substring(0, 9).Trim()); //9=NSR
                    this._lista.Append(this._separadorCampo);
                    _lista.Append(registro.Substring(9, 1).Trim()); //1=Tipo
                    this._lista.Append(this._separadorCampo);
                    _lista.Append(registro.Substring(10, 8).Trim()); //8=folha de ponto
                    this._lista.Append(this._separadorCampo);
                    _lista.Append(registro.Substring(18, 4).Trim());
                    this._lista.Append(this._separadorCampo);
                    _lista.Append(registro.Substring(22, 1).Trim()); //1=PIS da empresa
                    this._lista.Append(this._separadorCampo);
                    _lista.Append(registro.Substring(23, 14).Trim()); //14=PIS do empregado
                    this._lista.Append(this._separadorCampo);
                    _lista.Append(registro.Substring(37, 12).Trim()); //12=data e hora
                    this._lista.Append(this._separadorCampo);
                    _lista.Append(registro.Substring(49, 150).Trim()); //150=Nome
                    this._lista.Append(this._separadorCampo);
                    _lista.Append(registro.Substring(199, 100).Trim());
                    break;


                //Ajustes na Marcação de Ponto, tipo 3
                case (byte)tipo_registro_AFD.tipo_registro_ajustes_marcacoes:
                    // Needs at least 34 characters, the last field running from 22 for 12.
                    this._lista.Append(registro.Substring(0, 9).Trim()); //9=NSRD
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(9, 1).Trim()); //1=Tipo
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(10, 8).Trim()); //8=data e hora ajustado
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(18, 4).Trim()); //4=Hora
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(22, 12).Trim()); //12=NSR original
                    break;

                //Inclusão ou Exclusão, tipo 4
                case (byte)tipo_registro_AFD.tipo_registro_inclusao_exclusao_alteracao:
                    // Needs at least 34 characters, the last field ending at 30 + 4.
                    this._lista.Append(registro.Substring(0, 9).Trim()); //9=NSR
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(9, 1).Trim()); //1=Tipo
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(10, 8).Trim()); //8=Data
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(18, 4).Trim()); //4=Hora
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(22, 8).Trim()); //8=CPF
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(30, 4).Trim()); //4=CEI
                    break;

                //alteração de dados do empregador, tipo 5
                case (byte)tipo_registro_AFD.tipo_registro_alteracao_dados_empregador:
                    // Needs at least 87 characters (35 + 52).
                    this._lista.Append(registro.Substring(0, 9).Trim()); //9=NSRD
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(9, 1).Trim()); //1=Tipo
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(10, 8).Trim()); //8=Data e hora
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(18, 4).Trim()); //4=Hora
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(22, 1).Trim()); //1=IND
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(23, 12).Trim()); //12=CEI
                    this._lista.Append(this._separadorCampo);
                    this._lista.Append(registro.Substring(35, 52).Trim()); //52=Nome empresa
                    break;

                //Trailler
                //9999949500002750001750125904050801 0028
                case (byte)tipo_registro_AFD.tipo_registro_trailer:
                    // These offsets mirror montarTrailer: four 9-digit counts at 9, 18, 27 and 36
                    // and the type at 45, so a 46-character trailer splits exactly; Trim strips
                    // only white space, so 000000012 keeps its zeros.
                    _lista.Append(registro.Substring(0, 9).Trim()); //9=999999999
                    this._lista.Append(this._separadorCampo);
                    _lista.Append(registro.Substring(9, 9).Trim()); //9=registros tipo 2
                    this._lista.Append(this._separadorCampo);
                    _lista.Append(registro.Substring(18, 9).Trim()); //9=registros tipo 3
                    this._lista.Append(this._separadorCampo);
                    _lista.Append(registro.Substring(27, 9).Trim()); //9=registros tipo 4
                    this._lista.Append(this._separadorCampo);
                    _lista.Append(registro.Substring(36, 9).Trim()); //9=registros tipo 5
                    this._lista.Append(this._separadorCampo);
                    _lista.Append(registro.Substring(45, 1).Trim()); //1=Tipo
                    break;

                // Not reached while every type accepted by ehUmTipoValido has a case above.
                default:
                    return true;
            }

            // Counted only after its fields are appended, so a record that throws while being
            // sliced is not counted. The trailer is counted here too, but its slot is not one that
            // montarTrailer reads.
            this._qtdTipo[tipoReg]++;

            return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Appends the trailer last, so the string ends with it; any exception is swallowed,
        /// leaving Lista with the value the caller passed in. Each further call appends another
        /// trailer.
        /// </summary>
        public override void fechar(ref System.Data.DataTable Tabela, ref string Lista)
        {
            try
            {
                this.gravarRegistro((byte)tipo_registro_AFD.tipo_registro_trailer, this.montarTrailer());
                Lista = this._lista.ToString();
            }
            catch (Exception)
            {
            }
        }


    }
}
