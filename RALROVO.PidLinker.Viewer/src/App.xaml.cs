using System.Windows;

using NLog;

namespace RALROVO.PidLinker.Viewer
{
    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            // Errors in the NLog configuration throw at startup instead of quietly turning off
            // logging.
            LogManager.ThrowConfigExceptions = true;
        }
    }
}
