/*
 * Tests the validation rules, each of which fails by throwing proValidationException from
 * Validate(value, context) and passes by returning. Simple rules are checked for which inputs they
 * reject and their messages, the composite rules for how they combine inner rules and build
 * messages, and jDelegateValidationRule for handing value and context to its event.
 */
using System;
using Prometheus.Binding.ReadOnly;
using Prometheus.Binding.Validation.Rules;
using Prometheus.Binding.Validation.Rules.Advanced;
using Prometheus.Binding.Validation.Rules.Simple;
using Prometheus.TypeUtility;
using Xunit;

namespace Prometheus.Tests
{
    public class ValidationRuleTests
    {
        /// <summary>
        /// Passes a null context and returns the thrown exception so a test can check its Message
        /// and Type.
        /// </summary>
        private static proValidationException Fails(IValidationRule rule, object value)
        {
            return Assert.Throws<proValidationException>(() => rule.Validate(value, null));
        }

        [Fact]
        public void NotEmptyStringRuleRejectsNullAndEmptyOnly()
        {
            var rule = new proNotEmptyStringRule();
            Assert.Equal("String must not be empty", Fails(rule, "").Message);
            Fails(rule, null);
            // A single space passes: only null and empty are rejected, not whitespace.
            rule.Validate(" ", null);
        }

        [Fact]
        public void NotNullRuleRejectsNullOnly()
        {
            var rule = new proNotNullRule();
            Assert.Equal("You must provide a value", Fails(rule, null).Message);
            rule.Validate("", null);
        }

        [Fact]
        public void UnsignedIntegerRuleRejectsNullZeroAndWhatDoesNotParse()
        {
            var rule = new proIsUnsignedIntegerRule();
            Fails(rule, null);
            Fails(rule, 0);
            // Strings are parsed too: "-1" fails like 0 and null, while 12 passes.
            Fails(rule, "-1");
            rule.Validate(12, null);
        }

        [Fact]
        public void UnsignedDecimalRuleLetsNullPassAndZeroOnlyWhenAllowed()
        {
            var rule = new proIsUnsignedDecimal();
            rule.Validate(null, null);
            // Null passes here, unlike proIsUnsignedIntegerRule; the message names the bound that
            // failed, positive while zero is barred and not negative once CanBeZero is set.
            Assert.Equal("Value must be positive", Fails(rule, 0m).Message);
            Fails(rule, -1m);
            Fails(rule, "abc");
            rule.CanBeZero = true;
            rule.Validate(0m, null);
            Assert.Equal("Value must not be negative", Fails(rule, -1m).Message);
        }

        [Fact]
        public void OneWordRuleMatchesTheWholeValue()
        {
            var rule = new proOneWordRule();
            // "ab cd" fails because the whole value must be one word; null passes.
            Assert.Equal("Bad format:one word", Fails(rule, "ab cd").Message);
            rule.Validate("ab", null);
            rule.Validate(null, null);
        }

        [Fact]
        public void FailureCarriesTheRuleResultType()
        {
            // InvalidResultType defaults to Error and is carried onto the exception's Type.
            var rule = new proNotNullRule { InvalidResultType = proValidationResultType.Warning };
            Assert.Equal(proValidationResultType.Warning, Fails(rule, null).Type);
            Assert.Equal(proValidationResultType.Error, Fails(new proNotNullRule(), null).Type);
        }

        [Fact]
        public void MultiRuleWithOrPassesWhenOneRulePassesAndListsEveryFailureOtherwise()
        {
            // Without Operator set the rules are joined with Or: "x" passes both, null fails both,
            // and the message is a heading followed by one " -" line per failed rule in the order
            // the rules were added.
            var rule = new proMultiValidationRule();
            rule.Rules.Add(new proNotNullRule());
            rule.Rules.Add(new proNotEmptyStringRule());
            rule.Validate("x", null);
            Assert.Equal("Не выполнено ни одно из условий:\n -You must provide a value\n -String must not be empty",
                Fails(rule, null).Message);
        }

        [Fact]
        public void MultiRuleWithAndFailsWhenOneRuleFails()
        {
            var rule = new proMultiValidationRule { Operator = proBooleanOperatorType.And };
            rule.Rules.Add(new proNotNullRule());
            rule.Rules.Add(new proNotEmptyStringRule());
            rule.Validate("x", null);
            // With And, "" passes proNotNullRule and fails proNotEmptyStringRule, so only that
            // failure is listed; setting ErrorText then replaces the built message while Type
            // stays Error.
            Assert.Equal("Не выполнено одно из условий:\n -String must not be empty", Fails(rule, "").Message);
            rule.ErrorText = "custom";
            var failure = Fails(rule, "");
            Assert.Equal("custom", failure.Message);
            Assert.Equal(proValidationResultType.Error, failure.Type);
        }

        [Fact]
        public void InvertedRuleFailsExactlyWhenItsRulePasses()
        {
            var rule = new proInvertedValidationRule { InvertedRule = new proNotNullRule(), ErrorText = "must be empty" };
            rule.Validate(null, null);
            Assert.Equal("must be empty", Fails(rule, "x").Message);
            rule.InvertedRule = null;
            // With InvertedRule null, Validate throws InvalidOperationException rather than
            // passing.
            Assert.Throws<InvalidOperationException>(() => rule.Validate(null, null));
        }

        [Fact]
        public void DelegateRuleHandsValueAndContextToItsHandler()
        {
            var rule = new jDelegateValidationRule();
            // With no ValidateBy handler attached, Validate throws NullReferenceException.
            Assert.Throws<NullReferenceException>(() => rule.Validate(1, null));
            var context = new object();
            GenericEventArgs2<object, object> seen = null;
            rule.ValidateBy += (sender, e) =>
            {
                seen = e;
                // The handler receives the value as Parameter1 and the context as Parameter2, and
                // fails the rule by throwing proValidationException itself, whose message reaches
                // the caller.
                if ((int)e.Parameter1 < 0) throw new proValidationException("negative");
            };
            rule.Validate(1, context);
            Assert.Equal(1, seen.Parameter1);
            Assert.Same(context, seen.Parameter2);
            Assert.Equal("negative", Assert.Throws<proValidationException>(() => rule.Validate(-1, context)).Message);
        }
    }
}
