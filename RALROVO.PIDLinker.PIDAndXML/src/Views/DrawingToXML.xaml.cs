/*
 * Code-behind of the drawings-to-XML page: every handler passes its sender and event arguments
 * unchanged to a method of the ApplicationViewModel in DataContext, which does the work.
 */
using System.Windows;
using System.Windows.Controls;
using RALROVO.PIDLinker.PIDAndXML.ViewModels;

namespace RALROVO.PIDLinker.PIDAndXML.Views
{
    /// <summary>
    /// Drawings to SVG through SmartSketch, and the per-drawing XMLs over those SVGs.
    /// </summary>
    public partial class DrawingToXML : UserControl
    {
        public DrawingToXML()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Looked up on each event rather than stored, so it follows the current DataContext; a
        /// DataContext that is not an ApplicationViewModel makes the cast throw.
        /// </summary>
        private ApplicationViewModel Vm => (ApplicationViewModel)DataContext;

        private void UserControlIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) => Vm.DrawingToXmlUserControlIsVisibleChanged(sender, e);

        private void CmdBrowseDrawingCatalog_Click(object sender, RoutedEventArgs e) => Vm.CmdBrowseDrawingCatalog_Click(sender, e);

        private void CmdBrowseSingleDrawing_Click(object sender, RoutedEventArgs e) => Vm.CmdBrowseSingleDrawing_Click(sender, e);

        private void SaveSvgButton_Click(object sender, RoutedEventArgs e) => Vm.SaveSvgButton_Click(sender, e);

        private void GeneratePidXmlsButton_Click(object sender, RoutedEventArgs e) => Vm.GeneratePidXmlsButton_Click(sender, e);
    }
}
