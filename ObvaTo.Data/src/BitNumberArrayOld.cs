/*
 * Stores a set of integers as bits, where bit i set means number i is present, and converts it to
 * and from text and JSON. The indexer grows the BitArray on write and clears the cached count when
 * a bit changes. NumberCount rebuilds that cache on demand, and GetNumbers relies on it to size
 * its result. ToString lists the set positions zero-based or one-based, or writes them as a 0/1
 * string, and Parse reads the zero-based list back, ranges included. Parse, FromJson, Clone and
 * FilterWith produce a BitNumberArray, while And and Or return BitNumberArrayOld.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Linq;
using System.Text;

namespace ObvaTo.Data
{
    /// <summary>
    /// Класс для хранения массива битов
    /// </summary>
    public class BitNumberArrayOld : IBitNumberProvider, IFormattable, ICloneable
    {
        /// <summary>
        /// Format "B" writes one '0' or '1' character per stored bit, starting from bit 0.
        /// </summary>
        public const string FormatB = "B";
        /// <summary>
        /// Формат - список битов, в которых содержится '1', начиная с 0
        /// </summary>
        public const string FormatN0 = "N0";
        /// <summary>
        ///  Формат - список битов, в которых содержится '1',
        ///  начиная с 1 (удобно отображать пользователю - "битовая опция начиная с 1")
        /// </summary>
        public const string FormatN1 = "N1";
        /// <summary>
        /// Format "E" produces the same comma list as N0 in ToString.
        /// </summary>
        public const string FormatExport = "E";

        /// <summary>
        /// Backing bits, where bit i set means number i is in the set.
        /// </summary>
        private BitArray bitArray;
        /// <summary>
        /// Cached number of set bits; null means NumberCount must recount them, and the indexer
        /// clears it whenever a bit actually changes.
        /// </summary>
        private int? count;

        public BitNumberArrayOld()
        {
            bitArray = new BitArray(0);
        }

        public BitNumberArrayOld(BitArray bitArray)
        {
            // The given array is kept by reference, not copied, and null is rejected.
            this.bitArray = bitArray ?? throw new ArgumentNullException(nameof(bitArray));
        }

        public bool this[int number]
        {
            // Numbers at or beyond Length read as false instead of throwing.
            get => number < bitArray.Length && bitArray[number];
            set
            {
                // Writing past the end grows the array to number + 1 bits, and the new bits are
                // false; for example, setting 10 on an 8-bit array gives Length 11. This happens
                // even when the value written is false.
                if (bitArray.Length <= number)
                {
                    bitArray.Length = number + 1;
                }

                // Only a real change clears the cached count, so writing the same value again
                // keeps it.
                if (bitArray[number] != value)
                {
                    bitArray[number] = value;
                    count = null;
                }
            }
        }

        /// <summary>
        /// Length counts stored bits, not set numbers; NumberCount gives the number of set bits.
        /// </summary>
        public int Length => bitArray.Length;

        public int NumberCount
        {
            get
            {
                if (!count.HasValue)
                {
                    // Counts the set bits once and keeps the result until the indexer changes a
                    // bit.
                    count = bitArray.Cast<bool>().Count(c => c);
                }

                return count.Value;
            }
        }

        /// <summary>
        /// Returns the set numbers in ascending order, so bits 1 and 3 set give [1, 3]. The array
        /// is sized by NumberCount, and the loop stops once it is full.
        /// </summary>
        public int[] GetNumbers()
        {
            if (bitArray == null) return new int[0];
            var res = new int[NumberCount];
            for (int i = 0, j = 0; i < bitArray.Length && j < NumberCount; i++)
            {
                if (bitArray[i]) res[j++] = i;
            }
            return res;
        }

        public object Clone()
        {
            // The copy is a BitNumberArray, not a BitNumberArrayOld, built on a cloned BitArray so
            // the two do not share bits.
            return new BitNumberArray((BitArray)bitArray.Clone());
        }

        public const string FormatDefault = FormatN0;

        /// <summary>
        /// Keeps a non-blank format as given and replaces a blank one with the format matching the
        /// number style.
        /// </summary>
        public static string NormalizeFormat(string format, BitNumberStyleEnum numberStyle)
        {
            if (format.IsNullOrWhiteSpace())
            {
                return StyleToFormat(numberStyle);
            }

            return format;
        }

        public static string StyleToFormat(BitNumberStyleEnum numberStyle)
        {
            // BitNumberPlusOne maps to the one-based N1; any other style, BitNumber included,
            // gives the zero-based N0.
            return numberStyle switch
            {
                BitNumberStyleEnum.BitNumber => FormatN0,
                BitNumberStyleEnum.BitNumberPlusOne => FormatN1,
                _ => FormatN0
            };
        }


        public override string ToString()
        {
            // Defaults to the N0 comma list.
            return ToString(null, null);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            if (format.IsNullOrWhiteSpace())
            {
                format = FormatN0;
            }

            // Trimming and upper-casing make " n1" match FormatN1.
            format = format.Trim().ToUpperInvariant();
            switch (format)
            {
                case FormatB:
                    {
                        // For example, a 3-bit array with only bit 1 set gives "010".
                        var strings = bitArray.Cast<bool>().Select(c => c ? '1' : '0').ToArray();
                        return new string(strings);
                    }

                case FormatExport:
                // E and N0 both list the set bit positions separated by commas, so bits 0 and 2
                // give "0,2"; an empty set gives an empty string.
                case FormatN0:
                    {
                        var sb = new StringBuilder();
                        for (int i = 0; i < bitArray.Length; i++)
                        {
                            if (bitArray[i])
                            {
                                // A comma goes before every number except the first.
                                if (sb.Length > 0) sb.Append(",");
                                sb.Append(i);
                            }
                        }

                        return sb.ToString();
                    }

                case FormatN1:
                    {
                        var sb = new StringBuilder();
                        for (int i = 0; i < bitArray.Length; i++)
                        {
                            if (bitArray[i])
                            {
                                if (sb.Length > 0) sb.Append(",");
                                // Positions are shifted up by one, so bits 0 and 2 give "1,3".
                                sb.Append(i + 1);
                            }
                        }

                        return sb.ToString();
                    }

                default:
                    {
                        // An unrecognised format is returned as the text itself, already trimmed
                        // and upper-cased.
                        return format;
                    }
            }
        }

        public static string NumToString(int num, BitNumberStyleEnum style)
        {
            // Converts one zero-based number for display: 5 becomes "5" for BitNumber and "6" for
            // BitNumberPlusOne.
            return style switch { BitNumberStyleEnum.BitNumberPlusOne => (num + 1).ToString(), _ => num.ToString() };
        }

        private static readonly char[] separators = { ',' };
        private static readonly char[] dash = { '-' };

        /// <summary>
        /// Reads the N0 text form back. Numbers are separated by commas, and a token "a-b" adds
        /// every number from a to b inclusive, so "0,2-4" gives 0, 2, 3 and 4. An empty string
        /// gives an empty set, a token that is not an integer makes int.Parse throw, and a range
        /// whose start exceeds its end adds nothing.
        /// </summary>
        public static BitNumberArray Parse(string strValue)
        {
            if (strValue == null) throw new NullReferenceException(nameof(strValue));

            if (strValue == string.Empty)
            {
                return new BitNumberArray(new BitArray(0));
            }

            // Starts with 8 bits and relies on the result's indexer to take each number.
            var result = new BitNumberArray(new BitArray(8));

            // When the text has no dash, every token is a single number, so range handling is
            // skipped.
            if (!strValue.Contains(dash[0]))
            {
                foreach (string str in strValue.Split(separators))
                {
                    result[int.Parse(str.Trim())] = true;
                }
            }
            else
            {
                foreach (string str in strValue.Split(separators))
                {
                    if (!str.Contains('-'))
                    {
                        result[int.Parse(str.Trim())] = true;
                    }
                    else
                    {
                        // Only the first two parts of a range token are read.
                        var strArray = str.Split(dash);
                        var minIntValue = int.Parse(strArray[0].Trim());
                        var maxIntValue = int.Parse(strArray[1].Trim());

                        for (int i = minIntValue; i <= maxIntValue; i++)
                        {
                            result[i] = true;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a set from explicit numbers; a duplicate simply sets the same bit again.
        /// </summary>
        public static BitNumberArray Parse(int[] array)
        {
            var result = new BitNumberArray(new BitArray(8));
            foreach (var str in array)
            {
                result[str] = true;
            }

            return result;
        }

        /// <summary>
        /// Фильтрация по пересечению
        /// </summary>
        public BitNumberArray FilterWith(BitNumberArrayOld another)
        {
            // No filter, or an empty one, returns an unfiltered copy rather than an empty set.
            if (another == null || another.NumberCount == 0) return (BitNumberArray)Clone();
            // The result spans the longer of the two arrays, and positions past either array count
            // as unset, so only numbers present in both survive.
            BitArray result = new BitArray(Math.Max(bitArray.Count, another.bitArray.Count));
            for (int i = 0; i < result.Count; i++)
            {
                if (((i < bitArray.Count) && bitArray[i]) && ((i < another.bitArray.Count) && another.bitArray[i]))
                {
                    result[i] = true;
                }
            }

            return new BitNumberArray(result);
        }

        /// <summary>
        /// Intersection as in FilterWith, except that a null argument throws, an empty argument
        /// yields an empty set, and the result is a BitNumberArrayOld. For example, {1,3} and {3,5}
        /// give {3}.
        /// </summary>
        public BitNumberArrayOld And(BitNumberArrayOld another)
        {
            if (another == null) throw new ArgumentNullException(nameof(another));
            BitArray result = new BitArray(Math.Max(bitArray.Count, another.bitArray.Count));
            for (int i = 0; i < result.Count; i++)
            {
                if (((i < bitArray.Count) && bitArray[i]) && ((i < another.bitArray.Count) && another.bitArray[i]))
                {
                    result[i] = true;
                }
            }

            return new BitNumberArrayOld(result);
        }

        /// <summary>
        /// Union: a number is kept if either side has it, so {1,3} or {3,5} gives {1,3,5}, and the
        /// result length is that of the longer array.
        /// </summary>
        public BitNumberArrayOld Or(BitNumberArrayOld another)
        {
            if (another == null) throw new ArgumentNullException(nameof(another));
            BitArray result = new BitArray(Math.Max(bitArray.Count, another.bitArray.Count));
            for (int i = 0; i < result.Count; i++)
            {
                if (((i < bitArray.Count) && bitArray[i]) || ((i < another.bitArray.Count) && another.bitArray[i]))
                {
                    result[i] = true;
                }
            }

            return new BitNumberArrayOld(result);
        }


        public string ToJson()
        {
            // Serialises the ascending numbers as a JSON array, for example "[1,3]".
            return JsonConvert.SerializeObject(JArray.FromObject(GetNumbers()));
        }

        public static BitNumberArray FromJson(string json)
        {
            // Accepts the array form written by ToJson and rebuilds the set through Parse(int[]).
            var arr = JsonConvert.DeserializeObject<int[]>(json);
            return Parse(arr);
        }

    }
}
