/*
 * Holds a set of non-negative bit numbers in a sorted set, so numbers are unique and always
 * enumerate in ascending order. Instances come from a BitArray, an existing set, comma-separated
 * text with ranges, an int array or a JSON array. ToString turns them back into text using a
 * format code, or a BitNumberStyleEnum mapped through StyleToFormat. And, Or and FilterWith leave
 * both operands unchanged and return a new instance. Outside the constructors, the indexer setter
 * is the only mutation path, and it rejects negative numbers.
 */
using System.Collections;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObvaTo.Data;

public class BitNumberArray : IBitNumberProvider, IFormattable, ICloneable
{
    #region Constants	
    /// <summary>
    /// Format codes accepted by ToString. They are matched after upper-casing and trimming, so "n1
    /// " selects FormatN1.
    /// </summary>
    public const string FormatB = "B";
    public const string FormatN0 = "N0";
    public const string FormatN1 = "N1";
    public const string FormatHEX2 = "HEX2";
    public const string FormatHEX4 = "HEX4";
    public const string FormatExport = "E";
    public const string FormatDefault = FormatN0;

    /// <summary>
    /// Separators used by Parse: a comma between items and a dash inside a range such as 3-5.
    /// </summary>
    private static readonly char[] separators = { ',' };
    private static readonly char[] dash = { '-' };
    #endregion

    /// <summary>
    /// The SortedSet constructor keeps the caller's instance rather than copying it, so later
    /// changes to that set show through this object.
    /// </summary>
    private readonly SortedSet<int> sortedSet;

    #region Constructors
    public BitNumberArray()
    {
        sortedSet = new SortedSet<int>();
    }

    public BitNumberArray (BitArray bitArray)
    {
        if (bitArray == null) {
            throw new ArgumentNullException(nameof(bitArray));
        }

        sortedSet = GetSortedSet(bitArray);
    }

    public BitNumberArray(SortedSet<int> sortedSet)
    {
        if (sortedSet == null) {
            throw new ArgumentNullException(nameof(sortedSet));
        }
        // An empty set reports Min as 0 and is accepted. Because the set is sorted, Min is its
        // smallest element, so any negative number is rejected.
        if (sortedSet.Min < 0) {
            throw new ArgumentOutOfRangeException(nameof(sortedSet));
        }

        this.sortedSet = sortedSet;
    }
    #endregion

    #region Public properties
    public bool this[int number] {
        get { return sortedSet.Contains(number); }

        set {
            // Negative numbers throw, which keeps the non-negative rule for every caller,
            // including Parse. Setting true adds the number and false removes it, and neither
            // fails if the number is already in that state.
            if (number < 0) throw new ArgumentOutOfRangeException("number");

            if (value)
                sortedSet.Add(number);
            else
                sortedSet.Remove(number);
        }
    }

