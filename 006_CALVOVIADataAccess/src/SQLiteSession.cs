/*
 * Holds one SQLiteConnection and at most one transaction for a group of queries. Queries from
 * CreateQuery run on this session, and their CreateCommand opens the connection and enlists the
 * current transaction. Work done between BeginTransaction and CommitTransaction or
 * RollbackTransaction therefore succeeds or fails together. Dispose rolls back any transaction
 * still open, so changes are lost unless they are committed first.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SQLite;

namespace CALVOVIA.DataAccess
{
	/// <summary>
	/// SQLite会话对象
	/// </summary>
    public class SQLiteSession : IDisposable
	{
        private SQLiteConnection _connection;
        /// <summary>
        /// Read by every SQLiteSession and SQLiteQuery constructor; when it is non-empty, the file
        /// paths and connection strings passed to them are ignored.
        /// </summary>
        public static string GlobalConnectionString { get; set; }
        private SQLiteTransaction _transaction;

        /// <summary>
        /// Uses the same rule as SQLiteQuery: a non-empty GlobalConnectionString wins, otherwise
        /// the configured file under the application base directory is used. The connection is
        /// created here but not opened.
        /// </summary>
        public SQLiteSession()
        {
            if (string.IsNullOrEmpty(this.ConnectionString))
            {
                if (!string.IsNullOrEmpty(GlobalConnectionString))
                {
                    this.ConnectionString = GlobalConnectionString;
                }
                else
                {
                    string path = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, SQLiteQuery.DefaultDbFilePath);
                    this.ConnectionString = "Data Source = " + path + ";";
                }
            }
            _connection = new SQLiteConnection(this.ConnectionString);
        }

        public SQLiteSession(string dbFilePath)
        {
            if (string.IsNullOrEmpty(this.ConnectionString))
            {
                if (!string.IsNullOrEmpty(GlobalConnectionString))
                {
                    this.ConnectionString = GlobalConnectionString;
                }
                else
                {
                    this.ConnectionString = "Data Source = " + dbFilePath + ";";
                }
            }
            _connection = new SQLiteConnection(this.ConnectionString);
        }

        public SQLiteSession(string connString, bool isPath)
        {
            if (string.IsNullOrEmpty(this.ConnectionString))
            {
                if (!string.IsNullOrEmpty(GlobalConnectionString))
                {
                    this.ConnectionString = GlobalConnectionString;
                }
                else
                {
                    if (isPath)
                        this.ConnectionString = "Data Source = " + connString + ";";
                    else
                        this.ConnectionString = connString;
                }
            }
            _connection = new SQLiteConnection(this.ConnectionString);
        }
        
        public string ConnectionString { get; set; }
        public SQLiteConnection Connection {
            get { return _connection; }
        }

        public SQLiteTransaction Transaction
        {
            get { return _transaction; }
        }

        /// <summary>
        /// The query's own connection string goes unused because Session is assigned before any
        /// execute; the query will not dispose this session, so the caller still has to.
        /// </summary>
        public SQLiteQuery CreateQuery()
        {
            SQLiteQuery query = new SQLiteQuery(this.ConnectionString);
            query.Session = this;
            return query;
        }


        /// <summary>
        /// A second call returns the running transaction, so nested begins share one transaction
        /// and the first commit or rollback ends it for all of them.
        /// </summary>
        public SQLiteTransaction BeginTransaction()
        {
            if (_transaction != null) return _transaction;

            if (_connection.State != ConnectionState.Open)
            {
                _connection.Open();
            }
            _transaction = _connection.BeginTransaction();
            return _transaction;
        }

        /// <summary>
        /// A running transaction is returned unchanged, so isolationLevel only takes effect when no
        /// transaction is active.
        /// </summary>
        public SQLiteTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            if (_transaction != null) return _transaction;

            if (_connection.State != ConnectionState.Open)
            {
                _connection.Open();
            }
            _transaction = _connection.BeginTransaction(isolationLevel);
            return _transaction;
        }

        /// <summary>
        /// Does nothing without a transaction; clearing the field lets a later BeginTransaction
        /// start a new one.
        /// </summary>
        public void CommitTransaction()
        {
            if (_transaction == null) return;

            _transaction.Commit();
            _transaction.Dispose();
            _transaction = null;
        }

        public void RollbackTransaction()
        {
            if (_transaction == null) return;

            _transaction.Rollback();
            _transaction.Dispose();
            _transaction = null;
        }

        /// <summary>
        /// An uncommitted transaction is rolled back here; the connection is closed and disposed
        /// only when it is not already closed.
        /// </summary>
        public void Dispose()
        {
            if (_connection != null)
            {
                if (_transaction != null)
                {
                    _transaction.Rollback();
                    _transaction.Dispose();
                }
                if (_connection.State != ConnectionState.Closed)
                {
                    _connection.Close();
                    _connection.Dispose();
                }
            }
        }
	}
}
