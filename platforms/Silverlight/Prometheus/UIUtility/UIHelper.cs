/*
 * Gathers UI helpers for a Silverlight application. The first group checks design mode and
 * searches for ancestors through logical parents, falling back to visual parents. The second group
 * builds URLs from values that the static constructor reads once from the host page: the source
 * URI, the upper-cased query string and the page URI. Those URL helpers and ReloadHtmlPage depend
 * on the captured values, so they need the application to run in the browser with a host source.
 * The last group builds resource URIs and returns small element defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Prometheus.UIUtility
{
    public static class UIHelper
    {
        /// <summary>
        /// Inserted into CompileResourceString's assembly part, directly after the assembly name.
        /// </summary>
        private const string DirtyHack = "";

        /// <summary>
        /// These three fields are set only by the static constructor. They stay null out of browser
        /// or when Host.Source is null.
        /// </summary>
        private static readonly string HostAbsoluteUri;
        private static readonly IDictionary<string, string> QueryString;
        private static readonly string AbsoluteCurrentPageUri;

        #region DESIGN-TIME
        public static Boolean IsInDesignMode(UIElement uiElement)
        {
            return DesignerProperties.GetIsInDesignMode(uiElement);
        }
        #endregion
        #region STYLING TRICKS

        /// <summary>
        /// Returns true when parent is found above element, by reference; element itself is never
        /// matched. Logical Parent is tried first, then the visual parent when
        /// includeTemplatedParent is set.
        /// </summary>
        public static bool IsImplicitParent(this FrameworkElement element, UIElement parent, bool includeTemplatedParent = true)
        {
            return IsImplicitParent(element, parent, false, includeTemplatedParent);
        }

        /// <summary>
        /// Each recursive step passes includeThis as true, so every ancestor visited is compared
        /// with parent. The casts throw InvalidCastException if an ancestor is not a
        /// FrameworkElement.
        /// </summary>
        private static bool IsImplicitParent(this FrameworkElement element, UIElement parent, bool includeThis, bool includeTemplatedParent)
        {
            if(parent == null)
                throw new InvalidOperationException("Агрумент parent не может быть Null");

            if(includeThis && element == parent) return true;

            var found = false;

            if(element.Parent != null)
                found = IsImplicitParent((FrameworkElement) element.Parent, parent, true, includeTemplatedParent);

            // The visual parent is tried only when the logical chain above this level found
            // nothing. Below this branch, templated parents are always followed.
            if(!found && includeTemplatedParent)
            {
                var parentObject = VisualTreeHelper.GetParent(element);
                if(parentObject != null)
                    found = IsImplicitParent((FrameworkElement) parentObject, parent, true, true);
            }

            return found;
        }

        /// <summary>
        /// This overload always allows the fallback to visual parents.
        /// </summary>
        public static T FindAncestor<T>(this FrameworkElement element) where T : DependencyObject
        {
            return FindAncestorUpstairs<T>(element, false, true);
        }

        public static T FindAncestor<T>(this FrameworkElement element, bool useTemplatedParent) where T : class
        {
            return FindAncestorUpstairs<T>(element, false, useTemplatedParent);
        }

        /// <summary>
        /// Returns the nearest ancestor of type T, preferring the logical chain, or null. A control
        /// inside a template has a null Parent, so it is reached only through VisualTreeHelper.
        /// </summary>
        private static T FindAncestorUpstairs<T>(this DependencyObject element, bool includeThis, bool useTemplatedParent)
            where T : class
        {
            if(element == null)
                return default(T);

            if(includeThis)
                if(element is T) return element as T;

            if(element is FrameworkElement && ((FrameworkElement) element).Parent != null)
            {
                var ancestor = FindAncestorUpstairs<T>(((FrameworkElement) element).Parent, true, useTemplatedParent);
                if(ancestor != null) return ancestor;
            }

            // With useTemplatedParent false the search follows logical Parent links only and gives
            // up when they end.
            if(!useTemplatedParent) return default(T);
            var parent = VisualTreeHelper.GetParent(element);
            // When the root is passed, the null parent ends the recursion at the null check and
            // returns null.
            return FindAncestorUpstairs<T>(parent, true, true);
        }

        #endregion

        #region URI AND LINK GENERATOR UTILITIES

        static UIHelper()
        {
            try
            {
                // When there is no Host.Source, the fields remain null. Out of browser, HtmlPage
                // access throws InvalidOperationException, which is caught below.
                if (Application.Current.Host.Source != null)
                {
                    HostAbsoluteUri = Application.Current.Host.Source.AbsoluteUri;
                    QueryString = new Dictionary<string, string>(5);
                    foreach (var param in HtmlPage.Document.QueryString)
                    {
                        // Keys and values are upper-cased: "?id=ab" is stored as ID=AB. Of two keys
                        // that differ only in case, the later one's value is kept.
                        QueryString[param.Key.ToUpper()] = param.Value.ToUpper();
                    }
                    AbsoluteCurrentPageUri = HtmlPage.Document.DocumentUri.AbsoluteUri;
                }
            }
            catch (InvalidOperationException)
            {
                // Silverlight running in out of browser mode!
            }
        }

        /// <summary>
        /// Возвращает адрес текущей страницы (ее URL), не включая текущую хост-страницу приложения 
        /// </summary>
        public static String GetCurrentWebPageAddress()
        {
            var page = AbsoluteCurrentPageUri;

            int index = page.IndexOf(@"?", StringComparison.OrdinalIgnoreCase);
            if (index != -1)
            {
                page = page.Substring(0, index);
            }

            return page;
        }

        /// <summary>
        /// Возвращает адрес хост-страницы, в которой запущено Silverlight приложение
        /// </summary>
        public static String GetCurrentWebHostAddress()
        {
            var page = HostAbsoluteUri;

            int index = page.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
            if (index != -1)
            {
                page = page.Substring(0, index + 1);
            }

            return page;
        }

        /// <summary>
        /// Сгенерировать сквозную ссылку, из соображения что Silverlight приложение всегда должно находиться в корне хоста
        /// </summary>
        /// <param name="keyName">КАПС ключ настройки</param>
        /// <param name="value">КАПС значение настройки</param>
        public static String GenerateWebLink(String keyName, String value)
        {
            // Upper-cases both parts to match the upper-cased QueryString. For example,
            // ("id","ab") gives "<page>?ID=AB", replacing any existing query.
            return string.Format("{0}?{1}={2}", GetCurrentWebPageAddress(), keyName.ToUpper(), value.ToUpper());
        }

        /// <summary>
        /// Получить параметры текущей страницы, переданные согласно спецификации HTTP протокола
        /// </summary>
        public static IDictionary<string, string> GetCurrentWebPageParameters()
        {
            // Returns the shared dictionary itself, so changes made by a caller affect every later
            // caller. It is null when the values were not captured.
            return QueryString;
        }

        #endregion

        /// <summary>
        /// Загрузить библиотеку визуальных элементов 
        /// </summary>
        /// <returns>Экземпляр словаря библиотеки визуальных элементов системы</returns>
        public static ResourceDictionary LoadVisualResource()
        {
            return new ResourceDictionary
            {
                Source =
                    new Uri("/jSLCore.Client.Presentation;component/DefaultSLVisualStyle.xaml",
                        UriKind.RelativeOrAbsolute)
            };
        }

        /// <summary>
        /// Returns the element that currently has focus in the application, not a child of control;
        /// non-FrameworkElement focus yields null.
        /// </summary>
        public static FrameworkElement GetFocusedElement(this Control control)
        {
            return FocusManager.GetFocusedElement() as FrameworkElement;
        }

        /// <summary>
        /// Перезагрузить хост-страницу. При этом текущее Silverlight приложение будет уничтожено.
        /// </summary>
        public static void ReloadHtmlPage()
        {
            // Navigates to the page address without its query string, so current query parameters
            // are dropped on reload.
            HtmlPage.Window.Navigate(new Uri(GetCurrentWebPageAddress()));
        }

        public static String GetDefaultElementPath(this FrameworkElement element)
        {
            if (element is HyperlinkButton)
                return "Content";

            // Elements other than HyperlinkButton have no default path.
            return null;
        }

        public static Uri CompileResourceString(string relativeUri)
        {
            // relativeUri is placed after ";component/", so it must be relative to the assembly
            // root.
            return new Uri(string.Format("/jSLCore.Client.Presentation{0};component/{1}", DirtyHack, relativeUri), UriKind.RelativeOrAbsolute);
        }

        public static bool ShowUIError(UIElement element, string errorText)
        {
            return false;
        }
    }
}
