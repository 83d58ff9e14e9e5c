/*
 * Reads, updates and inserts the settings kept in the Senior table, mapping its seven columns to
 * and from a ConfigSenior object. Reading runs a fixed SELECT through the inherited RunProcedure,
 * copies only the first row, turning database nulls into false, zero or an empty string, and
 * closes the reader and connection in finally. Updating and inserting build seven parameters in
 * one fixed order, typed for OleDb or SQL Server by the inherited connection setting. Select and
 * update errors go through the "Politica Da" exception policy, while insert errors reach the
 * caller unchanged.
 */
using System;
using System.Text;
using System.Data.Common;
using System.Data.OleDb;
using BrimeNo;
using BrimeNo.Framework.Core;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using BrimeNo.IxvaTix;
using BrimeNo.GerenciadorRep.Da;

namespace BrimeNo.SeniorDA
{
    /// <summary>
    /// Takes its connection, connection-type setting and RunProcedure overloads from DbObjeto and
    /// keeps no fields of its own.
    /// </summary>
    public class SeniorDA : DbObjeto
    {
        public SeniorDA()
            : base()
        { 
        
        }

        /// <summary>
        /// If the table has no rows, or the policy handles an error without asking for a rethrow,
        /// the returned object keeps whatever values ConfigSenior starts with.
        /// </summary>
        public ConfigSenior PesquisarConfiguracoes()
        {
            string sql = "";
            // The SELECT has no placeholders, so an empty parameter array is passed.
            var param = new DbParameter[0];
            DbDataReader reader = null;

            var configEnt = new ConfigSenior();
            // cmdType is fixed to Text here, so the switch below always takes the Text branch.
            var cmdType = CommandType.Text;

            switch (cmdType)
            {
                case CommandType.Text:
                    sql = " SELECT InterfaceHabilitada, Porta,IP, DriverID, CaminhoCer ,EnvioAutomatico,GerarLogs "+
                          " FROM  Senior";
                    break;
                case CommandType.StoredProcedure:
                   
                    break;
            }

            try
            {
                reader = base.RunProcedure(sql, param, cmdType);
                // Only the first row is read; any further rows in Senior are ignored.
                if (reader.Read())
                {
                    configEnt.HabilitaInterface = (reader[0] is System.DBNull) ? false : reader.GetBoolean(0);
                    configEnt.Port = (reader[1] is System.DBNull) ? 0 : reader.GetInt32(1);
                    configEnt.IP = (reader[2] is System.DBNull) ? "" : reader.GetString(2);
                    configEnt.DriverId = (reader[3] is System.DBNull) ? 0 : reader.GetInt32(3);
                    configEnt.CaminhoCer = (reader[4] is System.DBNull) ? "" : reader.GetString(4);
                    configEnt.EnvioAutomaticoEventos = (reader[5] is System.DBNull) ? false : reader.GetBoolean(5);
                    configEnt.GeracaoLogsHabilitado = (reader[6] is System.DBNull) ? false : reader.GetBoolean(6);
                }
            }
            catch (OleDbException ex)
            {
                string msg = "";
                ex.Data.Add("mensagem", msg);
                // HandleException returns true when the policy wants the error rethrown, and
                // `throw;` keeps the original stack trace. When it returns false, execution falls
                // through and configEnt is returned as filled so far.
                bool rethrow = ExceptionPolicy.HandleException(ex, "Politica Da");
                if (rethrow)
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                string msg = "";
                ex.Data.Add("mensagem", msg);
                bool rethrow = ExceptionPolicy.HandleException(ex, "Politica Da");
                if (rethrow)
                {
                    throw;
                }
            }
            finally
            {
                // reader is still null if RunProcedure threw before returning, hence the check.
                if (reader != null)
                    reader.Close();
                // Closes the inherited connection whether the read succeeded or failed, so the
                // next call starts from a closed connection.
                if (_dbConnection.State != ConnectionState.Closed)
                    _dbConnection.Close();
            }
            return configEnt;
        }

