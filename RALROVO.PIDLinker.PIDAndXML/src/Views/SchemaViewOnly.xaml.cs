/*
 * Code-behind of the schema viewer: menu items, element selection and mouse-wheel events go
 * straight to ApplicationViewModel methods through the DataContext, so the viewing logic lives in
 * the view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RALROVO.PIDLinker.PIDAndXML.ViewModels;

namespace RALROVO.PIDLinker.PIDAndXML.Views
{
    /// <summary>
    /// Views any SVG schema; a click on an element copies its ids.
    /// </summary>
    public partial class SchemaViewOnly : UserControl
    {
        public SchemaViewOnly()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cast on each use; the view model must already be the DataContext when the first menu or
        /// wheel event fires.
        /// </summary>
        private ApplicationViewModel Vm => (ApplicationViewModel)DataContext;

        private void MenuOpenClick(object sender, RoutedEventArgs e) => Vm.SchemaViewOnly_MenuOpenClick();

        private void SelectElementClick(object sender, RoutedEventArgs e) => Vm.SchemaViewOnly_SelectElementClick();

        private void SchemaViewOnly_MnuGetListCount_Click(object sender, RoutedEventArgs e) => Vm.SchemaViewOnly_MnuGetListCount_Click(sender, e);

        private void SchemaViewOnly_MnuSetListNumber_Click(object sender, RoutedEventArgs e) => Vm.SchemaViewOnly_MnuSetListNumber_Click(sender, e);

        private void SchemaViewOnly_MnuFit_Click(object sender, RoutedEventArgs e) => Vm.SchemaViewOnly_MnuFit_Click(sender, e);

        private void SchemaViewOnly_MnuCustomSelectSettings_Click(object sender, RoutedEventArgs e) => Vm.SchemaViewOnly_MnuCustomSelectSettings_Click(sender, e);

        /// <summary>
        /// The wheel arguments are passed through unchanged, so the view model gets the wheel delta
        /// and can mark the event handled.
        /// </summary>
        private void BackgroundCanvasMouseWheel(object sender, MouseWheelEventArgs e) => Vm.SchemaViewOnly_BackgroundCanvasMouseWheel(sender, e);
    }
}
