// Stands in for the Azure Mobile Apps offline sync (sync context, sync tables, table queries): writes go to the local
// SQLite store and queue an operation; push sends the queue in order to the cloud service stand-in; pull brings the
// service's rows into the local table; purge empties a local table and its queued operations.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices
{
    /// <summary>
    /// A query over a local table: its rows in the order asked for.
    /// </summary>
    public interface IMobileServiceTableQuery<T>
    {
        /// <summary>Orders the rows by the key, ascending.</summary>
        IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> keySelector);

        /// <summary>Orders the rows by the key, descending.</summary>
        IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector);

        /// <summary>Reads the rows, as new instances.</summary>
        Task<MobileServiceCollection<T>> ToCollectionAsync();
    }

    /// <summary>
    /// The rows a query read.
    /// </summary>
    public class MobileServiceCollection<T> : Collection<T>
    {
        /// <summary>Holds the given rows.</summary>
        public MobileServiceCollection(IList<T> rows) : base(rows)
        {
        }
    }

    internal class MobileServiceTableQuery<T> : IMobileServiceTableQuery<T>
    {
        private readonly MobileServiceSyncTable<T> _table;
        private readonly Func<IEnumerable<T>, IEnumerable<T>> _order;

        internal MobileServiceTableQuery(MobileServiceSyncTable<T> table, Func<IEnumerable<T>, IEnumerable<T>> order)
        {
            _table = table;
            _order = order;
        }

        public IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> keySelector)
        {
            var key = keySelector.Compile();
            return new MobileServiceTableQuery<T>(_table, rows => rows.OrderBy(key));
        }

        public IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector)
        {
            var key = keySelector.Compile();
            return new MobileServiceTableQuery<T>(_table, rows => rows.OrderByDescending(key));
        }

        public Task<MobileServiceCollection<T>> ToCollectionAsync()
        {
            return Task.Run(() => new MobileServiceCollection<T>(_order(_table.ReadRows()).ToList()));
        }
    }
}

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    /// <summary>
    /// The offline sync context: the local store and its queue of operations not yet pushed.
    /// </summary>
    public interface IMobileServiceSyncContext
    {
        /// <summary>How many operations wait to be pushed.</summary>
        long PendingOperations { get; }

        /// <summary>Opens the local store (creating its file and tables as needed).</summary>
        Task InitializeAsync(MobileServiceSQLiteStore store);

        /// <summary>Sends the queued operations to the service, oldest first; each leaves the queue once sent.</summary>
        Task PushAsync();
    }

    /// <summary>
    /// A local table, whatever its row type.
    /// </summary>
    public interface IMobileServiceSyncTable
    {
        /// <summary>Empties the local table and drops its queued operations; without force, refuses while any are queued.</summary>
        Task PurgeAsync(bool force);
    }

    /// <summary>
    /// A local table of T that syncs with the service's table of the same name.
    /// </summary>
    public interface IMobileServiceSyncTable<T> : IMobileServiceSyncTable
    {
        /// <summary>Adds the row (giving it a new GUID Id when it has none) and queues its insert.</summary>
        Task InsertAsync(T instance);

        /// <summary>Replaces the row with the same Id and queues its update.</summary>
        Task UpdateAsync(T instance);

        /// <summary>Removes the row with the same Id and queues its delete.</summary>
        Task DeleteAsync(T instance);

        /// <summary>A query over all rows.</summary>
        IMobileServiceTableQuery<T> CreateQuery();

        /// <summary>All rows, ordered by the key, ascending.</summary>
        IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> keySelector);

        /// <summary>All rows, ordered by the key, descending.</summary>
        IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector);

        /// <summary>Reads all rows, as new instances.</summary>
        Task<MobileServiceCollection<T>> ToCollectionAsync();

        /// <summary>
        /// Makes the local table hold the service's rows of the signed-in user. Operations queued for this table are
        /// pushed first, as they would otherwise be overwritten.
        /// </summary>
        Task PullAsync<U>(string queryId, IMobileServiceTableQuery<U> query);
    }

    internal class MobileServiceSyncContext : IMobileServiceSyncContext
    {
        private readonly MobileServiceClient _client;

        internal MobileServiceSyncContext(MobileServiceClient client)
        {
            _client = client;
        }

        internal MobileServiceSQLiteStore Store { get; private set; }

        internal string Token => _client.CurrentUser?.MobileServiceAuthenticationToken;

        public long PendingOperations => Store?.CountOperations(null) ?? 0;

        public Task InitializeAsync(MobileServiceSQLiteStore store)
        {
            return Task.Run(() =>
            {
                store.Initialize();
                Store = store;
            });
        }

        public Task PushAsync()
        {
            return Task.Run(() => Push());
        }

        internal void Push()
        {
            var service = CloudService.Open();
            foreach (var operation in OpenStore().ReadOperations())
            {
                service.Apply(Token, operation.Table, operation.Kind, operation.Item);
                Store.RemoveOperation(operation.Sequence);
            }
        }

        internal MobileServiceSQLiteStore OpenStore()
        {
            return Store ?? throw new InvalidOperationException("The sync context has not been initialised with a store.");
        }
    }

    internal class MobileServiceSyncTable<T> : IMobileServiceSyncTable<T>
    {
        private static readonly PropertyInfo IdProperty = typeof(T).GetRuntimeProperty("Id");
        private static readonly string TableName = typeof(T).Name;
        private readonly MobileServiceSyncContext _context;

        internal MobileServiceSyncTable(MobileServiceSyncContext context)
        {
            _context = context;
        }

        public Task InsertAsync(T instance)
        {
            if (string.IsNullOrEmpty(IdProperty.GetValue(instance) as string))
            {
                IdProperty.SetValue(instance, Guid.NewGuid().ToString());
            }
            return Write(OperationKind.Insert, instance);
        }

        public Task UpdateAsync(T instance)
        {
            return Write(OperationKind.Update, instance);
        }

        public Task DeleteAsync(T instance)
        {
            return Write(OperationKind.Delete, instance);
        }

        public IMobileServiceTableQuery<T> CreateQuery()
        {
            return new MobileServiceTableQuery<T>(this, rows => rows);
        }

        public IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> keySelector)
        {
            return CreateQuery().OrderBy(keySelector);
        }

        public IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector)
        {
            return CreateQuery().OrderByDescending(keySelector);
        }

        public Task<MobileServiceCollection<T>> ToCollectionAsync()
        {
            return CreateQuery().ToCollectionAsync();
        }

        public Task PullAsync<U>(string queryId, IMobileServiceTableQuery<U> query)
        {
            return Task.Run(() =>
            {
                var store = _context.OpenStore();
                if (store.CountOperations(TableName) > 0)
                {
                    _context.Push();
                }
                store.ReplaceRows(TableName, CloudService.Open().Read(_context.Token, TableName));
            });
        }

        public Task PurgeAsync(bool force)
        {
            return Task.Run(() =>
            {
                var store = _context.OpenStore();
                if (!force && store.CountOperations(TableName) > 0)
                {
                    throw new InvalidOperationException($"{TableName} has operations waiting to be pushed.");
                }
                store.Purge(TableName);
            });
        }

        internal IEnumerable<T> ReadRows()
        {
            return _context.OpenStore().ReadRows(TableName).Select(row => row.ToObject<T>());
        }

        private Task Write(string kind, T instance)
        {
            var row = JObject.FromObject(instance);
            return Task.Run(() => _context.OpenStore().Write(TableName, kind, row));
        }
    }

    internal static class OperationKind
    {
        internal const string Insert = "insert";
        internal const string Update = "update";
        internal const string Delete = "delete";
    }
}
