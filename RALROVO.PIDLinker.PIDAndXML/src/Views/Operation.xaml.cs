/*
 * Code-behind of the start page: each button hands its click to the ApplicationViewModel in
 * DataContext, and only the Vizualize click is guarded, so an exception there becomes a message
 * box instead of leaving the handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RALROVO.PIDLinker.PIDAndXML.ViewModels;

namespace RALROVO.PIDLinker.PIDAndXML.Views
{
    /// <summary>
    /// The start page: one button per job.
    /// </summary>
    public partial class Operation : UserControl
    {
        public Operation()
        {
            InitializeComponent();
        }

        private ApplicationViewModel Vm => (ApplicationViewModel)DataContext;

        private void PIDToXMLClick(object sender, RoutedEventArgs e) => Vm.Operation_PIDToXMLButtonClick();

        private void VizualizeClick(object sender, RoutedEventArgs e)
        {
            // Reading the solution throws when its files are missing or broken.
            try
            {
                Vm.Operation_VizualizeButtonClick();
            }
            catch (Exception ex)
            {
                // Every exception type is caught; only its message is shown, under the caption
                // "PID Linker", and the click ends there.
                MessageBox.Show(ex.Message, "PID Linker");
            }
        }

        private void Operation_BtnReadPidToSvgClick(object sender, RoutedEventArgs e) => Vm.Operation_BtnReadPidToSvgClick(sender, e);

        private void ViewSchemaOnlyClick(object sender, RoutedEventArgs e) => Vm.Operation_ViewSchemaOnlyClick();
    }
}
