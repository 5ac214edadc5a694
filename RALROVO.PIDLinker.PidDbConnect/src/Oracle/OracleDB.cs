/*
 * Reads one project's data from an Oracle database. It first resolves the project's schema names,
 * then runs fixed or generic SELECTs against those schemas and returns each row as a dictionary
 * that maps the lower-cased column name to text. A single connection is opened lazily by Conn,
 * reopened when not open, and closed on Dispose. GetDbSchemaNames has to run before GetTable,
 * because GetTable formats the schema properties into its SQL and they stay null until then.
 * Schema and table names are spliced into the SQL text, so names passed through CheckIdentifier
 * are limited to letters, digits, underscore, $ and #.
 */
using RALROVO.PIDLinker.Common.Interfaces;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace RALROVO.PIDLinker.PidDbConnect.Oracle
{
    internal class OracleDb : IServerDb
    {
        private bool _disposed;
        /// <summary>
        /// Built once in the constructor from user, password and TNS data source only; DbName and
        /// DbProject are used later in queries, not in the connection.
        /// </summary>
        private readonly string _connString;
        private OracleConnection _conn;

        private string TnsDataSource { get; set; }
        private int Port { get; set; }
        private string DbName { get; set; }
        private string DbProject { get; set; }
        private string SysUser { get; set; }
        private string SysPass { get; set; }

        public string SiteSchema { get; private set; }
        public string PlantDataDictionarySchema { get; private set; }
        public string PlantSchema { get; private set; }
        public string SpPidSchema { get; private set; }
        public string SpPidDataDictSchema { get; private set; }

        //Внутренние запросы Oracle
        private const string ProjectSchemaSelect =
            @"select x1.sp_schema_type, Username
                from {0}.T_DB_DATA x1
            join {0}.T_ROOTITEM x2 on x2.Name= :par1 and x1.SP_ROOTITEMID = x2.SP_ID and x2.PLANTGROUPTYPENAME = 'Plant' order by x1.SP_SCHEMA_TYPE";

        /// <summary>
        /// {0} is the schema and {1} the table suffix, so schema S and table "Pipe" give select *
        /// from S.T_Pipe.
        /// </summary>
        private const string PIDAnyTableSelect =
                        @"select * from {0}.T_{1}";

        private const string PIDGetOPCsSelect =
                        @"select SP_ID, SP_PAIREDWITHID, OPCTAG from {0}.T_{1}";

        /// <summary>
        /// Keeps only SPPID entities whose Display is not 'F'; nvl makes a null Display count as
        /// shown.
        /// </summary>
        private const string PIDDGetEntitiesSelect =
            @"select ENTITY_NUMBER, ENTITY_NAME, ENTITY_DESCRIPTION
                from {0}.entities
                where entity_apps = N'SPPID'
                and nvl(Display, N'X') != N'F'";

        /// <summary>
        /// Applies the same entity filter as the entity query, through a join, so only attributes
        /// of those entities come back.
        /// </summary>
        private const string PIDDGetUniqueAttrsSelect =
            @"select X1.ENTITY_NUMBER, X1.ATTRIBUTE_NUMBER, X1.UNIQUE_NAME, X1.DISPLAY_NAME, X1.DISPLAY, X1.CALCULATIONPROGID, X1.VALIDATIONPROGID 
                from {0}.uniqueatts x1
                join {0}.entities x2 on x1.entity_number = x2.entity_number
                where x2.entity_apps = N'SPPID'
                and nvl(x2.Display, N'X') != N'F'";

        private const string PIDDGetAttributesSelect =
            @"select * from {0}.attributes";

        private const string PIDDGetEnumerationsSelect =
            @"select * from {0}.Enumerations";

        /// <summary>
        /// Returns only enabled entries (codelist_entry_disabled = 0).
        /// </summary>
        private const string PIDDGetCodeListsSelect =
            @"select CODELIST_NUMBER, CODELIST_INDEX, CODELIST_TEXT, CODELIST_SHORT_TEXT, CODELIST_CONSTRAINT, CODELIST_SORT_VALUE 
                from {0}.codelists  where codelist_entry_disabled = 0";

        private const string SiteGetFormatSelect =
            @"select SP_FORMATNAME, SP_UNITOFMEASUREID, SP_FORMATTYPESID FROM {0}.T_Formats";

        private const string SiteGetFormatTypeSelect =
           @"select SP_ID, SP_FORMATTYPENAME, SP_UNITSOFMEASURETYPEID  from {0}.T_FormatTypes";

        private const string PIDDGetOptionFormatSelect =
            @"select DATATYPE, FORMATNAME from {0}.T_OptionFormat";

        private const string PIDDrawingSelect =
            @"select SP_ID, NAME, DRAWINGNUMBER, SP_PLANTGROUPID  from {0}.T_Drawing";

        private const string SiteGetPlantGroupSelect =
            @"select SP_ID, NAME, DEPTH, PARENTID from {0}.T_PlantGroup";

        private const string SiteAnyTableSelect =
                        @"select * from {0}.T_{1}";

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls no-ops. The connection is closed only when
        /// disposing is true, because a finalizer run must not touch other managed objects.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (disposing)
                FreeManagedOnDispose();

            FreeUnmanagedOnDispose();
            _disposed = true;
        }

        /// <summary>
        /// Passes false, so finalization never closes the connection; only an explicit Dispose
        /// does.
        /// </summary>
        ~OracleDb()
        {
            Dispose(false);
        }

        private void FreeManagedOnDispose()
        {
            _conn?.Close();
        }

        /// <summary>
        /// Every query shares this one connection. On first use it is created and opened; later,
        /// any state other than Open leads to Close followed by Open, which resets a broken
        /// connection before reuse.
        /// </summary>
        private OracleConnection Conn
        {
            get
            {
                if (_conn == null)
                {
                    _conn = new OracleConnection(_connString);
                    _conn.Open();
                }
                else
                {
                    if (_conn.State != System.Data.ConnectionState.Open)
                    {
                        _conn.Close();
                        _conn.Open();
                    }
                }
                return _conn;
            }
        }

        private void FreeUnmanagedOnDispose()
        {
        }

        /// <summary>
        /// Only stores settings and builds the connection string; no connection is made until Conn
        /// is first read.
        /// </summary>
        public OracleDb(string tnsDataSource, string dbName, string dbProject, string sysUser, string sysPass)
        {
            TnsDataSource = tnsDataSource;

            DbName = dbName;
            DbProject = dbProject;
            SysUser = sysUser;
            SysPass = sysPass;

            _connString = $"User ID={SysUser}; Password={SysPass}; Data Source={TnsDataSource};";
        }

        /// <summary>
        /// Requires one or more characters from the allowed set, so null, empty, dotted ("A.B"),
        /// spaced or quoted names throw ArgumentException, while "PLANT_01" passes unchanged.
        /// </summary>
        private static string CheckIdentifier(string name)
        {
            if (name == null || !Regex.IsMatch(name, "^[A-Za-z0-9_$#]+$"))
                throw new ArgumentException("Недопустимое имя объекта базы данных", nameof(name));
            return name;
        }

        public void GetDbSchemaNames()
        {
            using OracleCommand cmd = Conn.CreateCommand();
            // DbName is the schema holding T_DB_DATA and T_ROOTITEM; the project name is bound as
            // the NVarchar2 parameter par1, not spliced into the text.
            cmd.CommandText = string.Format(ProjectSchemaSelect, CheckIdentifier(DbName));

            OracleParameter par1 = new OracleParameter("par1", OracleDbType.NVarchar2)
            {
                Value = DbProject
            };

            cmd.Parameters.Add(par1);


            using (OracleDataReader schemas = cmd.ExecuteReader())
            {

                // The query is expected to return the four schema rows for the project; each row
                // sets the property named by its sp_schema_type, and any other type is ignored. A
                // missing row leaves its property null.
                for (int i = 0; i < 4 && schemas.Read(); i++)
                {
                    // Column 0 is sp_schema_type and column 1 the Username that becomes the schema
                    // name.
                    switch (schemas[0].ToString())
                    {
                        case "DATA_DICTIONARY":
                            PlantDataDictionarySchema = schemas[1].ToString();
                            break;
                        case "SPAPLANT":
                            PlantSchema = schemas[1].ToString();
                            break;
                        case "SPPID":
                            SpPidSchema = schemas[1].ToString();
                            break;
                        case "SPPIDDATA_DICTIONARY":
                            SpPidDataDictSchema = schemas[1].ToString();
                            break;
                    }
                }

                schemas.Close();
            }
        }

        /// <summary>
        /// typeTable picks the schema group and is matched case-sensitively ("PID", "PIDD" or
        /// "Site"), while tableName is lower-cased before matching. Any other typeTable leaves the
        /// query empty.
        /// </summary>
        public List<Dictionary<string, string>> GetTable(string tableName, string typeTable = "PID")
        {
            // 50 is only an initial capacity; the list grows as rows are read.
            List<Dictionary<string, string>> result = new List<Dictionary<string, string>>(50);

            string query = "";

            if (typeTable == "PID")
            {
                switch (tableName.ToLower())
                {
                    case "drawings":
                        query = string.Format(PIDDrawingSelect, SpPidSchema);
                        break;
                    case "opc":
                        // The OPC query uses tableName exactly as passed, so its casing ends up in
                        // the T_ name.
                        query = string.Format(PIDGetOPCsSelect, SpPidSchema, tableName);
                        break;
                    default:
                        // Any other PID name is checked and read whole from the SP PID schema,
                        // e.g. "Pipe" reads T_Pipe.
                        query = string.Format(PIDAnyTableSelect, SpPidSchema, CheckIdentifier(tableName));
                        break;
                }
            }
            else if (typeTable == "PIDD")
            {
                switch (tableName.ToLower())
                {
                    case "entities":
                        query = string.Format(PIDDGetEntitiesSelect, SpPidDataDictSchema);
                        break;
                    case "uniqueattrs":
                        query = string.Format(PIDDGetUniqueAttrsSelect, SpPidDataDictSchema);
                        break;
                    case "attributes":
                        query = string.Format(PIDDGetAttributesSelect, SpPidDataDictSchema);
                        break;
                    case "enumerations":
                        query = string.Format(PIDDGetEnumerationsSelect, SpPidDataDictSchema);
                        break;
                    case "codelists":
                        query = string.Format(PIDDGetCodeListsSelect, SpPidDataDictSchema);
                        break;
                    case "optionformats":
                        // Option formats come from the SP PID schema, not the data-dictionary
                        // schema, even though they sit in the PIDD group.
                        query = string.Format(PIDDGetOptionFormatSelect, SpPidSchema);
                        break;
                    default:
                        // Unlike PID and Site, the PIDD group has no generic fallback, so an
                        // unknown name throws here before any query runs.
                        throw new Exception("Не корректно указана таблица");
                }
            }
            else if (typeTable == "Site")
            {
                switch (tableName.ToLower())
                {
                    case "formats":
                        query = string.Format(SiteGetFormatSelect, PlantSchema);
                        break;
                    case "formattypes":
                        query = string.Format(SiteGetFormatTypeSelect, PlantSchema);
                        break;
                    case "plantgroups":
                        query = string.Format(SiteGetPlantGroupSelect, PlantSchema);
                        break;
                    default:
                        // Any unnamed Site table is checked and read whole from the plant schema.
                        query = string.Format(SiteAnyTableSelect, PlantSchema, CheckIdentifier(tableName));
                        break;
                }
            }

            using OracleCommand cmd = Conn.CreateCommand();
            cmd.CommandText = query;

            using (OracleDataReader table = cmd.ExecuteReader())
            {
                while (table.Read())
                {
                    // Each row gets its own dictionary, sized to the column count and keyed by
                    // lower-cased column names, so callers look up "sp_id" rather than "SP_ID".
                    Dictionary<string, string> row = new Dictionary<string, string>(table.FieldCount);
                    result.Add(row);

                    for (int i = 0; i < table.FieldCount; i++)
                    {
                        try
                        {
                            // The invariant culture keeps decimal points as '.' whatever the
                            // machine culture. DBNull converts to an empty string.
                            row.Add(table.GetName(i).ToLower(), Convert.ToString(table[i], CultureInfo.InvariantCulture));
                        }
                        catch (Exception)
                        {
                            // Reached when reading the .NET value throws, for example an Oracle
                            // NUMBER with more digits than decimal can hold; the provider's own
                            // value is then turned to text instead.
                            string decimalString = table.GetOracleValue(i).ToString();

                            // Oracle text can drop the leading zero, so ".5" is stored as "0.5".
                            decimalString = decimalString.StartsWith(".") == true ? $"0{decimalString}" : decimalString;
                            // Cuts the fraction after the first 29 characters. For example,
                            // 0.33333333333333333333333333333333333333 becomes "0." followed by 27
                            // threes. Shorter text and the digits before the point are kept.
                            var point = decimalString.IndexOf('.');
                            if (point >= 0 && decimalString.Length > 29)
                                decimalString = decimalString.Substring(0, Math.Max(29, point));

                            // Uses the same lower-cased key as the normal path, so a caller cannot
                            // tell which path produced the value.
                            row.Add(table.GetName(i).ToLower(), decimalString);
                        }
                    }
                }

                table.Close();
            }



            // Rows come back in reader order; a query that matches nothing gives an empty list,
            // not null.
            return result;
        }

    }
}
