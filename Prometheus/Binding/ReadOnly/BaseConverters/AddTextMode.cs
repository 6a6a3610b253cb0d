/*
 * Names where added text goes: Suffix places it after, Prefix before; Suffix is the zero default.
 */
namespace Prometheus.Binding.ReadOnly.BaseConverters
{
    public enum AddTextMode
    {
        Suffix,
        Prefix,
    }
}
