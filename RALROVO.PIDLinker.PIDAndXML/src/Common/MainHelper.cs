using Microsoft.Win32;

namespace RALROVO.PIDLinker.PIDAndXML.Common
{
    internal static class MainHelper
    {
        /// <summary>
        /// Asks the user for a folder; false when the dialog is cancelled.
        /// </summary>
        internal static bool TryGetFolderName(out string folderName)
        {
            var dialog = new OpenFolderDialog();
            var selected = dialog.ShowDialog() == true;
            folderName = selected ? dialog.FolderName : null;
            return selected;
        }
    }
}
