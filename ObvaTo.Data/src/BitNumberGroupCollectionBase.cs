/*
 * Keeps an ordered list of named bit-number groups and prints them as one line, with groups
 * separated by semicolons. Equals and GetHashCode both use that text, so two collections of the
 * same type are equal when they print alike.
 */
using System.Text;

namespace ObvaTo.Data;

public class BitNumberGroupCollectionBase<T> : IBitNumberProvider, IFormattable where T : IBitNumberGroup
{
    public List<T> Groups { get; private set; }
    public bool ShowNameOfSingleGroup { get; protected set; } = false;

    public BitNumberGroupCollectionBase()
    {
        Groups = new List<T>();
    }

    public override string ToString()
    {
        return ToString(null, null);
    }

    public string ToString(string? format, IFormatProvider? provider)
    {
        if (Groups.Count == 0) {
            return string.Empty;
        }

        // A format starting with E also lists empty groups and always shows names. For groups A
        // {1,2} and an empty B, the result is A:1,2;B, while the default gives A:1,2.
        bool set = format != null && format.StartsWith(BitNumberArray.FormatExport);
        var sb = new StringBuilder();
        foreach (var group in Groups) {
            if ((group.BitNumbers.NumberCount > 0) || set) {
                if (sb.Length > 0) {
                    sb.Append(";");
                }
                // A lone group is printed without its name unless ShowNameOfSingleGroup is set or
                // exporting.
                if ((ShowNameOfSingleGroup || Groups.Count != 1) || set) {
                    sb.Append(group.Name);
                    if (group.BitNumbers.NumberCount > 0) {
                        sb.Append(":");
                    }
                }
                if (group.BitNumbers.NumberCount > 0) {
                    sb.Append(group.ToString(format, null));
                }
            }
        }
        return sb.ToString();
    }
    
    public override bool Equals(object another)
    {
        return another != null && 
               another.GetType() == this.GetType() && 
               string.Equals(ToString(), another.ToString(), StringComparison.Ordinal);
    }

    public override int GetHashCode()
    {
        return ToString().GetHashCode();
    }

    /// <summary>
    /// Groups match by Name; a match calls Or on the existing group instead of adding a second
    /// entry.
    /// </summary>
    public void UpsertGroup(T group)
    {
        T? found = Groups.FirstOrDefault(c => c.Name == group.Name);
        if (found != null) {
            found.Or(group);
        }
        else {
            Groups.Add(group);
        }
    }
}
