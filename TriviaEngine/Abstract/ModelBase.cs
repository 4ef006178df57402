using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TriviaEngine.Abstract
{
    /// <summary>
    /// Base of every model: property change notices, and Changed, raised with true whenever a
    /// value of the model (or of a child model that passes it on) is set.
    /// </summary>
    public abstract class ModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Passes a child model's Changed on as this model's own.
        /// </summary>
        protected readonly EventHandler<bool> _changedEventHandler;

        protected ModelBase()
        {
            _changedEventHandler = (S, E) => OnChanged(E);
        }

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<bool> Changed;
        #endregion

        #region Methods
        public void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public void OnPropertiesChanged(params string[] names)
        {
            foreach (string name in names)
                OnPropertyChanged(name);
        }

        protected void OnChanged(bool changed = true)
        {
            Changed?.Invoke(this, changed);
        }

        protected void SetValue<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            OnPropertyChanged(name);
            OnChanged();
        }
        #endregion
    }
}
