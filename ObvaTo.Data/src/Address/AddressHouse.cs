/*
 * Splits a house-address string into number, building, construction and letter parts plus a
 * trailing note in parentheses, and rebuilds the string from those parts. Parse first cuts the
 * note off the end, then calls SubParse once per marker in a fixed order, and each call consumes
 * its piece of the shared string through a ref parameter. ToString writes the parts back in the
 * same order with the same marker constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ObvaTo.Data.Address
{
    public class AddressHouse
    {
        /// <summary>
        /// Both Parse and ToString use these markers, punctuation and spaces included, so changing
        /// one changes both the accepted input and the output.
        /// </summary>
        public const string NumberStart = "д. ";
        public const string BuildingStart = ", к. ";
        public const string ConstructionStart = ", с. ";
        public const string LetterStart = ", лит. ";

        public string Number { get; set; }
        public string Building { get; set; }
        public string Construction { get; set; }
        public string Letter { get; set; }
        public string Note { get; set; }

        public AddressHouse()
        {

        }
        public AddressHouse(string number, string building, string construction, string letter, string note)
        {
            Number = number;
            Building = building;
            Construction = construction;
            Letter= letter;
            Note = note;
        }

        /// <summary>
        /// Takes one part off the front of str. When str starts with start, the marker is removed
        /// and the text before an end marker is returned, and str is left starting at that end
        /// marker for the next call. When str is empty or does not start with start, it returns
        /// null and leaves str unchanged.
        /// </summary>
        private static string SubParse(ref string str, string start, params string[] ends)
        {
            string retStr = null;
            if (str != string.Empty && str.StartsWith(start))
            {
                str = str.Remove(0, start.Length);
                int endIndex = -1;
                if (ends.Length > 0)
                    foreach (var end in ends)
                    {
                        // Ends are tried in list order, and the first one found anywhere wins,
                        // even if another end marker sits nearer the front.
                        endIndex = str.IndexOf(end);
                        if (endIndex != -1)
                            break;
                    }
                if (endIndex == -1)
                {
                    retStr = str;
                    str = string.Empty;
                }
                else
                {
                    retStr = str.Remove(endIndex);
                    str = str.Remove(0, endIndex);
                }
            }
            return retStr;
        }

        /// <summary>
        /// Returns null for blank input, for input not starting with NumberStart, and for input
        /// whose parts all come out blank.
        /// </summary>
        public static AddressHouse Parse(string str)
        {
            AddressHouse adrHouse = null;
            if (!StringHelper.IsNullOrWhiteSpace(str) && str.StartsWith(NumberStart))
            {
                string number = null;
                string building = null;
                string construction = null;
                string letter = null;
                string note = null;

                // Scanning from the end, count tracks parenthesis depth, and the first space met
                // at depth zero is taken as the one before the note's opening bracket, so spaces
                // inside the note are skipped.
                if (str.Last() == ')')
                {
                    var count = 0;
                    for (int i = str.Length - 1; i >= 0; i--)
                    {
                        if (str[i] == ')')
                            count++;
                        else if (str[i] == '(')
                            count--;
                        if (str[i] == ' ' && count == 0)
                        {
                            // Skips the space and the opening bracket and drops the closing one.
                            // For NumberStart + "5 (ab)", the space is at index 4 of 9 characters,
                            // so Substring(6, 2) gives "ab" and str becomes NumberStart + "5".
                            note = str.Substring(i + 2, str.Length - i - 3);
                            str = str.Remove(i);
                            break;
                        }
                    }
                }

                // Each call expects str to begin with its own marker, as left by the call before
                // it, so a part written out of this order ends up inside an earlier part.
                number = SubParse(ref str, NumberStart, BuildingStart, ConstructionStart, LetterStart);
                building = SubParse(ref str, BuildingStart, ConstructionStart, LetterStart);
                construction = SubParse(ref str, ConstructionStart, LetterStart);
                letter = SubParse(ref str, LetterStart);

                if (!StringHelper.IsNullOrWhiteSpace(number) || !StringHelper.IsNullOrWhiteSpace(building)
                    || !StringHelper.IsNullOrWhiteSpace(construction) || !StringHelper.IsNullOrWhiteSpace(letter)
                    || !StringHelper.IsNullOrWhiteSpace(note))
                    adrHouse = new AddressHouse(number, building, construction, letter, note);
            }
            return adrHouse;
        }

        /// <summary>
        /// Writes nothing unless Number is set, even when other parts are. For example, Number "5",
        /// Building "2" and Note "ab" give NumberStart + "5" + BuildingStart + "2" + " (ab)".
        /// </summary>
        public override string ToString()
        {
            var stb = new StringBuilder();
            if (!StringHelper.IsNullOrWhiteSpace(Number))
            {
                stb.AppendFormat("{0}{1}", NumberStart, Number);
                if (!StringHelper.IsNullOrWhiteSpace(Building))
                    stb.AppendFormat("{0}{1}", BuildingStart, Building);
                if (!StringHelper.IsNullOrWhiteSpace(Construction))
                    stb.AppendFormat("{0}{1}", ConstructionStart, Construction);
                if (!StringHelper.IsNullOrWhiteSpace(Letter))
                    stb.AppendFormat("{0}{1}", LetterStart, Letter);
                if (!StringHelper.IsNullOrWhiteSpace(Note))
                    stb.AppendFormat(" ({0})", Note);
            }
            return stb.ToString();
        }
    }
}
