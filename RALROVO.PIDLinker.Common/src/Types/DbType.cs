/*
 * Database kinds with fixed numeric values, SqlServer 0 and Oracle 1.
 */
namespace RALROVO.PIDLinker.Common.Types
{
    public enum DbType
    {
        SqlServer = 0,
        Oracle = 1
    }
}
