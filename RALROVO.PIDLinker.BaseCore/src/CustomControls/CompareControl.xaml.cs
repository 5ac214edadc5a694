using System.Windows.Controls;
using RALROVO.PIDLinker.BaseCore.ViewModels;

namespace RALROVO.PIDLinker.BaseCore.CustomControls
{
    /// <summary>
    /// The compare tool's panel; it shows while the compare provider is comparing.
    /// </summary>
    public partial class CompareControl : UserControl
    {
        public CompareControl()
        {
            InitializeComponent();
            DataContext = new CompareViewModel(this);
        }
    }
}
