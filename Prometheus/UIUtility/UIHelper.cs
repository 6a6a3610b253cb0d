using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Input;


namespace Prometheus.UIUtility
{
	public static class UIHelper
	{
		/// <summary>
		/// Hack for trunk compilation
		/// </summary>
		private const string DirtyHack = "";

		public static bool IsInDesignMode(this UIElement uiElement)
		{
			return DesignerProperties.GetIsInDesignMode(uiElement);
		}

		/// <summary>
		/// Проверить, что элемент <paramref name="element"/> является неявным потомком <paramref name="parent"/>
		/// </summary>
		/// <param name="element">Проверяемый элемент</param>
		/// <param name="parent">Родительский элемент</param>
		/// <param name="includeTemplatedParent">Учитывать ли шаблоны</param>
		/// <returns></returns>
		public static bool IsImplicitParent(this FrameworkElement element, UIElement parent, bool includeTemplatedParent = true)
		{
			// includeThis is false only on this first call, so an element is never counted as its
			// own implicit parent.
			return element.IsImplicitParent(parent, false, includeTemplatedParent);
		}
		/// <summary>
		/// The logical parent chain is searched first; the visual tree is tried only when that
		/// fails and templates are included.
		/// </summary>
		private static bool IsImplicitParent(this FrameworkElement element, UIElement parent, bool includeThis, bool includeTemplatedParent)
		{
			if (parent == null) throw new InvalidOperationException("Агрумент parent не может быть Null");

			if (includeThis && element == parent) return true;

			bool result = false;

			if (element.Parent != null)
				result = ((FrameworkElement)element.Parent).IsImplicitParent(parent, true, includeTemplatedParent);

			if (!result && includeTemplatedParent)
			{
				var visParent = VisualTreeHelper.GetParent(element);
				if (visParent != null)
					result = ((FrameworkElement)visParent).IsImplicitParent(parent, true, true);
			}

			return result;
		}

		/// <summary>
		/// Найти слой-предок
		/// </summary>
		/// <typeparam name="T">Тип, по которому нужно проводить поиск</typeparam>
		/// <param name="element">Текущий слой</param>
		/// <returns>Слой-предок необходимого типа</returns>
		public static T FindAncestor<T>(this FrameworkElement element) where T : DependencyObject
		{
			// Templated levels are searched by default here.
			return FindAncestorUpstairs<T>(element, false, true);
		}

		/// <summary>
		/// Найти слой-предок
		/// </summary>
		/// <typeparam name="T">Тип, по которому нужно проводить поиск</typeparam>
		/// <param name="element">Текущий слой</param>
		/// <param name="useTemplatedParent">Использовать при поиске уровни шаблонов</param>
		/// <returns>Слой-предок необходимого типа</returns>
		public static T FindAncestor<T>(this FrameworkElement element, bool useTemplatedParent) where T : class
		{
			return FindAncestorUpstairs<T>(element, false, useTemplatedParent);
		}

		/// <summary>
		/// Same order as IsImplicitParent: the logical Parent chain first, then the visual tree.
		/// Returns null for a null element or when no ancestor of type T is found.
		/// </summary>
		private static T FindAncestorUpstairs<T>(this DependencyObject element, bool includeThis, bool useTemplatedParent) where T : class
		{
			if (element == null) return null;

			if (includeThis)
			{
				// Reached only on recursive calls, so the starting element itself is never
				// returned.
				if (element is T)
					return element as T;
			}

			if (element is FrameworkElement && ((FrameworkElement)element).Parent != null)
			{
				T result = FindAncestorUpstairs<T>(((FrameworkElement)element).Parent, true, useTemplatedParent);
				if (result != null) return result;
			}

			if (!useTemplatedParent) return null;
			var visParent = VisualTreeHelper.GetParent(element);
			// visParent is null above the root; the null check at the top then ends the recursion.
			return FindAncestorUpstairs<T>(visParent, true, true);
		}

		/// <summary>
		/// Загрузить ресурсы, необходимые для работы с визуальными элементами ядра UI
		/// </summary>
		public static ResourceDictionary LoadVisualResource()
		{
			return new ResourceDictionary
			{
				Source = new Uri("/jSLCore.Client.Presentation;component/DefaultSLVisualStyle.xaml", UriKind.RelativeOrAbsolute)
			};
		}

		public static FrameworkElement GetFocusedElement(this Control control)
		{
			return Keyboard.FocusedElement as FrameworkElement;
		}

		public static string GetDefaultElementPath(this FrameworkElement element)
		{
			// No WPF element maps to a property path here, so every element gets null.
			return null;
		}

		/// <summary>
		/// Compile resource string into valid and existing Uri of resource.
		/// </summary>
		/// <param name="relativeUri">Uri relative to root resource directory.</param>
		/// <returns></returns>
		public static Uri CompileResourceString(string relativeUri)
		{
			// relativeUri is inserted unchanged after "component/" and is not checked to exist;
			// UriKind.RelativeOrAbsolute accepts the leading-slash relative form.
			return new Uri(string.Format("/jSLCore.Client.Presentation{0};component/{1}", DirtyHack, relativeUri), UriKind.RelativeOrAbsolute);
		}

		/// <summary>
		/// Отобразить ошибку на визуальном элементе. 
		/// </summary>
		/// <param name="element">Визуальный элемент, на котором надо отобразить ошибку</param>
		/// <param name="errorText">Текст ошибки</param>
		/// <returns>true - если ошибка отображена успешно, иначе - false</returns>
		public static bool ShowUIError(UIElement element, string errorText)
		{
			return false;
		}
	}
}
