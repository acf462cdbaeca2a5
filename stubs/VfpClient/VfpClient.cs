// Stand-in for the VfpClient library (ADO.NET provider for Visual FoxPro tables, not served by any registry).
// Only what part 022 calls: VfpConnection (built from a folder of .dbf tables or a connection string, Open,
// CreateCommand), VfpCommand (Connection, CommandText, Parameters.AddWithValue, ExecuteReader[Async]) and
// VfpDataReader (read as IDataRecord rows). The work is handed on to System.Data.OleDb with Microsoft's
// Visual FoxPro OLE DB provider (VFPOLEDB), which exists on Windows only; elsewhere Open() fails with the
// OleDb platform error. Named parameters (@Name) are rewritten to OleDb's positional '?' markers.
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Text;

namespace VfpClient
{
    /// <summary>Connection to a Visual FoxPro data folder (free tables) or database container.</summary>
    public class VfpConnection : DbConnection
    {
        internal readonly OleDbConnection Inner;

        public VfpConnection() : this(string.Empty) { }

        /// <summary>
        /// Takes an OLE DB connection string, or just the path of the folder (or .dbc) that holds the tables:
        /// then the VFPOLEDB provider is used with that path as data source.
        /// </summary>
        public VfpConnection(string connectionStringOrPath)
        {
            Inner = new OleDbConnection(ToOleDbConnectionString(connectionStringOrPath));
        }

        internal static string ToOleDbConnectionString(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return string.Empty;
            if (value.Contains('='))
            {
                var builder = new OleDbConnectionStringBuilder(value);
                if (string.IsNullOrEmpty(builder.Provider)) builder.Provider = "VFPOLEDB.1";
                return builder.ConnectionString;
            }
            var b = new OleDbConnectionStringBuilder { Provider = "VFPOLEDB.1", DataSource = value };
            b["Collating Sequence"] = "machine";
            return b.ConnectionString;
        }

        public override string ConnectionString
        {
            get => Inner.ConnectionString;
            set => Inner.ConnectionString = ToOleDbConnectionString(value);
        }

        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner.State;

        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName);
        public override void Close() => Inner.Close();
        public override void Open() => Inner.Open();

        public new VfpCommand CreateCommand() => new VfpCommand { Connection = this };
        protected override DbCommand CreateDbCommand() => CreateCommand();

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => Inner.BeginTransaction(isolationLevel);

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>A FoxPro SQL command. Parameters are named (@Name) in the text and bound by name.</summary>
    public class VfpCommand : DbCommand
    {
        private VfpConnection _connection;
        private readonly VfpParameterCollection _parameters = new VfpParameterCollection();

        public VfpCommand() { }

        public VfpCommand(string commandText, VfpConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public override string CommandText { get; set; } = string.Empty;
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new VfpConnection Connection
        {
            get => _connection;
            set => _connection = value;
        }

        protected override DbConnection DbConnection
        {
            get => _connection;
            set => _connection = (VfpConnection)value;
        }

        public new VfpParameterCollection Parameters => _parameters;
        protected override DbParameterCollection DbParameterCollection => _parameters;
        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel() { }
        public override void Prepare() { }

        protected override DbParameter CreateDbParameter() => new OleDbParameter();

        /// <summary>
        /// Builds the OleDb command: every @Name outside quoted literals becomes '?', and the value of that
        /// name is added in the order the markers appear (a name used twice is bound twice).
        /// </summary>
        internal OleDbCommand ToOleDb()
        {
            if (_connection == null) throw new InvalidOperationException("VfpCommand.Connection no está asignada.");
            var sql = new StringBuilder();
            var ordered = new List<OleDbParameter>();
            string text = CommandText ?? string.Empty;
            char quote = '\0';
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quote != '\0')
                {
                    if (c == quote) quote = '\0';
                    sql.Append(c);
                    continue;
                }
                if (c == '\'' || c == '"') { quote = c; sql.Append(c); continue; }
                if (c == '@' && i + 1 < text.Length && (char.IsLetter(text[i + 1]) || text[i + 1] == '_'))
                {
                    int j = i + 1;
                    while (j < text.Length && (char.IsLetterOrDigit(text[j]) || text[j] == '_')) j++;
                    string name = text.Substring(i + 1, j - i - 1);
                    var p = _parameters.Find(name);
                    if (p == null) throw new InvalidOperationException($"No se asignó el parámetro '@{name}'.");
                    ordered.Add(new OleDbParameter("?", p.Value ?? DBNull.Value));
                    sql.Append('?');
                    i = j - 1;
                    continue;
                }
                sql.Append(c);
            }
            var cmd = new OleDbCommand(sql.ToString(), _connection.Inner) { CommandType = CommandType, CommandTimeout = CommandTimeout };
            if (DbTransaction is OleDbTransaction tx) cmd.Transaction = tx;
            foreach (var p in ordered) cmd.Parameters.Add(p);
            return cmd;
        }

