/*
 * Base for the fixed-width record writers: it builds the header and trailer text and keeps a count
 * per record type that subclasses raise in gravarRegistro. The expected order is abrir, which
 * reorders two dates and writes the header through the subclass, then any number of gravarRegistro
 * calls, then fechar, where subclasses append the trailer built from those counts. Types rejected
 * by ehUmTipoValido are dropped by the subclasses before counting, so they never reach the trailer
 * totals.
 */
using System;
using System.Text;
using System.Data;

namespace PelteDex
{
    abstract class cAFD
    {
        /// <summary>
        /// Indexed directly by the record type byte; montarTrailer reads the slots of the four
        /// counted data types, so a subclass must increment here for each record it keeps.
        /// </summary>
        protected int[] _qtdTipo = new int[10];

        //Cabeçalho - tipo 1 - classe_cabecalho_AFD_abrir
        //<NSR><Tipo=1><TipoExportacao><EmpCNPJ><DataIni-DataFim><Data><Hora>

        public abstract bool gravarRegistro(byte tipoReg, string registro);

        public abstract void fechar(ref DataTable tabela, ref string lista);

        /// <summary>
        /// Subclasses call this first and return true without writing or counting for any other
        /// type, so an unknown type is skipped silently rather than reported.
        /// </summary>
        protected bool ehUmTipoValido(byte tipoReg)
        {
            //Está sendo desconsiderado o tipo 6 - tipo_registro_serial
            if (tipoReg == (byte)tipo_registro_AFD.tipo_registro_cabecalho ||
                tipoReg == (byte)tipo_registro_AFD.tipo_registro_marcacao_ponto ||
                tipoReg == (byte)tipo_registro_AFD.tipo_registro_ajustes_marcacoes ||
                tipoReg == (byte)tipo_registro_AFD.tipo_registro_inclusao_exclusao_alteracao ||
                tipoReg == (byte)tipo_registro_AFD.tipo_registro_alteracao_dados_empregador ||
                tipoReg == (byte)tipo_registro_AFD.tipo_registro_trailer)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each date needs at least eight characters, otherwise Substring throws
        /// ArgumentOutOfRangeException and nothing is written. The dates land at positions 204 and
        /// 212, where cListaAFD and cTabAFD slice them, only if cabecalho is exactly 194 characters
        /// long.
        /// </summary>
        public void abrir(string cabecalho, string dataInicial, string dataFinal)
        {
            try
            {
                string ini, fim;

                // Characters 6-7, 4-5 and 0-3 are put in that order, so "YYYYMMDD" becomes
                // "DDMMYYYY"; nothing checks that the value is a real date.
                ini = dataInicial.Substring(6, 2) + dataInicial.Substring(4, 2) + dataInicial.Substring(0, 4);
                fim = dataFinal.Substring(6, 2) + dataFinal.Substring(4, 2) + dataFinal.Substring(0, 4);
                gravarRegistro((byte)tipo_registro_AFD.tipo_registro_cabecalho, montarCabecalho(cabecalho, ini, fim));

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Snapshots the counts when called, so it must run after the last data record; the
        /// subclasses' fechar calls it just before writing the trailer. With a one-character type
        /// value the result is 9 + 4×9 + 1 = 46 characters; PadLeft never truncates, so a count
        /// above 999999999 lengthens the record and shifts the later fields.
        /// </summary>
        protected string montarTrailer()
        {
            try
            {
                StringBuilder s = new StringBuilder();
                //Trailer é composto de 46 bytes:
                // 9 bytes, 999999999, serão subestituídos depois
                s.Append("999999999");
                // 9 bytes, 0 ou + de registros tipo 2
                s.Append(_qtdTipo[(int)tipo_registro_AFD.tipo_registro_marcacao_ponto].ToString().PadLeft(9, '0'));
                // 9 bytes, 0 ou + de registros tipo 3
                s.Append(_qtdTipo[(int)tipo_registro_AFD.tipo_registro_ajustes_marcacoes].ToString().PadLeft(9, '0'));
                // 9 bytes, 0 ou + de registros tipo 4
                s.Append(_qtdTipo[(int)tipo_registro_AFD.tipo_registro_inclusao_exclusao_alteracao].ToString().PadLeft(9, '0'));
                // 9 bytes, 0 ou + de registros tipo 5
                s.Append(_qtdTipo[(int)tipo_registro_AFD.tipo_registro_alteracao_dados_empregador].ToString().PadLeft(9, '0'));
                // 1 byte
                s.Append((byte)tipo_registro_AFD.tipo_registro_trailer);

                return s.ToString();

            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// cabecalho is copied in unpadded, so its length sets every later offset: with the
        /// one-character type and a 194-character cabecalho, the dates start at 204 and 212, the
        /// current date at 220 and the time at 228, giving a 232-character record. The timestamp is
        /// local time taken when the header is built.
        /// </summary>
        protected string montarCabecalho(string cabecalho, string dataInicial, string dataFinal)
        {
            try
            {
                StringBuilder s = new StringBuilder();
                DateTime d = DateTime.Now;
                // 9 bytes, 000000000, será substituído depois
                s.Append("000000000");
                // 1 byte,  valor=1
                s.Append((byte)tipo_registro_AFD.tipo_registro_cabecalho);
                s.Append(cabecalho);
                // 8 bytes
                s.Append(dataInicial);
                // 8 bytes
                s.Append(dataFinal);
                // 8 bytes
                s.Append(d.Day.ToString().PadLeft(2, '0'));
                s.Append(d.Month.ToString().PadLeft(2, '0'));
                s.Append(d.Year.ToString().PadLeft(4, '0'));
                // 4 bytes
                s.Append(d.Hour.ToString().PadLeft(2, '0'));
                s.Append(d.Minute.ToString().PadLeft(2, '0'));

                return s.ToString();

            }
            catch
            {
                throw;
            }
        }

    }
}
