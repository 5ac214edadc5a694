namespace RALROVO.PIDLinker.PIDAndXMLCore
{
    /// <summary>
    /// Общие константы ядра
    /// </summary>
    public static class CoreConstants
    {
        /// <summary>
        /// Стандартное имя XML-файла с данными
        /// </summary>
        public static readonly string DataXMLFileName = "PIDData.xml";
        /// <summary>
        /// Стандартное имя XML-файла с описанием схемы данных
        /// </summary>
        public static readonly string SchemaXMLFileName = "PIDSchema.xml";
        /// <summary>
        /// Стандартное имя XML-файла с описанием наборов колонок
        /// </summary>
        public static readonly string ColumnSetsXMLFileName = "PIDColumnSets.xml";
    }
}
