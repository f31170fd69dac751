using System;
using System.Data;
namespace IXVEVO.PC.DAL
{
    /// <summary>
    /// Sql/Oralce flavors.
    /// </summary>
    public enum DbPlatformType
    {
        /// <summary>
        /// Microsoft Sql server.
        /// </summary>
        SqlServer,
        /// <summary>
        /// Oracle server.
        /// </summary>
        Oracle,
        /// <summary>
        /// Sql statement that is not for specific platform eg use only sql level definitions.
        /// </summary>
        Unspecified
    }
    /// <summary>
    /// Provider decides the client: "MSSQL" or "ORACLE", and no other value yields a connection.
    /// ServerNameAndPort is "server,port" and is used only for the Oracle retry. DbIdentifierType
    /// names the connect_data key, and TNSServerName turns the descriptor off.
    /// </summary>
    public interface IDbConnectionProvider
    {
        void Load(bool isLabProject,string project);
        void Load(bool isLabProject);
        bool IsLoaded { get; }
        string DataSource { get; }
        string UserID { get; }
        string Password { get; }
        string InitialCatalog { get;}
        bool IntegratedSecurity { get;  }
        int LoadBalanceTimeout { get; }
        int IdleConnectionTimeout { get; }
        bool Pooling { get; }
        string Provider { get; }
        string DbUrl { get; }
        string ServerNameAndPort { get; }
        string DbIdentifierType { get; }
    }        
    /// <summary>
    /// Interface defining contract of the database context.
    /// </summary>
    public interface IDbContext : IDisposable
    {
        // Gets the type of underlying database.
        DbPlatformType Type { get; }
        /// <summary>
        /// Gets the DB dependent parameter prefix character.
        /// </summary>
        char ParameterPrefix { get; }
        /// <summary>
        /// Returns true if connection is open, false - otherwise.
        /// </summary>
        bool IsOpen { get; }        
        /// <summary>
        /// Open the database connection.
        /// </summary>
        void Open(bool labProject);
        /// <summary>
        /// Close the database connection.
        /// </summary>
        void Close();
        /// <summary>
        /// Start transaction.
        /// </summary>
        void Begin();
        /// <summary>
        /// Try to commit the transaction.
        /// </summary>
        void Commit();
        /// <summary>
        /// Rollback the transaction.
        /// </summary>
        void Rollback();
        /// <summary>
        /// Returns the value of the first column of the first row of the result set identified by passed SQL statement.
        /// </summary>
        /// <param name="sql">The SQL statement to be executed.</param>
        /// <param name="parameters">The parameter list to be passed within the SQL statement</param>
        /// <returns></returns>
        object GetScalar(string sql, params object[] parameters);
        /// <summary>
        /// Finds and returns the result set for the SQL statement passed in.
        /// </summary>
        /// <param name="sql">SQL statement to be executed.</param>
        /// <param name="parameters">The pameters to be passed within the SQL statement</param>
        /// <returns></returns>
        DataTable GetTable(string sql, params object[] parameters);
        /// <summary>
        /// Executes a non query Sql statement
        /// </summary>
        /// <param name="sql">DML SQL Statement (Delete, Insert, Update).</param>
        /// <param name="parameters">The pameters to be passed within the SQL statement</param>
        /// <returns></returns>
        int Execute(string sql, params object[] parameters);
        /// <summary>
        /// Executes a non query Sql statement and returns the primary key.
        /// </summary>
        /// <param name="sql">DML SQL Statement (Delete, Insert, Update).</param>
        /// <param name="seqname">The name of the sequence for insert method to query the primary key (used only for Oracle - </param>
        /// <param name="parameters">The pameters to be passed within the SQL statement</param>
        /// <returns>The primary key the insert method returns after the successfull insertion.</returns>
        int Insert(string sql, string seqname, params object[] parameters);
        /// <summary>
        /// Returns the current date and time of the underlying database
        /// </summary>
        /// <returns></returns>
        DateTime GetTime();
        /// <summary>
        /// Returns the next availible value in passed sequnce 
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        int GetNextInSequence(string tableName, string columnName);
    }
}
