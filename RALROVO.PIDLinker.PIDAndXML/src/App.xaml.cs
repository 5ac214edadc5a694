using System.Windows;

namespace RALROVO.PIDLinker.PIDAndXML
{
    /// <summary>
    /// Starts the main window (StartupUri in App.xaml).
    /// </summary>
    public partial class App : Application
    {
    }
}
