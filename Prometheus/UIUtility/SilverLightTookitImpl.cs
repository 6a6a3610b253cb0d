using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;

namespace Prometheus.UIUtility
{
	public static class SilverLightTookitImpl
	{
		/// <summary>
		/// Get the visual ancestors of the UIElement.
		/// </summary>
		/// <param name="element">
		/// In XAML everything has a Parent except the root element
		/// In VisualTree everything has a parent execpt the PhoneApplicationFrame
		/// </param>
		/// <returns>
		/// IEnumerable of element itself and all its visual ancestors
		/// <list type="funcition">
		///		<item>Returns <b>then element itself</b> if the visual parent is null</item>
		///		<item>Returns <b>then element itself and all it's visual ancestors</b> in other cases</item>
		/// </list>
		/// </returns>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> is <c>null</c>.</exception>
		public static IEnumerable<DependencyObject> GetVisualAncestorsAndSelf(this DependencyObject element)
		{
			// Checked here, outside the iterator, so a null argument throws at call time rather
			// than on first enumeration.
			if (element == null) throw new ArgumentNullException("element");

			return GetVisualAncestorsAndSelfIterator(element);
		}

		private static IEnumerable<DependencyObject> GetVisualAncestorsAndSelfIterator(DependencyObject element)
		{

			Debug.Assert(element != null, "element should not be null!");

			DependencyObject current = element;
			// do-while yields the element itself before any parent lookup, so the sequence is
			// never empty; it stops after the first element whose visual parent is null.
			do
			{
				yield return current;
				current = VisualTreeHelper.GetParent(current);
			}
			while (current != null);

		}
	}
}
