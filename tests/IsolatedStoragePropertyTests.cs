/*
 * Tests that IsolatedStorageProperty values are shared by name: a lazy default is computed once
 * and stored, a value set through one instance is read through another, and a throwing lazy load
 * does not block later properties.
 */
using System;
using System.Threading.Tasks;
using Prometheus.UIUtility.Storage.IsolatedStorage;
using Xunit;

namespace Prometheus.Tests
{
    public class IsolatedStoragePropertyTests
    {
        /// <summary>
        /// Each test uses a fresh GUID-based name, so values left by earlier runs or other tests
        /// cannot leak in.
        /// </summary>
        private static string NewName()
        {
            return "test." + Guid.NewGuid();
        }

        [Fact]
        public void LazyDefaultIsWrittenOnFirstRead()
        {
            var name = NewName();
            var loads = 0;
            // loads counts calls, so the first call yields 1 * 42 = 42 and any second call would
            // give 84.
            var property = new IsolatedStorageProperty<int>(name, lazyLoad: () => ++loads * 42);
            Assert.False(property.Exists);
            Assert.Equal(42, property.Value);
            Assert.True(new IsolatedStorageProperty<int>(name).Exists);
            // This lazyLoad of -1 is not used because the name already holds 42, and loads staying
            // at 1 shows the first loader ran once.
            Assert.Equal(42, new IsolatedStorageProperty<int>(name, lazyLoad: () => -1).Value);
            Assert.Equal(1, loads);
        }

        [Fact]
        public void ValueSetThroughOnePropertyIsReadThroughAnotherOfTheSameName()
        {
            var name = NewName();
            new IsolatedStorageProperty<string>(name).Value = "kept";
            Assert.Equal("kept", new IsolatedStorageProperty<string>(name).Value);
            Assert.Null(new IsolatedStorageProperty<string>(NewName()).Value);
        }

        [Fact]
        public void AFailingLazyLoadReleasesTheSharedLock()
        {
            var failing = new IsolatedStorageProperty<int>(NewName(), lazyLoad: () => throw new InvalidOperationException());
            Assert.Throws<InvalidOperationException>(() => failing.Value);
            // If the failing load had left the lock held, this new property would block and the
            // ten-second wait would return false.
            Assert.True(Task.Run(() => new IsolatedStorageProperty<int>(NewName()).Exists).Wait(TimeSpan.FromSeconds(10)));
        }
    }
}
