using System.Windows.Controls;

namespace FENRARA.Frame.UI
{
    /// <summary>
    /// A grey cover with a loading text, shown over a view while it loads.
    /// </summary>
    public partial class LoadingMask : UserControl
    {
        public LoadingMask()
        {
            InitializeComponent();
        }
    }
}
