/*
 * Loads fixed-width AFD records into a DataTable of eleven string columns, one row per accepted
 * record, using the same offsets as cListaAFD. What a column holds depends on the record type: the
 * header fills all eleven, the other types fewer, and the columns a type skips stay DBNull. abrir
 * in the base writes the header row first, and fechar adds the trailer row and hands out the
 * table.
 */
using System;
using System.Data;

namespace PelteDex
{
    class cTabAFD : cAFD
    {
        private DataTable _tabela;

        public cTabAFD()
        {
            try
            {
                // The generic names let rows of every record type share one table; for every type
                // but the trailer, campo02 holds the one-character type, while in the trailer it
                // holds the first count and the type sits in campo06.
                this._tabela = new DataTable();

                this._tabela.Columns.Add("campo01", System.Type.GetType("System.String"));
                this._tabela.Columns.Add("campo02", System.Type.GetType("System.String"));
                this._tabela.Columns.Add("campo03", System.Type.GetType("System.String"));
                this._tabela.Columns.Add("campo04", System.Type.GetType("System.String"));
                this._tabela.Columns.Add("campo05", System.Type.GetType("System.String"));
                this._tabela.Columns.Add("campo06", System.Type.GetType("System.String"));
                this._tabela.Columns.Add("campo07", System.Type.GetType("System.String"));
                this._tabela.Columns.Add("campo08", System.Type.GetType("System.String"));
                this._tabela.Columns.Add("campo09", System.Type.GetType("System.String"));
                this._tabela.Columns.Add("campo10", System.Type.GetType("System.String"));
                this._tabela.Columns.Add("campo11", System.Type.GetType("System.String"));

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

            // NewRow only creates a detached row that joins the table at Rows.Add, so a record
            // whose slicing throws leaves no partial row.
            DataRow dr = this._tabela.NewRow();

            switch (tipoReg)
            {
                //cabecalho
                case (byte)tipo_registro_AFD.tipo_registro_cabecalho:
                    // Requires at least 232 characters; montarCabecalho builds exactly that length
                    // from a 194-character cabecalho.
                    dr["campo01"] = registro.Substring(0, 9).Trim();//9=NSR
                    dr["campo02"] = registro.Substring(9, 1).Trim(); //1=Tipo
                    dr["campo03"] = registro.Substring(10, 1).Trim();//1=TipoExportacao
                    dr["campo04"] = registro.Substring(11, 14).Trim(); //14=EmpCNPJ
                    dr["campo05"] = registro.Substring(25, 12).Trim(); //12=EmpCEI
                    dr["campo06"] = registro.Substring(37, 150).Trim();//150=EmpNome
                    dr["campo07"] = registro.Substring(187, 17).Trim();//17=EquiSerial
                    dr["campo08"] = registro.Substring(204, 8).Trim();//8=DataInicial
                    dr["campo09"] = registro.Substring(212, 8).Trim();//8=DataFinal
                    dr["campo10"] = registro.Substring(220, 8).Trim();//8=Data
                    dr["campo11"] = registro.Substring(228, 4).Trim();//4=Hora
                    break;

                //marcação de ponto - incluído em 25/01/2011
                //Tipo 2:  <NSR><Tipo>00000000<NumPIS>0000<Data><Hora>.

                case (byte)tipo_registro_AFD.tipo_registro_marcacao_ponto:
                    // Requires at least 299 characters; campo10 and campo11 stay empty.
                    dr["campo01"] = registro.Substring(0, 9).Trim();//9=NSR
                    dr["campo02"] = registro.Substring(9, 1).Trim();//1=Tipo
                    dr["campo03"] = registro.Substring(10, 8).Trim();//8=folha de ponto
                    dr["campo04"] = registro.Substring(18, 4).Trim();
                    dr["campo05"] = registro.Substring(22, 1).Trim();//1=PIS da empresa
                    dr["campo06"] = registro.Substring(23, 14).Trim();//14=PIS do empregado
                    dr["campo07"] = registro.Substring(37, 12).Trim();//12=data e hora
                    dr["campo08"] = registro.Substring(49, 150).Trim();//150=Nome
                    dr["campo09"] = registro.Substring(199, 100).Trim();
                    break;

                //Ajustes na Marcação de Ponto, tipo 3
                case (byte)tipo_registro_AFD.tipo_registro_ajustes_marcacoes:
                    // Requires at least 34 characters.
                    dr["campo01"] = registro.Substring(0, 9).Trim();//9=NSR
                    dr["campo02"] = registro.Substring(9, 1).Trim();//1=Tipo
                    dr["campo03"] = registro.Substring(10, 8).Trim();//8=data e hora ajustado
                    dr["campo04"] = registro.Substring(18, 4).Trim();//4=Hora
                    dr["campo05"] = registro.Substring(22, 12).Trim();//12=NSR original
                    break;

                //Inclusão ou Exclusão, tipo 4
                case (byte)tipo_registro_AFD.tipo_registro_inclusao_exclusao_alteracao:
                    // Requires at least 34 characters.
                    dr["campo01"] = registro.Substring(0, 9).Trim();//9=NSR
                    dr["campo02"] = registro.Substring(9, 1).Trim();//1=Tipo
                    dr["campo03"] = registro.Substring(10, 8).Trim();//8=Data
                    dr["campo04"] = registro.Substring(18, 4).Trim();//4=Hora
                    dr["campo05"] = registro.Substring(22, 8).Trim();//8=CPF
                    dr["campo06"] = registro.Substring(30, 4).Trim() ;//4=CEI
                    break;

                //alteração de dados do empregador, tipo 5
                case (byte)tipo_registro_AFD.tipo_registro_alteracao_dados_empregador:
                    // Requires at least 87 characters.
                    dr["campo01"] = registro.Substring(0, 9).Trim();//9=NSRD
                    dr["campo02"] = registro.Substring(9, 1).Trim() ;//1=Tipo
                    dr["campo03"] = registro.Substring(10, 8).Trim();//8=Data e hora
                    dr["campo04"] = registro.Substring(18, 4).Trim();//4=Hora
                    dr["campo05"] = registro.Substring(22, 1).Trim();//1=IND
                    dr["campo06"] = registro.Substring(23, 12).Trim();//12=CEI
                    dr["campo07"] = registro.Substring(35, 52).Trim();//52=Nome empresa
                    break;

                //Trailler
                //9999949500002750001750125904050801 0028
                case (byte)tipo_registro_AFD.tipo_registro_trailer:
                    // Matches montarTrailer's 46-character layout; the counts keep their leading
                    // zeros because Trim strips only white space.
                    dr["campo01"] = registro.Substring(0, 9).Trim() ;//9=999999999
                    dr["campo02"] = registro.Substring(9, 9).Trim();//9=registros tipo 2
                    dr["campo03"] = registro.Substring(18, 9).Trim();//9=registros tipo 3
                    dr["campo04"] = registro.Substring(27, 9).Trim();//9=registros tipo 4
                    dr["campo05"] = registro.Substring(36, 9).Trim() ;//9=registros tipo 5
                    dr["campo06"] = registro.Substring(45, 1).Trim();//1=Tipo
                    break;

                // Reached only if a type passes ehUmTipoValido without a case here; the detached
                // row is then dropped and nothing is counted.
                default:
                    return true;
            }

            this._tabela.Rows.Add(dr);

            // Follows Rows.Add so only stored rows are counted; the trailer's slot is not one that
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
        /// The caller receives the live table, not a copy, so later gravarRegistro calls would
        /// change it. If building or adding the trailer throws, the exception is swallowed and
        /// tabela keeps the caller's value; each call adds another trailer row.
        /// </summary>
        public override void fechar(ref DataTable tabela, ref string lista)
        {
            try
            {
                this.gravarRegistro((byte)tipo_registro_AFD.tipo_registro_trailer, this.montarTrailer());
                tabela = this._tabela;
            }
            catch (Exception)
            {
            }
        }
    }
}
