/*
 * A validation binding with no data target. ToData skips conversion and writing, and only
 * refreshes group bindings and recomputes errors. SetValueToData, CurrentDataContextChanged and
 * FromData do nothing. The errors it shows therefore come from validation rules and from a
 * LastError set through FirstError.
 */
using System;
using System.ComponentModel;
using System.Windows.Markup;
using Prometheus.TypeUtility;

namespace Prometheus.Binding.Validation
{
    [ContentProperty("ValidationRules")]
    public class proNullContextBinding : proValidationBinding
    {
        public proNullContextBinding(string elementPropertyPath) : this(elementPropertyPath, null)
        {
        }

        public proNullContextBinding()
            : this(string.Empty, string.Empty) { }

        public proNullContextBinding(string elementPropertyPath, string dataContextPropertyPath)
            : base(elementPropertyPath, dataContextPropertyPath)
        {
            // All three notify flags are off, so ProcessErrors skips IDataError checks for this
            // binding.
            NotifyOnIDataErrorException = false;
            NotifyOnSetterException = false;
            NotifyOnSetterValidationException = false;
        }

        protected override void ToData()
        {
            ProcessGroupUpdate();
            ProcessErrors();
        }

        protected override void SetValueToData(object convertedValue)
        {
        }

        protected override void CurrentDataContextChanged(object oldDataContext)
        {
        }

        protected override void dataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A data-context property change is not supported here and throws.
            throw new System.InvalidOperationException("Fatal error, please look for source comments");
        }

        protected override void FromData()
        { }
    }
}
