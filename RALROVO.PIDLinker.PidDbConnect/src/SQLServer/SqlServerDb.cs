/*
 * Reads a SQL Server project's schema layout and returns query results as lists of string
 * dictionaries. GetDbSchemaNames first locates the schema that holds the T_DB_Data table. It then
 * reads from that table which schema serves each stage of the project named by DbProject, and
 * stores the names in the public schema properties. GetTable builds a three-part table name from
 * DbProject and one of those schemas, so GetDbSchemaNames has to run first; before that the schema
 * properties are null and format as empty text. Both methods open a fresh connection in the shared
 * _conn field, using the connection string built once in the constructor, and close it when done.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text.RegularExpressions;
using RALROVO.PIDLinker.Common.Interfaces;

namespace RALROVO.PIDLinker.PidDbConnect.SQLServer
{
    class SqlServerDb : IServerDb
    {
        /// <summary>
        /// Replaced by a new connection on each call to GetDbSchemaNames or GetTable and disposed
        /// at the end of that call, so no open connection is held between calls.
        /// </summary>
        private SqlConnection _conn;
        /// <summary>
        /// Fixed at construction; every connection the class opens uses this string.
        /// </summary>
        private readonly string _connString;
        private string ServerName { get; set; }
        private string DbName { get; set; }
        private string DbProject { get; set; }
        private string SysUser { get; set; }
        private string SysPass { get; set; }
        private bool IsTrustedConnection { get; set; }

        /// <summary>
        /// With a trusted connection, Windows authentication is used: sysUser and sysPass are
        /// stored but left out of the string. For example, server "SRV1" and database "PidSite"
        /// give "Server=SRV1;Database=PidSite;Trusted_Connection=True;". Otherwise the user and
        /// password are written in as User Id and Password.
        /// </summary>
        public SqlServerDb(string serverName, string dbName, string dbProject, string sysUser, string sysPass, bool isTrustedConnection)
        {
            ServerName = serverName;
            DbName = dbName;
            DbProject = dbProject;
            SysUser = sysUser;
            SysPass = sysPass;
            IsTrustedConnection = isTrustedConnection;
            if (IsTrustedConnection)
            {
                _connString = "Server=" + ServerName + ";Database=" + DbName + ";Trusted_Connection=True;";
                // Returning here keeps the readonly field from also being assigned the credential
                // form below.
                return;
            }
            _connString = "Server=" + ServerName + ";Database=" + DbName + ";User Id=" + SysUser + ";Password=" + SysPass + ";";
        }

        /// <summary>
        /// These schema names stay null until GetDbSchemaNames fills them; GetTable puts them into
        /// the second part of each table name.
        /// </summary>
        public string SiteSchema { get; private set; }
        public string PlantDataDictionarySchema { get; private set; }
        public string PlantSchema { get; private set; }
        public string SpPidSchema { get; private set; }
        public string SpPidDataDictSchema { get; private set; }

        private const string SiteSchemaSelect = "select table_schema, TABLE_NAME from information_schema.tables where TABLE_NAME = @par1 and TABLE_TYPE = 'BASE TABLE'";
        /// <summary>
        /// {0} takes the schema found by SiteSchemaSelect; each row for the project gives a stage
        /// type in sp_schema_type and that stage's schema name in Username.
        /// </summary>
        private const string ProjectSchemaSelect = "select sp_schema_type, Username from {0}.T_DB_Data where Data_base = @par1 order by sp_schema_type";

        /// <summary>
        /// Получает значения схем для этапов работы  по проекту
        /// </summary>
        public void GetDbSchemaNames()
        {
            using (_conn = new SqlConnection(_connString))
            {
                try
                {
                    _conn.Open();
                    var cmd = _conn.CreateCommand();
                    cmd.CommandText = SiteSchemaSelect;
                    SqlParameter par1 = new SqlParameter("@par1", SqlDbType.NVarChar);
                    par1.Value = "T_DB_Data";
                    cmd.Parameters.Add(par1);
                    using (var reader = cmd.ExecuteReader())
                    {
                        // Only the first matching row is used. If no base table T_DB_Data exists,
                        // Read returns false and reading reader[0] throws, so SiteSchema stays
                        // unset.
                        reader.Read();
                        SiteSchema = reader[0].ToString();
                        reader.Close();
                    }

                    var cmd2 = _conn.CreateCommand();
                    // The site schema is inserted as text because SQL Server parameters cannot
                    // stand for object names; the project name still goes in as the parameter
                    // @par1.
                    cmd2.CommandText = string.Format(ProjectSchemaSelect, SiteSchema);
                    par1 = new SqlParameter("@par1", SqlDbType.NVarChar);
                    par1.Value = DbProject;
                    cmd2.Parameters.Add(par1);
                    using (var reader2 = cmd2.ExecuteReader())
                    {
                        // Reads at most four schema rows for the project; any missing stage
                        // leaves its schema property null, and unknown types are ignored without
                        // consuming a slot beyond the four reads.
                        for (int i = 0; i < 4 && reader2.Read(); i++)
                        {
                            switch (reader2[0].ToString())
                            {
                                case "DATA_DICTIONARY":
                                    PlantDataDictionarySchema = reader2[1].ToString();
                                    break;
                                case "SPAPLANT":
                                    PlantSchema = reader2[1].ToString();
                                    break;
                                case "SPPID":
                                    SpPidSchema = reader2[1].ToString();
                                    break;
                                case "SPPIDDATA_DICTIONARY":
                                    SpPidDataDictSchema = reader2[1].ToString();
                                    break;

                            }
                        }
                        reader2.Close();
                    }


                }
                finally
                {
                    _conn?.Close();
                }
            }
        }

        /// <summary>
        /// In these templates {0} is DbProject used as the database name, {1} the stage schema and
        /// {2} the table name without its T_ prefix. For example, "Proj1", "p1pid" and "Symbol"
        /// give "select * from Proj1.p1pid.T_Symbol".
        /// </summary>
        private const string PIDAnyTableSelect = "select * from {0}.{1}.T_{2}";
        private const string PIDGetOPCsSelect = "select sp_id, sp_pairedwithid, OPCTag from {0}.{1}.T_{2}";

        /// <summary>
        /// Keeps only SPPID entities; isnull makes a NULL Display count as shown, so only an
        /// explicit 'F' hides an entity.
        /// </summary>
        private const string PIDDGetEntitiesSelect = @"select entity_number, entity_name, entity_description
                from {0}.{1}.entities
                where entity_apps = N'SPPID'
                and isnull(Display,'') != N'F'";
        /// <summary>
        /// Applies the same entity filter through the join, so unique attributes of hidden or
        /// non-SPPID entities are left out.
        /// </summary>
        private const string PIDDGetUniqueAttrsSelect = @"select x1.entity_number, x1.attribute_number, x1.unique_name, x1.display_name, x1.display, x1.calculationprogid, x1.validationprogid 
                from {0}.{1}.uniqueatts x1
                join {0}.{1}.entities x2 on x1.entity_number = x2.entity_number
                where x2.entity_apps = N'SPPID'
                and isnull(x2.Display,'') != N'F'";

        private const string PIDDGetAttributesSelect = "select * from {0}.{1}.attributes";
        private const string PIDDGetEnumerationsSelect = "select * from {0}.{1}.Enumerations";

        /// <summary>
        /// Returns only enabled code list entries, those with codelist_entry_disabled equal to 0.
        /// </summary>
        private const string PIDDGetCodeListsSelect = @"select codelist_number, codelist_index, codelist_text, codelist_short_text, codelist_constraint, codelist_sort_value 
                from {0}.{1}.codelists
                where codelist_entry_disabled = 0";

        private const string SiteGetFormatSelect = "select sp_formatname, sp_unitofmeasureid, sp_formattypesid FROM {0}.{1}.T_Formats";
        private const string SiteGetFormatTypeSelect = "select sp_id, sp_formattypename, sp_unitsofmeasuretypeid  from {0}.{1}.T_FormatTypes";

        private const string PIDDGetOptionFormatSelect = "select datatype, formatname from {0}.{1}.T_OptionFormat";
        private const string PIDDrawingSelect = "select sp_id, name, drawingnumber, sp_plantgroupid  from {0}.{1}.T_Drawing";
        private const string SiteGetPlantGroupSelect = "select sp_id, name, depth, parentid from {0}.{1}.T_PlantGroup";
        
        private const string SiteAnyTableSelect = "select * from {0}.{1}.T_{2}";

        /// <summary>
        /// \w* allows only letters, digits and underscores, so a name with spaces, dots, brackets
        /// or quotes is rejected before it is formatted into SQL. An empty name still matches and
        /// yields the table T_.
        /// </summary>
        private static readonly Regex SafeTableName = new Regex(@"^\w*$");

        private static void CheckTableName(string tableName)
        {
            if (!SafeTableName.IsMatch(tableName))
                throw new ArgumentException("Недопустимое имя таблицы", nameof(tableName));
        }

        /// <summary>
        /// Попытка универсального метода для получения таблиц, требует доброй воли со стороны вызывающего метода, 
        /// т.к. неизвестно какие данные содержаться в словаре
        /// </summary>
        /// <param name="tableName">Имя запрашиваемой таблицы, если не отрабатывает требуемая выборка 
        /// из таблиц метода, то производится универсальная выборка</param>
        /// <param name="typeTable">PID &lt;&lt; по умолчанию
        /// По таблицам PID или PID_DataDictionary, если PIDD старое PID_DataDictionary, вручную задаём 
        /// доступные запросы, т.к. есть наборы данных, которые не повторяются в таблицах ProjectName и Data_Dictionary
        /// тоже производим ручным способом
        /// PIDD новое формирование(в данный момент)
        /// </param>
        /// <returns>Список со словарём таблицы</returns>
        public List<Dictionary<string, string>> GetTable(string tableName, string typeTable = "PID")
        {
            // Fifty is only a starting capacity; the list grows for larger results and is returned
            // empty when the query yields no rows.
            List<Dictionary<string, string>> retDataTable = new List<Dictionary<string, string>>(50);
            using (_conn = new SqlConnection(_connString))
            {
                string selectStr = "";
                // typeTable is compared case-sensitively while tableName is lower-cased, so
                // "Drawings" and "drawings" pick the same query but "pid" matches no branch.
                if (typeTable == "PID")
                {
                    switch (tableName.ToLower())
                    {
                        case "drawings":
                            selectStr = string.Format(PIDDrawingSelect, DbProject, SpPidSchema);
                            break;
                        case "opc":
                            selectStr = string.Format(PIDGetOPCsSelect, DbProject,  SpPidSchema, tableName);
                            break;
                        default:
                            // Only the generic fallbacks format a caller's name into SQL, so only
                            // they run the name check.
                            CheckTableName(tableName);
                            selectStr = string.Format(PIDAnyTableSelect, DbProject, SpPidSchema, tableName);
                            break;
                    }
                }
                else if (typeTable == "PIDD")
                {
                    // Unlike PID and Site, the data dictionary has no generic fallback. Only these
                    // six names are accepted, and any other throws before the connection is
                    // opened.
                    switch (tableName.ToLower())
                    {
                        case "entities":
                            selectStr = string.Format(PIDDGetEntitiesSelect, DbProject, SpPidDataDictSchema);
                            break;
                        case "uniqueattrs":
                            selectStr = string.Format(PIDDGetUniqueAttrsSelect, DbProject, SpPidDataDictSchema);
                            break;
                        case "attributes":
                            selectStr = string.Format(PIDDGetAttributesSelect, DbProject, SpPidDataDictSchema);
                            break;
                        case "enumerations":
                            selectStr = string.Format(PIDDGetEnumerationsSelect, DbProject, SpPidDataDictSchema);
                            break;
                        case "codelists":
                            selectStr = string.Format(PIDDGetCodeListsSelect, DbProject, SpPidDataDictSchema);
                            break;
                        case "optionformats":
                            // Option formats are read from the SPPID schema, not from the data
                            // dictionary schema used by the other cases here.
                            selectStr = string.Format(PIDDGetOptionFormatSelect, DbProject, SpPidSchema);
                            break;
                       
                        default:
                            throw new Exception("Не корректно указана таблица");
                    }
                }
                else if (typeTable == "Site")
                {
                    // Site queries use the plant schema; unlisted names fall back to selecting
                    // every column from T_<name>.
                    switch (tableName.ToLower())
                    {
                        case "formats":
                            selectStr = string.Format(SiteGetFormatSelect, DbProject, PlantSchema);
                            break;
                        case "formattypes":
                            selectStr = string.Format(SiteGetFormatTypeSelect, DbProject, PlantSchema);
                            break;
                        case "plantgroups":
                            selectStr = string.Format(SiteGetPlantGroupSelect, DbProject, PlantSchema);
                            break;
                        default:
                            CheckTableName(tableName);
                            selectStr = string.Format(SiteAnyTableSelect, DbProject, PlantSchema, tableName);
                            break;
                    }

                }

                try
                {
                    _conn.Open();
                    var cmd = _conn.CreateCommand();
                    cmd.CommandText = selectStr;
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The capacity equals the column count, since each column becomes
                            // exactly one entry.
                            Dictionary<string, string> row = new Dictionary<string, string>(reader.FieldCount);
                            // The row is added before it is filled; the list holds the same
                            // dictionary object, so the values added below appear in the returned
                            // list.
                            retDataTable.Add(row);
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                // Column names are lower-cased so callers can look up keys
                                // regardless of server casing; two columns differing only in case
                                // would make Add throw. DBNull values become empty strings, and
                                // numbers take a dot as decimal separator whatever the machine culture.
                                row.Add(reader.GetName(i).ToLower(), Convert.ToString(reader[i], CultureInfo.InvariantCulture));
                            }
                        }
                        reader.Close();
                    }
                }
                finally
                {
                    _conn?.Close();
                }
            }

            // None of the queries has an order by clause, so rows come back in whatever order the
            // server returns them.
            return retDataTable;
        }

    }
}
