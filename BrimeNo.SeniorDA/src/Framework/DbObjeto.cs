using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace BrimeNo.Framework.Core
{
    /// <summary>
    /// Dados da conexão lidos da configuração: a connection string "BrimeNo" (com o seu
    /// providerName, aberto pelas provider factories do ADO.NET) e o appSetting "tipoConexao"
    /// (o número ou o nome de BrimeNo.GerenciadorRep.Da.TipoConexao).
    /// </summary>
    public class ConfigBD
    {
        public string provedor;
        public string stringConexao;
        public int tipoConexao;
    }

    /// <summary>
    /// Base dos objetos de acesso a dados: uma conexão por objeto, aberta a cada comando.
    /// </summary>
    public class DbObjeto
    {
        protected ConfigBD _configBD;
        protected DbConnection _dbConnection;
        private DbProviderFactory _fabrica;

        public DbObjeto()
        {
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings["BrimeNo"];
            _configBD = new ConfigBD();
            _configBD.provedor = cs.ProviderName;
            _configBD.stringConexao = cs.ConnectionString;
            string tipo = ConfigurationManager.AppSettings["tipoConexao"] ?? "1";
            int n;
            _configBD.tipoConexao = int.TryParse(tipo, out n) ? n : (int)Enum.Parse(typeof(BrimeNo.GerenciadorRep.Da.TipoConexao), tipo, true);
            _fabrica = DbProviderFactories.GetFactory(_configBD.provedor);
            _dbConnection = _fabrica.CreateConnection();
            _dbConnection.ConnectionString = _configBD.stringConexao;
        }

        private DbCommand CriarComando(string sql, DbParameter[] parametros, CommandType tipo)
        {
            if (_dbConnection.State != ConnectionState.Open)
                _dbConnection.Open();
            DbCommand cmd = _dbConnection.CreateCommand();
            cmd.CommandText = sql;
            cmd.CommandType = tipo;
            foreach (DbParameter p in parametros)
            {
                DbParameter novo = cmd.CreateParameter();
                novo.ParameterName = p.ParameterName;
                novo.Value = p.Value ?? DBNull.Value;
                cmd.Parameters.Add(novo);
            }
            return cmd;
        }

        /// <summary>
        /// Executa a consulta e devolve o leitor; a conexão fica aberta, e quem chama fecha os dois.
        /// </summary>
        protected DbDataReader RunProcedure(string sql, DbParameter[] parametros, CommandType tipo)
        {
            return CriarComando(sql, parametros, tipo).ExecuteReader();
        }

        /// <summary>
        /// Executa o comando e devolve as linhas afetadas, também em linhasAfetadas.
        /// </summary>
        protected int RunProcedure(string sql, DbParameter[] parametros, ref int linhasAfetadas, CommandType tipo)
        {
            try
            {
                using (DbCommand cmd = CriarComando(sql, parametros, tipo))
                    linhasAfetadas = cmd.ExecuteNonQuery();
                return linhasAfetadas;
            }
            finally
            {
                _dbConnection.Close();
            }
        }
    }
}