    public int NumberCount {
        get { return sortedSet.Count; }
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Each true position of the BitArray becomes a number, e.g. bits 1 and 3 set give {1, 3}.
    /// </summary>
    private static SortedSet<int> GetSortedSet(BitArray bitArray)
    {
        var result = new SortedSet<int>();
        for (int i = 0; i < bitArray.Length; ++i) {
            if (bitArray[i]) result.Add(i);
        }
        return result;
    }
    #endregion

    #region Public methods
    public int[] GetNumbers()
    {
        return sortedSet.ToArray();
    }

    /// <summary>
    /// Copies the set, so changes to the clone do not reach this instance.
    /// </summary>
    public object Clone()
    {
        return new BitNumberArray(new SortedSet<int>(sortedSet));
    }

    /// <summary>
    /// Returns the given format unless StringHelper treats it as null or whitespace; then the
    /// style's code is used, e.g. a blank format with BitNumberPlusOne gives N1.
    /// </summary>
    public static string NormalizeFormat(string format, BitNumberStyleEnum numberStyle)
    {
        if (StringHelper.IsNullOrWhiteSpace(format)) {
            return StyleToFormat(numberStyle);
        }

        return format;
    }

    /// <summary>
    /// An unrecognised style falls back to N0.
    /// </summary>
    public static string StyleToFormat(BitNumberStyleEnum numberStyle)
    {
        switch (numberStyle) {
            case BitNumberStyleEnum.BitNumber:
                return FormatN0;

            case BitNumberStyleEnum.BitNumberPlusOne:
                return FormatN1;

            case BitNumberStyleEnum.IntegerNumberHEX2:
                return FormatHEX2;

            case BitNumberStyleEnum.IntegerNumberHEX4:
                return FormatHEX4;

            default:
                return FormatN0;
        }
    }
    #endregion

    #region Overrides
    public override string ToString()
    {
        return ToString(null, null);
    }

    /// <summary>
    /// A null or blank format means N0, so ToString() gives text like 1,3,5. A code matching no
    /// case is returned itself, upper-cased and trimmed.
    /// </summary>
    public string ToString(string format, IFormatProvider? provider)
    {
        if (StringHelper.IsNullOrWhiteSpace(format)) {
            format = FormatDefault;
        }

        format = format.ToUpperInvariant().Trim();
        switch (format) {
            case FormatB: {
                // Binary form writes one character per position from 0 to the largest number, so
                // from 100 upward a fixed message is returned instead. Example: {0, 2} gives 101.
                // An empty set has Max 0 and yields 0.
                if (sortedSet.Max >= 100) {
                    return "Много битов";
                }

                var sb = new StringBuilder();
                for (int i = 0; i <= sortedSet.Max; i++) {
                    sb.Append(sortedSet.Contains(i) ? '1' : '0');
                }
                return sb.ToString();
            }

            case FormatN0: {
                var sb = new StringBuilder();
                foreach (int bitNumber in sortedSet) {
                    if (sb.Length > 0) {
                        sb.Append(",");
                    }
                    sb.Append(bitNumber.ToString());
                }
                return sb.ToString();
            }

            // Numbers counted from one: {0, 2} gives 1,3.
            case FormatN1: {
                var sb = new StringBuilder();
                foreach (int bitNumber in sortedSet) {
                    if (sb.Length > 0) {
                        sb.Append(",");
                    }
                    sb.Append((bitNumber + 1).ToString());
                }
                return sb.ToString();
            }

            // Hex padded to at least two digits, so 10 gives 0x0A; HEX4 pads to four digits,
            // giving 0x000A.
            case FormatHEX2: {
                var sb = new StringBuilder();
                foreach (int bitNumber in sortedSet) {
                    if (sb.Length > 0) {
                        sb.Append(",");
                    }
                    sb.Append(string.Format("0x{0:X2}", bitNumber));
                }
                return sb.ToString();
            }

            case FormatHEX4: {
                var sb = new StringBuilder();
                foreach (int bitNumber in sortedSet) {
                    if (sb.Length > 0) {
                        sb.Append(",");
                    }
                    sb.Append(string.Format("0x{0:X4}", bitNumber));
                }
                return sb.ToString();
            }
            
            // Export gives the same text as N0. BitNumberGroupCollectionBase checks for this code
            // to change how it lists groups.
            case FormatExport: {
                var sb = new StringBuilder();
                foreach (int bitNumber in sortedSet) {
                    if (sb.Length > 0) {
                        sb.Append(",");
                    }
                    sb.Append(bitNumber.ToString());
                }
                return sb.ToString();
            }
            
            default:
                return format;
        }
    }

    /// <summary>
    /// Formats one number as ToString formats each element for the matching style; unknown styles
    /// print the plain number.
    /// </summary>
    public static string NumToString(int num, BitNumberStyleEnum style)
    {
        switch (style) {
            case BitNumberStyleEnum.BitNumber:
                return num.ToString();

            case BitNumberStyleEnum.BitNumberPlusOne:
                return (num + 1).ToString();

            case BitNumberStyleEnum.IntegerNumberHEX2:
                return string.Format("0x{0:X2}", num);

            case BitNumberStyleEnum.IntegerNumberHEX4:
                return string.Format("0x{0:X4}", num);

            default:
                return num.ToString();
        }
    }
    #endregion

    #region Parse
    /// <summary>
    /// Accepts comma-separated numbers and dash ranges, e.g. 1,3-5,8 gives {1, 3, 4, 5, 8}. Items
    /// are trimmed, but an empty item, such as one left by a trailing comma, makes int.Parse throw.
    /// </summary>
    public static BitNumberArray Parse(string strValue)
    {
        if (strValue == null) {
            throw new NullReferenceException(nameof(strValue));
        }

        if (strValue == string.Empty) {
            return new BitNumberArray();
        }

        // Text without any dash is a plain list. Text with a dash takes the range path below,
        // which also handles single items.
        if (!strValue.Contains(dash[0])) {
            var result = new BitNumberArray();
            string[] items = strValue.Split(separators);
            foreach (string item in items) {
                result[int.Parse(item.Trim())] = true;
            }
            return result;
        }

        var bitNumberArray = new BitNumberArray();
        string[] tokens = strValue.Split(separators);
        foreach (string token in tokens) {
            if (!token.Contains('-')) {
                bitNumberArray[int.Parse(token.Trim())] = true;
                continue;
            }
            else {
                // Only the first two parts of a range are read. A range whose start is above its
                // end, e.g. 5-3, adds nothing because the loop never runs.
                string[] subTokens = token.Split(dash);
                int a = int.Parse(subTokens[0].Trim());
                int b = int.Parse(subTokens[1].Trim());
                for (int i = a; i <= b; i++) {
                    bitNumberArray[i] = true;
                }
            }
        }
        return bitNumberArray;
    }

    /// <summary>
    /// Duplicates collapse in the set, and a negative entry throws through the indexer.
    /// </summary>
    public static BitNumberArray Parse(int[] array)
    {
        var bitNumberArray = new BitNumberArray();
        foreach (int num in array) {
            bitNumberArray[num] = true;
        }
        return bitNumberArray;
    }
    #endregion

    /// <summary>
    /// A null or empty filter means no filtering and returns a copy. Otherwise only shared numbers
    /// remain, e.g. {1,2,3} filtered with {2,5} gives {2}.
    /// </summary>
    public BitNumberArray FilterWith (BitNumberArray another)
    {
        if (another == null || another.NumberCount == 0) {
            return (BitNumberArray)Clone();
        }

        return And(another);
    }

    /// <summary>
    /// The intersection is built in a new set, so neither operand changes; a null argument throws.
    /// </summary>
    public BitNumberArray And(BitNumberArray another)
    {
        if (another == null) {
            throw new ArgumentNullException(nameof(another));
        }

        var result = new SortedSet<int>();
        result.AddRange(sortedSet);
        result.IntersectWith(another.sortedSet);
        return new BitNumberArray(result);
    }

    /// <summary>
    /// Union in a new set: {1,2} or {2,5} gives {1,2,5}.
    /// </summary>
    public BitNumberArray Or(BitNumberArray another)
    {
        if (another == null) {
            throw new ArgumentNullException(nameof(another));
        }

        var result = new SortedSet<int>();
        result.AddRange(sortedSet);
        result.AddRange(another.sortedSet);
        return new BitNumberArray(result);
    }

    /// <summary>
    /// Writes the ascending numbers as a JSON array, e.g. [1,3,5]. FromJson reads that shape back
    /// through Parse(int[]).
    /// </summary>
    public string ToJson()
    {
        return JsonConvert.SerializeObject(JArray.FromObject(GetNumbers()));
    }

    public static BitNumberArray FromJson(string json)
    {
        var array = JsonConvert.DeserializeObject<int[]>(json);
        return Parse(array!);
    }
}
