/*
 * Gives view models the PropertyChanged event that bindings listen to.
 */
using System.ComponentModel;

namespace pritania.ViewModel
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
