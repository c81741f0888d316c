// Stand-in for the Jet OLE DB provider (Microsoft Access) behind System.Data.OleDb, which does not run
// under Mono. Only the members the program calls; the work is handed on to SQLite through Mono.Data.Sqlite.
// The connection string is read as for Access: its Data Source names the SQLite database file
// (|DataDirectory| is the application folder, or AppDomain data "DataDirectory" when set).
// "?" placeholders bind by position, as with OleDb.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        Integer = 3,
    }

    /// <summary>A value bound to the next "?" placeholder; the name is only a label, as with OleDb.</summary>
    public sealed class OleDbParameter
    {
        public OleDbParameter(string name, object value)
        {
            Value = value;
        }

        public object Value { get; set; }
    }

    public sealed class OleDbParameterCollection
    {
        private readonly List<OleDbParameter> items = new List<OleDbParameter>();

        public OleDbParameter Add(OleDbParameter parameter)
        {
            items.Add(parameter);
            return parameter;
        }

        public OleDbParameter Add(string name, OleDbType type)
        {
            return Add(new OleDbParameter(name, null));
        }

        public void Clear()
        {
            items.Clear();
        }

        internal IEnumerable<OleDbParameter> Items
        {
            get { return items; }
        }
    }

    public sealed class OleDbConnection
    {
        internal readonly SqliteConnection Inner;

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder access = new DbConnectionStringBuilder();
            access.ConnectionString = connectionString;
            string dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? AppDomain.CurrentDomain.BaseDirectory;
            string file = ((string)access["Data Source"]).Replace("|DataDirectory|", dataDirectory + "\\")
                .Replace('\\', Path.DirectorySeparatorChar);
            Inner = new SqliteConnection("Data Source=" + file + ";Version=3;FailIfMissing=True;Default Timeout=30");
        }

        public void Open()
        {
            Inner.Open();
        }

        public OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction(Inner.BeginTransaction());
        }

        public void Close()
        {
            Inner.Close();
        }
    }

    public sealed class OleDbTransaction
    {
        internal readonly SqliteTransaction Inner;

        internal OleDbTransaction(SqliteTransaction inner)
        {
            Inner = inner;
        }

        public void Commit()
        {
            Inner.Commit();
        }

        public void Rollback()
        {
            Inner.Rollback();
        }
    }

    public sealed class OleDbCommand
    {
        public OleDbCommand(string commandText)
        {
            CommandText = commandText;
            Parameters = new OleDbParameterCollection();
        }

        public string CommandText { get; set; }

        public OleDbParameterCollection Parameters { get; private set; }

        public OleDbConnection Connection { get; set; }

        public OleDbTransaction Transaction { get; set; }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = ToSqlite())
            {
                return command.ExecuteNonQuery();
            }
        }

        internal SqliteCommand ToSqlite()
        {
            SqliteCommand command = new SqliteCommand(CommandText, Connection.Inner);
            if (Transaction != null)
            {
                command.Transaction = Transaction.Inner;
            }
            foreach (OleDbParameter p in Parameters.Items)
            {
                SqliteParameter sp = new SqliteParameter();
                sp.Value = p.Value ?? DBNull.Value;
                command.Parameters.Add(sp);
            }
            return command;
        }
    }

    public sealed class OleDbDataAdapter
    {
        private readonly OleDbCommand selectCommand;

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            this.selectCommand = selectCommand;
        }

        public int Fill(DataSet dataSet)
        {
            using (SqliteCommand command = selectCommand.ToSqlite())
            {
                return new SqliteDataAdapter(command).Fill(dataSet);
            }
        }
    }
}
