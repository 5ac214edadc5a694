namespace RALROVO.PIDLinker.Common.Interfaces
{
    /// <summary>
    /// Вспомогательный класс для взаимодействия с программой SmartSketch
    /// </summary>
    public interface ISSHelper
    {
        /// <summary>
        /// Used to inspect SmartSketch objects.
        /// </summary>
        void InspectObject(object obj);
    }
}
