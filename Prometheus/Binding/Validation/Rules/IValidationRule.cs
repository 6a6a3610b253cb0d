/*
 * Rule contract that validates a value with its data context and exposes a ValidationRuleOrder.
 */
using Prometheus.Binding.ReadOnly;

namespace Prometheus.Binding.Validation.Rules
{
    public interface IValidationRule
    {
        void Validate(object value, object dataContext);
        ValidationRuleOrder ValidationOrder { get; }
    }
}
