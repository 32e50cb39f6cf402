/*
 * Wraps one MySQL connection and one reusable command per instance. Callers open the connection,
 * set parameters through ComandoMySql, run a query or statement on it, then close it. The
 * connection string comes from configuration. Failures while opening are logged instead of thrown,
 * while errors from queries and statements reach the caller.
 */
using System;
using MySql.Data.MySqlClient;
using ClasseBiblioteca;
using System.Configuration;


namespace Kernel_Dalravex
{
    public class ConectaBancoMySql
    {
        //CONFIGURAÇÃO PARA MYSQL   
        private string stringConexaoMySql = ConfigurationManager.ConnectionStrings["ConnectionDBTecnologia"].ToString();
        private MySqlConnection conexaoMySql = new MySqlConnection();
        /// <summary>
        /// Both query methods use this one command, so parameters added by a caller stay on it
        /// until cleared; the callers shown clear them before each use.
        /// </summary>
        private MySqlCommand comandoMySql = new MySqlCommand();
        private MySqlDataAdapter adapterMySql = null;
        /// <summary>
        /// Company code passed to the error log. It is parsed once when the class is first used, so
        /// a missing or non-numeric setting makes that parse throw.
        /// </summary>
        private static int codigoEmpRastrea = Int32.Parse(ConfigurationManager.AppSettings["EmpresaRastreamento"]);
        //METODOS PARA MYSQL
        public MySqlCommand ComandoMySql
        { get { return comandoMySql; } set { comandoMySql = value; } }
        public bool AbreConexaoMySql()
        {
            bool sucesso = false;
            try
            {

                // Returns true only when this call performs the open. An already open connection
                // gives false, and any exception is logged and also gives false.
                if (conexaoMySql != null && conexaoMySql.State == System.Data.ConnectionState.Closed)
                {
                    // CommandTimeout is in seconds, so 60000 allows about 16.7 hours per command.
                    comandoMySql.CommandTimeout = 60000;
                    conexaoMySql.ConnectionString = stringConexaoMySql;
                    conexaoMySql.Open();
                    sucesso = true;
                }
            }
            catch (Exception ex)
            {
                Grava.LogDecorrencias(true, codigoEmpRastrea, "AbreConexaoMySql", "Não foi possível se conectar ao MySql, favor entrar em contato com o administrador da base.",
                    "Erro: " + ex.Message, "administrador da base");
            }
            return sucesso;
        }
        public void FechaConexaoMySql()
        {
            // Only an open or executing connection is closed and disposed; in any other state
            // nothing happens.
            if (conexaoMySql.State == System.Data.ConnectionState.Open || conexaoMySql.State == System.Data.ConnectionState.Executing)
            {
                conexaoMySql.Close();
                conexaoMySql.Dispose();
            }
        }

        public MySqlDataReader selectDataReaderMySql(string strSelect)
        {
            comandoMySql.CommandText = strSelect;
            comandoMySql.Connection = conexaoMySql;
            comandoMySql.CommandType = System.Data.CommandType.Text;
            return comandoMySql.ExecuteReader();
        }

        public bool executaMySQL(String strSQL)
        {
            bool sucesso = false;
            comandoMySql.CommandTimeout = 60000;
            comandoMySql.CommandText = strSQL;
            comandoMySql.Connection = conexaoMySql;
            comandoMySql.CommandType = System.Data.CommandType.Text;
            // True when at least one row was affected; exceptions are not caught here.
            sucesso = comandoMySql.ExecuteNonQuery() > 0;
            return sucesso;
        }
    }
}
