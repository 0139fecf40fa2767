// Stand-in for SQL Server Compact (System.Data.SqlServerCe), a Windows database engine that is
// not available here. A connection is made from its connection string, but Open refuses, so
// the built-in database paths of the program end in their own error handling.
using System.Data;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : IDbConnection
    {
        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; }
        public int ConnectionTimeout { get { return 0; } }
        public string Database { get { return string.Empty; } }
        public ConnectionState State { get { return ConnectionState.Closed; } }

        public void Open()
        {
            throw new NotSupportedException("SQL Server Compact nie jest dostępny na tej platformie; wbudowana baza danych nie może zostać otwarta.");
        }

        public void Close()
        {
        }

        public IDbTransaction BeginTransaction()
        {
            throw NotOpen();
        }

        public IDbTransaction BeginTransaction(IsolationLevel il)
        {
            return BeginTransaction();
        }

        public void ChangeDatabase(string databaseName)
        {
            throw NotOpen();
        }

        public IDbCommand CreateCommand()
        {
            return new SqlCeCommand(null, this);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// A connection is never open, so whatever needs an open one fails as it would.
        /// </summary>
        internal static InvalidOperationException NotOpen()
        {
            return new InvalidOperationException("Połączenie nie jest otwarte.");
        }
    }

    public sealed class SqlCeCommand : IDbCommand
    {
        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
            CommandType = CommandType.Text;
        }

        public string CommandText { get; set; }
        public int CommandTimeout { get; set; }
        public CommandType CommandType { get; set; }
        public IDbConnection Connection { get; set; }
        /// <summary>
        /// Parameters throws NotSupportedException in this stub, unlike SQL Server Compact, which
        /// returns the command's parameter collection, so code that adds parameters fails here
        /// before any Execute call.
        /// </summary>
        public IDataParameterCollection Parameters { get { throw new NotSupportedException(); } }
        public IDbTransaction Transaction { get; set; }
        public UpdateRowSource UpdatedRowSource { get; set; }

        public object ExecuteScalar()
        {
            throw SqlCeConnection.NotOpen();
        }

        public int ExecuteNonQuery()
        {
            throw SqlCeConnection.NotOpen();
        }

        public IDataReader ExecuteReader()
        {
            throw SqlCeConnection.NotOpen();
        }

        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            return ExecuteReader();
        }

        public IDbDataParameter CreateParameter()
        {
            // CreateParameter throws in this stub, whereas the real SqlCeCommand returns a new
            // parameter.
            throw new NotSupportedException();
        }

        public void Cancel()
        {
        }

        public void Prepare()
        {
        }

        public void Dispose()
        {
        }
    }
}
