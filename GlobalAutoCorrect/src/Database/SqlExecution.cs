using System;
using System.Data.SQLite;
using System.Threading;
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Database
{
    public interface ISqlSynchronousExecution
    {
        void Execute(Action<SQLiteConnection> action);

        T Execute<T>(Func<SQLiteConnection, T> function);
    }

    public interface ISqlExecution : ISqlSynchronousExecution
    {
        Task ExecuteAsync(Action<SQLiteConnection> action);

        Task<T> ExecuteAsync<T>(Func<SQLiteConnection, T> function);
    }

    /// <summary>
    /// Runs calls on an opened connection, at most a given number at once; asynchronous calls run on the thread pool.
    /// It neither opens nor closes the connection.
    /// </summary>
    public class SqlExecution : ISqlExecution, IDisposable
    {
        private readonly SemaphoreSlim concurrentCalls;
        private readonly Func<SQLiteConnection> connection;

        public SqlExecution(int maximumConcurrentCalls, Func<SQLiteConnection> connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            this.concurrentCalls = new SemaphoreSlim(maximumConcurrentCalls, maximumConcurrentCalls);
            this.connection = connection;
        }

        public void Execute(Action<SQLiteConnection> action)
        {
            this.Execute<object>(connection =>
            {
                action(connection);
                return null;
            });
        }

        public T Execute<T>(Func<SQLiteConnection, T> function)
        {
            this.concurrentCalls.Wait();
            try
            {
                return function(this.connection());
            }
            finally
            {
                this.concurrentCalls.Release();
            }
        }

        public Task ExecuteAsync(Action<SQLiteConnection> action)
        {
            return Task.Run(() => this.Execute(action));
        }

        public Task<T> ExecuteAsync<T>(Func<SQLiteConnection, T> function)
        {
            return Task.Run(() => this.Execute(function));
        }

        public void Dispose()
        {
            this.concurrentCalls.Dispose();
        }
    }
}
