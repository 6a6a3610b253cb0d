/*
 * Tests proBooleansMultiConverter, which joins its values with And or Or, counts null and
 * non-booleans as false and gives DefaultValue for no values, and MaxMultiConverter, which gives
 * the largest int or null.
 */
using Prometheus.Binding.ReadOnly;
using Xunit;

namespace Prometheus.Tests
{
    public class MultiConverterTests
    {
        [Fact]
        public void BooleansConverterJoinsWithItsOperatorAndCountsNonBooleansAsFalse()
        {
            var converter = new proBooleansMultiConverter { OperatorType = proBooleanOperatorType.And };
            Assert.Equal(true, converter.Convert(new object[] { true, true }));
            Assert.Equal(false, converter.Convert(new object[] { true, "x" }));
            converter.OperatorType = proBooleanOperatorType.Or;
            Assert.Equal(true, converter.Convert(new object[] { null, true }));
            // With Or, false and null both count as false, so the result is false.
            Assert.Equal(false, converter.Convert(new object[] { false, null }));
        }

        [Fact]
        public void BooleansConverterGivesDefaultValueForNoValues()
        {
            var converter = new proBooleansMultiConverter { DefaultValue = true, OperatorType = proBooleanOperatorType.Or };
            Assert.Equal(true, converter.Convert(new object[0]));
        }

        [Fact]
        public void MaxConverterGivesTheLargestIntOrNull()
        {
            var converter = new MaxMultiConverter();
            Assert.Equal(7, converter.Convert(new object[] { 3, 7, 5 }));
            // The string "7" is not an int, so the whole result is null rather than 3.
            Assert.Null(converter.Convert(new object[] { 3, "7" }));
        }
    }
}
