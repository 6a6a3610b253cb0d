/*
 * Exposes an extension that lazily walks a XAML element's visual tree upward, yielding the element
 * itself first and then each parent until none remains.
 */
using System.Collections.Generic;
using System;
using Windows.UI.Xaml;
using System.Diagnostics;
using Windows.UI.Xaml.Media;
namespace Prometheus.UIUtility
{
    public static class SilverLightTookitImpl
    {
        public static IEnumerable<DependencyObject> GetVisualAncestorsAndSelf(this DependencyObject element)
        {
            if (element == null) throw new ArgumentNullException("element");
            // The null check sits outside the iterator so a null argument throws at call time
            // rather than on first enumeration.
            return GetVisualAncestorsAndSelfIterator(element);
        }
        private static IEnumerable<DependencyObject> GetVisualAncestorsAndSelfIterator(DependencyObject element)
        {
            Debug.Assert(element != null, "element should not be null!");
            DependencyObject current = element;
            while (current != null)
            {
                yield return current;
                current = VisualTreeHelper.GetParent(current);
            }
            yield break;
        }
    }
}
