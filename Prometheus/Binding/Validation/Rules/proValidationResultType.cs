namespace Prometheus.Binding.Validation.Rules
{
    /// <summary>
    /// How heavy a failed validation is: an Error makes the form invalid, a Warning is only shown.
    /// </summary>
    public enum proValidationResultType
    {
        Error,
        Warning,
    }
}
