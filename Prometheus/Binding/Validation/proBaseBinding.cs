using Prometheus.Binding.ReadOnly;
using Prometheus.TypeUtility;
using Prometheus.Binding.Validation.Rules;
using Prometheus.Binding.Validation;
#if DOTNET
using System.Windows.Controls;
using System.Windows;
#else
#endif

namespace Prometheus.Binding.Validation
{
    public interface IErrorBorder
    {
        void SetError(proValidationException firstError);
    }

    public interface IShowError
    {
        void ShowError(proValidationException error);
    }
}
