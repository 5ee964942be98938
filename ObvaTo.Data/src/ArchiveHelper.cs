/*
 * Compares field names while treating Latin letters and their Cyrillic look-alikes as equal, and
 * converts between archive types and poll data type flags. A fixed poll order, Day then Month then
 * Hour, drives GetArchiveTypes, which keeps the types whose flag is set; GetArchiveTypeMin then
 * picks the shortest span among those. GetPollDataType and GetArchiveType map one-to-one between
 * the two enums and return None otherwise.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObvaTo.Data
{
	public class ArchiveHelper
	{
		/// <summary>
		/// Each key is a Latin letter and its value the Cyrillic letter drawn the same; lookups
		/// only go Latin to Cyrillic, so EqualFieldNames tries both directions.
		/// </summary>
		public static ReadOnlyDictionary<char, char> LetterDublers = new ReadOnlyDictionary<char, char>(new Dictionary<char, char>
		{
			{ 'A','А' },
			{ 'B','В' },
			{ 'C','С' },
			{ 'E','Е' },
			{ 'H','Н' },
			{ 'K','К' },
			{ 'M','М' },
			{ 'O','О' },
			{ 'P','Р' },
			{ 'T','Т' },
			{ 'X','Х' },
			{ 'Y','У' },

			{ 'a','а' },
			{ 'c','с' },
			{ 'e','е' },
			{ 'k','к' },
			{ 'o','о' },
			{ 'p','р' },
			{ 'x','х' },
		});

		/// <summary>
		/// This order sets the order of GetArchiveTypes results and decides which type wins a span
		/// tie in GetArchiveTypeMin.
		/// </summary>
		public static ReadOnlyCollection<ArchiveTypeEnum> ArchiveTypesAtPollOrder { get; private set; }

		static ArchiveHelper()
		{
			ArchiveTypesAtPollOrder = new ReadOnlyCollection<ArchiveTypeEnum>(new List<ArchiveTypeEnum>()
			{
				ArchiveTypeEnum.Day,
				ArchiveTypeEnum.Month,
				ArchiveTypeEnum.Hour
			});
		}

		/// <summary>
		/// Same-length names match when every differing position is a pair from LetterDublers; e.g.
		/// Latin "Mass" against one starting with Cyrillic М passes index 0 and returns true, while
		/// different lengths return false.
		/// </summary>
		public static bool EqualFieldNames(string fieldName1, string fieldName2)
		{
			if (fieldName1 == fieldName2)
			{
				return true;
			}
			char c;
			if (fieldName1.Length == fieldName2.Length)
			{
				for (int i = 0; i < fieldName1.Length; i++)
				{
					if (fieldName1[i] != fieldName2[i])
					{
						if (!(LetterDublers.TryGetValue(fieldName1[i], out c) && fieldName2[i] == c))
						{
							if (!(LetterDublers.TryGetValue(fieldName2[i], out c) && fieldName1[i] == c))
							{
								return false;
							}
						}
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Возвращает только архивные типы опроса
		/// </summary>
		/// <param name="pollDataType"></param>
		/// <returns></returns>
		public static List<ArchiveTypeEnum> GetArchiveTypes(PollDataTypeEnum pollDataType)
		{
			var list = new List<ArchiveTypeEnum>();
			foreach (var archiveType in ArchiveTypesAtPollOrder)
			{
				var pdt = GetPollDataType(archiveType);
				if (pdt != PollDataTypeEnum.None && pollDataType.HasFlag(pdt))
				{
					list.Add(archiveType);
				}
			}
			return list;
		}

		public static ArchiveTypeEnum GetArchiveTypeMin(PollDataTypeEnum pollDataType)
		{
			var archiveTypes = GetArchiveTypes(pollDataType);
			if (archiveTypes.Count == 0)
			{
				return ArchiveTypeEnum.None;
			}
			var min = ArchiveTypeEnum.None;
			ArchiveTimeSpan? ts = null;
			foreach (var archiveType in archiveTypes)
			{
				var span = ArchiveTimeSpan.ArchiveSpans[archiveType];
				// Strict less-than keeps the earlier type in poll order when two spans are equal.
				if (!ts.HasValue || span < ts.Value)
				{
					ts = span;
					min = archiveType;
				}
			}
			return min;
		}

		public static PollDataTypeEnum GetPollDataType(ArchiveTypeEnum archiveType)
		{
			if (archiveType == ArchiveTypeEnum.Hour)
			{
				return PollDataTypeEnum.ArchiveHour;
			}
			if (archiveType == ArchiveTypeEnum.Day)
			{
				return PollDataTypeEnum.ArchiveDay;
			}
			if (archiveType == ArchiveTypeEnum.Month)
			{
				return PollDataTypeEnum.ArchiveMonth;
			}
			return PollDataTypeEnum.None;
		}
		/// <summary>
		/// Uses equality, not HasFlag, so a combined value such as ArchiveHour with ArchiveDay
		/// returns None.
		/// </summary>
		public static ArchiveTypeEnum GetArchiveType(PollDataTypeEnum pollDataType)
		{
			if (pollDataType == PollDataTypeEnum.ArchiveHour)
			{
				return ArchiveTypeEnum.Hour;
			}
			if (pollDataType == PollDataTypeEnum.ArchiveDay)
			{
				return ArchiveTypeEnum.Day;
			}
			if (pollDataType == PollDataTypeEnum.ArchiveMonth)
			{
				return ArchiveTypeEnum.Month;
			}
			return ArchiveTypeEnum.None;
		}

	}
}
