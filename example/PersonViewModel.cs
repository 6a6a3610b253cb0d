/*
 * Holds a person's name and age, starting as Ann and 30, and raises PropertyChanged with the
 * property's name on every set, even when the value is unchanged.
 */
using System.ComponentModel;

namespace Prometheus.Example
{
    public class PersonViewModel : INotifyPropertyChanged
    {
        private string _name = "Ann";
        private int _age = 30;

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        public int Age
        {
            get { return _age; }
            set { _age = value; OnPropertyChanged("Age"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first keeps one removed on another thread from making the null
            // check stale.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
