/*
 * Tests the reflection extensions that read, write and test properties along dotted paths, along
 * with ToHHMMSS and the conversions between arrays and ObservableCollection.
 */
using System;
using System.Collections.ObjectModel;
using Prometheus.TypeUtility;
using Xunit;

namespace Prometheus.Tests
{
    public class TypeExpanderExtensionTests
    {
        private class Person
        {
            public string Name { get; set; }
            public Person Friend { get; set; }
        }

        [Fact]
        public void DottedPathIsReadWrittenAndTested()
        {
            var person = new Person { Friend = new Person { Name = "Ann" } };
            Assert.Equal("Ann", person.GetProperty<string>("Friend.Name"));
            person.SetProperty("Friend.Name", "Bob");
            Assert.Equal("Bob", person.Friend.Name);
            Assert.True(person.HasProperty("Friend.Name"));
            // An empty path names the object itself.
            Assert.Same(person, person.GetProperty(""));
        }

        [Fact]
        public void MissingStepsOfAPath()
        {
            var person = new Person();
            // HasProperty gives false both when the last step does not exist and, in the next
            // line, when Friend is null partway along the path.
            Assert.False(new Person { Friend = person }.HasProperty("Friend.Missing"));
            Assert.False(person.HasProperty("Friend.Name"));
            // GetProperty and SetProperty throw InvalidOperationException for an unknown name,
            // whereas GetPropertyOrNull returns null when a step on the path is null.
            Assert.Throws<InvalidOperationException>(() => person.GetProperty("Missing"));
            Assert.Throws<InvalidOperationException>(() => person.SetProperty("Missing", 1));
            Assert.Null(person.GetPropertyOrNull("Friend.Name"));
        }

        [Fact]
        public void ToHHMMSSShowsHoursOnlyWhenThereAreAny()
        {
            // Five minutes seven seconds gives 5:07, minutes unpadded; with one hour the result
            // becomes 1:05:07 and the minutes are padded to two digits.
            Assert.Equal("5:07", new TimeSpan(0, 5, 7).ToHHMMSS());
            Assert.Equal("1:05:07", new TimeSpan(1, 5, 7).ToHHMMSS());
        }

        [Fact]
        public void CollectionsConvertBothWays()
        {
            ObservableCollection<int> collection = new[] { 1, 2, 3 }.ToObservableCollection();
            Assert.Equal(new[] { 1, 2, 3 }, collection);
            Assert.Equal(new[] { 1, 2, 3 }, collection.ToArray2());
        }
    }
}
