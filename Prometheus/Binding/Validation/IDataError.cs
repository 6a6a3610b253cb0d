/*
 * Contract for checking one property, named by a string, for an error.
 */
namespace Prometheus.Binding.Validation
{
    public interface IDataError
    {
        void CheckError(string property);
    }
}
