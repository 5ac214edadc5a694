/*
 * Database access contract: five schema names, a call that looks them up, and GetTable, which
 * returns rows as string dictionaries with typeTable defaulting to "PID".
 */
using System.Collections.Generic;

namespace RALROVO.PIDLinker.Common.Interfaces
{
    public interface IServerDb
    {
        string SiteSchema { get; }
        string PlantDataDictionarySchema { get; }
        string PlantSchema { get; }
        string SpPidSchema { get; }
        string SpPidDataDictSchema { get; }

        void GetDbSchemaNames();

        List<Dictionary<string, string>> GetTable(string tableName, string typeTable = "PID");
    }
}
