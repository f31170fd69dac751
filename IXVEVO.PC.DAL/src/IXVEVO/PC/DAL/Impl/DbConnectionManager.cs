/*
 * Turns the settings of the registered IDbConnectionProvider into an unopened DbConnection for SQL
 * Server or Oracle, and reports the platform back through a ref argument. CreateConnection
 * resolves the provider from the service registry container, loads the lab or project settings,
 * and builds a provider-specific connection string. Its alternative flag lets DbContextImpl retry
 * Oracle with an explicit descriptor built by CreateDatasource. Bind and GetParameterPrefix
 * together give positional parameter names P0, P1 and so on, which the SQL text passed to
 * DbContextImpl must use.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Data.SqlClient;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common;
using IXVEVO.PC.DAL.Util;
using IXVEVO.PC.Globalization;
using IXVEVO.PC.Registry;

namespace IXVEVO.PC.DAL.Impl
{
    /// <summary>
    /// Helper class used to provide DB connection to the client code.
    /// </summary>
    public static class DbConnectionManager
    {
        private static IContainer Container
        {
            get
            {
                return ServiceRegistry.Container;
            }
        }
        /// <summary>
        /// dbType is passed by ref so the caller's field is set together with the connection. It
        /// changes only when Provider is exactly "MSSQL" or "ORACLE"; the comparison is
        /// case-sensitive. Any failure while resolving or loading the settings is wrapped in a
        /// DALException that carries the original exception as its inner exception.
        /// </summary>
        public static DbConnection CreateConnection(ref DbPlatformType dbType, bool isLabProject, string project, bool alternative = false)
        {
            DbProviderFactory factoryInst = null;
            string connectionString = string.Empty;
            try
            {
                IDbConnectionProvider connectionProvider = Container.Resolve<IDbConnectionProvider>();
                connectionProvider.Load(isLabProject, project);
                if (connectionProvider.Provider == "MSSQL")
                {
                    factoryInst = DbProviderFactories.GetFactory("System.Data.SqlClient");
                    SqlConnectionStringBuilder connectionStringBasic = new SqlConnectionStringBuilder();
                    connectionStringBasic.DataSource = connectionProvider.DataSource;
                    connectionStringBasic.UserID = connectionProvider.UserID;
                    connectionStringBasic.Password = connectionProvider.Password;
                    connectionStringBasic.InitialCatalog = connectionProvider.InitialCatalog;
                    // PersistSecurityInfo true keeps the password readable in the connection's
                    // ConnectionString after it is opened.
                    connectionStringBasic.PersistSecurityInfo = true;
                    connectionStringBasic.IntegratedSecurity = connectionProvider.IntegratedSecurity;
                    connectionStringBasic.Pooling = true;
                    connectionString = connectionStringBasic.ConnectionString;
                    dbType = DbPlatformType.SqlServer;
                }
                else if (connectionProvider.Provider == "ORACLE")
                {
                    factoryInst = DbProviderFactories.GetFactory("System.Data.OracleClient");
                    OracleConnectionStringBuilder connectionStringBasic = new OracleConnectionStringBuilder();
                    // The default path uses DataSource as given. The alternative path is the retry
                    // that DbContextImpl.OpenConnection makes after its first Oracle open fails.
                    if (!alternative)                        
                    {
                        connectionStringBasic.DataSource = connectionProvider.DataSource;
                    }
                    else
                    {
                        connectionStringBasic.DataSource = DbConnectionManager.CreateDatasource(connectionProvider.ServerNameAndPort, connectionProvider.DataSource, connectionProvider.DbIdentifierType);
                    }
                    connectionStringBasic.UserID = connectionProvider.UserID;
                    connectionStringBasic.Password = connectionProvider.Password;
                    connectionStringBasic.Pooling = true;
                    connectionString = connectionStringBasic.ConnectionString;
                    dbType = DbPlatformType.Oracle;
                }
            }
            catch (Exception ex)
            {
                throw new DALException(ResourceManager.ExceptionMessages[StringKey.CID_DAL_UTIL_CREATECONNECTION_FAIL], ex);
            }
            // The connection is only created here, not opened; DbContextImpl.OpenConnection opens
            // it.
            DbConnection dbConn = factoryInst.CreateConnection();
            dbConn.ConnectionString = connectionString;
            return dbConn;
        }
        /// <summary>
        /// Builds an Oracle connect descriptor from "server,port" and an identifier. The text
        /// before the first comma is the host, and the text after it up to any next comma is the
        /// port. Example: ("dbhost,1521", "ORCL", "SERVICE_NAME") gives
        /// (description=(address=(protocol=tcp)(host=dbhost)(port=1521))(connect_data=(SERVICE_NAME=ORCL))).
        /// The identifier value is returned unchanged if any part is blank, if the value is longer
        /// than 128 characters, or if the type is "TNSServerName".
        /// </summary>
        public static string CreateDatasource(string strServerAndPort, string strDBIdentifierValue, string strDbIdentifierType)
        {

            string strDataSource = strDBIdentifierValue;
            string[] strServerAndPortArray = strServerAndPort.Split(new char[] { ',' });
            string strServerName = strServerAndPortArray[0];
            string strPort = strServerAndPortArray[1];

            if (!string.IsNullOrWhiteSpace(strServerName) && !string.IsNullOrWhiteSpace(strPort) && !string.IsNullOrWhiteSpace(strDBIdentifierValue) && !string.IsNullOrWhiteSpace(strDbIdentifierType) && strDataSource.Length <= 128 && !strDbIdentifierType.Equals("TNSServerName"))
            {
                strDataSource = "(description=(address=(protocol=tcp)(host=" + strServerName + ")(port=" + strPort + "))(connect_data=(" + strDbIdentifierType + "=" + strDBIdentifierValue + ")))";
            }
            return strDataSource;
        }
        /// <summary>
        /// Helper extension method is used to simplify command object parameter binding
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="parameters"></param>
        /// <param name="dbType"></param>
        public static void Bind(this DbCommand cmd,object[] parameters,DbPlatformType dbType)
        {
            // A null array binds nothing, so the SQL must then contain no placeholders.
            // GetNextInSequence relies on this.
            if (parameters != null)
            {                
                char prefix = GetParameterPrefix(dbType);

                for (int i = 0; i < parameters.Length; i++)
                {
                    DbParameter param = cmd.CreateParameter();
                    param.Direction = ParameterDirection.Input;
                    // Names are the prefix, then P, then the index. For example, the second
                    // argument becomes :P1 on Oracle and @P1 on SQL Server, so the SQL must refer
                    // to its arguments by these names.
                    param.ParameterName = string.Format("{0}P{1}", prefix, i);
                    param.Value = parameters[i];
                    cmd.Parameters.Add(param);
                }
            }
        }
        /// <summary>
        /// Unspecified falls back to '@', the same as SQL Server.
        /// </summary>
        public static char GetParameterPrefix(DbPlatformType dbType)
        {
            switch (dbType)
            {
                case DbPlatformType.Oracle:
                    return ':';
                    
                case DbPlatformType.SqlServer:
                    return '@';
                    
                default :
                    return '@';
            }
        }
    }
}
