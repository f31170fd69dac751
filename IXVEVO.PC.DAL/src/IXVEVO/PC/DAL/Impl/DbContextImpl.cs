/*
 * Runs SQL on one lazily created connection and manages a single real transaction with a nesting
 * counter. OpenConnection gets the connection from DbConnectionManager and retries Oracle once
 * with an explicit descriptor. Insert, Execute, GetDataTable and GetScalar each create a command,
 * bind the arguments as P0, P1 and so on, and attach the open transaction if there is one. Begin,
 * Commit and Rollback share _transactions, _transactionsLevel and _rollbackOnly: only the
 * outermost call really commits or rolls back, and a nested rollback turns the final commit into a
 * rollback. Failures in the query, open and transaction methods are logged, raised through OnError
 * and rethrown as DALException.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Data.SqlClient;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common;
using IXVEVO.PC.DAL;
using IXVEVO.PC.DAL.Util;

using IXVEVO.PC.Globalization;
using IXVEVO.PC.Registry;
namespace IXVEVO.PC.DAL.Impl
{
    /// <summary>
    /// Implements low level access to the underlying DB platform.
    /// <para>This is internal implementation.</para>
    /// </summary>
    public class DbContextImpl : IDisposable
    {
        /// <summary>
        /// Classifies the exception that caused a failure. Each flag is computed on first read and
        /// cached in its nullable field, so later reads return the stored answer.
        /// </summary>
        public sealed class ErrorEventArgs : System.EventArgs
        {            
            private Exception _error;
            private bool? _isConnectionBroken;
            private bool? _isConnectionTimeOut;
            public ErrorEventArgs(Exception ex)
            {
                _error = ex;
            }
            public Exception Error
            {
                get { return _error; }
            }
            public bool IsConnectionBroken
            {
                get
                {
                    if (_isConnectionBroken == null)
                    {
                        _isConnectionBroken = false;
                        if (Error != null)
                        {
                            if (Error is OracleException)
                            {
                                OracleException ex = Error as OracleException;
                                // ORA-03111 etc...
                                switch (ex.Code)
                                {
                                        // ORA-03113: end-of-file on communication channel
                                        // ORA-03114: not connected to ORACLE
                                        // ORA-03111: break received on communication channel.
                                    case 3113:
                                    case 3114:
                                    case 3111:
                                        _isConnectionBroken = true;
                                        break;
                                }
                            }
                            else if (Error is SqlException)
                            {
                                SqlException ex = Error as SqlException;
                                // SQL Server uses severities 20 through 25 for fatal errors that
                                // close the connection, so these count as a broken connection.
                                if (ex.Class == 20
                                    || ex.Class == 21
                                    || ex.Class == 22
                                    || ex.Class == 23
                                    || ex.Class == 24
                                    || ex.Class == 25)
                                {
                                    _isConnectionBroken = true;
                                }
                            }
                        }
                    }
                    return _isConnectionBroken.Value;
                }
            }
            public bool IsConnectionTimeOut
            {
                get
                {
                    if (_isConnectionTimeOut == null)
                    {
                        _isConnectionTimeOut = false;
                        // Only the Oracle timeout code is recognized. A SQL Server timeout reads
                        // as false here and falls through to the plain logging branch of
                        // DBUtil_OnError.
                        if (Error != null && Error is OracleException)
                        {
                            OracleException ex = Error as OracleException;
                            switch (ex.Code)
                            {
                                case 12170: // ORA-12170: TNS:Connect timeout occurred
                                    _isConnectionTimeOut = true;
                                    break;
                            }
                        }
                    }
                    return _isConnectionTimeOut.Value;
                }
            }
        }
        public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
        /// <summary>
        /// Raised with the caught exception before each DALException is thrown.
        /// </summary>
        public event ErrorEventHandler OnError;

        /// <summary>
        /// On a broken connection the whole context is disposed, so the next OpenConnection builds
        /// a new connection. A timeout also clears the provider's connection pool first, so pooled
        /// connections that share the failed connection's pool are dropped. Because this runs
        /// before the throw, the caller's transaction and connection are already gone when it
        /// catches the DALException.
        /// </summary>
        private void DBUtil_OnError(object sender, ErrorEventArgs e)
        {
            if (e.IsConnectionBroken)
            {
                _logger.Error(string.Format("Connection was broken, existing resources will be released. {0}", e.Error.Message), e.Error);
                Dispose();
            }
            else if (e.IsConnectionTimeOut)
            {
                _logger.Error(string.Format("Connection timed out, clearing pool. {0}", e.Error.Message), e.Error);
                DBUtil_ClearPool();
                Dispose();
            }
            else
            {
                _logger.Error(e.Error.Message, e.Error);
            }
        }

        /// <summary>
        /// Needs _connection to still be set, which is why DBUtil_OnError calls this before
        /// Dispose. Errors raised here are only logged.
        /// </summary>
        private void DBUtil_ClearPool()
        {
            try
            {
                if (IsOracle)
                {
                    if (_connection != null)
                        OracleConnection.ClearPool(_connection as OracleConnection);
                }
                else
                {
                    if (_connection != null)
                        SqlConnection.ClearPool(_connection as SqlConnection);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("failed ClearPool({0}), {1}", (IsOracle ? "OracleClient" : "SqlClient"), ex.Message), ex);
            }
        } 

        #region Declarations

        ILTLogger _logger = LTLogger.GetLogger(typeof(DbContextImpl));

        /// <summary>
        /// Identifies this instance in the debug log lines for creation and disposal.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        private DbConnection _connection;
        private DbPlatformType _dbType = DbPlatformType.Unspecified;        
        /// <summary>
        /// Counts Begin calls not yet matched by a Commit or Rollback. _transactions holds at most
        /// one transaction, which is pushed when the first Begin finds the stack empty.
        /// </summary>
        private int _transactionsLevel;
        // Set by a nested rollback: the outermost commit then rolls the transaction back.
        private bool _rollbackOnly;
        private System.Collections.Generic.Stack<DbTransaction> _transactions = new System.Collections.Generic.Stack<DbTransaction>();
        /// <summary>
        /// Set back to false when OpenConnection creates a new connection, so a disposed instance
        /// can be reopened and later disposed again.
        /// </summary>
        private bool _isDisposed;

        #endregion Declarations

        #region Constructor

        /// <summary>
        /// Creation of a database context.
        /// </summary>
        public DbContextImpl()
        {
            _logger.DebugEx("connection created {0}", _guid);
            // Registers the built-in handler first. This ensures OnError always has a handler when
            // raised, and the broken-connection cleanup runs before any handler a caller adds.
            OnError += new ErrorEventHandler(DBUtil_OnError);
        }

        #endregion Constructor

        #region Properties
        public DbPlatformType DbType
        {
            get { return _dbType; }
        }

        /// <summary>
        /// False until OpenConnection sets _dbType, because the type starts as Unspecified.
        /// Platform-dependent branches therefore take the SQL Server path before the connection is
        /// opened.
        /// </summary>
        private bool IsOracle
        {
            get
            {
                return DbType == DbPlatformType.Oracle;
            }
        }
        #endregion
                
        #region Public methods
        /// <summary>
        /// Execute the insert statement
        /// </summary>
        /// <param name="sql">sql insert statement</param>
        /// <param name="seqName">For Oracal provide the sequence name, for SqlServer just pass an empty string</param>
        /// <param name="args">arguments</param>
        /// <returns></returns>
        public int Insert(string sql, string seqName, params object[] args)
        {
            _logger.Entry(string.Format("Insert({0}, {1})", sql, seqName));
            int retVal = 0;
            try
            {
                if (_connection == null)
                {
                    throw new InvalidOperationException(ResourceManager.ExceptionMessages[StringKey.CID_DAL_INSERT_CONN_NOT_DEF]);
                }
                // On SQL Server the key comes from SCOPE_IDENTITY appended to the same batch. It
                // returns the identity generated by this insert in its own scope, and
                // ExecuteScalar hands it back; for example, 42 for a new row with id 42.
                if (!IsOracle)
                {
                    sql += "; SELECT SCOPE_IDENTITY() as lastid";
                }
                using (DbCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.Bind(args, DbType);
                    // The command must join the open transaction explicitly, because SqlClient
                    // rejects a command on a connection with a pending transaction unless its
                    // Transaction is set.
                    if (_transactions.Count > 0)
                    {
                        cmd.Transaction = _transactions.Peek();
                    }
                    if (IsOracle)
                    {
                        // On Oracle the return value stays 0 until the sequence is read below.
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        retVal = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                    _logger.DebugEx(cmd.CommandText);
                }
                if (IsOracle)
                {
                    // The key is read as seqName.CURRVAL in a second query on the same session.
                    // Oracle defines CURRVAL only after the session has called NEXTVAL, so the
                    // insert must take its key from that sequence. seqName is formatted into the
                    // SQL text, not bound as a parameter.
                    sql = string.Format("SELECT {0}.CURRVAL FROM dual", seqName);
                    // Goes through GetScalar, which throws on failure, so a failed key read on
                    // Oracle is reported by the catch below.
                    retVal = Convert.ToInt32(GetScalar(sql));
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Insert({0})", sql), ex);
                OnError(this, new ErrorEventArgs(ex));
                throw new DALException(string.Format(ResourceManager.ExceptionMessages[StringKey.CID_DAL_INSERT_FAILED], sql, ex.Message), ex);
            }
            _logger.Exit(string.Format("ExeInsertcCmd {0}", retVal));
            return retVal;
        }

        /// <summary>
        /// Execute Non Query type of SQL Command to change record and not return any result data.
        /// </summary>
        /// <param name="sql">sql</param>
        /// <param name="args">arguments</param>
        /// <returns></returns>
        public int Execute(string sql, params object[] args)
        {
            // Returns the affected-row count reported by ExecuteNonQuery. On failure, it reuses
            // the insert-failed resource message.
            _logger.Entry(string.Format("ExecCmd({0})", sql));
            int retVal;
            try
            {
                if (_connection == null)
                {
                    throw new InvalidOperationException(ResourceManager.ExceptionMessages[StringKey.CID_DAL_INSERT_CONN_NOT_DEF]);
                }
                using (DbCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.Bind(args, DbType);
                    if (_transactions.Count > 0)
                    {
                        cmd.Transaction = _transactions.Peek();
                    }
                    retVal = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("ExecCmd({0})", sql), ex);
                OnError(this, new ErrorEventArgs(ex));
                throw new DALException(string.Format(ResourceManager.ExceptionMessages[StringKey.CID_DAL_INSERT_FAILED], sql, ex.Message), ex);
            }
            _logger.Exit(string.Format("ExecCmd {0}", retVal));
            return retVal;
        }

        /// <summary>
        /// Execute SQL Statement that returns result 
        /// </summary>
        /// <param name="sql">sql</param>
        /// <param name="args">arguments</param>
        /// <returns></returns>
        public DataTable GetDataTable(string sql, params object[] args)
        {
            // The whole result set is loaded into a new DataTable with OverwriteChanges, and the
            // reader is disposed before the method returns, so the table stays usable after the
            // connection is closed.
            _logger.Entry(string.Format("ADOHelperImpl.GetDataTable({0})", sql));
            DataTable retVal;
            try
            {
                if (_connection == null)
                {
                    throw new InvalidOperationException(ResourceManager.ExceptionMessages[StringKey.CID_DAL_INSERT_CONN_NOT_DEF]);
                }
                using (DbCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.Bind(args, DbType);
                    if (_transactions.Count > 0)
                    {
                        cmd.Transaction = _transactions.Peek();
                    }
                    using (IDataReader rdr = cmd.ExecuteReader())
                    {
                        retVal = new DataTable();
                        retVal.Load(rdr, LoadOption.OverwriteChanges);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("GetDataTable({0})", sql), ex);
                OnError(this, new ErrorEventArgs(ex));
                throw new DALException(string.Format(ResourceManager.ExceptionMessages[StringKey.CID_DAL_GETDATATABLE_FAILED], sql, ex.Message), ex);
            }
            _logger.Exit("ADOHelperImpl.GetDataTable");
            return retVal;
        }
        

        /// <summary>
        /// Execute query with single value results return
        /// </summary>
        /// <param name="sql">sql</param>
        /// <param name="args">arguments</param>
        /// <returns></returns>
        public object GetScalar(string sql, params object[] args)
        {
            // Returns ExecuteScalar's value, which is the first column of the first row, or null
            // when there are no rows. Insert on Oracle, GetTime and GetNextInSequence all build on
            // this method, so their failures also pass through its OnError and DALException.
            _logger.Entry(string.Format("GetScalar({0})", sql));
            object retVal;
            try
            {
                using (DbCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = sql;                    
                    cmd.Bind(args, DbType);
                    if (_transactions.Count > 0)
                    {
                        cmd.Transaction = _transactions.Peek();
                    }
                    retVal = cmd.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("GetScalar({0})", sql), ex);
                OnError(this, new ErrorEventArgs(ex));
                throw new DALException(string.Format(ResourceManager.ExceptionMessages[StringKey.CID_DAL_GETDATATABLE_FAILED], sql, ex.Message), ex);
            }
            _logger.Exit("GetScalar");
            return retVal;
        }

        public DateTime GetTime()
        {
            // The query text depends on the platform set by OpenConnection. Before that, DbType is
            // Unspecified and the SQL Server form is used.
            string sql = IsOracle ? "SELECT SYSDATE FROM dual" : "SELECT GetDate() AS TIME;";
            return Convert.ToDateTime(GetScalar(sql));
        }
        /// <summary>
        /// Get next availible value in sequnce specified by table name and column name.
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public int GetNextInSequence(string tableName, string columnName)
        {
            // Reads MAX of the column and adds one. An empty table or an all-NULL column yields 1,
            // and a maximum of 41 yields 42. The null argument array binds no parameters, and the
            // table and column names are formatted into the SQL.
            object val = GetScalar(string.Format("SELECT MAX({0}) FROM {1}", columnName, tableName), null);
            if (val == null || Convert.IsDBNull(val))
                return 1;
            return (Convert.ToInt32(val) + 1);
        }
        /// <summary>
        /// Opens the database connection, retrying Oracle with an explicit descriptor.
        /// </summary>
        /// <returns>true if success</returns>
        public virtual bool OpenConnection(bool isLabProject, string project)
        {
            // An existing connection object is reused and opened only if needed, so a call after a
            // successful open changes nothing and returns true.
            _logger.Entry("OpenConnection");
            try
            {
                // _connection is null on first use and after Dispose, so this is where a disposed
                // context gets a new connection and its _dbType.
                if (_connection == null)
                {
                    _isDisposed = false;
                    _connection = DbConnectionManager.CreateConnection(ref _dbType, isLabProject, project);
                }
                if (_connection.State != ConnectionState.Open)
                {
                    try
                    {
                        _connection.Open();
                    }
                    catch (Exception ex)
                    {
                        _logger.Error("OpenConnection: 1st try", ex);
                        // Retries only when the failed connection is an OracleClient one that is
                        // still Closed. It is replaced by a connection built with the alternative
                        // descriptor from CreateDatasource, and a failure of that second open goes
                        // to the outer catch.
                        if (_connection.State == ConnectionState.Closed && _connection.GetType().FullName.ToLower().Contains("oracle"))
                        {
                            _isDisposed = false;
                            _connection = DbConnectionManager.CreateConnection(ref _dbType, isLabProject, project, true);
                            _connection.Open();
                        }
                        else
                        {
                            OnError(this, new ErrorEventArgs(ex));
                            throw new DALException(string.Format(ResourceManager.ExceptionMessages[StringKey.CID_DAL_OPEN_CONN_FAILED], ex.Message), ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures from CreateConnection and from the Oracle retry. OnError may
                // dispose this context before the DALException is thrown.
                _logger.Error("OpenConnection 2n try", ex);
                OnError(this, new ErrorEventArgs(ex));
                throw new DALException(string.Format(ResourceManager.ExceptionMessages[StringKey.CID_DAL_OPEN_CONN_FAILED], ex.Message), ex);
            }
            // Reports the connection's actual state rather than a fixed true.
            var retVal = (_connection.State == ConnectionState.Open);
            _logger.Exit("OpenConnection");
            return retVal;
        }
        /// <summary>
        /// Closes and releases the database connection.
        /// </summary>
        /// <returns>true if success</returns>
        public virtual bool CloseConnection()
        {
            // Closing also disposes the context, which drops any pending transaction and the
            // connection, so a later OpenConnection builds a fresh connection. Failures, including
            // a call when no connection exists, are only logged and returned as false, without
            // raising OnError.
            _logger.Entry("CloseConnection");
            bool retVal = false;
            try
            {
                _connection.Close();
                Dispose();
                retVal = true;
            }
            catch (Exception ex)
            {
                _logger.Error("CloseConnection", ex);
            }
            _logger.Exit("CloseConnection");
            return retVal;
        }
        public virtual bool IsConnectionOpen
        {
            get { return _connection != null && _connection.State == ConnectionState.Open; }
        }
        public virtual void BeginTrans()
        {            
            try
            {
                // Only the first Begin starts a real ReadCommitted transaction. Nested calls just
                // raise the level, so all nested work shares that one transaction.
                if (_transactions.Count == 0)
                {
                    var tx = _connection.BeginTransaction(IsolationLevel.ReadCommitted);
                    _transactions.Push(tx);
                }
                _transactionsLevel++;
            }
            catch (Exception ex)
            {
                _logger.Error("BeginTrans", ex);
                OnError(this, new ErrorEventArgs(ex));
                throw new DALException(string.Format(ResourceManager.ExceptionMessages[StringKey.CID_DAL_BEGINTRANS_FAILED], ex.Message), ex);
            }
        }
        /// <summary>
        /// Nested commits only decrement the level; the single real transaction is committed when
        /// the outermost commit brings the level to zero. With Begin called three times, the third
        /// Commit is the one that commits. After a nested rollback that commit rolls back and fails.
        /// </summary>
        public virtual void CommitTrans()
        {
            _logger.Entry("CommitTrans");
            try
            {
                // A Commit without a matching Begin (level 0) does nothing.
                if (_transactionsLevel > 0)
                {
                    _transactionsLevel--;
                    if (_transactionsLevel == 0 && _transactions.Count > 0)
                    {
                        using (DbTransaction tx = _transactions.Pop())
                        {
                            if (_rollbackOnly)
                            {
                                // The flag is cleared before Rollback so the next transaction
                                // starts clean, even if Rollback throws. The catch below turns the
                                // thrown exception into a DALException.
                                _rollbackOnly = false;
                                tx.Rollback();
                                throw new InvalidOperationException("A nested transaction was rolled back, so the transaction was rolled back");
                            }
                            _logger.Debug("CommitTrans commiting transaction");
                            tx.Commit();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("CommitTrans", ex);
                OnError(this, new ErrorEventArgs(ex));
                throw new DALException(string.Format(ResourceManager.ExceptionMessages[StringKey.CID_DAL_COMMITTRANS_FAILED], ex.Message), ex);
            }
            _logger.Exit("CommitTrans");
        }
        public virtual void RollbackTrans()
        {
            _logger.Entry("RollbackTrans");
            try
            {
                // Example with three Begins: the first Rollback lowers the level to 2 and only
                // sets _rollbackOnly. The next call lowers it to 1. The last call rolls back if it
                // is a Rollback, or rolls back and throws if it is a Commit.
                if (_transactionsLevel > 0)
                {
                    _transactionsLevel--;
                    if (_transactionsLevel == 0 && _transactions.Count > 0)
                    {
                        _rollbackOnly = false;
                        using (DbTransaction tx = _transactions.Pop())
                        {
                            tx.Rollback();
                        }
                    }
                    else if (_transactionsLevel > 0)
                    {
                        _rollbackOnly = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("RollbackTrans", ex);
                OnError(this, new ErrorEventArgs(ex));
                 throw new DALException(string.Format(ResourceManager.ExceptionMessages[StringKey.CID_DAL_ROLLBACKTRANS_FAILED], ex.Message), ex);               
            }
            _logger.Exit("RollbackTrans");
        }
        #endregion Public methods
        #region IDisposable Members
        public void Dispose()
        {
            // Calls Dispose(true)
            Dispose(true);
        }
        /// <summary>
        /// Pending transactions are disposed without a commit, the nesting state is reset, and the
        /// connection is disposed and cleared, so OpenConnection can start over. A second call does
        /// nothing until OpenConnection resets _isDisposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!(_isDisposed))
            {
                if (disposing)
                {
                    // Release managed resources
                    _logger.DebugEx("disposing {0}", _guid);
                    // Dispose any transactions that were not already committed or rolled back                    
                    while (_transactions.Count > 0)
                    {
                        using (var tx = _transactions.Pop())
                        { 
                            tx.Dispose();
                        }
                    }
                    _transactionsLevel = 0;                                        
                    _rollbackOnly = false;
                    if (_connection != null)
                    {
                        _connection.Dispose();
                        _connection = null;
                    }
                    // Suppress finilization
                    GC.SuppressFinalize(this);
                }
            }
            _isDisposed = true;
        }
        #endregion
    }
}
