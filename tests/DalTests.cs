/*
 * Tests for the data access layer: connection failures on an absent server, positional SQL
 * parameters, nested transactions, how errors are wrapped, and connection strings built from the
 * settings file. Most SQL tests run a DbContextImpl on an in-memory SQLite connection that
 * OnSqlite places in the context's private field, so no database server is needed. The settings
 * tests overwrite the shipped DbConnections.xml through WithSettings, which restores it
 * afterwards, and call DbConnectionManager directly. The error-classification tests build provider
 * exceptions by reflection because those types have no public constructors.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using IXVEVO.PC.Common;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.DAL;
using IXVEVO.PC.DAL.Impl;
using Xunit;

namespace IXVEVO.Tests
{
    public class DalTests
    {
        // No database server runs here: the shipped settings point at 127.0.0.1,1433, where nothing listens.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ContextOnAnAbsentServerFailsWithTheDalMessage(bool lab)
        {
            // Both the lab context and a named project context must end in a DALException rather
            // than in the raw provider error.
            var ex = Assert.Throws<DALException>(() => lab ? DbContextHelper.GetLabContext() : DbContextHelper.GetContext("DEMO"));
            Assert.StartsWith("Failed to open the database connection: ", ex.Message);
            // The SqlException sits two levels down: the DAL message wraps an exception that in
            // turn wraps the provider error, so a single InnerException would not reach it.
            Assert.IsType<SqlException>(ex.InnerException.InnerException);
        }

        [Fact]
        public void RunsSqlWithPositionalParameters()
        {
            using (DbContextImpl ctx = OnSqlite())
            {
                ctx.Execute("CREATE TABLE t (id INTEGER, name TEXT)");
                // On an empty table the next value is 1; after the row with id 7 is inserted it is
                // 8, the largest value plus one, as the later check shows.
                Assert.Equal(1, ctx.GetNextInSequence("t", "id"));
                // @P0 and @P1 take the extra arguments by position, and Execute returns the
                // affected row count, here 1.
                Assert.Equal(1, ctx.Execute("INSERT INTO t VALUES (@P0, @P1)", 7, "seven"));
                Assert.Equal("seven", ctx.GetScalar("SELECT name FROM t WHERE id = @P0", 7));
                Assert.Equal(8, ctx.GetNextInSequence("t", "id"));
                DataTable table = ctx.GetDataTable("SELECT id, name FROM t WHERE name = @P0", "seven");
                // SQLite returns INTEGER columns as 64-bit values, so the expected id is 7L, not
                // 7.
                Assert.Equal(7L, table.Rows[0]["id"]);
            }
        }

        /// <summary>
        /// Cases: inner and outer commit keep the row; an inner rollback leaves no row even when
        /// the outer level commits; an outer rollback undoes an inner commit.
        /// </summary>
        [Theory]
        [InlineData(true, true, 1)]
        [InlineData(false, true, 0)]
        [InlineData(true, false, 0)]
        public void OnlyTheOutermostLevelCommitsOrRollsBack(bool innerCommits, bool outerCommits, long rows)
        {
            using (DbContextImpl ctx = OnSqlite())
            {
                ctx.Execute("CREATE TABLE t (id INTEGER)");
                ctx.BeginTrans();
                ctx.BeginTrans();
                ctx.Execute("INSERT INTO t VALUES (@P0)", 1);
                if (innerCommits) ctx.CommitTrans(); else ctx.RollbackTrans();
                // A commit after a nested rollback rolls back and says so.
                Exception error = Record.Exception(() => { if (outerCommits) ctx.CommitTrans(); else ctx.RollbackTrans(); });
                // Only the rollback-then-commit case raises a DALException; the other two end
                // without an error.
                Assert.Equal(!innerCommits && outerCommits, error is DALException);
                // COUNT(*) comes back from SQLite as a long, which is why the rows parameter is
                // long.
                Assert.Equal(rows, ctx.GetScalar("SELECT COUNT(*) FROM t"));
            }
        }

        [Fact]
        public void ABrokenConnectionIsDisposedAndOtherErrorsKeepIt()
        {
            var absent = new DbContextImpl();
            Assert.Throws<DALException>(() => absent.OpenConnection(true, null));
            // After the failed open the context keeps no connection, and the next Execute reports
            // it as not defined.
            Assert.Contains("The database connection is not defined.", Assert.Throws<DALException>(() => absent.Execute("SELECT 1")).Message);

            using (DbContextImpl ctx = OnSqlite())
            {
                // A missing table is an SQL error, not a broken connection, and the message
                // carries the statement text.
                var ex = Assert.Throws<DALException>(() => ctx.GetDataTable("SELECT * FROM missing"));
                Assert.StartsWith("Failed to get the data table for the SQL statement SELECT * FROM missing: ", ex.Message);
                Assert.Throws<DALException>(() => ctx.GetNextInSequence("missing", "id"));   // not 1
                // Neither SQL error closed the injected connection.
                Assert.True(ctx.IsConnectionOpen);
            }
        }

        [Theory]
        [InlineData("Execute", "Failed to execute the SQL statement")]
        [InlineData("Insert", "Failed to execute the SQL statement")]
        [InlineData("GetTable", "Failed to get the data table")]
        [InlineData("Begin", "Failed to begin the database transaction")]
        public void AContextThatWasNeverOpenedFailsWithTheDalMessage(string operation, string message)
        {
            // The context has no connection at all, yet each operation must still report its own
            // DAL message; Execute and Insert share one prefix.
            var ctx = new DbContextImpl();
            // The cast gives the nested conditionals the type Action, which also discards the
            // GetDataTable result.
            Action run = operation == "Execute" ? () => ctx.Execute("UPDATE t SET a = 1")
                : operation == "Insert" ? () => ctx.Insert("INSERT INTO t VALUES (1)", "")
                : operation == "GetTable" ? (Action)(() => ctx.GetDataTable("SELECT 1"))
                : () => ctx.BeginTrans();
            Assert.StartsWith(message, Assert.Throws<DALException>(run).Message);
        }

        /// <summary>
        /// MSSQL joins server and port with a comma; ORACLE uses the database as the data source,
        /// and its alternative form builds a tcp descriptor with the database as SERVICE_NAME. Each
        /// piece between '|' signs must appear somewhere in the connection string.
        /// </summary>
        [Theory]
        [InlineData("MSSQL", false, "SqlConnection", "Data Source=db1,1433|Initial Catalog=LAB|User ID=pc|Integrated Security=False|Pooling=True")]
        [InlineData("ORACLE", false, "OracleConnection", "Data Source=ORCL;|User ID=pc|Pooling=True")]
        [InlineData("ORACLE", true, "OracleConnection", "(description=(address=(protocol=tcp)(host=db1)(port=1433))(connect_data=(SERVICE_NAME=ORCL)))|User ID=pc")]
        public void BuildsTheConnectionStringOfEachProvider(string provider, bool alternative, string connectionType, string expected)
        {
            string database = provider == "MSSQL" ? "LAB" : "ORCL";
            WithSettings("<lab provider='" + provider + "' server='db1' port='1433' database='" + database + "' user='pc' password='secret' />", () =>
            {
                DbPlatformType type = DbPlatformType.Unspecified;
                // The ref argument starts as Unspecified and comes back set to the provider's
                // platform, which the asserts below check.
                DbConnection connection = DbConnectionManager.CreateConnection(ref type, true, null, alternative);
                Assert.Equal(connectionType, connection.GetType().Name);
                Assert.Equal(provider == "MSSQL" ? DbPlatformType.SqlServer : DbPlatformType.Oracle, type);
                Assert.All(expected.Split('|'), part => Assert.Contains(part, connection.ConnectionString));
            });
        }

        [Fact]
        public void NoSettingsForTheProjectFailsToCreateTheConnection()
        {
            WithSettings("<lab provider='MSSQL' server='db1' database='LAB' /><project name='A' provider='MSSQL' server='db1' database='A' />", () =>
            {
                DbPlatformType type = DbPlatformType.Unspecified;
                // Looking up 'a' finds the project 'A', so project names match without regard to
                // case.
                Assert.Contains("Initial Catalog=A;", DbConnectionManager.CreateConnection(ref type, false, "a").ConnectionString);
                // B has no entry, so creation fails with the bare DAL message and no detail
                // appended.
                var ex = Assert.Throws<DALException>(() => DbConnectionManager.CreateConnection(ref type, false, "B"));
                Assert.Equal("Failed to create the database connection.", ex.Message);
            });
        }

        /// <summary>
        /// An SID gives a descriptor naming host, port and SID; a TNS name, or a server with an
        /// empty port, leaves the plain value as the data source.
        /// </summary>
        [Theory]
        [InlineData("db1,1521", "ORCL", "SID", "(description=(address=(protocol=tcp)(host=db1)(port=1521))(connect_data=(SID=ORCL)))")]
        [InlineData("db1,1521", "ORCL", "TNSServerName", "ORCL")]
        [InlineData("db1,", "ORCL", "SERVICE_NAME", "ORCL")]
        public void OracleRetryBuildsADescriptorOnlyFromCompleteSettings(string serverAndPort, string value, string identifierType, string expected)
        {
            Assert.Equal(expected, DbConnectionManager.CreateDatasource(serverAndPort, value, identifierType));
        }

        [Theory]
        [InlineData("ORA", 3113, true, false)]
        [InlineData("ORA", 12170, false, true)]
        [InlineData("ORA", 1017, false, false)]
        [InlineData("SQL", 20, true, false)]
        [InlineData("SQL", 16, false, false)]
        public void ClassifiesDatabaseErrors(string kind, int codeOrClass, bool broken, bool timeOut)
        {
            // The Oracle cases carry an error code, the SQL Server cases an error class: Oracle
            // 3113 counts as broken and 12170 as a time-out, 1017 as neither; SQL class 20 counts
            // as broken and class 16 does not.
            Exception error;
            if (kind == "ORA")
            {
                // OracleException has no public constructor, so it is made by reflection from the
                // code and a message text.
                error = (Exception)Activator.CreateInstance(typeof(OracleException), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { codeOrClass, "ORA" }, null);
            }
            else
            {
                var errors = (SqlErrorCollection)Activator.CreateInstance(typeof(SqlErrorCollection), true);
                // The byte after the state is the error class taken from codeOrClass.
                var sqlError = Activator.CreateInstance(typeof(SqlError), BindingFlags.NonPublic | BindingFlags.Instance, null,
                    new object[] { 1, (byte)0, (byte)codeOrClass, "server", "sql error", "", 0, null }, null);
                // The error must be in the collection, because the SqlException made from it takes
                // its class from the errors it holds.
                typeof(SqlErrorCollection).GetMethod("Add", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(errors, new[] { sqlError });
                error = (Exception)typeof(SqlException).GetMethod("CreateException", BindingFlags.NonPublic | BindingFlags.Static, null,
                    new[] { typeof(SqlErrorCollection), typeof(string) }, null).Invoke(null, new object[] { errors, "11.0" });
            }
            var args = new DbContextImpl.ErrorEventArgs(error);
            Assert.Equal(broken, args.IsConnectionBroken);
            Assert.Equal(timeOut, args.IsConnectionTimeOut);
        }

        // A context on an in-memory SQLite connection (Mono's ADO.NET provider), which runs the DAL's
        // own SQL handling where no SQL Server or Oracle server is available. It does not enlist:
        // Mono's WCF leaves an ambient transaction on a thread that opened a net.tcp channel, and an
        // enlisted connection would run the whole test inside it.
        private static DbContextImpl OnSqlite()
        {
            var ctx = new DbContextImpl();
            DbConnection connection = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateConnection();
            // With :memory: the database lives only while this connection stays open, so each
            // context starts empty.
            connection.ConnectionString = "Data Source=:memory:;Enlist=N";
            connection.Open();
            // Setting the private _connection field bypasses the settings file and the DAL's own
            // open; the name must match the field in DbContextImpl.
            typeof(DbContextImpl).GetField("_connection", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ctx, connection);
            return ctx;
        }

        // Replaces the shipped dat/DbConnections.xml for the action, then puts it back.
        private static void WithSettings(string entries, Action action)
        {
            string file = LocalInstallation.GetDatDirectoryPath() + "DbConnections.xml";
            string shipped = File.ReadAllText(file);
            try
            {
                // The entries are wrapped in the dbConnections root element.
                File.WriteAllText(file, "<dbConnections>" + entries + "</dbConnections>");
                action();
            }
            finally
            {
                // Restoring in finally puts the shipped file back even when the action throws or
                // an assertion fails, so later tests see the original settings.
                File.WriteAllText(file, shipped);
            }
        }
    }
}
