using System.Windows;
using System.Windows.Controls;

namespace FENRARA.Frame.CustomUI
{
    /// <summary>
    /// 跑马灯: a one-line notice text.
    /// </summary>
    public partial class HorseRaceLampView : UserControl
    {
        public HorseRaceLampView()
        {
            InitializeComponent();
        }

        /// <summary>Moves the text inside the strip.</summary>
        public void ChangeTextPadding(Thickness padding)
        {
            tbText.Padding = padding;
        }
    }
}
