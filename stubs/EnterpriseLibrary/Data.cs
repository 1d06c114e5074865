// Stand-in for Enterprise Library's Data block: only the members this project calls. The default
// database is named by <dataConfiguration defaultDatabase="..."/> (read with .NET's
// SingleTagSectionHandler) and opened from <connectionStrings> through DbProviderFactories.
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        public static Database CreateDatabase()
        {
            IDictionary section = (IDictionary)ConfigurationManager.GetSection("dataConfiguration");
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[(string)section["defaultDatabase"]];
            return new Database(DbProviderFactories.GetFactory(settings.ProviderName), settings.ConnectionString);
        }
    }

    public class Database
    {
        private DbProviderFactory _factory;
        private string _connectionString;
        public Database(DbProviderFactory factory, string connectionString)
        {
            _factory = factory;
            _connectionString = connectionString;
        }
        public DbCommand GetSqlStringCommand(string query)
        {
            // GetSqlStringCommand here accepts a null or empty query and passes it to the command,
            // unlike Enterprise Library, which throws an ArgumentException for one.
            DbCommand command = _factory.CreateCommand();
            command.CommandText = query;
            return command;
        }
        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }
        public object ExecuteScalar(DbCommand command)
        {
            using (Open(command))
            {
                return command.ExecuteScalar();
            }
        }
        /// <summary>
        /// The connection stays open for the reader and closes with it.
        /// </summary>
        public IDataReader ExecuteReader(DbCommand command)
        {
            Open(command);
            return command.ExecuteReader(CommandBehavior.CloseConnection);
        }
        private DbConnection Open(DbCommand command)
        {
            DbConnection connection = _factory.CreateConnection();
            connection.ConnectionString = _connectionString;
            connection.Open();
            command.Connection = connection;
            return connection;
        }
    }
}
