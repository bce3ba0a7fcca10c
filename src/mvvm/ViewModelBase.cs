using System.ComponentModel;

namespace mvvm
{
    /// <summary>
    /// Base of every view model: raises PropertyChanged so bindings follow the properties.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
