using System.Windows.Controls;

namespace TriviaEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for SoundSelector.xaml
    /// </summary>
    public partial class SoundSelector : UserControl
    {
        public SoundSelector()
        {
            // This control only loads its XAML, which holds an empty Grid.
            InitializeComponent();
        }
    }
}
