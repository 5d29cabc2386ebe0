using System.Windows.Controls;

namespace Ui0048
{
    /// <summary>
    /// The "please wait" message shown over the page while LoadingViewModel.visibility says so.
    /// </summary>
    public partial class LoadingMessageControl : UserControl
    {
        public LoadingMessageControl()
        {
            InitializeComponent();
        }
    }
}
