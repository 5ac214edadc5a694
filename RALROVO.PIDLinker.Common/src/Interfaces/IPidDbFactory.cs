/*
 * Factory contract giving IServerDb connections for SQL Server, by server name with an optional
 * trusted connection, or for Oracle by TNS data source.
 */
namespace RALROVO.PIDLinker.Common.Interfaces
{
    public interface IPidDbFactory
    {
        IServerDb CreatePidSqlServerConnection(string serverName, string dbName, string dbProject, string sysUser, string sysPass, bool isTrustedConnection);
        IServerDb CreatePidOracleConnection(string tnsDataSource, string dbName, string dbProject, string sysUser, string sysPass);
    }
}
