using System;
using System.Windows.Data;
using System.Windows.Markup;
using Prometheus.Binding.ReadOnly;

namespace Prometheus.Binding.Core
{
    
    /// <summary>
    /// Do not use this type of binding to control any UIElement.
    /// Use it just to parse all children elements of the type jBinding
    /// and call appropriate methods on all of them 
    /// e.g. to call convertion for all jBindings as one call    
    /// or even convert several values to one e.g. IMultiValueConverter 
    /// and every jBinding provides its value to the target
    /// </summary>
    [ContentProperty("BindingWrappers")]
    public class jBindingCollection : proMultiBinding
    {
        #region Protected Methods 

        /// <summary>
        /// A collection moves no data itself. Its children are attached to the element one by one,
        /// so FromData and ToData always throw here.
        /// </summary>
        protected override void FromData()
        {
            throw new InvalidOperationException();
        }

        protected override void ToData()
        {
            throw new InvalidOperationException();
        }

        #endregion //Protected Methods
    }
}
