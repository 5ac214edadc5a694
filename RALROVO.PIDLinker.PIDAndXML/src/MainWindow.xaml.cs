/*
 * Builds the main window, logs a start message, then creates one ApplicationViewModel, given this
 * window, and sets it as the data context of the window and of each of its six named pages, so all
 * pages bind to the same shared state.
 */
using RALROVO.PIDLinker.PIDAndXML.ViewModels;
using MahApps.Metro.Controls;
using NLog;
using System.Windows;

namespace RALROVO.PIDLinker.PIDAndXML
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        public MainWindow()
        {
            // This must run first, because the named page fields are only assigned once the XAML
            // has been loaded.
            InitializeComponent();
            Logger.Info("-=== Start PIDLinker solution ===-");
            var applicationViewModel = new ApplicationViewModel(this);
            DataContext = applicationViewModel;
            MainMenuPage.DataContext = applicationViewModel;
            OperationPage.DataContext = applicationViewModel;
            DBToXMLPage.DataContext = applicationViewModel;
            VizualizerDataPage.DataContext = applicationViewModel;
            PidtoXmlPage.DataContext = applicationViewModel;
            SchemaViewOnlyPage.DataContext = applicationViewModel;
        }

        private void OperationPage_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
