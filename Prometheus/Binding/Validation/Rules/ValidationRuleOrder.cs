namespace Prometheus.Binding.Validation.Rules
{
    /// <summary>
    /// When a rule runs: on the raw value read from the element, or on the value converted for
    /// the source.
    /// </summary>
    public enum ValidationRuleOrder
    {
        ValueFromTarget,
        AfterConvert,
    }
}
