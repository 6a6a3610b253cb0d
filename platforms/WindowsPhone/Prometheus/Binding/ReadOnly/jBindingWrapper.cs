using System.Windows.Markup;
using Prometheus.Binding.Core;
using Prometheus.UIUtility;

namespace Prometheus.Binding.ReadOnly
{
	/// <summary>
	/// Предоставляет контроллам доступ к объекту привязки.
	/// </summary>
	[ContentProperty("Binding")]
	public sealed class jBindingWrapper
	{

		private jBindingBase binding;
		/// <summary>
		/// ContentProperty lets XAML give the binding as element content instead of a Binding
		/// attribute.
		/// </summary>
		public jBindingBase Binding
		{
			get { return binding; }
			set { binding = value; }
		}

	}
	
}
