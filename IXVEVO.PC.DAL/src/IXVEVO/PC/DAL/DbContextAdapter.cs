/*
 * Builds and opens IDbContext instances for callers. Each DbContextHelper factory creates a
 * DbContextAdapter and opens it for the regular or the lab project, optionally for a named
 * project, then calls Begin when a transaction is requested. The adapter forwards every call to
 * one DbContextImpl, which holds the connection, the transaction stack and the error handling. The
 * caller owns the returned context and disposes it when done, which releases the underlying
 * connection.
 */
using System;
using System.Data;
using IXVEVO.PC.Registry;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common;
using IXVEVO.PC.DAL;
using IXVEVO.PC.DAL.Impl;
namespace IXVEVO.PC.DAL
{
    public static class DbContextHelper
    {
        /// <summary>
        /// Opens a database context without a project name in the call.
        /// </summary>
        /// <returns></returns>
        public static IDbContext GetContext()
        {
            return GetContext(false);
        }
        /// <summary>
        /// The connection is opened before Begin because the transaction is started on that open
        /// connection. With tx true, the caller later ends it with one Commit or Rollback.
        /// </summary>
        public static IDbContext GetContext(bool tx)
        {
            IDbContext ctx = new IXVEVO.PC.DAL.Impl.DbContextAdapter(); ;
            ctx.Open(false);
            if (tx)
            {
                ctx.Begin();
            }
            return ctx;
        }
        public static IDbContext GetContext(string project)
        {
            return GetContext(false, project);
        }
        /// <summary>
        /// Same as GetContext(bool), but the project name is passed through to the connection
        /// provider's Load call. A null project therefore behaves like the overloads without one,
        /// which call OpenConnection with null.
        /// </summary>
        public static IDbContext GetContext(bool tx, string project)
        {
            var ctx = new IXVEVO.PC.DAL.Impl.DbContextAdapter();
            ctx.Open(false, project);
            if (tx)
            {
                ctx.Begin();
            }
            return ctx;
        }
        public static IDbContext GetLabContext()
        {
            return GetLabContext(false);
        }
        /// <summary>
        /// Opens with labProject true, so the connection provider loads the lab project settings
        /// instead of the regular ones.
        /// </summary>
        public static IDbContext GetLabContext(bool tx)
        {
            IDbContext ctx = new IXVEVO.PC.DAL.Impl.DbContextAdapter(); ;
            ctx.Open(true);
            if (tx)
            {
                ctx.Begin();
            }
            return ctx;
        }
    }
}
namespace IXVEVO.PC.DAL.Impl
{
    /// <summary>
    /// Thin IDbContext wrapper: every member delegates to Context, so behavior, exceptions and
    /// logging all come from DbContextImpl.
    /// </summary>
    internal class DbContextAdapter : IDbContext
    {
        DbContextImpl _ctx = new DbContextImpl();
        bool _isDisposed;
        /// <summary>
        /// Creates a new implementation if _ctx is null, so callers of Context never receive null.
        /// </summary>
        private DbContextImpl Context
        {
            get
            {
                if (_ctx == null)
                    _ctx = new DbContextImpl();
                return _ctx;
            }
        }
        public DbPlatformType Type
        {
            get { return Context.DbType; }
        }
        public char ParameterPrefix
        {
            get
            {
                // Matches DbConnectionManager.GetParameterPrefix: ':' for Oracle and '@'
                // otherwise. This includes Unspecified, which is the value before the connection
                // is opened.
                return Type == DbPlatformType.Oracle ? ':' : '@';
            }
        }
        public bool IsOpen
        {
            get { return Context.IsConnectionOpen; }
        }
        /// <summary>
        /// Opening is skipped when the connection is already open, so a second Open keeps the first
        /// connection and its project.
        /// </summary>
        public void Open(bool labProject)
        {
            if (!IsOpen)
            {
                Context.OpenConnection(labProject,null);
            }
        }
        public void Open(bool labProject,string project)
        {
            if (!IsOpen)
            {
                Context.OpenConnection(labProject, project);
            }
        }
        public void Close()
        {
            Context.CloseConnection();
        }
        public DateTime GetTime()
        {
            return Context.GetTime();
        }
        public void Begin()
        {
            Context.BeginTrans();
        }
        public void Commit()
        {
            Context.CommitTrans();
        }
        public void Rollback()
        {
            Context.RollbackTrans();
        }
        public object GetScalar(string sql, params object[] parameters)
        {
            return Context.GetScalar(sql, parameters);
        }
        public DataTable GetTable(string sql, params object[] parameters)
        {
            return Context.GetDataTable(sql, parameters);
        }
        public int Execute(string sql, params object[] parameters)
        {
            return Context.Execute(sql, parameters);
        }
        public int Insert(string sql, string seqName, params object[] parameters)
        {
            return Context.Insert(sql, seqName, parameters);
        }
        public int GetNextInSequence(string tableName, string columnName)
        {
            return Context.GetNextInSequence(tableName, columnName);
        }
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// The _isDisposed flag makes a repeated Dispose do nothing. The inner context is disposed
        /// once, which also disposes any pending transactions without committing them.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Release managed resources
                    if (Context != null)
                    {
                        _logger.Debug("disposing");
                        Context.Dispose();
                    }
                    // Suppress finilization
                    GC.SuppressFinalize(this);
                }
            }
            _isDisposed = true;
        }
        static ILTLogger _logger = LTLogger.GetLogger(typeof(DbContextAdapter));
    }
}
