/*
 * Code-behind of the Vizualizer page. Most handlers forward tree, list, grid and zoom events to
 * the ApplicationViewModel in DataContext. The one piece of logic kept here is the data grid's
 * columns: the control listens to the view model's PropertyChanged and, whenever DataGridColumns
 * is announced, replaces MainDataGrid's columns with the view model's list.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using RALROVO.PIDLinker.PIDAndXML.ViewModels;

namespace RALROVO.PIDLinker.PIDAndXML.Views
{
    /// <summary>
    /// The Vizualizer: plant tree, drawings, drawing canvas and the data grid of the chosen object type.
    /// </summary>
    public partial class VizualizerData : UserControl
    {
        public VizualizerData()
        {
            InitializeComponent();
            // Subscribing on DataContextChanged covers a DataContext that arrives or is replaced
            // after construction; any INotifyPropertyChanged source is subscribed, although the
            // handler later reads through the ApplicationViewModel cast.
            DataContextChanged += (s, e) =>
            {
                if (e.NewValue is INotifyPropertyChanged vm)
                    vm.PropertyChanged += ViewModelPropertyChanged;
            };
        }

        private ApplicationViewModel Vm => (ApplicationViewModel)DataContext;

        /// <summary>
        /// DataGrid.Columns cannot be bound, so the columns are put in whenever the view model changes them.
        /// </summary>
        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any other property name returns at once, so the columns change only when the view
            // model raises the DataGridColumns name itself.
            if (e.PropertyName != nameof(ApplicationViewModel.DataGridColumns))
                return;
            // Clearing first makes each rebuild replace the old columns instead of adding to them;
            // a null list below leaves the grid with no columns.
            MainDataGrid.Columns.Clear();
            if (Vm.DataGridColumns != null)
                foreach (var column in Vm.DataGridColumns)
                    MainDataGrid.Columns.Add(column);
        }

        private void UserControlIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) => Vm.VizualizerUserControlIsVisibleChanged(sender, e);

        private void TreeViewPbsSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) => Vm.VizualizerTreeViewPbsSelectedItemChanged(sender, e);

        private void ListBoxDrawingsContextMenuOpening(object sender, ContextMenuEventArgs e) => Vm.VizualizerListBoxDrawingsContextMenuOpening(sender, e);

        private void DataGridContextMenuOpening(object sender, ContextMenuEventArgs e) => Vm.VizualizerDataGridContextMenuOpening(sender, e);

        private void ZoomInClick(object sender, RoutedEventArgs e) => Vm.VizualizerBtnZoomIn_Click(sender, e);

        private void ZoomOutClick(object sender, RoutedEventArgs e) => Vm.VizualizerBtnZoomOut_Click(sender, e);

        private void FitClick(object sender, RoutedEventArgs e) => Vm.VizualizerBtnFit_Click(sender, e);

        private void HandoverTo3DClick(object sender, RoutedEventArgs e) => Vm.VizualizerBtnSformHandoverTo3DClick(sender, e);

        private void PidXmlClick(object sender, RoutedEventArgs e) => Vm.VizualizerBtnSformPidXmlClick(sender, e);
    }
}
