/*
 * A window bound to a PersonViewModel; OK validates the form and, only when it is valid, shows the
 * name and age and then closes, while Cancel just closes.
 */
using System;
using System.Windows;

namespace Prometheus.Example
{
    public partial class MainWindow : Window
    {
        private readonly PersonViewModel _person = new PersonViewModel();

        public MainWindow()
        {
            InitializeComponent();
            DataContext = _person;
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            form.Validate();
            if (!form.IsValid) return;
            MessageBox.Show(this, _person.Name + ", " + _person.Age, Title);
            Close();
        }

        private void OnCancelClicked(object sender, EventArgs e)
        {
            Close();
        }
    }
}
