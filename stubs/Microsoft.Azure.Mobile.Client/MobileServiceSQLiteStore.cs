// Stands in for the Azure Mobile Apps SQLite store: a real SQLite file (through Microsoft.Data.Sqlite) holding one
// table per defined type (each row its Id and its JSON) and the queue of operations waiting to be pushed.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices.SQLiteStore
{
    /// <summary>
    /// The local store of the offline sync, in the SQLite file at the given path.
    /// </summary>
    public class MobileServiceSQLiteStore
    {
        private const string OperationsTable = "__operations";
        private readonly string _connectionString;
        private readonly List<string> _tables = new List<string>();
        private readonly object _gate = new object();

        /// <summary>Creates the store over the SQLite file at fileName (the file is made when the store is initialised).</summary>
        public MobileServiceSQLiteStore(string fileName)
        {
            // Without pooling every connection closes for real, so the file can be deleted and made anew while the
            // process runs.
            _connectionString = new SqliteConnectionStringBuilder { DataSource = fileName, Pooling = false }.ToString();
        }

        /// <summary>Adds the table of T (named after the type) to the store.</summary>
        public void DefineTable<T>()
        {
            _tables.Add(typeof(T).Name);
        }

        internal void Initialize()
        {
            var sql = string.Concat(_tables.Select(table => $"CREATE TABLE IF NOT EXISTS [{table}] (Id TEXT PRIMARY KEY, Data TEXT NOT NULL);"));
            Run(command => Execute(command, sql + $"CREATE TABLE IF NOT EXISTS {OperationsTable} (Sequence INTEGER PRIMARY KEY AUTOINCREMENT, TableName TEXT NOT NULL, Kind TEXT NOT NULL, Data TEXT NOT NULL);"));
        }

        internal List<JObject> ReadRows(string table)
        {
            return Run(command =>
            {
                command.CommandText = $"SELECT Data FROM [{table}]";
                return ReadAll(command, reader => JObject.Parse(reader.GetString(0)));
            });
        }

        internal void Write(string table, string kind, JObject row)
        {
            var data = row.ToString(Formatting.None);
            Run(command =>
            {
                var sql = kind == OperationKind.Delete ? $"DELETE FROM [{table}] WHERE Id = $id;"
                    : kind == OperationKind.Insert ? $"INSERT INTO [{table}] (Id, Data) VALUES ($id, $data);"
                    : $"INSERT OR REPLACE INTO [{table}] (Id, Data) VALUES ($id, $data);";
                Execute(command, sql + $"INSERT INTO {OperationsTable} (TableName, Kind, Data) VALUES ($table, $kind, $data);",
                    ("$id", (string)row["Id"]), ("$data", data), ("$table", table), ("$kind", kind));
            });
        }

        internal long CountOperations(string table)
        {
            return Run(command =>
            {
                command.CommandText = $"SELECT COUNT(*) FROM {OperationsTable} WHERE $table IS NULL OR TableName = $table";
                command.Parameters.AddWithValue("$table", (object)table ?? System.DBNull.Value);
                return (long)command.ExecuteScalar();
            });
        }

        internal List<(long Sequence, string Table, string Kind, JObject Item)> ReadOperations()
        {
            return Run(command =>
            {
                command.CommandText = $"SELECT Sequence, TableName, Kind, Data FROM {OperationsTable} ORDER BY Sequence";
                return ReadAll(command, reader => (reader.GetInt64(0), reader.GetString(1), reader.GetString(2), JObject.Parse(reader.GetString(3))));
            });
        }

        internal void RemoveOperation(long sequence)
        {
            Run(command => Execute(command, $"DELETE FROM {OperationsTable} WHERE Sequence = $sequence;", ("$sequence", sequence)));
        }

        internal void ReplaceRows(string table, IEnumerable<JObject> rows)
        {
            Run(command =>
            {
                Execute(command, $"DELETE FROM [{table}];");
                command.CommandText = $"INSERT OR REPLACE INTO [{table}] (Id, Data) VALUES ($id, $data);";
                foreach (var row in rows)
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("$id", (string)row["Id"]);
                    command.Parameters.AddWithValue("$data", row.ToString(Formatting.None));
                    command.ExecuteNonQuery();
                }
            });
        }

        internal void Purge(string table)
        {
            Run(command => Execute(command, $"DELETE FROM [{table}]; DELETE FROM {OperationsTable} WHERE TableName = $table;", ("$table", table)));
        }

        // Runs the work in one transaction on a connection of its own, one piece of work at a time.
        private TResult Run<TResult>(System.Func<SqliteCommand, TResult> work)
        {
            lock (_gate)
            {
                using (var connection = new SqliteConnection(_connectionString))
                {
                    connection.Open();
                    using (var transaction = connection.BeginTransaction())
                    using (var command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;
                        var result = work(command);
                        transaction.Commit();
                        return result;
                    }
                }
            }
        }

        private void Run(System.Action<SqliteCommand> work)
        {
            Run(command =>
            {
                work(command);
                return 0;
            });
        }

        private static void Execute(SqliteCommand command, string sql, params (string Name, object Value)[] parameters)
        {
            command.CommandText = sql;
            command.Parameters.Clear();
            foreach (var (name, value) in parameters)
            {
                command.Parameters.AddWithValue(name, value);
            }
            command.ExecuteNonQuery();
        }

        private static List<TRow> ReadAll<TRow>(SqliteCommand command, System.Func<SqliteDataReader, TRow> read)
        {
            var rows = new List<TRow>();
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    rows.Add(read(reader));
                }
            }
            return rows;
        }
    }
}
