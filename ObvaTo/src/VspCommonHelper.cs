using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace ObvaTo
{
    /// <summary>
    /// Общие помощники: версии, перечисления, коллекции, сырые данные приборов, таймеры.
    /// </summary>
    public static class VspCommonHelper
    {
        #region Версии

        /// <summary>
        /// Сравнение версий, где незаданные части считаются нулями ("1.51" = "1.51.0");
        /// результат -1, 0 или 1, null меньше любой версии.
        /// </summary>
        public static int VspCompareTo(this Version version, Version other)
        {
            if (version == null || other == null)
            {
                return version == other ? 0 : version == null ? -1 : 1;
            }

            int result = version.Major.CompareTo(other.Major);
            if (result == 0) result = version.Minor.CompareTo(other.Minor);
            if (result == 0) result = Math.Max(version.Build, 0).CompareTo(Math.Max(other.Build, 0));
            if (result == 0) result = Math.Max(version.Revision, 0).CompareTo(Math.Max(other.Revision, 0));
            return Math.Sign(result);
        }

        /// <summary>
        /// Текст версии: не меньше numComponents частей (не больше, чем задано в версии); нулевые части сверх
        /// numComponents в конце отбрасываются (1.51.9 -> "1.51.9", 1.0.0.0 -> "1.0").
        /// </summary>
        public static string GetVersionText(this Version version, int numComponents = 4)
        {
            if (version == null)
            {
                return string.Empty;
            }

            int defined = version.Revision >= 0 ? 4 : version.Build >= 0 ? 3 : 2;
            int[] parts = { version.Major, version.Minor, version.Build, version.Revision };
            int count = defined;
            while (count > numComponents && parts[count - 1] == 0)
            {
                count--;
            }
            return version.ToString(Math.Max(1, count));
        }

        #endregion Версии

        #region Исключения

        /// <summary>
        /// Исключение означает отмену операции (в том числе внутри AggregateException).
        /// </summary>
        public static bool IsCancelException(this Exception exception)
        {
            switch (exception)
            {
                case OperationCanceledException _:
                    return true;
                case AggregateException aggregate:
                    return aggregate.InnerExceptions.Count > 0 && aggregate.InnerExceptions.All(IsCancelException);
                default:
                    return exception is ThreadAbortException || exception is ThreadInterruptedException;
            }
        }

        /// <summary>
        /// Отмена, запрошенная именно этим фоновым потоком.
        /// </summary>
        public static bool IsCancelException(this Exception exception, VspThreadWorkEventArgs e)
        {
            return IsCancelException(exception) && (e == null || e.Cancel || e.CancellationToken.IsCancellationRequested);
        }

        /// <summary>
        /// Полное описание исключения (тип, текст, стек, вложенные).
        /// </summary>
        public static string GetDebugInformation(this Exception exception)
        {
            return exception?.ToString();
        }

        #endregion Исключения

        #region Значения

        /// <summary>
        /// Ссылка не задана (null).
        /// </summary>
        public static bool IsNull(this object value)
        {
            return value == null;
        }

        /// <summary>
        /// Текст значения; пустая строка для null.
        /// </summary>
        public static string ToStringOrEmpty(this object value)
        {
            return value?.ToString() ?? string.Empty;
        }

        public static bool IsNullOrDefaultValue<T>(this T value)
        {
            return value == null || EqualityComparer<T>.Default.Equals(value, default(T));
        }

        /// <summary>
        /// Число конечное (не NaN и не бесконечность).
        /// </summary>
        public static bool IsGood(this double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }

        public static bool IsGood(this float value)
        {
            return !float.IsNaN(value) && !float.IsInfinity(value);
        }

        public static double Round(this double value, int digits)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        public static double? Round(this double? value, int digits)
        {
            return value.HasValue ? Round(value.Value, digits) : (double?)null;
        }

        /// <summary>
        /// 10 в степени scale (делитель для приборов с заданным числом знаков).
        /// </summary>
        public static double GetTenScale(int scale)
        {
            return Math.Pow(10, scale);
        }

        /// <summary>
        /// Значение y в точке x на прямой через (x1, y1) и (x2, y2).
        /// </summary>
        public static double LinearInterpolation(double x, double x1, double y1, double x2, double y2)
        {
            return x1 == x2 ? y1 : y1 + (y2 - y1) * (x - x1) / (x2 - x1);
        }

        /// <summary>
        /// Значение в момент x на прямой через (x1, y1) и (x2, y2).
        /// </summary>
        public static double LinearInterpolation(DateTime x, DateTime x1, double y1, DateTime x2, double y2)
        {
            return LinearInterpolation(x.Ticks, x1.Ticks, y1, x2.Ticks, y2);
        }

        /// <summary>
        /// Значение равно одному из перечисленных.
        /// </summary>
        public static bool In<T>(this T value, params T[] values)
        {
            return values.Contains(value);
        }

        /// <summary>
        /// Словари равны: те же ключи с равными значениями.
        /// </summary>
        public static bool EqualsTo<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, IReadOnlyDictionary<TKey, TValue> other)
        {
            if (ReferenceEquals(dictionary, other))
                return true;
            if (dictionary == null || other == null || dictionary.Count != other.Count)
                return false;
            foreach (var pair in dictionary)
            {
                if (!other.TryGetValue(pair.Key, out var value) || !EqualityComparer<TValue>.Default.Equals(pair.Value, value))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Сумма заданных значений; null, если заданных нет, а nullIfAllNull = true.
        /// </summary>
        public static double? Sum(IEnumerable<double?> values, bool nullIfAllNull)
        {
            double sum = 0;
            bool any = false;
            foreach (var value in values)
            {
                if (value.HasValue)
                {
                    sum += value.Value;
                    any = true;
                }
            }
            return any || !nullIfAllNull ? sum : (double?)null;
        }

        /// <summary>
        /// Сумма; null, если хоть одно значение не задано.
        /// </summary>
        public static double? SumNotAnyNull<T>(IEnumerable<T> items, Func<T, double?> selector)
        {
            double sum = 0;
            foreach (var item in items)
            {
                var value = selector(item);
                if (!value.HasValue)
                {
                    return null;
                }
                sum += value.Value;
            }
            return sum;
        }

        public static T Min<T>(T a, T b) where T : IComparable<T>
        {
            return a.CompareTo(b) <= 0 ? a : b;
        }

        /// <summary>
        /// Меньшее из заданных значений; null, только если оба не заданы.
        /// </summary>
        public static T? MinFromExists<T>(this T? a, T? b) where T : struct, IComparable<T>
        {
            if (!a.HasValue) return b;
            if (!b.HasValue) return a;
            return Min(a.Value, b.Value);
        }

        /// <summary>
        /// Время без долей миллисекунды - с той точностью, с какой оно хранится в ключах базы.
        /// </summary>
        public static DateTime LimitAsCurrentTS(this DateTime time)
        {
            return new DateTime(time.Ticks - time.Ticks % TimeSpan.TicksPerMillisecond, time.Kind);
        }

        /// <summary>
        /// Время с точностью формата format (например, "dd.MM.yyyy HH:mm:ss" - до секунды).
        /// </summary>
        public static DateTime Limit(this DateTime time, string format)
        {
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            return DateTime.SpecifyKind(DateTime.ParseExact(time.ToString(format, culture), format, culture), time.Kind);
        }

        /// <summary>
        /// Прибавление span к time не выходит за пределы DateTime.
        /// </summary>
        public static bool GetAllowAddSpan(DateTime time, TimeSpan span)
        {
            return span >= TimeSpan.Zero
                ? DateTime.MaxValue.Ticks - time.Ticks >= span.Ticks
                : time.Ticks - DateTime.MinValue.Ticks >= -span.Ticks;
        }

        #endregion Значения

        #region Разбор

        /// <summary>
        /// Значение перечисления по имени или числу; null, если не распознано.
        /// </summary>
        public static T? TryParse<T>(string value, bool ignoreCase) where T : struct
        {
            return Enum.TryParse(value?.Trim(), ignoreCase, out T result) ? result : (T?)null;
        }

        /// <summary>
        /// Число из length двоичных цифр строки bits, начиная с start.
        /// </summary>
        public static bool TryParseBits(string bits, int start, int length, out int value)
        {
            value = 0;
            if (bits == null || start < 0 || length <= 0 || start + length > bits.Length)
            {
                return false;
            }

            for (int i = start; i < start + length; i++)
            {
                if (bits[i] != '0' && bits[i] != '1')
                {
                    value = 0;
                    return false;
                }
                value = (value << 1) | (bits[i] - '0');
            }
            return true;
        }

        /// <summary>
        /// Код активации - GUID (с дефисами или без).
        /// </summary>
        public static bool TryParseActivateCode(string text, out Guid activateCode)
        {
            return Guid.TryParse(text?.Trim(), out activateCode);
        }

        /// <summary>
        /// Код активации или null, если текст не GUID.
        /// </summary>
        public static Guid? TryParseActivateCode(this string text)
        {
            return TryParseActivateCode(text, out var activateCode) ? activateCode : (Guid?)null;
        }

        /// <summary>
        /// Объект как T; null или объект другого типа - исключение.
        /// </summary>
        public static T NotNull<T>(this object obj) where T : class
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return obj as T ?? throw new InvalidCastException($"{obj.GetType().FullName} -> {typeof(T).FullName}");
        }

        public static bool IsCorrectEmail(this string email)
        {
            return !StringHelper.IsNullOrWhiteSpace(email) && Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// Номер из не менее чем minDigits цифр (допускаются '+', пробелы, скобки и дефисы).
        /// </summary>
        public static bool IsCorrectPhoneNumber(string phone, bool allowEmpty, int minDigits)
        {
            if (StringHelper.IsNullOrWhiteSpace(phone))
            {
                return allowEmpty;
            }

            var text = phone.Trim();
            return Regex.IsMatch(text, @"^\+?[\d\s\-\(\)]+$") && text.Count(char.IsDigit) >= minDigits;
        }

        /// <summary>
        /// Номер только из цифр (с '+' в начале, если он был).
        /// </summary>
        public static string GetNormalisedPhoneNumber(string phone)
        {
            if (phone == null)
            {
                return null;
            }

            var text = phone.Trim();
            var digits = new string(text.Where(char.IsDigit).ToArray());
            return text.StartsWith("+") ? "+" + digits : digits;
        }

        #endregion Разбор

        #region Перечисления и атрибуты

        /// <summary>
        /// Текст атрибута Description; без него - имя значения (или null, если returnName = false).
        /// </summary>
        public static string GetDescription(this Enum value, bool returnName = true)
        {
            if (value == null)
            {
                return null;
            }

            var field = GetEnumField(value.GetType(), value);
            var attribute = field?.GetCustomAttribute<DescriptionAttribute>();
            return attribute != null ? attribute.Description : returnName ? field?.Name ?? value.ToString() : null;
        }

        /// <summary>
        /// The member of an enum value: the first one declared with it (members declared later with the same value
        /// are its other names); null for a combination of flags.
        /// </summary>
        private static FieldInfo GetEnumField(Type type, object value)
        {
            return type.GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => Equals(f.GetValue(null), value));
        }

        public static string GetDescription<T>(this T value) where T : struct, Enum
        {
            return GetDescription((Enum)value);
        }

        public static string GetDescription(this MemberInfo member)
        {
            return member?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? member?.Name;
        }

        /// <summary>
        /// Описание, оканчивающееся точкой (для сообщений).
        /// </summary>
        public static string GetDescriptionWithDot(this Enum value)
        {
            var text = GetDescription(value);
            return StringHelper.IsNullOrEmpty(text) || text.EndsWith(".") ? text : text + ".";
        }

        public static T[] GetEnumValues<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>().ToArray();
        }

        /// <summary>
        /// Одиночные флаги перечисления, установленные в value.
        /// </summary>
        public static List<T> GetEnumUsedFlagValues<T>(this T value) where T : struct, Enum
        {
            ulong bits = ToBits(value);
            return GetEnumValues<T>()
                .Where(it => { ulong flag = ToBits(it); return flag != 0 && (flag & (flag - 1)) == 0 && (bits & flag) == flag; })
                .Distinct()
                .ToList();
        }

        private static ulong ToBits(Enum value)
        {
            return Type.GetTypeCode(Enum.GetUnderlyingType(value.GetType())) == TypeCode.UInt64
                ? Convert.ToUInt64(value)
                : unchecked((ulong)Convert.ToInt64(value));
        }

        /// <summary>
        /// Атрибут значения перечисления.
        /// </summary>
        public static TAttribute GetAttribute<TEnum, TAttribute>(this TEnum value) where TAttribute : Attribute
        {
            return GetEnumField(typeof(TEnum), value)?.GetCustomAttribute<TAttribute>();
        }

        /// <summary>
        /// Атрибут свойства propertyName объекта.
        /// </summary>
        public static TAttribute GetAttribute<TObject, TAttribute>(TObject obj, string propertyName) where TAttribute : Attribute
        {
            return typeof(TObject).GetProperty(propertyName)?.GetCustomAttribute<TAttribute>();
        }

        /// <summary>
        /// Объект (или тип, если передан Type) приводим к типу type.
        /// </summary>
        public static bool IsAssignableTo(this object obj, Type type)
        {
            return obj is Type objType ? type.IsAssignableFrom(objType) : type.IsInstanceOfType(obj);
        }

        /// <summary>
        /// Среди компонентов есть служба.
        /// </summary>
        public static bool HasAnyService(this SetupComponent components)
        {
            return (components & (SetupComponent.Server | SetupComponent.SpServices | SetupComponent.OpcService
                | SetupComponent.OpcServiceProxy | SetupComponent.ExtensionService)) != 0;
        }

        /// <summary>
        /// Среди компонентов есть клиентская программа.
        /// </summary>
        public static bool HasAnyClient(this SetupComponent components)
        {
            return (components & (SetupComponent.Client | SetupComponent.DataReader | SetupComponent.Adapters)) != 0;
        }

        #endregion Перечисления и атрибуты

        #region Коллекции

        public static HashSet<T> ToHashSet<T>(IEnumerable<T> items)
        {
            return new HashSet<T>(items);
        }

        public static HashSet<T> ToHashSet<T>(this IEnumerable items)
        {
            return new HashSet<T>(items.Cast<T>());
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Добавляет элемент, если его еще нет.
        /// </summary>
        public static void Upsert<T>(this ICollection<T> collection, T item)
        {
            if (!collection.Contains(item))
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Заменяет первый элемент, подходящий под match, на item; если такого нет, добавляет item.
        /// </summary>
        public static void Upsert<T>(this ICollection<T> collection, T item, Func<T, bool> match)
        {
            if (collection is IList<T> list)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (match(list[i]))
                    {
                        list[i] = item;
                        return;
                    }
                }
                list.Add(item);
                return;
            }
            foreach (var it in collection)
            {
                if (match(it))
                {
                    collection.Remove(it);
                    break;
                }
            }
            collection.Add(item);
        }

        public static void UpsertRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Upsert(collection, item);
            }
        }

        /// <summary>
        /// Добавляет или заменяет значения по ключам.
        /// </summary>
        public static void UpsertRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> items)
        {
            foreach (var item in items)
            {
                dictionary[item.Key] = item.Value;
            }
        }

        public static void RemoveAll<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, Func<KeyValuePair<TKey, TValue>, bool> predicate)
        {
            foreach (var item in dictionary.Where(predicate).ToArray())
            {
                dictionary.Remove(item.Key);
            }
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        public static bool FindFirst<T>(this IEnumerable<T> items, Func<T, bool> predicate, out T item)
        {
            foreach (var it in items)
            {
                if (predicate(it))
                {
                    item = it;
                    return true;
                }
            }
            item = default(T);
            return false;
        }

        public static SortedList<TKey, T> ToSortedList<T, TKey>(this IEnumerable<T> items, Func<T, TKey> keySelector)
        {
            return ToSortedList(items, keySelector, it => it);
        }

        public static SortedList<TKey, TValue> ToSortedList<T, TKey, TValue>(this IEnumerable<T> items, Func<T, TKey> keySelector, Func<T, TValue> valueSelector)
        {
            var result = new SortedList<TKey, TValue>();
            foreach (var item in items)
            {
                result.Add(keySelector(item), valueSelector(item));
            }
            return result;
        }

        /// <summary>
        /// Индекс value в отсортированном списке, а если его нет - дополнение (~) до индекса
        /// первого большего элемента, как у List.BinarySearch.
        /// </summary>
        public static int BinarySearchIndexOf<T>(this IList<T> list, T value)
        {
            var comparer = Comparer<T>.Default;
            int low = 0, high = list.Count - 1;
            while (low <= high)
            {
                int middle = low + (high - low) / 2;
                int result = comparer.Compare(list[middle], value);
                if (result == 0)
                {
                    return middle;
                }
                if (result < 0)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle - 1;
                }
            }
            return ~low;
        }

        public static void Fill<T>(T[] array, T value)
        {
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = value;
            }
        }

        #endregion Коллекции

        #region Сырые данные

        /// <summary>
        /// Размер значения типа в байтах (0 для типов без фиксированного размера).
        /// </summary>
        public static int GetDataSizeByTypeCode(this TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean:
                case TypeCode.SByte:
                case TypeCode.Byte:
                    return 1;
                case TypeCode.Char:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                    return 2;
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Single:
                    return 4;
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    return 8;
                case TypeCode.Decimal:
                    return 16;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Значение типа typeCode из байтов data начиная с offset (порядок байтов платформы,
        /// как у BitConverter); DateTime хранится как двоичное значение ToBinary.
        /// </summary>
        public static object GetRawDataValue(this byte[] data, int offset, TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean: return BitConverter.ToBoolean(data, offset);
                case TypeCode.SByte: return unchecked((sbyte)data[offset]);
                case TypeCode.Byte: return data[offset];
                case TypeCode.Char: return BitConverter.ToChar(data, offset);
                case TypeCode.Int16: return BitConverter.ToInt16(data, offset);
                case TypeCode.UInt16: return BitConverter.ToUInt16(data, offset);
                case TypeCode.Int32: return BitConverter.ToInt32(data, offset);
                case TypeCode.UInt32: return BitConverter.ToUInt32(data, offset);
                case TypeCode.Int64: return BitConverter.ToInt64(data, offset);
                case TypeCode.UInt64: return BitConverter.ToUInt64(data, offset);
                case TypeCode.Single: return BitConverter.ToSingle(data, offset);
                case TypeCode.Double: return BitConverter.ToDouble(data, offset);
                case TypeCode.DateTime: return DateTime.FromBinary(BitConverter.ToInt64(data, offset));
                case TypeCode.Decimal:
                    var parts = new int[4];
                    for (int i = 0; i < 4; i++)
                    {
                        parts[i] = BitConverter.ToInt32(data, offset + i * 4);
                    }
                    return new decimal(parts);
                default:
                    throw new ArgumentException(typeCode.ToString(), nameof(typeCode));
            }
        }

        /// <summary>
        /// Байты значения (обратное GetRawDataValue).
        /// </summary>
        public static byte[] GetBytes(object value)
        {
            switch (value)
            {
                case bool v: return BitConverter.GetBytes(v);
                case sbyte v: return new[] { unchecked((byte)v) };
                case byte v: return new[] { v };
                case char v: return BitConverter.GetBytes(v);
                case short v: return BitConverter.GetBytes(v);
                case ushort v: return BitConverter.GetBytes(v);
                case int v: return BitConverter.GetBytes(v);
                case uint v: return BitConverter.GetBytes(v);
                case long v: return BitConverter.GetBytes(v);
                case ulong v: return BitConverter.GetBytes(v);
                case float v: return BitConverter.GetBytes(v);
                case double v: return BitConverter.GetBytes(v);
                case DateTime v: return BitConverter.GetBytes(v.ToBinary());
                case decimal v: return decimal.GetBits(v).SelectMany(BitConverter.GetBytes).ToArray();
                case byte[] v: return v;
                default:
                    throw new ArgumentException(value?.GetType().Name, nameof(value));
            }
        }

        public static bool IsBitArrayConvertible(object value)
        {
            return value is byte || value is sbyte || value is short || value is ushort || value is int || value is uint
                || value is long || value is ulong || value is byte[];
        }

        /// <summary>
        /// Биты целого числа или массива байтов (младший бит первым).
        /// </summary>
        public static BitArray GetBitArray(object value)
        {
            if (value is byte[] bytes)
            {
                return GetBitArray(bytes);
            }
            if (!IsBitArrayConvertible(value))
            {
                throw new ArgumentException(value?.GetType().Name, nameof(value));
            }
            return new BitArray(GetBytes(value));
        }

        public static BitArray GetBitArray(this byte[] bytes)
        {
            return new BitArray(bytes);
        }

        public static byte[] StructToBytes<T>(T value) where T : struct
        {
            var result = new byte[Marshal.SizeOf<T>()];
            var handle = GCHandle.Alloc(result, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(value, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            return result;
        }

        public static T StructFromBytes<T>(byte[] bytes) where T : struct
        {
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure<T>(handle.AddrOfPinnedObject());
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Байты IP-адреса; для null - четыре нуля.
        /// </summary>
        public static byte[] GetAddressBytesSafe(IPAddress address)
        {
            return address?.GetAddressBytes() ?? new byte[4];
        }

        /// <summary>
        /// До count байтов потока с позиции offset.
        /// </summary>
        public static byte[] ReadAt(Stream stream, long offset, int count)
        {
            var buffer = new byte[count];
            int read = ReadAt(stream, offset, buffer, 0, count);
            if (read < count)
            {
                Array.Resize(ref buffer, read);
            }
            return buffer;
        }

        /// <summary>
        /// Читает до count байтов с позиции offset в buffer; возвращает число прочитанных.
        /// </summary>
        public static int ReadAt(Stream stream, long offset, byte[] buffer, int bufferOffset, int count)
        {
            stream.Position = offset;
            int total = 0;
            int read;
            while (total < count && (read = stream.Read(buffer, bufferOffset + total, count - total)) > 0)
            {
                total += read;
            }
            return total;
        }

        #endregion Сырые данные

        #region Время и XML

        /// <summary>
        /// Миллисекунды с запуска системы; счетчик переполняется, разность считает GetTickCountDiff.
        /// </summary>
        public static uint GetTickCount()
        {
            return unchecked((uint)Environment.TickCount);
        }

        public static uint GetTickCountDiff(uint startTickCount)
        {
            return unchecked(GetTickCount() - startTickCount);
        }

        /// <summary>
        /// Текст документа вместе с объявлением XML.
        /// </summary>
        public static string ToStringWithDeclaration(this XDocument document)
        {
            var body = document.ToString();
            return document.Declaration == null ? body : document.Declaration + Environment.NewLine + body;
        }

        #endregion Время и XML
    }
}
