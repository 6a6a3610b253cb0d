/*
 * Reflection and conversion helpers exposed as extension methods. A dotted property path such as
 * "A.B.C" is resolved by splitting at the first dot, reading the leading property with
 * GetSimpleProperty and recursing on the rest, so HasProperty, GetProperty and SetProperty walk
 * the same chain of public properties. CastOrConvert turns a value into a target Type by trying
 * identity, bool to Visibility, the target's TypeConverter, enums, generic and Nullable types,
 * byte arrays to images, and finally IConvertible. The remaining helpers format a TimeSpan and
 * copy items between ObservableCollection and arrays.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Prometheus.TypeUtility
{
    /// <summary>
    /// Класс методов расширения для выполнения над типами различных действий
    /// </summary>
    public static class TypeExpanderExtension
    {
        /// <summary>
        /// Looks up a public property by exact, case-sensitive name and returns null when none
        /// exists; Type.GetProperty throws AmbiguousMatchException when several properties match.
        /// </summary>
        private static PropertyInfo GetTypeProperty(this Type theType, string propertyName)
        {
            return theType.GetProperty(propertyName);
        }

        /// <summary>
        /// Checks only the runtime type of obj against one name, not a dotted path; obj must be
        /// non-null.
        /// </summary>
        private static bool SimpleHasProperty(this object obj, string property)
        {
            PropertyInfo pInfo = GetTypeProperty(obj.GetType(), property);
            return pInfo != null;
        }

        /// <summary>
        /// Проверяет наличие свойства в объекте
        /// </summary>
        /// <param name="obj">объект, в котором проверяется наличие свойства</param>
        /// <param name="property">Свойство объекта</param>
        public static bool HasProperty(this object obj, string property)
        {
            // A null value at any step of the path has no properties, so a chain passing through
            // null yields false instead of throwing.
            if (obj == null) return false;

            // An empty path names the object itself and counts as present, so "A." returns true
            // when A's value is not null.
            if (string.IsNullOrEmpty(property))
                return true;

            int loc = property.IndexOf(".", StringComparison.Ordinal);

            if (loc == -1)
            {
                return SimpleHasProperty(obj, property);
            }
            string split = property.Substring(0, loc);

            if (!SimpleHasProperty(obj, split))
                return false;

            // The intermediate getter runs here: for "Order.Customer.Name" Order is read, then
            // "Customer.Name" is checked on its value.
            object innerObj = GetSimpleProperty(obj, split);
            string innerString = property.Substring(loc + 1);

            return HasProperty(innerObj, innerString);
        }

        /// <summary>
        /// A missing name throws InvalidOperationException; errors raised by PropertyInfo.SetValue
        /// propagate to the caller.
        /// </summary>
        private static void SetSimpleProperty(this object obj, string property, object value)
        {
            PropertyInfo pInfo = GetTypeProperty(obj.GetType(), property);
            if (pInfo != null)
            {
                pInfo.SetValue(obj, value, null);
            }
            else
            {
                throw new InvalidOperationException(string.Format("Свойство {0} не найдено", property));
            }
        }

        /// <summary>
        /// Устанавливает свойство в объекте
        /// </summary>
        /// <param name="obj">объект, в котором устанавливается свойство</param>
        /// <param name="property">имя свойства</param>
        /// <param name="value">значение</param>
        public static void SetProperty(this object obj, string property, object value)
        {
            // A null or empty path does nothing, unlike GetProperty, which returns the object
            // itself.
            if (!string.IsNullOrEmpty(property))
            {
                int loc = property.IndexOf(".", StringComparison.Ordinal);

                if (loc == -1)
                    SetSimpleProperty(obj, property, value);
                else
                {
                    string split = property.Substring(0, loc);
                    // Intermediate objects are read, never created, and the last one in the path
                    // receives the value.
                    object innerObj = GetSimpleProperty(obj, split);
                    string innerString = property.Substring(loc + 1);

                    SetProperty(innerObj, innerString, value);
                }
            }
        }

        /// <summary>
        /// Throws InvalidOperationException for a missing name, so callers that cannot guarantee
        /// the path can check HasProperty first or use GetPropertyOrNull.
        /// </summary>
        private static object GetSimpleProperty(this object obj, string property)
        {
            PropertyInfo pInfo = GetTypeProperty(obj.GetType(), property);
            if (pInfo != null)
            {
                return pInfo.GetValue(obj, null);
            }
            throw new InvalidOperationException(String.Format("Свойство {0} не найдено", property));
        }

        /// <summary>
        /// Возвращает строго типизированное свойство объекта
        /// </summary>
        public static TValType GetProperty<TValType>(this object obj, string property)
        {
            // A plain cast with no conversion: a mismatched type throws InvalidCastException, and
            // null cast to a non-nullable value type throws NullReferenceException.
            return (TValType)GetProperty(obj, property);
        }

        /// <summary>
        /// Any failure along the path, including a missing property, a null link or an exception
        /// from a getter, becomes null, so null covers both errors and properties whose value is
        /// null.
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

        /// <summary>
        /// Возвращает неизвестное свойство объекта
        /// </summary>
        public static object GetProperty(this object obj, string property)
        {
            // An empty path returns obj itself; this is also where the recursion ends once the
            // path is used up.
            if (string.IsNullOrEmpty(property))
                return obj;

            int loc = property.IndexOf(".", StringComparison.Ordinal);

            if (loc == -1)
                return GetSimpleProperty(obj, property);
            string split = property.Substring(0, loc);
            object innerObj = GetSimpleProperty(obj, split);
            string innerString = property.Substring(loc + 1);

            return GetProperty(innerObj, innerString);
        }

        /// <summary>
        /// Преобразует тип
        /// </summary>
        public static object CastOrConvert(this object obj, Type toType)
        {
            // Null passes through unchanged for every target type, value types included.
            if (obj == null)
                return null;

            // Only an exact runtime type match returns early; derived types go on through the
            // cases below.
            if (obj.GetType() == toType)
                return obj;

            if ((toType == typeof(Visibility)) &&
                (obj is bool))
            {
                // true maps to Visible and false to Collapsed, never Hidden.
                return (bool)obj ? Visibility.Visible : Visibility.Collapsed;
            }

            // The last TypeConverterAttribute found, inherited ones included, is used, and its
            // converter is created again from its type name on every call.
            var toTypeAttrib = toType.GetCustomAttributes(typeof(TypeConverterAttribute), true).LastOrDefault() as TypeConverterAttribute;
            if (toTypeAttrib != null)
            {
                Type convType = Type.GetType(toTypeAttrib.ConverterTypeName);
                Debug.Assert(convType != null, "convType != null");
                var convCtor = convType.GetConstructor(Type.EmptyTypes);
                if (convCtor == null)
                    throw new InvalidOperationException("Trying to convert the value by type converter, which has no default constructor: " + convType);
                var conv = (TypeConverter)convCtor.Invoke(new object[0]);
                // When the converter cannot read the source type, control falls through to the
                // later cases instead of failing.
                if (conv.CanConvertFrom(obj.GetType()))
                {
                    return conv.ConvertFrom(obj);
                }
            }

            if (toType.IsEnum)
            {
                try
                {
                    // Parses the value's string form case-sensitively, so the name of a member or
                    // its number as text both work; a failed parse is rethrown as
                    // SomethingInvalidException wrapping the ArgumentException.
                    return Enum.Parse(toType, obj.ToString(), false);
                }
                catch (ArgumentException ex)
                {
                    throw new SomethingInvalidException(ex);
                }
            }

            if (toType.IsGenericType)
            {
                // Any generic target whose first type argument is an enum, such as Nullable of an
                // enum, gets the parsed enum value here, before the empty-string check below.
                if (toType.GetGenericArguments()[0].IsEnum)
                {
                    try
                    {
                        return Enum.Parse(toType.GetGenericArguments()[0], obj.ToString(), false);
                    }
                    catch (ArgumentException ex)
                    {
                        throw new SomethingInvalidException(ex);
                    }
                }

                if (toType.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    var objString = obj as string;
                    if (objString != null)
                    {
                        // For Nullable<T> an empty string means no value and yields null; any
                        // other value goes on with T as the target, so "42" for int? becomes a
                        // boxed 42 through IConvertible.ToType.
                        if (objString == string.Empty)
                        {
                            return null;
                        }
                    }

                    toType = toType.GetGenericArguments()[0];
                }

                // ToType is given a null format provider, so strings are parsed with the current
                // culture; a value that is not IConvertible is returned unchanged.
                var convertible = obj as IConvertible;

                if (convertible != null)
                {
                    return convertible.ToType(toType, null);
                }
                return obj;
            }   
            
            if ((toType == typeof(ImageSource))
                && (obj is byte[])
                )
            {
                // The bytes are decoded as an encoded image file.
                return ((byte[])obj).ConvertToImageSource();
            }          

            // Final fallback for non-generic targets: IConvertible throws when it cannot produce
            // the target type, and a value that is not IConvertible is returned as it is.
            var result = obj as IConvertible;

            if (result != null)
            {
                return result.ToType(toType, null);
            }
            return obj;
        }

        /// <summary>
        /// Преобразует массив байтов в ImageSource
        /// </summary>
        public static System.Windows.Media.ImageSource ConvertToImageSource(this byte[] value)
        {
            //Методы создания BitmapSource используют копирование буфера, 
            //при котором при каждом вызове создается параллельная структура данных, 
            //занимающая много памяти, поэтому используем класс Stream (потоковый).
            //OnLoad читает изображение целиком в EndInit, после чего поток можно закрыть.
            BitmapImage imageSource = new BitmapImage();
            var stream = new MemoryStream(value);
            // Settings must be made between BeginInit and EndInit; EndInit does the decoding, so
            // errors from bad bytes surface there.
            imageSource.BeginInit();
            imageSource.CacheOption = BitmapCacheOption.OnLoad;
            imageSource.StreamSource = stream;
            imageSource.EndInit();
            stream.Dispose();
            return imageSource;
        }

        /// <summary>
        /// Преобразует объект TimeSpan в строку вида ЧЧ:ММ:СС
        /// </summary>
        public static string ToHHMMSS(this TimeSpan ts)
        {
            // Minutes are unpadded and seconds padded to two digits, so 0:05:07 gives "5:07"; only
            // the Hours component is read, so days are dropped and 25 hours gives "1:00:00".
            string formattedTime = String.Format("{0}:{1}", ts.Minutes, ts.Seconds.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'));
            if (ts.Hours > 0)
            {
                // The minute part is padded to five characters when hours are shown: "5:07"
                // becomes "05:07", giving "1:05:07".
                formattedTime = ts.Hours + ":" + formattedTime.PadLeft(5, '0');
            }

            return formattedTime;
        }

        /// <summary>
        /// Преобразует ObservableCollection в массив для передачи через WCF
        /// </summary>
        public static T[] ToArray2<T>(this ObservableCollection<T> source)
        {
            // Copies the current items into a new array with LINQ's ToArray.
            return source.ToArray();
        }

        /// <summary>
        /// Преобразует массив в ObservableCollection для передачи через WCF
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            // Items are added one at a time in enumeration order, so the source is enumerated
            // once; a null source throws when the foreach starts.
            ObservableCollection<T> result = new ObservableCollection<T>();
            foreach (T curSource in source)
            {
                result.Add(curSource);
            }

            return result;
        }
    }
}
