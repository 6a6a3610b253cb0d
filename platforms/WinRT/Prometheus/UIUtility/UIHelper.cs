using System;
using System.Collections.Generic;
using System.Linq;

using Windows.ApplicationModel;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.Globalization;

namespace Prometheus.UIUtility
{
    public static class UIHelper
    {

        public static bool IsInDesignMode(UIElement uiElement)
        {
            return DesignMode.DesignModeEnabled;
        }

        public static bool IsImplicitParent(this FrameworkElement element, UIElement parent, bool includeTemplatedParent  = true)
        {
            // includeThis is false, so an element is never reported as its own parent.
            return IsImplicitParent(element, parent, false, includeTemplatedParent);
        }
        /// <param name="includeTemplatedParent">
        /// Улучшенный алгоритм перебирает не только логические родители, но также и визуальные родители
        /// Такой подход позволяет объекту получить доступ к родительскому электонту раньше чем он будет полностью построен,
        ///  и, соответственно, обеспечит более полное покрытие
        /// </param>
        private static bool IsImplicitParent(this FrameworkElement element, UIElement parent, bool includeThis, bool includeTemplatedParent)
        {
            if (parent == null) throw new InvalidOperationException("Агрумент parent не может быть Null");
            if (includeThis && element == parent) return true;

            // Starts false so that with no logical parent and includeTemplatedParent off the
            // answer is false.
            bool result = false;
            if (element.Parent != null)
                result = IsImplicitParent((FrameworkElement)element.Parent, parent, true, includeTemplatedParent);
            // The visual parent is tried only when the logical chain gave no match.
            if (result == false && includeTemplatedParent)
            {
                var templatedParent = VisualTreeHelper.GetParent(element);
                if (templatedParent != null)
                    result = IsImplicitParent((FrameworkElement)templatedParent, parent, true, true);
            }
            return result;
        }



        /// <summary>
        /// Обходит дерево вверх по логическим и (через VisualTreeHelper) визуальным родителям. Возвращает если найдет объект
        /// Если не найдет - null.
        /// </summary>
        /// <typeparam name="T"> Тип объекта, к которому мы будем приводить наши экземпляры. Если ничего не вернется - тогда null</typeparam>
        public static T FindAncestor<T>(this FrameworkElement element)
            where T : DependencyObject
        {
            return FindAncestorUpstairs<T>(element, false, true);
        }
        public static T FindAncestor<T>(this FrameworkElement element, bool useTemplatedParent) where T : class
        {
            return FindAncestorUpstairs<T>(element, false, useTemplatedParent);
        }
        /// <summary>
        /// Ищет объект в дереве объектов строго вверх, по дереву предков.
        /// Если element вернет NULL и метод вернет NULL
        /// Если опция includeThis будет установлена в False, то метод начнет проверку с непосредственного родителя element,
        /// в противном случае проверка начнется со значения параметра element
        /// </summary>
        /// <returns>Объект найденого типа</returns>
        private static T FindAncestorUpstairs<T>(this DependencyObject element, bool includeThis, bool useTemplatedParent)
             where T : class
        {
            if (element == null) return default(T);
            if (includeThis)
            {
                if (element is T) return element as T;
            }
            // Only a FrameworkElement has a logical Parent; other objects go straight to the
            // visual step.
            if (element is FrameworkElement && ((FrameworkElement)element).Parent != null)
            {
                var result = FindAncestorUpstairs<T>(((FrameworkElement)element).Parent, true, useTemplatedParent);
                if (result != null) return result;
            }
            // With useTemplatedParent off, only the logical chain is searched.
            if (!useTemplatedParent) return default(T);
            var templatedParent = VisualTreeHelper.GetParent(element);
            // Recursion stops when GetParent returns null and the null check returns default(T).
            return FindAncestorUpstairs<T>(templatedParent, true, true);


        }
        public static FrameworkElement GetFocusedElement(this FrameworkElement control)
        {
            // The control argument is not used; this returns the current focus only when it is a
            // FrameworkElement, otherwise null.
            return FocusManager.GetFocusedElement() as FrameworkElement;
        }
        public static string GetDefaultElementPath(this FrameworkElement element)
        {
            return null;
        }
        public static IEnumerable<FrameworkElement> GetVisualAncestorsAndSelf(this FrameworkElement element)
        {
            var result = new List<FrameworkElement>(5);
            while (element != null)
            {
                result.Add(element);
                var parent = VisualTreeHelper.GetParent(element);
                // A visual parent that is not a FrameworkElement makes this cast throw
                // InvalidCastException.
                element = (FrameworkElement)parent;
            }
            // The list is fully built up front, so later tree changes do not affect the returned
            // sequence.
            return result.ToArray();
        }

        
    }
}