        public override int ExecuteNonQuery()
        {
            using var cmd = ToOleDb();
            return cmd.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            using var cmd = ToOleDb();
            return cmd.ExecuteScalar();
        }

        public new VfpDataReader ExecuteReader() => (VfpDataReader)ExecuteDbDataReader(CommandBehavior.Default);

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            var cmd = ToOleDb();
            return new VfpDataReader(cmd.ExecuteReader(behavior), cmd);
        }
    }

    /// <summary>Parameters of a VfpCommand, looked up by name (with or without the leading @).</summary>
    public class VfpParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> _items = new List<OleDbParameter>();

        private static string Clean(string name) => (name ?? string.Empty).TrimStart('@');

        internal OleDbParameter Find(string name) =>
            _items.FirstOrDefault(p => string.Equals(Clean(p.ParameterName), Clean(name), StringComparison.OrdinalIgnoreCase));

        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            var p = new OleDbParameter(Clean(parameterName), value ?? DBNull.Value);
            _items.Add(p);
            return p;
        }

        public override int Count => _items.Count;
        public override object SyncRoot => ((ICollection)_items).SyncRoot;

        public override int Add(object value) { _items.Add((OleDbParameter)value); return _items.Count - 1; }
        public override void AddRange(Array values) { foreach (var v in values) Add(v); }
        public override void Clear() => _items.Clear();
        public override bool Contains(object value) => _items.Contains(value as OleDbParameter);
        public override bool Contains(string value) => Find(value) != null;
        public override void CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => _items.GetEnumerator();
        public override int IndexOf(object value) => _items.IndexOf(value as OleDbParameter);
        public override int IndexOf(string parameterName) => _items.IndexOf(Find(parameterName));
        public override void Insert(int index, object value) => _items.Insert(index, (OleDbParameter)value);
        public override void Remove(object value) => _items.Remove(value as OleDbParameter);
        public override void RemoveAt(int index) => _items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => _items.Remove(Find(parameterName));
        protected override DbParameter GetParameter(int index) => _items[index];
        protected override DbParameter GetParameter(string parameterName) => Find(parameterName);
        protected override void SetParameter(int index, DbParameter value) => _items[index] = (OleDbParameter)value;
        protected override void SetParameter(string parameterName, DbParameter value) => _items[IndexOf(parameterName)] = (OleDbParameter)value;
    }

    /// <summary>Forward-only rows of a FoxPro query; enumerating it yields each row as IDataRecord.</summary>
    public class VfpDataReader : DbDataReader
    {
        private readonly OleDbDataReader _inner;
        private readonly OleDbCommand _command;

        internal VfpDataReader(OleDbDataReader inner, OleDbCommand command)
        {
            _inner = inner;
            _command = command;
        }

        public override object this[int ordinal] => _inner[ordinal];
        public override object this[string name] => _inner[name];
        public override int Depth => _inner.Depth;
        public override int FieldCount => _inner.FieldCount;
        public override bool HasRows => _inner.HasRows;
        public override bool IsClosed => _inner.IsClosed;
        public override int RecordsAffected => _inner.RecordsAffected;

        public override bool GetBoolean(int ordinal) => _inner.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => _inner.GetByte(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => _inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => _inner.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => _inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => _inner.GetDataTypeName(ordinal);
        public override DateTime GetDateTime(int ordinal) => _inner.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => _inner.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => _inner.GetDouble(ordinal);
        public override Type GetFieldType(int ordinal) => _inner.GetFieldType(ordinal);
        public override float GetFloat(int ordinal) => _inner.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => _inner.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => _inner.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => _inner.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => _inner.GetInt64(ordinal);
        public override string GetName(int ordinal) => _inner.GetName(ordinal);
        public override int GetOrdinal(string name) => _inner.GetOrdinal(name);
        public override string GetString(int ordinal) => _inner.GetString(ordinal);
        public override object GetValue(int ordinal) => _inner.GetValue(ordinal);
        public override int GetValues(object[] values) => _inner.GetValues(values);
        public override bool IsDBNull(int ordinal) => _inner.IsDBNull(ordinal);
        public override bool NextResult() => _inner.NextResult();
        public override bool Read() => _inner.Read();
        public override DataTable GetSchemaTable() => _inner.GetSchemaTable();
        public override IEnumerator GetEnumerator() => new DbEnumerator(this, closeReader: false);

        public override void Close()
        {
            _inner.Close();
            _command.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }
    }
}
