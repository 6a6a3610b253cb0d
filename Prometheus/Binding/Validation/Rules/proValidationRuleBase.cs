using System;

namespace Prometheus.Binding.Validation.Rules
{
    /// <summary>
    ///     implements IValidationRule interface
    /// </summary>
    /// <remarks>
    ///     Analog to WPF ValidationRule, but more advanced
    /// </remarks>
    public abstract class proValidationRuleBase : IValidationRule
    {
        /// <summary>
        /// Defaults: failures are Errors, and rules run after conversion, so Validate receives a
        /// value already cast to the source type.
        /// </summary>
        protected proValidationRuleBase()
        {
            InvalidResultType = proValidationResultType.Error;
            // With FormatError, {0} is the result type and {1} is the value. For example, Error
            // and 5 give "Error: Value can not be: 5.".
            ErrorText = "{0}: Value can not be: {1}.";
            ValidationOrder = ValidationRuleOrder.AfterConvert;
        }

        #region IValidationRule Members

        /// <summary>
        ///     What resault should be thrown, when value is invalid
        /// </summary>
        public proValidationResultType InvalidResultType { get; set; }

        public string ErrorText { get; set; }

        /// <summary>
        ///     Returns does the rule has parameter
        /// </summary>
        protected bool HasParameter
        {
            // True when at least one handler is subscribed to UseParameter.
            get
            {
                EventHandler<RuleParameterEventArgs> handler = UseParameter;
                if (handler != null) return true;
                return false;
            }
        }

        /// <summary>
        ///     Get parameter. Use the HasParameter propetry for who to know if the rule has one
        /// </summary>
        /// <exception cref="InvalidOperationException">HasParameter is false</exception>
        protected object Parameter
        {
            // Each read raises UseParameter again. All handlers share one args object, and the
            // value left after the last handler runs is returned.
            get
            {
                RuleParameterEventArgs rpa = InvokeUseParameter();
                if (rpa == null)
                    throw new InvalidOperationException(
                        "Can not access Parameter because noone could provide it. Use HasParameter property to see if Parameter is acessable");
                return rpa.Parameter;
            }
        }


        /// <summary>
        ///     Gets or sets the rule's execution order.
        /// </summary>
        public ValidationRuleOrder ValidationOrder { get; set; }

        /// <summary>
        ///     thows invalidResultType
        /// </summary>
        /// <param name="value">value, that is not valid</param>
        public abstract void Validate(object value, object dataContext);

        #endregion

        #region Protected Functions

        /// <summary>
        ///     use this, to format the errorText to invalid result string
        /// </summary>
        /// <param name="errorText">
        ///     {0} is invalidResultType representation in string, {1} is invalid value representation in
        ///     string
        /// </param>
        /// <param name="value">value, that is not valid</param>
        /// <param name="invalidResultType"></param>
        /// <returns>formated errorText</returns>
        protected virtual string FormatError(string errorText, object value, proValidationResultType invalidResultType)
        {
            return string.Format(errorText, invalidResultType, value);
        }

        /// <summary>
        ///     use this, to format the errorText to invalid result string
        /// </summary>
        /// <param name="errorText">
        ///     {0} is InvalidResultType representation in string, {1} is invalid value representation in
        ///     string
        /// </param>
        /// <param name="value">value, that is not valid</param>
        /// <returns>formated errorText</returns>
        protected virtual string FormatError(string errorText, object value)
        {
            return FormatError(errorText, value, InvalidResultType);
        }

        /// <summary>
        ///     use this, to format the ErrorText to invalid result string
        /// </summary>
        /// <param name="value">value, that is not valid</param>
        /// <returns>formated ErrorText</returns>
        protected virtual string FormatError(object value)
        {
            return FormatError(ErrorText, value, InvalidResultType);
        }

        /// <summary>
        ///     Throws invalidResultType with ErrorText string
        /// </summary>
        protected void ThrowInvalid()
        {
            // Throws ErrorText unformatted, so any {0} or {1} placeholders appear literally.
            throw new proValidationException(InvalidResultType, ErrorText);
        }

        #endregion

        #region Events

        /// <summary>
        ///     Fires when the rule needs some parameter
        /// </summary>
        public event EventHandler<RuleParameterEventArgs> UseParameter;

        private RuleParameterEventArgs InvokeUseParameter()
        {
            EventHandler<RuleParameterEventArgs> handler = UseParameter;
            if (handler != null)
            {
                var rpea = new RuleParameterEventArgs();
                handler(this, rpea);
                return rpea;
            }

            return null;
        }

        #endregion
    }
}
