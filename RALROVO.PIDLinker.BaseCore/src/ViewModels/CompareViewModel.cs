/*
 * Exposes the shared comparison provider's state to a WPF view: the two schema file names, which
 * schemas are shown, whether each canvas exists, the highlight brushes and the visibility of the
 * comparison grid. The view model keeps no comparison state of its own; every property reads or
 * writes through the CompareProvider of XmlSolutionBaseSingleton's SolutionBase. Changes made
 * elsewhere therefore reach the view only when this class raises PropertyChanged. It subscribes to
 * provider and solution events in its constructor and answers them by re-raising notifications for
 * the dependent properties. Commands let the user pick a second SVG file, run the comparison and
 * choose brush colors from a picker dialog.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ColorPickerWPF;
using RALROVO.PIDLinker.BaseCore.Annotations;
using RALROVO.PIDLinker.BaseCore.PIDAndXML;
using Microsoft.Win32;
using NLog;

namespace RALROVO.PIDLinker.BaseCore.ViewModels
{
    /// <summary>
    /// The view model for comparing schemas
    /// </summary>
    internal class CompareViewModel : INotifyPropertyChanged
    {
        #region private fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly UserControl _control;

        #endregion

        #region INotifyPropertyChanged members
        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            // The null-conditional call makes raising a notification with no subscribers a no-op.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Singleton

        /// <summary>
        /// Each access re-reads the singleton's SolutionBase, so this class never caches the
        /// instance.
        /// </summary>
        private static XmlSolutionBase SolutionBase => XmlSolutionBaseSingleton.SolutionBase;

        #endregion Singleton

        #region commands
        public ICommand Schema2BrowseClickCommand { get; set; }

        public ICommand ColorRectangleMouseDownCommand { get; set; }

        public ICommand CompareButtonClickCommand { get; set; }

        #endregion commands

        #region constructors
            
        /// <summary>
        /// Construct with the control
        /// </summary>
        /// <param name="control">The control</param>
        public CompareViewModel(UserControl control)
        {
            _control = control;

            // These handlers refresh the bindings whenever the provider switches schemas, toggles
            // comparing, or a new canvas is opened.
            SolutionBase.CompareProvider.ViewSchemaChanged += CompareProvider_ViewSchemaChanged;
            SolutionBase.CompareProvider.ComparingSetState += CompareProvider_ComparingSetState;
            SolutionBase.OpenCanvasSuccessed += SolutionBase_OpenCanvasSuccessed;
            // The browse command ignores its parameter, while the color and compare commands
            // receive the command parameter as sender.
            Schema2BrowseClickCommand = new RelayCommand(o => Schema2BrowseOnClick());
            ColorRectangleMouseDownCommand = new RelayCommand(ColorRectangleMouseDown);
            CompareButtonClickCommand = new RelayCommand(CompareButton_Click);
        }

        private void SolutionBase_OpenCanvasSuccessed(CustomControls.SvgCanvasBase obj)
        {
            // Opening a new canvas clears the current comparison before the view is refreshed, so
            // no results are left over from the previous schema.
            SolutionBase.CompareProvider.ClearComparing();
            
            CompareProvider_ViewSchemaChanged();
            OnPropertyChanged("Schema1FileName");
        }

        private void CompareProvider_ComparingSetState(bool obj)
        {
            CompareProvider_ViewSchemaChanged();
            // The bool argument is not read; the grid visibility is taken back from the provider's
            // Comparing flag.
            OnPropertyChanged("ComparingGridVisibility");
        }

        public Visibility ComparingGridVisibility
        {
            get
            {
                if (!SolutionBase.CompareProvider.Comparing)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// All of these properties derive from provider state that can change together, so each one
        /// is re-raised; the brushes and ComparingGridVisibility are not included.
        /// </summary>
        private void CompareProvider_ViewSchemaChanged()
        {
            OnPropertyChanged("Schema1Selected");
            OnPropertyChanged("Schema2Selected");
            OnPropertyChanged("Schema3Selected");
            OnPropertyChanged("Canvas1Exists");
            OnPropertyChanged("Canvas2Exists");
            OnPropertyChanged("Canvas3Exists");
            OnPropertyChanged("Schema1FileName");
            OnPropertyChanged("Schema2FileName");
        }

        public string Schema1FileName
        {
            get
            {
                if(SolutionBase.CompareProvider.Canvas1 != null)
                    return SolutionBase.CompareProvider.Canvas1.FileName;  

                // An empty string instead of null when no first canvas is loaded, so bound text
                // simply shows blank.
                return "";
            }
        }

        public string Schema2FileName
        {
            get
            {
                if(SolutionBase.CompareProvider.Canvas2 != null)
                    return SolutionBase.CompareProvider.Canvas2.FileName;

                return "";
            }
        }

        public void Schema2BrowseOnClick()
        {
            Logger.Trace("Create and open file dialog");

            var openFileDialog = new OpenFileDialog
            {
                Filter = "SVG 2D files (*.svg)|*.svg",
            };
            // ShowDialog returns bool?, so a cancel (false) and null both leave the second schema
            // unchanged.
            if (openFileDialog.ShowDialog() == true)
            {
                SolutionBase.CompareProvider.OpenSvgCanvas2(openFileDialog.FileName);
                OnPropertyChanged("Schema2FileName");
                // The Schema2Selected setter raises no notification; the refresh call that follows
                // raises it along with the file names and canvas flags.
                Schema2Selected = true;
                CompareProvider_ViewSchemaChanged();
            }
        }

        public void CompareButton_Click(object sender)
        {
            // The setter does not notify, hence the explicit raise; the comparison then runs and
            // the full refresh updates every dependent binding.
            Schema1Selected = true;
            OnPropertyChanged("Schema1Selected");
            SolutionBase.CompareProvider.CompareSchemas();
            CompareProvider_ViewSchemaChanged();
        }

        public void ColorRectangleMouseDown(object sender)
        {
            Color selectedColor = new Color();
            // sender is the command parameter and must be one of the four keys below; any other
            // string, or a non-string that becomes null, falls to the default branch and returns.
            string selectedPref = sender as string;
            SolidColorBrush brush = null;
            switch (selectedPref)
            {
                case "SchemaId1":
                    brush = (SolidColorBrush)Schema1IdBrush;
                    break;
                case "SchemaId2":
                    brush = (SolidColorBrush)Schema2IdBrush;
                    break;
                case "SchemaGraphic1":
                    brush = (SolidColorBrush)Schema1GraphicBrush;
                    break;
                case "SchemaGraphic2":
                    brush = (SolidColorBrush)Schema2GraphicBrush;
                    break;
                default:
                    return;
            }

            // The current brush is looked up only so that a missing (null) brush ends the method
            // before the picker opens.
            if (brush == null) 
                return;
            // The picker writes the chosen color into selectedColor by ref; only on a confirmed
            // dialog is a new SolidColorBrush assigned through the matching property, which stores
            // it in the provider and notifies the view.
            if (ColorPickerWindow.ShowDialog(ref selectedColor, ColorPickerWPF.Code.ColorPickerDialogOptions.SimpleView))
            {
                switch (selectedPref)
                {
                    case "SchemaId1":
                        Schema1IdBrush = new SolidColorBrush(selectedColor);
                        break;
                    case "SchemaId2":
                        Schema2IdBrush = new SolidColorBrush(selectedColor);
                        break;
                    case "SchemaGraphic1":
                        Schema1GraphicBrush = new SolidColorBrush(selectedColor);
                        break;
                    case "SchemaGraphic2":
                        Schema2GraphicBrush = new SolidColorBrush(selectedColor);
                        break;
                }
            }
        }

        public Brush Schema1IdBrush
        {
            get => SolutionBase.CompareProvider.Schema1IdBrush;
            set
            {
                // The value is stored on the provider, not here, then announced so bound elements
                // repaint with the new brush.
                SolutionBase.CompareProvider.Schema1IdBrush = value;
                OnPropertyChanged("Schema1IdBrush");
            }
        }

        public Brush Schema2IdBrush
        {
            get => SolutionBase.CompareProvider.Schema2IdBrush;
            set
            {
                SolutionBase.CompareProvider.Schema2IdBrush = value;
                OnPropertyChanged("Schema2IdBrush");
            }
        }

        public Brush Schema1GraphicBrush
        {
            get => SolutionBase.CompareProvider.Schema1GraphicBrush;
            set
            {
                SolutionBase.CompareProvider.Schema1GraphicBrush = value;
                OnPropertyChanged("Schema1GraphicBrush");
            }
        }

        public Brush Schema2GraphicBrush
        {
            get => SolutionBase.CompareProvider.Schema2GraphicBrush;
            set
            {
                SolutionBase.CompareProvider.Schema2GraphicBrush = value;
                OnPropertyChanged("Schema2GraphicBrush");
            }
        }

        /// <summary>
        /// These show flags write straight to the provider without raising PropertyChanged; callers
        /// rely on CompareProvider_ViewSchemaChanged to announce them.
        /// </summary>
        public bool Schema1Selected
        {
            get { return SolutionBase.CompareProvider.ShowSchema1; }
            set { SolutionBase.CompareProvider.ShowSchema1 = value; }
        }

        public bool Schema2Selected
        {
            get { return SolutionBase.CompareProvider.ShowSchema2; }
            set { SolutionBase.CompareProvider.ShowSchema2 = value; }
        }

        public bool Schema3Selected
        {
            get { return SolutionBase.CompareProvider.ShowSchema3; }
            set { SolutionBase.CompareProvider.ShowSchema3 = value; }
        }

        /// <summary>
        /// Derived from a null check on the provider's canvas, so it is only refreshed when
        /// CompareProvider_ViewSchemaChanged raises it.
        /// </summary>
        public bool Canvas1Exists
        {
            get { return SolutionBase.CompareProvider.Canvas1 != null; }
        }

        public bool Canvas2Exists
        {
            get { return SolutionBase.CompareProvider.Canvas2 != null; }
        }

        public bool Canvas3Exists
        {
            get { return SolutionBase.CompareProvider.Canvas3 != null; }
        }

        #endregion properties

    }
}
