// Stands in for System.Data.OleDb with the Jet 4.0 provider (Access .mdb files; Windows only): the
// "Data Source=" file (Keywords.mdb, IPAddress.mdb) is opened as a SQLite database. Only the members
// Config/Web.cs and GetIPAddress.aspx.cs call; the SQL goes through the SqlClient stand-in's rewriter (top N).
namespace System.Data.OleDb
{
    using System;
    using System.Data.SqlClient;
    using Mono.Data.Sqlite;

    public class OleDbConnection : IDisposable
    {
        readonly string connectionString;
        internal SqliteConnection Inner;

        public OleDbConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public void Open()
        {
            // read-only lookups: no WAL, so opening leaves no -wal/-shm files beside the .mdb
            Inner = SqliteBridge.Open(SqliteBridge.DatabasePath(connectionString), false);
        }

        public void Close()
        {
            if (Inner != null)
            {
                Inner.Close();
                Inner.Dispose();
                Inner = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class OleDbCommand : IDisposable
    {
        readonly string commandText;
        readonly OleDbConnection connection;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            commandText = cmdText;
            this.connection = connection;
        }

        public OleDbDataReader ExecuteReader()
        {
            if (connection == null || connection.Inner == null)
                throw new InvalidOperationException("The command needs an open connection.");
            SqliteCommand c = SqliteBridge.Command(connection.Inner, commandText, null);
            try
            {
                return new OleDbDataReader(new SqliteBridge.Rows(c, c.ExecuteReader()));
            }
            catch
            {
                c.Dispose();
                throw;
            }
        }

        public void Dispose()
        {
        }
    }

    public class OleDbDataReader : IDisposable
    {
        readonly SqliteBridge.Rows rows;

        internal OleDbDataReader(SqliteBridge.Rows rows)
        {
            this.rows = rows;
        }

        public bool Read() { return rows.Read(); }
        public object this[string name] { get { return rows[name]; } }
        public void Close() { rows.Close(); }
        public void Dispose() { rows.Close(); }
    }
}
