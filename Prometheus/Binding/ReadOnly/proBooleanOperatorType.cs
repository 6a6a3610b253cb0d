/*
 * Names the two boolean operators, And and Or; And is the zero default.
 */
namespace Prometheus.Binding.ReadOnly
{
    public enum proBooleanOperatorType
    {
        And,
        Or,
    }
}
