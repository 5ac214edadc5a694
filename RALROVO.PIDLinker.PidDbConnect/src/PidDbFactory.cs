/*
 * Creates database access objects behind the IServerDb interface, choosing the SQL Server or
 * Oracle implementation by which method is called and passing the connection settings straight to
 * its constructor.
 */
using RALROVO.PIDLinker.Common.Interfaces;

namespace RALROVO.PIDLinker.PidDbConnect
{
    public class PidDbFactory : IPidDbFactory
    {
        public IServerDb CreatePidSqlServerConnection(string serverName, string dbName, string dbProject, string sysUser, string sysPass, bool isTrustedConnection)
        {
            return new SQLServer.SqlServerDb(serverName, dbName, dbProject, sysUser, sysPass, isTrustedConnection);
        }

        public IServerDb CreatePidOracleConnection(string tnsDataSource, string dbName, string dbProject, string sysUser, string sysPass)
        {
            return new Oracle.OracleDb(tnsDataSource, dbName, dbProject, sysUser, sysPass);
        }
    }
}
