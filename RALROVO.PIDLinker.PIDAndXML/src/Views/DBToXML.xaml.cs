/*
 * Code-behind of the database-to-XML page: each handler hands its event to the
 * ApplicationViewModel in DataContext, and the control keeps no state.
 */
using System.Windows;
using System.Windows.Controls;
using RALROVO.PIDLinker.PIDAndXML.ViewModels;

namespace RALROVO.PIDLinker.PIDAndXML.Views
{
    /// <summary>
    /// Database to XML: log in to SQL Server or Oracle, then write PIDSchema.xml and PIDData.xml to a folder.
    /// </summary>
    public partial class DBToXML : UserControl
    {
        public DBToXML()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read anew on each event, so a DataContext set after construction is picked up; a
        /// DataContext of any other type makes the cast throw.
        /// </summary>
        private ApplicationViewModel Vm => (ApplicationViewModel)DataContext;

        private void UserControlIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) => Vm.DbToXmlUserControlIsVisibleChanged(sender, e);

        /// <summary>
        /// The two sample buttons differ only in the number they pass: 1 from this one, 2 from the
        /// Oracle one.
        /// </summary>
        private void SqlServerSampleClick(object sender, RoutedEventArgs e) => Vm.SetPars(1);

        private void OracleSampleClick(object sender, RoutedEventArgs e) => Vm.SetPars(2);

        private void LoginClick(object sender, RoutedEventArgs e) => Vm.DBToXML_CmbLoginClick();

        private void BrowseXmlClick(object sender, RoutedEventArgs e) => Vm.DBToXML_CmdBrowseXMLClick();

        private void StartClick(object sender, RoutedEventArgs e) => Vm.DBToXML_CmdStartClick();
    }
}
