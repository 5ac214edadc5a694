/*
 * Holds the column sets of each entity, read from PIDColumnSets.xml, and answers two questions:
 * which sets an object type offers, as combo box items, and which columns to show for a list of
 * entities under a chosen set. Solution and FileName are filled only by ReadSchemaFromXml, and
 * both GetColumnSetsForObjectType and WriteToXML dereference Solution, so instances should come
 * from that method. Lookups throw a plain Exception when data is missing or ambiguous, and
 * WriteToXML reports progress through the Message event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RALROVO.PIDLinker.PIDAndXMLCore.Data.ColumnSetObjects;
using RALROVO.PIDLinker.PIDAndXMLCore.Interfaces;
using RALROVO.PIDLinker.PIDAndXMLCore.Serializable;
using System.Windows.Controls;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data
{
    /// <summary>
    /// Работа с наборами колонок (фрагмент предметной области для отображения)
    /// </summary>
    public class XmlColumnSets : IXMLColumnSets
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Коллекция сущностей с наборов колонок
        /// </summary>
        public ColumnSetObjects.CSEntity[] CSEntities;
        /// <summary>
        /// Имя файла с наборами колонок
        /// </summary>
        private string FileName { get; set; }
        /// <summary>
        /// Событие сообщения
        /// </summary>
        public event Action<string> Message;

        /// <summary>
        /// Ссылка на решение с которым связан экземпляр
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public XmlSolution Solution { get; private set; }

        /// <summary>
        /// Получить наборы колонок для типа объекта
        /// </summary>
        /// <param name="objectType">тип объекта</param>
        public List<ComboBoxItem> GetColumnSetsForObjectType(string objectType)
        {
            Logger.Debug("Get column sets for {0}", objectType);
            var ret = new List<ComboBoxItem>();
            Logger.Trace("Get entity name from object type {0}", objectType);
            // The solution turns the object type into an entity name, so Solution must already
            // have been set by ReadSchemaFromXml.
            var entityName = Solution.GetEntityName(objectType);
            Logger.Trace("Get entity '{0}' with column sets", entityName);
            // Single throws InvalidOperationException when no entity, or more than one, carries
            // that name, so that case never gets the Russian-message exception used elsewhere.
            var entity = CSEntities.Single(x => x.Name == entityName);
            Logger.Trace("Get collection of column sets");
            // Items are ordered by Sequence, which sets the combo box order.
            // An entity without column sets gives none, which is reported below.
            foreach (var xmlColumn in (entity.ColumnSets ?? new ColumnSet[0]).OrderBy(x => x.Sequence))
            {
                Logger.Trace("Add column set '{0}' to collection", xmlColumn.Name);
                // ComboBoxItem is a WPF control, so this method has to run on a thread that can
                // create WPF elements; the set name serves as both Name and Content.
                ret.Add(new ComboBoxItem()
                {
                    Name = xmlColumn.Name,
                    Content = xmlColumn.Name,
                });
            }

            if (ret.Count == 0)
            {
                Logger.Error("Didn't find any column set for {0}", objectType);
                throw new Exception($"Не найдено ни одного набора колонок для {objectType}");
            }

            return ret;
        }

        /// <summary>
        /// Получить набор колонок для набора сущностей
        /// </summary>
        /// <param name="entityNames">коллекция имен сущностей</param>
        /// <param name="csName">имя набора колонок</param>
        public List<string> GetColumns(List<string> entityNames, string csName)
        {
            Logger.Trace("Get list of columns for column set '{0}'", csName);
            var ret = new List<string>();
            Logger.Trace("Add SP_ID as required attribute");
            // SP_ID always comes first, and the Contains check below keeps it from being added
            // twice even if a set lists it.
            ret.Add("SP_ID");
            foreach (var entityName in entityNames)
            {
                Logger.Debug("Getting columns for object type '{0}'", entityName);
                Logger.Trace("Get CSEnity");
                // An entity must appear exactly once in the file; a missing entity and a
                // duplicated one fail with the same message.
                var entities = CSEntities.Where(x => x.Name == entityName).ToArray();
                if (entities.Length != 1)
                {
                    Logger.Error("Cannot find info in column sets for object '{0}'. Check file 'PidColumnSets.xml'", entityName);
                    throw new Exception($"Не найдена информация в файле набора колонок для объекта '{entityName}'. Проверьте файл 'PidColumnSets.xml'");
                }
                var entity = entities.First();
                if (entity.ColumnSets == null)
                {
                    Logger.Error("Cannot find any column set for object '{0}'. Check file 'PidColumnSets.xml'", entityName);
                    throw new Exception($"Не найдено ни одного набора колонок для объекта '{entityName}'. Проверьте файл 'PidColumnSets.xml'");
                }
                Logger.Trace("Get Enitiy column set");
                // Set names are matched case-sensitively here.
                var columnSets = entity.ColumnSets.Where(x => x.Name == csName).ToArray();
                // Only T_PlantItem falls back, to a set named Base in any letter case; for
                // example, if csName Piping is absent on T_PlantItem, Base or BASE is picked,
                // while any other entity fails at the next check.
                if (!columnSets.Any() && entityName == "T_PlantItem")
                {
                    Logger.Trace("For object 'T_PlantItem' didn't find column set '{0}'. Try find column set 'Base'");
                    columnSets = entity.ColumnSets.Where(x => x.Name.ToLower() == "base").ToArray();
                }
                // Several sets with the same name are rejected as well as none, so a file that
                // holds both Base and base also fails the fallback.
                if (!columnSets.Any() | columnSets.Length > 1)
                {
                    Logger.Error("Cannot find column set for object '{0}'. Check file 'PidColumnSets.xml'", entityName);
                    throw new Exception($"Не найден набор колонок для объекта '{entityName}'. Проверьте файл 'PidColumnSets.xml'");
                }
                var columnSet = columnSets.First();
                Logger.Trace("Get Attributes from selected column set");
                if (columnSet.CSAttributes == null)
                {
                    Logger.Error("Cannot find any attribute for column set '{0}' for object '{1}'. Check file 'PidColumnSets.xml'",
                        columnSet.Name, entityName);
                    throw new Exception($"Не найдено ни одного атрибута для набора колонок '{columnSet.Name}' для объекта '{entityName}'. Проверьте файл 'PidColumnSets.xml'");
                }
                // Only attributes whose Display is exactly T are kept, in file order, and a name
                // already added for an earlier entity is not repeated; for entity A with X,Y and
                // entity B with Y,Z the result is SP_ID, X, Y, Z.
                foreach (var attr in columnSet.CSAttributes)
                {
                    if (attr.Display == "T" && ret.Contains(attr.Name) == false)
                        ret.Add(attr.Name);
                }
            }
            return ret;
        }

        private void OnMessage(string mess)
        {
            Message?.Invoke(mess);
        }

        #region serialize        

        /// <summary>
        /// Прочитать колонки из XML-файла
        /// </summary>
        /// <param name="sol">ссылка на экземпляр решения</param>
        /// <param name="dir">директория хранения файлов решения</param>
        /// <returns>новый экземпляр решения</returns>
        internal static XmlColumnSets ReadSchemaFromXml(XmlSolution sol, string dir)
        {
            Logger.Debug("Starting get column sets");
            try
            {
                Logger.Trace("Get file name from data directory");
                var fileName = Path.Combine(dir, CoreConstants.ColumnSetsXMLFileName);
                // The data directory is searched first and the application directory second, so a
                // copy beside the data takes precedence.
                if (!File.Exists(fileName))
                {

                    Logger.Trace("Column sets file didn't find in datadirectory. Finding in program dir");
                    fileName = Path.Combine(AppContext.BaseDirectory, CoreConstants.ColumnSetsXMLFileName);
                    if (!File.Exists(fileName))
                    {
                        throw new Exception($"Не удалось найти файл с набором колонок (файл '{CoreConstants.ColumnSetsXMLFileName}' может находиться в директории с данными или в корневой директории приложения");
                    }
                }

                // Only public members take part: CSEntities is read from the file, Solution is
                // excluded by XmlIgnore, and the private FileName is never serialized.
                System.Xml.Serialization.XmlSerializer reader =
                    new System.Xml.Serialization.XmlSerializer(typeof(XmlColumnSets));

                Logger.Trace("opening file for read");
                using (Stream streamOpen = File.OpenRead(fileName))
                {
                    Logger.Trace("Deserializing from XML");
                    // A root of another type gives null through as and is reported; malformed XML
                    // makes Deserialize throw, and the catch below wraps that.
                    var cs = reader.Deserialize(streamOpen) as XmlColumnSets;
                    if (cs == null)
                        throw new Exception("Null object after deserialization");
                    // These two values are set after reading because the file does not carry them.
                    cs.Solution = sol;
                    cs.FileName = fileName;
                    Logger.Debug("Succesfully get column sets");
                    return cs;
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, "Failed get column sets");
                // Every failure becomes a plain Exception with the original message after a
                // prefix; the original exception is logged but not attached as the inner
                // exception.
                throw new Exception("Не удалось прочитать файл набора колонок: " + ex.Message);
            }
        }

        /// <summary>
        /// Записать колонки в XML-файл
        /// </summary>
        public void WriteToXML()
        {
            Logger.Debug("Start writing column sets to XML");
            try
            {
                Logger.Trace("Get file name in data directory");
                // The file is always written into the solution directory, not to FileName, so sets
                // read from the application directory are saved as a new copy beside the data.
                var fileName = Path.Combine(this.Solution.Dir, CoreConstants.ColumnSetsXMLFileName);

                //Сообщение
                OnMessage("\tНачало записи в файл:" + fileName);
                System.Xml.Serialization.XmlSerializer writer =
                            new System.Xml.Serialization.XmlSerializer(this.GetType());
                Logger.Trace("opening file for write");
                // File.Create truncates any existing file before writing.
                using (Stream streamOpen = File.Create(fileName))
                {
                    Logger.Trace("Serializing to XML");
                    writer.Serialize(streamOpen, this);
                }
                OnMessage("\tФайл успешно записан");
                Logger.Debug("Succesfully write column sets");
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, "Failed write column sets");
                throw new Exception("Не удалось записать файл набора колонок: " + ex.Message);
            }
        }
        #endregion
    }
}
