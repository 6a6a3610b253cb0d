/*
 * Reflection helpers read, write and test properties by dotted path such as "A.B". The public path
 * methods split at the first dot and resolve the head through private single-name helpers. Those
 * helpers throw InvalidOperationException for an unknown name. The rest of the file converts
 * values for XAML targets, formats times and copies collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml;

using System.Globalization;

using Windows.ApplicationModel.Core;
using Windows.UI.Core;

using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Media;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml.Navigation;

namespace Prometheus.TypeUtility
{
	public static class TypeExpanderExtension
	{
		/// <summary>
		/// Returns null rather than throwing when the type has no property by that name, so callers
		/// test the result.
		/// </summary>
		private static PropertyInfo GetTypeProperty(this Type theType, string propertyName)
		{
			return theType.GetRuntimeProperty(propertyName);
		}

		private static bool SimpleHasProperty(this object obj, string property)
		{
			return obj.GetType().GetTypeProperty(property) != null;
		}

		/// <summary>
		/// A null obj gives false, and an empty path gives true. For "A.B.C" it checks A, reads its
		/// value, then looks up "B.C" as one name on that value.
		/// </summary>
		public static bool HasProperty(this object obj, string property)
		{
			if (obj != null)
			{
				if (!string.IsNullOrEmpty(property))
				{
					var index = property.IndexOf(".", StringComparison.Ordinal);
					if (index == -1)
					{
						return obj.SimpleHasProperty(property);
					}

					var name = property.Substring(0, index);
					if (!obj.SimpleHasProperty(name))
					{
						return false;
					}
					var innerObj = obj.GetSimpleProperty(name);
					var innerString = property.Substring(index + 1);
					return innerObj.SimpleHasProperty(innerString);
				}

				return true;
			}

			return false;
		}

		private static void SetSimpleProperty(this object obj, string property, object value)
		{
			var objectProperty = obj.GetType().GetTypeProperty(property);
			if (objectProperty != null)
			{
				objectProperty.SetValue(obj, value, null);
			}
			else
			{
				throw new InvalidOperationException(string.Format("Свойство {0} не найдено", property));
			}
		}

		/// <summary>
		/// An empty path is ignored. For "A.B.C" it reads A and recurses with "B.C", so only the
		/// last segment is written.
		/// </summary>
		public static void SetProperty(this object obj, string property, object value)
		{
			if (!string.IsNullOrEmpty(property))
			{
				var index = property.IndexOf(".", StringComparison.Ordinal);
				if (index == -1)
				{
					obj.SetSimpleProperty(property, value);
				}
				else
				{
					var name = property.Substring(0, index);
					var innerObj = obj.GetSimpleProperty(name);
					var innerString = property.Substring(index + 1);
					innerObj.SetProperty(innerString, value);
				}
			}
		}

		private static object GetSimpleProperty(this object obj, string property)
		{
			var objectProperty = obj.GetType().GetTypeProperty(property);
			if (objectProperty != null)
			{
				return objectProperty.GetValue(obj, null);
			}

			throw new InvalidOperationException(string.Format("Свойство {0} не найдено", property));
		}

		/// <summary>
		/// The result is cast, not converted, so a value of another type throws.
		/// </summary>
		public static TValType GetProperty<TValType>(this object obj, string property)
		{
			return (TValType)obj.GetProperty(property);
		}

		/// <summary>
		/// Any exception from the walk, such as a missing name or a null midway, becomes null.
		/// </summary>
		public static object GetPropertyOrNull(this object obj, string propName)
		{
			try
			{
				return obj.GetProperty(propName);
			}
			catch
			{
				return null;
			}
		}

		public static object GetProperty(this object obj, string property)
		{
			if (!string.IsNullOrEmpty(property))
			{
				var index = property.IndexOf(".", StringComparison.Ordinal);
				if (index == -1)
				{
					return obj.GetSimpleProperty(property);
				}

				var name = property.Substring(0, index);
				var innerObj = obj.GetSimpleProperty(name);
				var innerString = property.Substring(index + 1);
				return innerObj.GetProperty(innerString);
			}

			// An empty path stands for the object itself.
			return obj;
		}

		/// <summary>
		/// Tried in order: null stays null, an object of exactly toType is returned as is, and bool
		/// maps to Visible or Collapsed. Enum targets are parsed case-sensitively from ToString,
		/// and byte arrays become an ImageSource. Anything else comes back unchanged.
		/// </summary>
		public static object CastOrConvert(this object obj, Type toType)
		{
			if (obj == null)
			{
				return null;
			}

			if (obj.GetType() == toType)
			{
				return obj;
			}

			if (toType == typeof(Visibility) && obj is bool)
			{
				return ((bool)obj) ? Visibility.Visible : Visibility.Collapsed;
			}

			if (toType.GetTypeInfo().IsEnum)
			{
				try
				{
					return Enum.Parse(toType, obj.ToString(), false);
				}
				catch (ArgumentException ex)
				{
					// Bad enum text surfaces as SomethingInvalidException with the
					// ArgumentException inside.
					throw new SomethingInvalidException(ex);
				}
			}

			if (toType.GetTypeInfo().IsGenericType)
			{
				// Only the first type argument is tested, so a Nullable<SomeEnum> target yields a
				// parsed SomeEnum.
				if (toType.GetTypeInfo().GenericTypeArguments[0].GetTypeInfo().IsEnum)
				{
					try
					{
						return Enum.Parse(toType.GetTypeInfo().GenericTypeArguments[0], obj.ToString(), false);
					}
					catch (ArgumentException ex)
					{
						throw new SomethingInvalidException(ex);
					}
				}

				if (toType.GetGenericTypeDefinition() == typeof(Nullable<>))
				{
					var str = obj as string;
					if (str != null)
					{
						// An empty string becomes null for a nullable target; other values come
						// back unchanged.
						if (str == string.Empty)
						{
							return null;
						}
					}

					toType = toType.GetTypeInfo().GenericTypeArguments[0];
				}

				return obj;
			}

			if (toType == typeof(ImageSource) && obj is byte[])
			{
				return ConvertToImageSource((byte[])obj);
			}
			
			return obj;
		}

		public static ImageSource ConvertToImageSource(this byte[] value)
		{
			var bitmapImage = new BitmapImage();
			var stream = new MemoryStream(value);
			var ms = new InMemoryRandomAccessStream();

			var nstream = ms.AsStreamForWrite();
			nstream.Write(value, 0, value.Length);
			nstream.Flush();
			// Rewinds to 0 so that SetSource reads the image from its first byte, not from where
			// the write ended.
			ms.Seek(0);

			bitmapImage.SetSource(ms);
			ms.Dispose();
			stream.Dispose();

			return bitmapImage;
		}

		public static string ToHHMMSS(this TimeSpan ts)
		{
			// Seconds are padded to two digits: 65 seconds gives "1:05", and 1 h 12 m 5 s gives
			// "1:12:05".
			var d = String.Format("{0}:{1}", ts.Minutes, ts.Seconds.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'));

			if (ts.Hours > 0)
				d = ts.Hours + ":" + d;

			return d;
		}

		public static T[] ToArray2<T>(this ObservableCollection<T> source)
		{
			// Copies into a new array that later changes to the collection do not affect.
			return Enumerable.ToArray(source);
		}

		/// <summary>
		/// Adds items in enumeration order; a null source throws in the foreach.
		/// </summary>
		public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
		{
			var obj = new ObservableCollection<T>();
			foreach (var item in source)
				obj.Add(item);
			return obj;
		}
	}
}
