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
    /// <summary>パラメータのデータ型</summary>
    public enum OleDbType
    {
        /// <summary>整数</summary>
        Integer = 3,
    }

    /// <summary>A value bound to the next "?" placeholder; the name is only a label, as with OleDb.</summary>
    public sealed class OleDbParameter
    {
        /// <summary>名前と値を指定してパラメータを作ります。</summary>
        public OleDbParameter(string name, object value)
        {
            Value = value;
        }

        /// <summary>パラメータの値</summary>
        public object Value { get; set; }
    }

    /// <summary>コマンドのパラメータの並び(追加した順に ? に結び付けます)</summary>
    public sealed class OleDbParameterCollection
    {
        private readonly List<OleDbParameter> items = new List<OleDbParameter>();

        /// <summary>パラメータを末尾に追加します。</summary>
        public OleDbParameter Add(OleDbParameter parameter)
        {
            items.Add(parameter);
            return parameter;
        }

        /// <summary>値のないパラメータを末尾に追加します。</summary>
        public OleDbParameter Add(string name, OleDbType type)
        {
            return Add(new OleDbParameter(name, null));
        }

        /// <summary>パラメータをすべて取り除きます。</summary>
        public void Clear()
        {
            items.Clear();
        }

        internal IEnumerable<OleDbParameter> Items
        {
            get { return items; }
        }
    }

    /// <summary>データベースへの接続(SQLite のファイルを開きます)</summary>
    public sealed class OleDbConnection
    {
        internal readonly SqliteConnection Inner;

        /// <summary>Access 形式の接続文字列の Data Source を SQLite のファイルとして接続を作ります。</summary>
        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder access = new DbConnectionStringBuilder();
            access.ConnectionString = connectionString;
            string dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? AppDomain.CurrentDomain.BaseDirectory;
            string file = ((string)access["Data Source"]).Replace("|DataDirectory|", dataDirectory + "\\")
                .Replace('\\', Path.DirectorySeparatorChar);
            Inner = new SqliteConnection("Data Source=" + file + ";Version=3;FailIfMissing=True;Default Timeout=30");
        }

        /// <summary>接続を開きます。</summary>
        public void Open()
        {
            Inner.Open();
        }

        /// <summary>トランザクションを開始します。</summary>
        public OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction(Inner.BeginTransaction());
        }

        /// <summary>接続を閉じます。</summary>
        public void Close()
        {
            Inner.Close();
        }
    }

    /// <summary>接続のトランザクション</summary>
    public sealed class OleDbTransaction
    {
        internal readonly SqliteTransaction Inner;

        internal OleDbTransaction(SqliteTransaction inner)
        {
            Inner = inner;
        }

        /// <summary>トランザクションを確定します。</summary>
        public void Commit()
        {
            Inner.Commit();
        }

        /// <summary>トランザクションを取り消します。</summary>
        public void Rollback()
        {
            Inner.Rollback();
        }
    }

    /// <summary>SQL とそのパラメータ</summary>
    public sealed class OleDbCommand
    {
        /// <summary>SQL を指定してコマンドを作ります。</summary>
        public OleDbCommand(string commandText)
        {
            CommandText = commandText;
            Parameters = new OleDbParameterCollection();
        }

        /// <summary>実行する SQL</summary>
        public string CommandText { get; set; }

        /// <summary>? に結び付けるパラメータ</summary>
        public OleDbParameterCollection Parameters { get; private set; }

        /// <summary>実行する接続</summary>
        public OleDbConnection Connection { get; set; }

        /// <summary>実行するトランザクション</summary>
        public OleDbTransaction Transaction { get; set; }

        /// <summary>更新系の SQL を実行し、変更した行数を返します。</summary>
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

    /// <summary>検索結果を DataSet に読み込みます。</summary>
    public sealed class OleDbDataAdapter
    {
        private readonly OleDbCommand selectCommand;

        /// <summary>検索のコマンドを指定してアダプタを作ります。</summary>
        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            this.selectCommand = selectCommand;
        }

        /// <summary>検索を実行して結果を dataSet に読み込み、行数を返します。</summary>
        public int Fill(DataSet dataSet)
        {
            using (SqliteCommand command = selectCommand.ToSqlite())
            {
                return new SqliteDataAdapter(command).Fill(dataSet);
            }
        }
    }
}
