using System.Windows;
using System.Windows.Controls;
using RALROVO.PIDLinker.PIDAndXML.ViewModels;

namespace RALROVO.PIDLinker.PIDAndXML.Views
{
    /// <summary>
    /// The bar above every page; Home returns to the operation page.
    /// </summary>
    public partial class MainMenu : UserControl
    {
        public MainMenu()
        {
            InitializeComponent();
        }

        private ApplicationViewModel Vm => (ApplicationViewModel)DataContext;

        private void HomeClick(object sender, RoutedEventArgs e) => Vm.MainMenu_GoHome();
    }
}
