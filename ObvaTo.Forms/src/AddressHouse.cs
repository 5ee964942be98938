/*
 * Holds the house part of an address (number, building, construction, letter and a free note) and
 * converts it to and from one string. Parse first cuts off a trailing note in parentheses. It then
 * peels the prefixed parts off the front in a fixed order through fillPart, which shrinks the
 * shared string by ref. ToString writes the parts back with the same prefix constants, so the two
 * methods stay compatible only while they share those constants and that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ObvaTo.Forms
{
	public class AddressHouse
	{
		public const string NumberStart = "д. ";
		public const string BuildingStart = ", к. ";
		public const string ConstructionStart = ", с. ";
		public const string LetterStart = ", лит. ";

		private string number;
		private string building;
		private string construction;
		private string letter;
		private string note;

		public string Number
		{
			get { return number; }
			set { number = value; }
		}
		public string Building
		{
			get { return building; }
			set { building = value; }
		}
		public string Construction
		{
			get { return construction; }
			set { construction = value; }
		}
		public string Letter
		{
			get { return letter; }
			set { letter = value; }
		}
		public string Note
		{
			get { return note; }
			set { note = value; }
		}

		public AddressHouse()
		{
		}
		public AddressHouse(string number, string building, string construction, string letter, string note)
		{
			Number = number;
			Building = building;
			Construction = construction;
			Letter = letter;
			Note = note;
		}

		/// <summary>
		/// Returns null and leaves src unchanged when src does not start with header. Otherwise it
		/// strips the header and returns the text up to an end marker, leaving src starting at that
		/// marker so the next call sees its own header. With no marker found, it returns the rest
		/// and empties src.
		/// </summary>
		private static string fillPart(ref string src, string header, params string[] ends)
		{
			string result = null;
			if (src != string.Empty && src.StartsWith(header))
			{
				src = src.Remove(0, header.Length);
				int end = -1;
				if (ends.Length > 0)
				{
					foreach (var e in ends)
					{
						// Markers are tried in the order given, and the first one present wins,
						// not the one nearest the start.
						end = src.IndexOf(e);
						if (end != -1) break;
					}
				}
				if (end == -1)
				{
					result = src;
					src = string.Empty;
				}
				else
				{
					result = src.Remove(end);
					src = src.Remove(0, end);
				}
			}
			return result;
		}
		public static AddressHouse Parse(string str)
		{
			AddressHouse house = null;
			if (!StringHelper.IsNullOrWhiteSpace(str) && str.StartsWith(NumberStart))
			{
				string number = null, building = null, construction = null, letter = null, note = null;
				if (str.Last() == ')')
				{
					// Scans from the end and balances parentheses. For "д. 5 (угол (двор))" the
					// space inside the note is passed at depth 1, and the space before "(угол" at
					// depth 0 ends the scan.
					int parCounter = 0;
					for (int i = str.Length - 1; i >= 0; i--)
					{
						if (str[i] == ')') parCounter++;
						else if (str[i] == '(') parCounter--;
						if (str[i] == ' ' && parCounter == 0)
						{
							// Skips the space and the opening paren and drops the final ')',
							// giving "угол (двор)" in the example above; str keeps "д. 5".
							note = str.Substring(i + 2, str.Length - i - 3);
							str = str.Remove(i);
							break;
						}
					}
				}
				number = fillPart(ref str, NumberStart, BuildingStart, ConstructionStart, LetterStart);
				building = fillPart(ref str, BuildingStart, ConstructionStart, LetterStart);
				construction = fillPart(ref str, ConstructionStart, LetterStart);
				letter = fillPart(ref str, LetterStart);

				// A string with only the prefix and blank parts yields null rather than an empty
				// house.
				if (!StringHelper.IsNullOrWhiteSpace(number) || !StringHelper.IsNullOrWhiteSpace(building)
					|| !StringHelper.IsNullOrWhiteSpace(construction) || !StringHelper.IsNullOrWhiteSpace(letter)
					|| !StringHelper.IsNullOrWhiteSpace(note))
				{
					house = new AddressHouse(number, building, construction, letter, note);
				}
			}
			return house;
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			// Nothing at all is written when Number is blank, even if other parts or the note are
			// set.
			if (!StringHelper.IsNullOrWhiteSpace(Number))
			{
				sb.AppendFormat("{0}{1}", NumberStart, Number);
				if (!StringHelper.IsNullOrWhiteSpace(Building))
				{
					sb.AppendFormat("{0}{1}", BuildingStart, Building);
				}
				if (!StringHelper.IsNullOrWhiteSpace(Construction))
				{
					sb.AppendFormat("{0}{1}", ConstructionStart, Construction);
				}
				if (!StringHelper.IsNullOrWhiteSpace(Letter))
				{
					sb.AppendFormat("{0}{1}", LetterStart, Letter);
				}
				if (!StringHelper.IsNullOrWhiteSpace(Note))
				{
					sb.AppendFormat(" ({0})", Note);
				}
			}
			return sb.ToString();
		}
	}
}
