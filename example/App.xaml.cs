using System.Windows;

namespace Prometheus.Example
{
    public partial class App : Application
    {
    }
}
