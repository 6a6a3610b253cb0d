/*
 * Supplies the one lock object that StorageProperty instances with singletonLock serialize on.
 */
namespace Prometheus.UIUtility.Storage
{
    internal static class IsolatedStoragePropertyHelper
    {
        //for "singleton lock"
        public static readonly object ThreadLocker = new object();
    }
}
