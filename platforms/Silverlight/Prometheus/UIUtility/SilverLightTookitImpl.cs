using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Prometheus.UIUtility
{
    /// <summary>
    /// Сборник методов расширений и общей логики из Silverlight-тулкита a.k.a. SilverLightToolkit
    /// </summary>
    public static class SilverLightTookitImpl
    {

        /// <summary>
        /// Получает коллекцию всех родительских элементов UI для иерархии
        /// </summary>
        /// <param name="element">Элемент, ветку UI которого надо просканировать</param>
        /// <returns>Коллекция элементов верхнего уровня иерархии указанного элемента</returns>
        public static IEnumerable<DependencyObject> GetVisualAncestorsAndSelf(this DependencyObject element)
        {
            // The null check sits outside the iterator so it throws at the call, not on the first
            // MoveNext.
            if (element == null)
                throw new ArgumentNullException("element");

            return GetVisualAncestorsAndSelfIterator(element);
        }

        private static IEnumerable<DependencyObject> GetVisualAncestorsAndSelfIterator(DependencyObject element)
        {
            Debug.Assert(element != null, "element should not be null!");

            // Walks VisualTreeHelper.GetParent only, so logical parents are skipped; the element
            // itself comes first.
            for (DependencyObject current = element; current != null; current = VisualTreeHelper.GetParent(current))
                yield return current;
        }
    }
}
