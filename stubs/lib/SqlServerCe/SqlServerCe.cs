// A stand-in for System.Data.SqlServerCe (SQL Server Compact), because no registry serves it and it runs only on Windows.
// It offers the members the agent calls and hands them on to SQLite through Microsoft.Data.Sqlite, carrying over the
// SQL Server Compact forms the agent uses: "TOP (n)", "SELECT @@IDENTITY", image parameters and its connection string.
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection : IDisposable
    {
        static SqlCeConnection()
        {
            SQLitePCL.Batteries_V2.Init();
        }

        internal readonly SqliteConnection Inner;

        // "Data Source=|DataDirectory|\path;Password=...;Max Database Size=..." -> the file only (SQLite takes neither a password nor a size)
        public SqlCeConnection(string connectionString)
        {
            var ce = new DbConnectionStringBuilder { ConnectionString = connectionString };
            string path = ((string)ce["Data Source"]).Replace('\\', Path.DirectorySeparatorChar);
            if (path.StartsWith("|DataDirectory|"))
            {
                string dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? AppDomain.CurrentDomain.BaseDirectory;
                string rest = path.Substring("|DataDirectory|".Length);
                path = Path.Combine(dataDirectory, rest.StartsWith(Path.DirectorySeparatorChar.ToString()) ? rest.Substring(1) : rest);
            }
            Inner = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path }.ToString());
        }

        public void Open() { Inner.Open(); }

        public void Close() { Inner.Close(); }

        public void Dispose() { Inner.Dispose(); }
    }

    public class SqlCeCommand : IDisposable
    {
        private readonly SqliteCommand inner;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            inner = connection.Inner.CreateCommand();
            Parameters = new SqlCeParameterCollection(inner.Parameters);
            CommandText = commandText;
        }

        public SqlCeParameterCollection Parameters { get; }

        // "select TOP (n) ..." -> "select ... LIMIT n"; "SELECT @@IDENTITY" -> "SELECT last_insert_rowid()"
        public string CommandText
        {
            set
            {
                Match top = Regex.Match(value, @"\bTOP\s*\(\s*(\d+)\s*\)", RegexOptions.IgnoreCase);
                if (top.Success)
                {
                    value = value.Remove(top.Index, top.Length).TrimEnd(' ', ';') + " LIMIT " + top.Groups[1].Value;
                }
                inner.CommandText = value.Replace("@@IDENTITY", "last_insert_rowid()");
            }
        }

        public int ExecuteNonQuery() { return inner.ExecuteNonQuery(); }

        public object ExecuteScalar() { return inner.ExecuteScalar(); }

        public SqlCeDataReader ExecuteReader() { return new SqlCeDataReader(inner.ExecuteReader()); }

        public void Dispose() { inner.Dispose(); }
    }

    public class SqlCeParameterCollection
    {
        private readonly SqliteParameterCollection inner;

        internal SqlCeParameterCollection(SqliteParameterCollection inner) { this.inner = inner; }

        public DbParameter AddWithValue(string parameterName, object value) { return inner.AddWithValue(parameterName, value); }

        // image parameters are bound as blobs; the others (text, datetime) as text
        public DbParameter Add(string parameterName, SqlDbType type)
        {
            return inner.Add(parameterName, type == SqlDbType.Image ? SqliteType.Blob : SqliteType.Text);
        }
    }

    public class SqlCeDataReader
    {
        private readonly SqliteDataReader inner;

        internal SqlCeDataReader(SqliteDataReader inner) { this.inner = inner; }

        public int FieldCount { get { return inner.FieldCount; } }

        public bool Read() { return inner.Read(); }

        public string GetName(int ordinal) { return inner.GetName(ordinal); }

        public string GetString(int ordinal) { return inner.GetString(ordinal); }

        public int GetInt32(int ordinal) { return inner.GetInt32(ordinal); }

        public long GetInt64(int ordinal) { return inner.GetInt64(ordinal); }

        // values of the CLR types SQL Server Compact gives: int columns as int, datetime columns as DateTime
        // (SQLite alone gives long and text); integer/bigint as long, nvarchar as string, image as byte[]
        public object this[string name]
        {
            get
            {
                int i = inner.GetOrdinal(name);
                if (inner.IsDBNull(i)) return DBNull.Value;
                switch (inner.GetDataTypeName(i).ToLowerInvariant())
                {
                    case "int": return inner.GetInt32(i);
                    case "datetime": return inner.GetDateTime(i);
                    default: return inner.GetValue(i);
                }
            }
        }

        public void Close() { inner.Close(); }
    }
}