        /// <summary>
        /// The UPDATE has no WHERE clause, so every row in Senior receives the same seven values.
        /// </summary>
        public bool AlterarConfiguracoes(ConfigSenior _config)
        {
            // idEvento is passed by ref to RunProcedure and is then overwritten by its return
            // value.
            int idEvento = 0;
            var param = new DbParameter[7];
            var strSQL = "";
            var cmdType = CommandType.Text;
            bool bln = false;

            switch (cmdType)
            {
                case CommandType.Text:
                    strSQL = "UPDATE Senior SET " +
                             " InterfaceHabilitada = @InterfaceHabilitada, Porta = @Porta, IP = @IP,  "+
                             " DriverID = @DriverID, CaminhoCer = @CaminhoCer, EnvioAutomatico = @EnvioAutomatico, "+
                             " GerarLogs = @GerarLogs";
                    break;
                case CommandType.StoredProcedure:
                    break;
            }

            // The parameter objects must match the provider in use. OleDb binds text-command
            // parameters by position rather than by name, so the array order must follow the
            // placeholder order in the SQL.
            switch ((TipoConexao)_configBD.tipoConexao)
            {
                case TipoConexao.OleDB:
                    param = new OleDbParameter[7];
                    param[0] = new OleDbParameter("@InterfaceHabilitada", OleDbType.Boolean);
                    param[1] = new OleDbParameter("@Porta", OleDbType.Integer);
                    param[2] = new OleDbParameter("@IP", OleDbType.VarChar, 20);
                    param[3] = new OleDbParameter("@DriverID", OleDbType.Integer);
                    param[4] = new OleDbParameter("@CaminhoCer", OleDbType.VarChar,255);
                    param[5] = new OleDbParameter("@EnvioAutomatico", OleDbType.Boolean);
                    param[6] = new OleDbParameter("@GerarLogs", OleDbType.Boolean);
                    break;
                case TipoConexao.SQLServer:
                    param = new SqlParameter[7];
                    param[0] = new SqlParameter("@InterfaceHabilitada", SqlDbType.Bit);
                    param[1] = new SqlParameter("@Porta", SqlDbType.Int);
                    param[2] = new SqlParameter("@IP", SqlDbType.VarChar,20);
                    param[3] = new SqlParameter("@DriverID", SqlDbType.Int);
                    param[4] = new SqlParameter("@CaminhoCer", SqlDbType.VarChar,255);
                    param[5] = new SqlParameter("@EnvioAutomatico", SqlDbType.Bit);
                    param[6] = new SqlParameter("@GerarLogs", SqlDbType.Bit);
                    break;
             }

            // Values are assigned by index, so both provider branches must keep the same order:
            // for example, index 1 is @Porta in each.
            param[0].Value = _config.HabilitaInterface;
            param[1].Value = _config.Port;
            param[2].Value = _config.IP;
            param[3].Value = _config.DriverId;
            param[4].Value = _config.CaminhoCer;
            param[5].Value = _config.EnvioAutomaticoEventos;
            param[6].Value = _config.GeracaoLogsHabilitado;

            try
            {
                idEvento = base.RunProcedure(strSQL, param, ref idEvento, cmdType);
            }
            catch (OleDbException ex)
            {
                bln = false;
                if (ExceptionPolicy.HandleException(ex, "Politica Da"))
                    throw;
            }
            catch (Exception ex)
            {
                bln = false;
                if (ExceptionPolicy.HandleException(ex, "Politica Da"))
                    throw;
            }
            // Success means the call reported more than zero, which is taken as rows affected. An
            // update that matches no rows, or an exception the "Politica Da" policy handles,
            // returns false; the policy records the exception and may ask for a rethrow.
            if (idEvento > 0)
            {
                bln = true;
            }
            return bln;
        }

        /// <summary>
        /// Inserts one row into Senior and returns RunProcedure's result. Unlike the other two
        /// methods, the caller chooses cmdType, and SQL text is assigned only for CommandType.Text.
        /// </summary>
        public int InserirConfiguracoes(ConfigSenior configEnt, CommandType cmdType)
        {
            var sql = "";
            var i = 0;
            var param = new DbParameter[7];
            switch (cmdType)
            {
                case CommandType.Text:
                    // The column list and VALUES list follow the same order as the parameter array
                    // below, which OleDb's positional binding depends on.
                    sql = "INSERT INTO Senior (InterfaceHabilitada, Porta, IP, DriverID, CaminhoCer, EnvioAutomatico, GerarLogs)" +
                        "VALUES(@InterfaceHabilitada, @Porta, @IP, @DriverID, @CaminhoCer, @EnvioAutomatico, @GerarLogs)";
                    break;
                case CommandType.StoredProcedure:
                    break;
            }

            switch ((TipoConexao)_configBD.tipoConexao)
            {
                case TipoConexao.OleDB:
                    param = new OleDbParameter[7];
                    param[0] = new OleDbParameter("@InterfaceHabilitada", OleDbType.Boolean);
                    param[1] = new OleDbParameter("@Porta", OleDbType.Integer);
                    param[2] = new OleDbParameter("@IP", OleDbType.VarChar, 20);
                    param[3] = new OleDbParameter("@DriverID", OleDbType.Integer);
                    param[4] = new OleDbParameter("@CaminhoCer", OleDbType.VarChar, 255);
                    param[5] = new OleDbParameter("@EnvioAutomatico", OleDbType.Boolean);
                    param[6] = new OleDbParameter("@GerarLogs", OleDbType.Boolean);
                    break;
                case TipoConexao.SQLServer:
                    param = new SqlParameter[7];
                    param[0] = new SqlParameter("@InterfaceHabilitada", SqlDbType.Bit);
                    param[1] = new SqlParameter("@Porta", SqlDbType.Int);
                    param[2] = new SqlParameter("@IP", SqlDbType.VarChar, 20);
                    param[3] = new SqlParameter("@DriverID", SqlDbType.Int);
                    param[4] = new SqlParameter("@CaminhoCer", SqlDbType.VarChar, 255);
                    param[5] = new SqlParameter("@EnvioAutomatico", SqlDbType.Bit);
                    param[6] = new SqlParameter("@GerarLogs", SqlDbType.Bit);
                    break;
            }

            param[0].Value = configEnt.HabilitaInterface;
            param[1].Value = configEnt.Port;
            param[2].Value = configEnt.IP;
            param[3].Value = configEnt.DriverId;
            param[4].Value = configEnt.CaminhoCer;
            param[5].Value = configEnt.EnvioAutomaticoEventos;
            param[6].Value = configEnt.GeracaoLogsHabilitado;

            // Unlike the select and update, errors here skip the exception policy and are rethrown
            // unchanged with their stack trace, so the caller must handle them.
            try
            {
                i = base.RunProcedure(sql, param, ref i,cmdType);
            }
            catch (OleDbException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            // i holds RunProcedure's return value, since any failure leaves the method by throwing
            // instead of reaching this line.
            return i;
           
        }
    }
}
