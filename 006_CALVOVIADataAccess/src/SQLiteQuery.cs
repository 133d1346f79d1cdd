/*
 * Runs SQL text against a SQLite database and turns the results into scalars, readers, data sets
 * or entities. Each query lazily builds one SQLiteCommand. It also builds its own SQLiteSession
 * unless a session is assigned first. Every execute method goes through CreateCommand, which binds
 * that command to the session's connection, opens the connection and enlists the session's
 * transaction. Parameters created through CreateParameter live on the same reused command, so they
 * must be added before the execute call, and they stay for later calls. Dispose releases the
 * command, and it releases a session only when the query created that session itself.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Configuration;
using CALVOVIA.Context;
using CALVOVIA.Common;
using CALVOVIA.Model;

namespace CALVOVIA.DataAccess
{
	/// <summary>
	/// SQLite数据查询对象
	/// </summary>
    public class SQLiteQuery : IDisposable
	{
        /// <summary>
        /// Set only when the Session getter creates the session; Dispose disposes the session only
        /// then, leaving an assigned session to its owner.
        /// </summary>
        private bool _ownSession;
        /// <summary>
        /// Set after the first Prepare so that CreateCommand prepares the reused command at most
        /// once per query object.
        /// </summary>
        private bool _prepared;

        private SQLiteSession _session;
        private SQLiteCommand _command;
		private CommandType _commandType = CommandType.Text;
        /// <summary>
        /// Timeout in seconds, copied onto the command at each CreateCommand call.
        /// </summary>
        private int _commandTimeout = 20;
        /// <summary>
        /// Static, so turning it on makes every query bump XContext.Current.QueryTimes after each
        /// execute that returns without throwing.
        /// </summary>
        public static bool RecordQueryTimes { get; set; }

        private bool _isPrepare = false;

        private static string _defaultDbFilePath;
        public static string DefaultDbFilePath
        {
            get
            {
                // Read from the SQLiteDbFile app setting only while no value is held; an assigned
                // value is kept, and an empty setting is read again on each access.
                if (string.IsNullOrEmpty(_defaultDbFilePath))
                {
                    _defaultDbFilePath = ConfigurationManager.AppSettings["SQLiteDbFile"];
                }
                return _defaultDbFilePath;
            }
            set { _defaultDbFilePath = value; }
        }

        /// <summary>
        /// Resolves the connection string: a non-empty SQLiteSession.GlobalConnectionString wins;
        /// otherwise DefaultDbFilePath is joined to the application base directory, e.g. base
        /// C:\app\ and file data\site.db give "Data Source = C:\app\data\site.db;".
        /// </summary>
        public SQLiteQuery()
        {
            if (string.IsNullOrEmpty(this.ConnectionString))
            {
                if (!string.IsNullOrEmpty(SQLiteSession.GlobalConnectionString))
                {
                    this.ConnectionString = SQLiteSession.GlobalConnectionString;
                }
                else
                {
                    this.ConnectionString = "Data Source = " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DefaultDbFilePath) + ";";
                }
            }
        }
        /// <summary>
        /// An explicit file path is ignored when GlobalConnectionString is set; otherwise the path
        /// is wrapped as given in a Data Source clause and is not joined to the application base
        /// directory.
        /// </summary>
        public SQLiteQuery(string dbFilePath)
        {
            if (!string.IsNullOrEmpty(SQLiteSession.GlobalConnectionString))
            {
                this.ConnectionString = SQLiteSession.GlobalConnectionString;
            }
            else
            {
                this.ConnectionString = "Data Source = " + dbFilePath + ";";
            }
        }

        /// <summary>
        /// When isPath is true, connString is wrapped in a Data Source clause; when it is false,
        /// connString is taken as a full connection string. A non-empty GlobalConnectionString
        /// overrides both.
        /// </summary>
        public SQLiteQuery(string connString, bool isPath)
        {
            if (string.IsNullOrEmpty(this.ConnectionString))
            {
                if (!string.IsNullOrEmpty(SQLiteSession.GlobalConnectionString))
                {
                    this.ConnectionString = SQLiteSession.GlobalConnectionString;
                }
                else
                {
                    if (isPath)
                        this.ConnectionString = "Data Source = " + connString + ";";
                    else
                        this.ConnectionString = connString;
                }
            }
        }

        /// <summary>
        /// The getter creates a session on first read and marks it as owned. The setter refuses to
        /// replace any existing session, including one made by an earlier read. An outside session
        /// must therefore be assigned before the first execute, as SQLiteSession.CreateQuery does.
        /// </summary>
        public SQLiteSession Session
		{
			get
			{
                if (_session == null)
                {
                    _session = new SQLiteSession(this.ConnectionString, false);
                    _ownSession = true;
                }
                return _session;
			}
			set
			{
                if (_session != null)
                {
                    throw new Exception("当前SQLiteSession已经存在！");
                }
                _session = value;
			}
		}

        public string ConnectionString { get; set; }

        /// <summary>
        /// One command object is created on first use and reused by every execute call and by
        /// CreateParameter, so parameters and the prepared state carry over between executions.
        /// </summary>
        public SQLiteCommand Command
        {
            get
            {
                if (_command == null)
                {
                    _command = new SQLiteCommand();
                }
                return _command;
            }
            set
            {
                this._command = value;
            }
        }

        public CommandType CommandType
        {
            get { return _commandType; }
            set { _commandType = value; }
        }
        public int CommandTimeout
        {
            get { return _commandTimeout; }
            set { _commandTimeout = value; }
        }

        /// <summary>
        /// 是否准备执行，如果是，会先调用SQLiteCommand.Prepare方法，然后再执行
        /// </summary>
        public bool IsPrepare
        {
            get { return _isPrepare; }
            set { this._isPrepare = value; }
        }

        /// <summary>
        /// Re-binds the shared command for each execute. The connection is set first because the
        /// open check and the transaction enlistment read it; text, type and timeout then come from
        /// the current properties. The connection is left open after the call, and the session's
        /// active transaction, if any, is attached so the statement joins it.
        /// </summary>
        private SQLiteCommand CreateCommand(string commandText)
        {
            SQLiteCommand command = this.Command;
            command.Connection = this.Session.Connection;
            command.CommandText = commandText;
            command.CommandType = this.CommandType;
            command.CommandTimeout = this.CommandTimeout;
            if (command.Connection.State != System.Data.ConnectionState.Open)
            {
                command.Connection.Open();
            }
            if (this.Session.Transaction != null)
            {
                command.Transaction = this.Session.Transaction;
            }
            // Prepare runs only on the first execution with IsPrepare set; later executions see
            // the flag already set and skip it even when the command text has changed.
            if (this.IsPrepare && !this._prepared)
            {
                command.Prepare();
                this._prepared = true;
            }
            return command;
        }

        #region 创建参数
        /// <summary>
        /// Input parameter; value handling and reuse by name follow the private overload below.
        /// </summary>
        public SQLiteParameter CreateParameter<T>(string name, T value, DbType type)
        {
            return CreateParameter<T>(name, value, type, null, null);
        }

        public SQLiteParameter CreateParameter<T>(string name, T value, DbType type, int size)
        {
            return CreateParameter<T>(name, value, type, size, null);
        }

        /// <summary>
        /// Directional parameter whose initial value is default(T): DBNull for reference types, but
        /// an actual value such as 0 when T is int.
        /// </summary>
        public SQLiteParameter CreateParameter<T>(string name, DbType type, ParameterDirection direction)
        {
            return CreateParameter<T>(name, default(T), type, null, direction);
        }

        public SQLiteParameter CreateParameter<T>(string name, DbType type, int size, ParameterDirection direction)
        {
            return CreateParameter<T>(name, default(T), type, size, direction);
        }

        /// <summary>
        /// Finds a parameter by name on the shared command, or creates one, and then fills it.
        /// Reusing a name overwrites the type and value, so calling this again changes the value
        /// for the next execution. Size and direction keep their earlier settings when they are not
        /// passed.
        /// </summary>
        private SQLiteParameter CreateParameter<T>(string name, T value, DbType? type, int? size, ParameterDirection? direction)
        {
            if (!type.HasValue)
            {
                throw new ArgumentNullException("type", "必须指定DbType");
            }
            //判断是否已经有相同参数，如果有，则直接使用
            SQLiteParameter param;
            if (Command.Parameters.Contains(name))
            {
                param = Command.Parameters[name];
            }
            else
            {
                param = new SQLiteParameter();
                param.ParameterName = name;
                Command.Parameters.Add(param);
            }

            if (type.HasValue)
            {
                param.DbType = type.Value;
            }

            // The (object) cast makes the null test work for any T; null is stored as DBNull so
            // the provider sends SQL NULL.
            if ((object)value == null)
            {
                param.Value = System.DBNull.Value;
            }
            else if (value is DateTime || value is DateTime?)
            {
                // DateTime values outside Globals.SQL_MIN_DATE_TIME to SQL_MAX_DATE_TIME are
                // clamped to the nearer bound; a DateTime? with a value arrives boxed as DateTime,
                // so the first type test already covers it.
                if (Convert.ToDateTime(value) < Globals.SQL_MIN_DATE_TIME)
                {
                    param.Value = Globals.SQL_MIN_DATE_TIME;
                }
                else if (Convert.ToDateTime(value) > Globals.SQL_MAX_DATE_TIME)
                {
                    param.Value = Globals.SQL_MAX_DATE_TIME;
                }
                else
                {
                    param.Value = value;
                }
            }
            else
            {
                param.Value = value;
            }

            if (size.HasValue)
            {
                param.Size = size.Value;
            }
            if (direction.HasValue)
            {
                param.Direction = direction.Value;
            }
            return param;
        }
        #endregion

        /// <summary>
        /// Returns the first column of the first row; the counter is bumped only after
        /// ExecuteScalar returns, so a query that throws is not counted.
        /// </summary>
        public object ExecuteScalar(string commandText)
        {
            object val;
            SQLiteCommand command = this.CreateCommand(commandText);
            val = command.ExecuteScalar();
            if (RecordQueryTimes)
                XContext.Current.QueryTimes += 1;
            return val;
            
        }

        public T ExecuteScalar<T>(string commandText)
        {
            return ExecuteScalar<T>(commandText, default(T));
        }

        /// <summary>
        /// Returns defaultValue for no row or SQL NULL; otherwise converts by T's TypeCode through
        /// Convert, e.g. COUNT(*) comes back as a boxed Int64 42, which Convert.ToInt32 turns into
        /// 42 where a direct unbox to int would throw.
        /// </summary>
        public T ExecuteScalar<T>(string commandText,T defaultValue)
        {
            object val = ExecuteScalar(commandText);
            if ((val == null) || (val == DBNull.Value))
            {
                return defaultValue;
            }
            else
            {
                TypeCode typeCode = Type.GetTypeCode(typeof(T));
                switch (typeCode)
                {
                    case TypeCode.Boolean:
                        return (T)((object)Convert.ToBoolean(val));
                    case TypeCode.Byte:
                        return (T)((object)Convert.ToByte(val));
                    case TypeCode.Char:
                        return (T)((object)Convert.ToChar(val));
                    case TypeCode.DateTime:
                        // Dates whose day is on or before the minimum bound's day become
                        // DateTime.MinValue, and dates on or after the maximum bound's day become
                        // DateTime.MaxValue, ignoring time of day; this reverses the clamping
                        // applied to parameters.
                        DateTime dt = Convert.ToDateTime(val);
                        if (dt.Date <= Globals.SQL_MIN_DATE_TIME.Date)
                        {
                            dt = DateTime.MinValue;
                        }
                        else if (dt.Date >= Globals.SQL_MAX_DATE_TIME.Date)
                        {
                            dt = DateTime.MaxValue;
                        }
                        return (T)((object)dt);
                    case TypeCode.Decimal:
                        return (T)((object)Convert.ToDecimal(val));
                    case TypeCode.Double:
                        return (T)((object)Convert.ToDouble(val));
                    case TypeCode.Int16:
                        return (T)((object)Convert.ToInt16(val));
                    case TypeCode.Int32:
                        return (T)((object)Convert.ToInt32(val));
                    case TypeCode.Int64:
                        return (T)((object)Convert.ToInt64(val));
                    case TypeCode.SByte:
                        return (T)((object)Convert.ToSByte(val));
                    case TypeCode.Single:
                        return (T)((object)Convert.ToSingle(val));
                    case TypeCode.String:
                        return (T)((object)Convert.ToString(val));
                    case TypeCode.UInt16:
                        return (T)((object)Convert.ToUInt16(val));
                    case TypeCode.UInt32:
                        return (T)((object)Convert.ToUInt32(val));
                    case TypeCode.UInt64:
                        return (T)((object)Convert.ToUInt64(val));
                    default:
                        // Nullable, Guid, byte[] and other TypeCode.Object types get a plain cast,
                        // so the stored value must already box exactly to T.
                        return (T)val;
                }
            }
        }

        /// <summary>
        /// Returns an open, wrapped reader that the caller must dispose; the session's connection
        /// stays occupied by it until then. The query is counted when the reader is returned,
        /// before any rows are read.
        /// </summary>
        public XSQLiteDbReader ExecuteReader(string commandText)
        {
            XSQLiteDbReader resultReader;
            SQLiteCommand command = this.CreateCommand(commandText);
            SQLiteDataReader reader = command.ExecuteReader();
            resultReader = new XSQLiteDbReader(reader);
            if (RecordQueryTimes)
                XContext.Current.QueryTimes += 1;
            return resultReader;
        }

        /// <summary>
        /// Loads only the table structure, with no rows; SchemaType.Mapped applies the adapter's
        /// table mappings.
        /// </summary>
        public DataSet ExecuteSchemaDataSet(string commandText)
        {
            DataSet dataSet = new DataSet();
            SQLiteCommand command = this.CreateCommand(commandText);
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
            {
                adapter.FillSchema(dataSet, SchemaType.Mapped);
            }
            if (RecordQueryTimes)
                XContext.Current.QueryTimes += 1;
            return dataSet;
        }

        /// <summary>
        /// The connection was opened by CreateCommand, so Fill leaves it open for later calls on
        /// the same session.
        /// </summary>
        public DataSet ExecuteDataSet(string commandText)
        {
            DataSet dataSet = new DataSet();
            SQLiteCommand command = this.CreateCommand(commandText);
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
            {
                adapter.Fill(dataSet);
            }
            if (RecordQueryTimes)
                XContext.Current.QueryTimes += 1;
            return dataSet;
        }

        /// <summary>
        /// Like ExecuteDataSet, but only the first result set is loaded, into a single table.
        /// </summary>
        public DataTable ExecuteDataTable(string commandText)
        {
            DataTable dataTable = new DataTable();
            SQLiteCommand command = this.CreateCommand(commandText);
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
            {
                adapter.Fill(dataTable);
            }
            if (RecordQueryTimes)
                XContext.Current.QueryTimes += 1;
            return dataTable;
        }

        public int ExecuteNonQuery(string commandText)
        {
            // An empty script (such as a tag refresh for a post without tags) has nothing to run,
            // and the provider fails on an empty command.
            if (string.IsNullOrWhiteSpace(commandText))
                return 0;
            int result;
            SQLiteCommand command = this.CreateCommand(commandText);
            result = command.ExecuteNonQuery();
            if (RecordQueryTimes)
                XContext.Current.QueryTimes += 1;
            return result;
        }

        public T QueryForEntity<T>(string commandText) where T : IEntitySet, new()
        {
            return QueryForEntity<T>(commandText, DataReaderFields.None);
        }

        /// <summary>
        /// Maps only the first row through SetProperty and ignores extra rows; an empty result
        /// gives default(T), which is null for class entities. The reader is disposed before the
        /// method returns.
        /// </summary>
        public T QueryForEntity<T>(string commandText, DataReaderFields fields) where T : IEntitySet, new()
        {
            T result;

            using (XSQLiteDbReader reader = this.ExecuteReader(commandText))
            {
                if (reader.Next)
                {
                    result = new T();
                    result.SetProperty(reader, fields);
                }
                else
                {
                    result = default(T);
                }
            }
            return result;
        }

        public System.Collections.Generic.List<T> QueryForEntityList<T>(string commandText) where T : IEntitySet, new()
        {
            return QueryForEntityList<T>(commandText, DataReaderFields.None);
        }

        /// <summary>
        /// Builds one new entity per row, in reader order; an empty result gives an empty list, not
        /// null.
        /// </summary>
        public System.Collections.Generic.List<T> QueryForEntityList<T>(string commandText, DataReaderFields fields) where T : IEntitySet, new()
        {
            System.Collections.Generic.List<T> result = new System.Collections.Generic.List<T>();
            using (XSQLiteDbReader reader = this.ExecuteReader(commandText))
            {
                while (reader.Next)
                {
                    T item = new T();
                    item.SetProperty(reader, fields);
                    result.Add(item);
                }
            }
            return result;
        }

        public System.Collections.Generic.Dictionary<K, T> QueryForEntityDictionary<K, T>(string commandText, string keyField) where T : IEntitySet, new()
        {
            return QueryForEntityDictionary<K, T>(commandText, keyField, DataReaderFields.None);
        }

        /// <summary>
        /// Keys each entity by the keyField column, read as K before the row is mapped; a duplicate
        /// key makes Dictionary.Add throw ArgumentException, which ends the loop and disposes the
        /// reader.
        /// </summary>
        public System.Collections.Generic.Dictionary<K, T> QueryForEntityDictionary<K, T>(string commandText, string keyField, DataReaderFields fields) where T : IEntitySet, new()
        {
            System.Collections.Generic.Dictionary<K, T> result = new System.Collections.Generic.Dictionary<K, T>();
            using (XSQLiteDbReader reader = this.ExecuteReader(commandText))
            {
                while (reader.Next)
                {
                    K key = reader.Get<K>(keyField);
                    T item = new T();
                    item.SetProperty(reader, fields);
                    result.Add(key, item);
                }
            }
            return result;
        }

        /// <summary>
        /// Clears the parameters before disposing the command, then disposes the session only if
        /// this query created it, so an assigned session keeps its connection and transaction for
        /// its owner.
        /// </summary>
        public void Dispose()
        {
            if (this.Command != null)
            {
                this.Command.Parameters.Clear();
                this.Command.Dispose();
            }
            if (this._ownSession)
            {
                this._session.Dispose();
            }
        }
	}
}
