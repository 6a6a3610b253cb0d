/*
 * Reflection helpers that read, write and test public properties along dot-separated paths, plus a
 * value converter and small formatting and collection helpers. The path methods split at the first
 * dot, resolve the head on the current object with GetSimpleProperty, and recurse on that value
 * with the remaining tail, so "A.B.C" walks obj.A, then .B, then .C. An unknown name makes the get
 * and set paths throw InvalidOperationException, while HasProperty reports false instead.
 * CastOrConvert tries a fixed sequence of strategies and returns at the first one that applies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Diagnostics;

namespace Prometheus.TypeUtility
{
    public static class TypeExpanderExtension
    {
        static PropertyInfo GetTypeProperty(this Type theType, string propertyName)
        {
            return theType.GetProperty(propertyName);
        }

        static bool SimpleHasProperty(this object obj, string property)
        {
            PropertyInfo pi = obj.GetType().GetTypeProperty(property);
            return (pi != null);
        }
        
        /// <summary>
        /// An empty or null path counts as present, matching GetProperty, which returns the object
        /// itself for it. For "A.B" it checks that A exists, reads it, then tests B on that value;
        /// a null value for A yields false through the null check at the top.
        /// </summary>
        public static bool HasProperty(this object obj, string property)
        {
            if (obj == null) return false;

            if (string.IsNullOrEmpty(property)) return true;

            int index = property.IndexOf(".", StringComparison.Ordinal);
            if (index == -1)
                return obj.SimpleHasProperty(property);
            
            string prop1 = property.Substring(0, index);
            if (!obj.SimpleHasProperty(prop1)) return false;

            object propObj = GetSimpleProperty(obj, prop1);
            string prop2 = property.Substring(index + 1);
            return propObj.HasProperty(prop2);
        }
        
        
        /// <summary>
        /// Passes a null index argument, so only non-indexed properties can be set, and the value
        /// is handed over as is without CastOrConvert.
        /// </summary>
        static void SetSimpleProperty(this object obj, string property, object value)
        {
            Type t = obj.GetType();
            PropertyInfo pi = t.GetTypeProperty(property);
            if (pi != null)
            {
                pi.SetValue(obj, value, null);
            }
            else
            {
                throw new InvalidOperationException(string.Format("Свойство {0} не найдено", property));
            }
        }

        /// <summary>
        /// Every segment but the last is read and only the last is assigned; for "A.B" this reads
        /// obj.A and sets B on it. An empty or null path does nothing.
        /// </summary>
        public static void SetProperty(this object obj, string property, object value)
        {
            if (!string.IsNullOrEmpty(property))
            {
                int index = property.IndexOf(".", StringComparison.Ordinal);
                if (index == -1)
                    SetSimpleProperty(obj, property, value);
                else
                {
                    string prop1 = property.Substring(0, index);
                    object propObj = GetSimpleProperty(obj, prop1);
                    string prop2 = property.Substring(index + 1);
                    SetProperty(propObj, prop2, value);
                }
            }
        }

        static object GetSimpleProperty(this object obj, string property)
        {
            Type t = obj.GetType();
            PropertyInfo pi = t.GetTypeProperty(property);
            if (pi != null)
            {
                return pi.GetValue(obj, null);
            }
            else throw new InvalidOperationException(string.Format("Свойство {0} не найдено", property));
        }

        /// <summary>
        /// Uses a direct cast of the result with no conversion, unlike CastOrConvert, so a boxed
        /// value type must match TValType exactly.
        /// </summary>
        public static TValType GetProperty<TValType>(this object obj, string property)
        {
            return (TValType) GetProperty(obj, property);
        }

        /// <summary>
        /// Any exception from the walk, such as a missing property or a null intermediate value,
        /// becomes a null result, so null also comes back for a property whose value is null.
        /// </summary>
        public static object GetPropertyOrNull(this object obj, string propName)
        {
            try
            {
                return GetProperty(obj, propName);
            }
            catch 
            {
                return null;
            }
        }

        /// <summary>
        /// An empty path returns obj unchanged, which ends the recursion once every segment is
        /// consumed.
        /// </summary>
        public static object GetProperty(this object obj, string property)
        {
            if (string.IsNullOrEmpty(property)) return obj;

            int index = property.IndexOf(".", StringComparison.Ordinal);
            if (index == -1)
                return GetSimpleProperty(obj, property);

            string prop1 = property.Substring(0, index);
            object propObj = GetSimpleProperty(obj, prop1);
            string prop2 = property.Substring(index + 1);
            return GetProperty(propObj, prop2);
        }


        /// <summary>
        /// Order of strategies: same type, bool to Visibility, a TypeConverter declared on the
        /// target type, enum parsing, generic targets, byte array to ImageSource, then
        /// IConvertible. A value that matches none of them is returned unconverted; null input
        /// returns null.
        /// </summary>
        public static object CastOrConvert(this object obj, Type toType)
        {
            if (obj == null) return null;
            if (obj.GetType() == toType) return obj;

            if (toType == typeof (Visibility) && obj is bool)
            {
                return (bool) obj ? Visibility.Visible : Visibility.Collapsed;
            }

            // Inherited attributes are included and the last one is used; the converter is built
            // through its parameterless constructor and used only if it accepts the source type,
            // otherwise conversion falls through to the later steps.
            TypeConverterAttribute convertorAttribute =
                toType.GetCustomAttributes(typeof (TypeConverterAttribute), true).LastOrDefault() as
                TypeConverterAttribute;
            if (convertorAttribute != null)
            {
                Type convType = Type.GetType(convertorAttribute.ConverterTypeName);
                Debug.Assert((convType != null), "convType != null");

                ConstructorInfo constructor = convType.GetConstructor(Type.EmptyTypes);
                if (constructor == null)
                    throw new InvalidOperationException(
                        "Trying to convert the value by type converter, which has no default constructor: " + convType);

                var typeConverter = (TypeConverter) constructor.Invoke(new object[0]);

                if (typeConverter.CanConvertFrom(obj.GetType()))
                {
                    return typeConverter.ConvertFrom(obj);
                }
            }

            // Parsing is case-sensitive and works on ToString, so names like "Red" and numeric
            // strings both parse; an unknown name surfaces as SomethingInvalidException.
            if (toType.IsEnum)
            {
                try
                {
                    return Enum.Parse(toType, obj.ToString(), false);
                }
                catch (ArgumentException ex)
                {
                    throw new SomethingInvalidException(ex);
                }
            }
            
            if (toType.IsGenericType)
            {
                // Any generic target whose first type argument is an enum, such as a nullable
                // enum, is parsed straight to that enum type.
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

                // For a nullable target an empty string yields null; otherwise the underlying type
                // is used, so "5" converted to int? becomes 5 through IConvertible.
                if (toType.GetGenericTypeDefinition() == typeof (Nullable<>))
                {
                    string str = obj as string;
                    if (str != null)
                    {
                        if (str == string.Empty)
                        {
                            return null;
                        }
                    }

                    toType = toType.GetGenericArguments()[0];
                }

                var convertible1 = obj as IConvertible;
                if (convertible1 != null)
                {
                    return convertible1.ToType(toType, null);
                }
                return obj;
            }

            if (toType == typeof (ImageSource) && obj is byte[])
            {
                return ConvertToImageSource((byte[])obj);
            }
            
            var convertible = obj as IConvertible;
            if (convertible != null)
            {
                return convertible.ToType(toType, null);
            }

            return obj;
        }

        /// <summary>
        /// The stream is disposed as soon as SetSource returns.
        /// </summary>
        public static ImageSource ConvertToImageSource(this byte[] value)
        {
            var bmp = new BitmapImage();
            var ms = new MemoryStream(value);
            bmp.SetSource(ms);
            ms.Dispose();
            return bmp;
        }

        /// <summary>
        /// Formats as M:SS and prefixes hours only when they are nonzero. For 1h 5m 7s, "5:07" is
        /// padded to "05:07" and then becomes "1:05:07"; for 65 seconds the result is "1:05".
        /// </summary>
        public static string ToHHMMSS(this TimeSpan ts)
        {
            string str = string.Format("{0}:{1}", ts.Minutes, ts.Seconds.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'));
            if (ts.Hours > 0)
            {
                str = ts.Hours + ":" + str.PadLeft(5, '0');
            }
            return str;
        }

        /// <summary>
        /// Returns a new array copied through LINQ ToArray.
        /// </summary>
        public static T[] ToArray2<T>(this ObservableCollection<T> source)
        {
            return source.ToArray();
        }

        /// <summary>
        /// Enumerates the source once and adds the items in enumeration order.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            var result = new ObservableCollection<T>();
            foreach (var item in source)
            {
                result.Add(item);
            }

            return result;
        }
    }
}
