using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using RALROVO.PIDLinker.BaseCore.CustomControls;

namespace RALROVO.PidLinker.Viewer
{
    /// <summary>
    /// The viewer window. The first command-line argument names the host's pipe; without it the viewer
    /// runs standalone.
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        private readonly ViewerProcessor _processor;

        public MainWindow()
        {
            InitializeComponent();
            var args = Environment.GetCommandLineArgs();
            _processor = new ViewerProcessor(this, args.Length > 1 ? args[1] : null);
            _processor.ErrorOccurs += ex => this.ShowMessageAsync("Error occurs", ex.Message);
            DataContext = _processor;
        }

        private async void OpenClick(object sender, RoutedEventArgs e)
        {
            try
            {
                _processor.OpenSchema();
            }
            catch (Exception ex)
            {
                await this.ShowMessageAsync("Error occurs", ex.Message);
            }
        }

        private void CloseClick(object sender, RoutedEventArgs e) => _processor.CloseSchema();

        private void FitClick(object sender, RoutedEventArgs e) => _processor.FitCanvasOrElements();

        private void FindInDbClick(object sender, RoutedEventArgs e) => _processor.FindInDb();

        private void ListCountClick(object sender, RoutedEventArgs e) => _processor.SchemaViewOnly_MnuGetListCount_Click(sender, e);

        private void SetListNumberClick(object sender, RoutedEventArgs e) => _processor.SchemaViewOnly_MnuSetListNumber_Click(sender, e);

        private void CustomSelectSettingsClick(object sender, RoutedEventArgs e) => _processor.SchemaViewOnly_MnuCustomSelectSettings_Click(sender, e);

        private void BackgroundCanvasMouseWheel(object sender, MouseWheelEventArgs e)
        {
            foreach (var canvas in ((Canvas)sender).Children.OfType<SvgCanvasBase>().ToArray())
                canvas.ZoomCanvas(e.Delta);
        }
    }
}
