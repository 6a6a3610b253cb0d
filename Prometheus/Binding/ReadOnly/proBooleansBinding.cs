using System.Windows;
using Prometheus.Binding.ReadOnly;

namespace Prometheus.Binding.ReadOnly
{
    /// <summary>
    /// Represents BindingBase that provides source property values for target.
    /// </summary>
    public class proBooleansBinding : proMultiBinding
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the proBooleansBinding class.
        /// </summary>
        public proBooleansBinding() : this(null) { }

        /// <summary>
        /// Initializes a new instance of the proBooleansBinding class with the specified path to property
        /// that is used to obtain source property value for target.
        /// </summary>
        /// <param name="elementPropertyPath">Path to property that is used to obtain source property value for target.</param>
        public proBooleansBinding(string elementPropertyPath) : base(elementPropertyPath)
        {
            // The binding always owns a proBooleansMultiConverter. Operator and DefaultValue
            // forward to it and depend on the base value keeping this type.
            base.MultiConverter = new proBooleansMultiConverter();
        }

        #endregion

        #region MultiConverter

        /// <summary>
        /// Hides the base property with `new`. If base.MultiConverter is replaced with another
        /// type, this cast throws, and so do Operator and DefaultValue.
        /// </summary>
        protected new proBooleansMultiConverter MultiConverter
        {
            get { return (proBooleansMultiConverter) base.MultiConverter; }
        }
        /// <summary>
        /// Gets or sets type of operaton to join values.
        /// </summary>
        public proBooleanOperatorType Operator
        {
            get { return MultiConverter.OperatorType; }
            set { MultiConverter.OperatorType = value; }
        }

        /// <summary>
        /// Gets or sets default value that will be returned if values array is empty.
        /// </summary>
        public bool DefaultValue
        {
            // The converter returns this for an empty value array and for an operator other than
            // And or Or.
            get { return MultiConverter.DefaultValue; }
            set { MultiConverter.DefaultValue = value; }
        }
        #endregion

        protected override string GetDefaultElementPropertyPath(FrameworkElement element)
        {
            // Visibility is the element property used by default for this binding.
            return "Visibility";
        }

    }
}
