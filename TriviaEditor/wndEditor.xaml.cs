using System.Collections.Specialized;
using System.Windows;

namespace TriviaEditor {
    /// <summary>
    /// Interaction logic for wndEditor.xaml
    /// </summary>
    public partial class wndEditor : Window {
        public wndEditor() {
            InitializeComponent();
            CommandBindings.AddRange(Program.Instance.CommandBindings);
            InputBindings.AddRange(Program.Instance.InputBindings);
            ((INotifyCollectionChanged)_tcCategories.Items).CollectionChanged += (S, E) => Program.Instance.SelectFirstItem.Execute(_tcCategories, _tcCategories);
            //The rate is kept with the question's media and handed on to the player
            _sbMedia.PropertyChanged += (S, E) => { if (E.PropertyName == nameof(_sbMedia.Rate)) Program.Instance.PlaybackRate = _sbMedia.Rate; };
        }
    }
}
