/*
 * Lets string.Format and similar calls format any IBitNumberProvider by passing the format text to
 * the value's own IFormattable.ToString. Null values format as empty text, and any other value
 * throws FormatException.
 */
namespace ObvaTo.Data;

/// <summary>
/// Реализует интерфейс форматирования BitNumerArray.
/// </summary>
public class BitNumberFormatter : IFormatProvider, ICustomFormatter
{
    #region IFormatProvider Members
    public object? GetFormat(Type? formatType)
    {
        if (formatType == typeof(ICustomFormatter))
            return this;
        else
            return null;
    }
    #endregion

    #region ICustomFormatter Members
    public string? Format(string? format, object? arg, IFormatProvider? formatProvider)
    {
        if (arg == null) {
            return string.Empty;
        }

        var provider = arg as IBitNumberProvider;
        if (provider != null) {
            // The provider must also implement IFormattable, or this cast throws.
            return ((IFormattable)provider).ToString(format, null);
        }
        else {
            throw new FormatException();
        }
    }
    #endregion
}
